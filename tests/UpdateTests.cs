/*
 * Tests the update path. They check the manifest named by the shipped config, the package and
 * updater downloads that are kept only when their MD5 matches, a full run of the updater
 * executable, and how version strings are ordered. Each test instance gets a fresh temporary
 * directory from the field initializer, and Dispose removes it after restoring the working
 * directory that some tests change. The tests write static AutoUpdaterConfig and GlobalConfig
 * state, so they belong to the "global" collection. Manifest has to run before GlobalConfig is
 * read, because it loads the shipped config first.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using BKB.Utility;
using MELLETRA.Profiles;
using MELLETRA.Update;
using MELLETRA.Utility;
using Microsoft.CSharp;
using Xunit;

namespace MELLETRA.Tests
{
    [Collection("global")]
    public class UpdateTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new instance per test, so every test gets its own empty directory.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
        private readonly string _currentDirectory = Environment.CurrentDirectory;
        private static readonly string ShippedCfg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MELLETRA.Resources.Config.MELLETRA_Config);

        public void Dispose()
        {
            // The working directory is restored before the delete, so the directory being removed
            // is not the process's current directory.
            Environment.CurrentDirectory = _currentDirectory;
            Directory.Delete(_dir, true);
        }

        /// <summary>The manifest that the shipped config file's Upgrade names, as the start reads it.</summary>
        private static AppInformation Manifest(string query = "")
        {
            XmlHelper.ReadBKBXML(ShippedCfg);
            return XmlHelper.ReadServerXML(GlobalConfig.Upgrade + query);
        }

        [Fact]
        public void TheManifestOffersANewerVersionAndByDefaultTheInstalledUpdatersVersion()
        {
            AppInformation app = Manifest();
            // By default the manifest should report the FileVersion of the updater that sits
            // beside the tests.
            string installed = FileVersionInfo.GetVersionInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GlobalConfig.UpApp)).FileVersion;

            Assert.True(StringVersionHelper.StringToLong(app.Version) > StringVersionHelper.StringToLong(GlobalConfig.Version));
            Assert.Equal(installed, app.UpVersion);
            // With the query, the manifest's UpVersion follows the value that was asked for.
            Assert.Equal("9.0.0.0", Manifest("?UpVersion=9.0.0.0").UpVersion);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ThePackageIsKeptOnlyWithTheManifestsMD5(bool rightMD5)
        {
            AutoUpdaterConfig.App = Manifest();
            // Only the mismatching case changes the expected hash. The downloaded package itself
            // is the same in both cases.
            if (!rightMD5)
            {
                AutoUpdaterConfig.App.MD5 = new string('0', 32);
            }
            // The zip is pointed into the test's own directory so its presence can be checked
            // afterwards.
            AutoUpdaterConfig.ZipFileName = string.Format("{0}/a.zip", _dir);

            UpBKBScheduler.Run();

            // The file is there exactly when the hash matched: it is kept on a match and absent
            // otherwise.
            Assert.Equal(rightMD5, File.Exists(AutoUpdaterConfig.ZipFileName));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TheUpdaterIsReplacedOnlyWithTheManifestsMD5(bool rightMD5)
        {
            AutoUpdaterConfig.App = Manifest();
            if (!rightMD5)
            {
                AutoUpdaterConfig.App.UpMD5 = new string('0', 32);
            }
            // The test relies on the updater scheduler working relative to the current directory,
            // so that the file it replaces is the one in _dir.
            Environment.CurrentDirectory = _dir;
            string updater = Path.Combine(_dir, GlobalConfig.UpApp);
            // The known text lets the test tell a replaced updater from one left untouched.
            File.WriteAllText(updater, "old updater");

            UpUpdaterScheduler.Run();

            // On a match the file's hash equals the manifest's UpMD5. On a mismatch the old text
            // is still there.
            Assert.Equal(rightMD5 ? AutoUpdaterConfig.App.UpMD5 : "old updater",
                rightMD5 ? MD5Helper.GetMD5HashFromFile(updater) : File.ReadAllText(updater));
            // In both cases nothing but the updater is left behind in the directory.
            Assert.Equal(new[] { updater }, Directory.GetFiles(_dir));
        }

        [Fact]
        public void TheUpdaterAppliesThePackageDeletesItAndStartsTheProgramAgain()
        {
            File.Copy(ShippedCfg, Path.Combine(_dir, "MELLETRA.cfg"));
            AppInformation app = Manifest();
            // The package and config are placed beside the copied updater, under the names the
            // updater run is expected to use.
            new WebClient().DownloadFile(app.Url, Path.Combine(_dir, "a.zip"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, GlobalConfig.UpApp), Path.Combine(_dir, GlobalConfig.UpApp));
            // a stand-in program that only notes where it was started
            CompilerResults built = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(_dir, "MELLETRA.exe") },
                "class P { static void Main() { System.IO.File.WriteAllText(\"s\", System.Environment.CurrentDirectory); System.IO.File.Move(\"s\", \"started.txt\"); } }");
            // The program writes to "s" and then moves it, so started.txt only ever appears
            // complete and the poll below never reads half a file.
            Assert.False(built.Errors.HasErrors);

            string started = Path.Combine(_dir, "started.txt");

            // The updater is given 20 s. It then starts MELLETRA.exe, which may finish later, so
            // the loop polls up to 100 × 100 ms = 10 s for started.txt.
            Process.Start(Path.Combine(_dir, GlobalConfig.UpApp)).WaitForExit(20000);
            for (int i = 0; i < 100 && !File.Exists(started); i++)
            {
                Thread.Sleep(100);
            }

            Assert.False(File.Exists(Path.Combine(_dir, "a.zip")));
            XmlHelper.ReadBKBXML(Path.Combine(_dir, "MELLETRA.cfg"));
            // Reading the config back shows that the updater wrote the manifest's version into it.
            Assert.Equal(app.Version, GlobalConfig.Version);
            // The started program ran with _dir as its working directory.
            Assert.Equal(_dir, File.ReadAllText(started));
        }

        [Theory]
        [InlineData("1.0.0.10", "1.0.0.9", 1)]
        [InlineData("1.2", "1.2.0.0", 0)]
        [InlineData("2.0", "1.99.99.99", 1)]
        [InlineData("1.0.0.0", "1.0.1.0", -1)]
        public void VersionsCompareByTheirParts(string a, string b, int order)
        {
            Assert.Equal(order, StringVersionHelper.StringToLong(a).CompareTo(StringVersionHelper.StringToLong(b)));
        }
    }
}
