/*
 * Checks the settings code in four ways. Symmetric text encryption must round-trip with the
 * configured key, and a different key must not give the text back. The shipped config file must
 * fill GlobalConfig. ReadServerXML must pick this program's entry out of an update manifest, or
 * return null. The tests touch static state, so they run one after another in the "global"
 * collection.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using MELLETRA.Profiles;
using MELLETRA.Utility;
using Xunit;

namespace MELLETRA.Tests
{
    [Collection("global")]
    public class SettingsTests
    {
        /// <summary>
        /// The inputs are a percent-escaped query string and non-ASCII text, so the round trip must
        /// survive escape characters and multi-byte characters.
        /// </summary>
        [Theory]
        [InlineData("sv=2019-12-12&sr=c&sig=abc%2Bdef")]
        [InlineData("学生扫描：第一页")]
        public void EncryptionRoundTripsWithTheConfiguredKey(string text)
        {
            string secret = SymmetricEncryptUtility.PublicKeyInstance.EncryptText(text);

            // A ciphertext equal to the input would mean nothing was encrypted.
            Assert.NotEqual(text, secret);
            Assert.Equal(text, SymmetricEncryptUtility.PublicKeyInstance.DecryptText(secret));
        }

        [Fact]
        public void AWrongKeyDoesNotDecrypt()
        {
            string secret = SymmetricEncryptUtility.PublicKeyInstance.EncryptText("学生扫描：第一页");
            // The 24-byte key comes from a seeded Random, so the test repeats exactly. Decrypting
            // with it either throws CryptographicException, which is swallowed and leaves text
            // null, or yields different text. Both outcomes pass.
            byte[] wrongKey = new byte[24];
            new Random(7).NextBytes(wrongKey);
            try
            {
                string text = null;
                try
                {
                    text = new SymmetricEncryptUtility(wrongKey, SymmetricEncryptUtility.IV).DecryptText(secret);
                }
                catch (CryptographicException)
                {
                }
                Assert.NotEqual("学生扫描：第一页", text);
            }
            finally
            {
                // Reset in finally, whether or not decryption threw, so later tests in the
                // collection do not see whatever static KEY and IV state this test left.
                SymmetricEncryptUtility.KEY = null;
                SymmetricEncryptUtility.IV = null;
            }
        }

        [Fact]
        public void TheShippedConfigFileFillsGlobalConfig()
        {
            // Reads the config file named by the Config resource from the test output folder. The
            // host and upgrade URLs must match the shipped file exactly, while Version and UpApp
            // only need to be present.
            XmlHelper.ReadBKBXML(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MELLETRA.Resources.Config.MELLETRA_Config));

            Assert.Equal("http://localhost:5050/", GlobalConfig.RestApiHost);
            Assert.Equal("http://localhost:5050/update/update.xml", GlobalConfig.Upgrade);
            Assert.False(string.IsNullOrEmpty(GlobalConfig.Version));
            Assert.False(string.IsNullOrEmpty(GlobalConfig.UpApp));
        }

        /// <summary>
        /// The Id has spaces around it, yet the first case expects this entry to be found with
        /// app.Id equal to the bare id. So ReadServerXML trims ids before comparing them.
        /// </summary>
        private const string Entry = "<App Id=\" melletra-net4 \"><Url>http://h/a.zip</Url><Version>1.2.0.0</Version><MD5>m1</MD5><UpUrl>http://h/Updater.exe</UpUrl><UpMD5>m2</UpMD5><UpVersion>2.0.0.0</UpVersion></App>";

        /// <summary>
        /// The entry placed after another app is found. Three cases give null: a manifest with no
        /// matching app, an entry with the right id but missing elements, and a file that was never
        /// written.
        /// </summary>
        [Theory]
        [InlineData("<Apps><App Id=\"other\"><Url>x</Url></App>" + Entry + "</Apps>", true)]
        [InlineData("<Apps><App Id=\"other\"><Url>x</Url></App></Apps>", false)]
        [InlineData("<Apps><App Id=\"melletra-net4\"><Url>x</Url><Version>1</Version></App></Apps>", false)]
        [InlineData(null, false)]
        public void TheManifestGivesTheProgramsEntryOrNull(string manifest, bool found)
        {
            // Each case gets a unique temp name. In the null case no file is created, and
            // File.Delete in finally does not throw for a missing file.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            if (manifest != null)
            {
                File.WriteAllText(file, manifest);
            }
            try
            {
                AppInformation app = XmlHelper.ReadServerXML(file);
                if (!found)
                {
                    Assert.Null(app);
                    return;
                }
                Assert.Equal("melletra-net4", app.Id);
                Assert.Equal("http://h/a.zip", app.Url);
                Assert.Equal("1.2.0.0", app.Version);
                Assert.Equal("m1", app.MD5);
                Assert.Equal("http://h/Updater.exe", app.UpUrl);
                Assert.Equal("m2", app.UpMD5);
                Assert.Equal("2.0.0.0", app.UpVersion);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
