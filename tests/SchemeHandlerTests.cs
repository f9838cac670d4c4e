using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using CefSharp;
using CefSharp.WinForms;
using MELLETRA.SchemeHandler;
using Xunit;

namespace MELLETRA.Tests
{
    /// <summary>
    /// The jalrolin scheme, registered as Program does, serves the web UI through the browser.
    /// </summary>
    [Collection("global")]
    public class SchemeHandlerTests
    {
        /// <summary>
        /// Table paths are appended directly, each starting with a slash.
        /// </summary>
        private const string Root = "jalrolin://cefsharp";

        public SchemeHandlerTests()
        {
            CefSettings settings = new CefSettings();
            settings.RegisterScheme(new CefCustomScheme
            {
                SchemeName = SchemeHandlerFactory.SchemeName,
                SchemeHandlerFactory = new SchemeHandlerFactory()
            });
            Cef.Initialize(settings);
        }

        [Fact]
        public void BrowserOpenedOnHelpPageShowsItsText()
        {
            using (var form = new Form())
            {
                var web = new ChromiumWebBrowser(SchemeUrl.Url_usercenter_help) { Dock = DockStyle.Fill, Parent = form };
                form.Show();
                var deadline = DateTime.Now.AddSeconds(30);
                // Pumps window messages every 10 ms until the page text arrives or 30 s pass.
                while (web.Text.Length == 0 && DateTime.Now < deadline)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                // The page text must equal the embedded resource exactly.
                Assert.Equal(MELLETRA.Properties.Resources.html_usercenter_help, web.Text);
                Assert.Contains("<title>帮助中心</title>", web.Text);
                Assert.Contains("dxweb.dxGetVideoID()", web.Text);
            }
        }

        /// <summary>
        /// Every path of a table comes back whole, with status 200 and its extension's MIME type.
        /// </summary>
        [Theory]
        [InlineData("ResourceDictionary")]
        [InlineData("ResourceBitmap")]
        [InlineData("ResourceByte")]
        public void EveryPathOfTableIsServed(string table)
        {
            // Reads a private static table of SchemeHandler by reflection; each key is a request
            // path, and each value is the content served for it.
            var entries = (IDictionary)typeof(MELLETRA.SchemeHandler.SchemeHandler).GetField(table, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.NotEmpty(entries);
            foreach (DictionaryEntry entry in entries)
            {
                var path = (string)entry.Key;
                var response = ChromiumWebBrowser.Fetch(Root + path);
                // A null response means the handler declined the path.
                Assert.True(response != null, path + " was declined");
                byte[] expected = Expected(entry.Value);
                Assert.Equal(200, response.StatusCode);
                Assert.Equal("OK", response.StatusText);
                // The MIME type is System.Web's mapping for the path's extension.
                Assert.Equal(MimeMapping.GetMimeMapping(path), response.MimeType);
                Assert.Equal(expected.Length, response.Length);
                // Keeps an empty entry from passing the byte comparison.
                Assert.True(expected.Length > 0, path + " is empty");
                Assert.True(expected.SequenceEqual(response.Body), path + " differs");
            }
        }

        /// <summary>
        /// The table's content as it should go out: text as UTF-8 without a byte-order mark,
        /// bitmaps re-encoded in their own format, bytes as they are.
        /// </summary>
        private static byte[] Expected(object value)
        {
            var text = value as string;
            if (text != null)
            {
                // The false argument turns off the byte-order mark.
                return new UTF8Encoding(false).GetBytes(text);
            }
            var bitmap = value as Bitmap;
            if (bitmap != null)
            {
                using (var stream = new MemoryStream())
                {
                    // RawFormat is the bitmap's own encoding, so each image is re-saved in the
                    // format it was loaded from.
                    bitmap.Save(stream, bitmap.RawFormat);
                    return stream.ToArray();
                }
            }
            // Anything else is taken as raw bytes; any other type would fail the cast.
            return (byte[])value;
        }

        [Theory]
        [InlineData("/user_login.html", 1)]
        [InlineData("/plugin/jquery.js", 1000)]
        [InlineData("/images/icon_School.png", 3)]
        [InlineData("/fonts/glyphicons-halflings-regular.woff2", 500)]
        public void ReadsSmallerThanTheBodyDeliverItWhole(string path, int readSize)
        {
            var whole = ChromiumWebBrowser.Fetch(Root + path);
            // The second Fetch reads the body in chunks of readSize bytes.
            var pieces = ChromiumWebBrowser.Fetch(Root + path, readSize);
            // The body must be longer than one chunk, so that more than one read takes place.
            Assert.True(whole.Body.Length > readSize);
            Assert.Equal(whole.Body, pieces.Body);
            Assert.Equal(whole.Length, pieces.Length);
        }

        [Theory]
        [InlineData("/no_such_page.html")]
        [InlineData("/")]
        [InlineData("/User_Login.html")]
        [InlineData("/images/icon_school.png")]
        [InlineData("/FONTS/glyphicons-halflings-regular.ttf")]
        [InlineData("/plugin/ckeditor/plugins/wsc/dialogs/WSC.js")]
        public void PathNoTableHoldsIsDeclined(string path)
        {
            // Lookup is exact and case-sensitive: the bare root and wrong-case variants of served
            // paths are all declined.
            Assert.Null(ChromiumWebBrowser.Fetch(Root + path));
        }

        [Theory]
        [InlineData("/css/bootstrap.min.css", "text/css")]
        [InlineData("/plugin/jquery.js", "application/javascript")]
        [InlineData("/user_login.html", "text/html")]
        [InlineData("/images/line1.jpg", "image/jpeg")]
        [InlineData("/images/Upload_scan.jpg", "image/jpeg")]
        [InlineData("/plugin/ztree/img/loading.gif", "image/gif")]
        [InlineData("/fonts/glyphicons-halflings-regular.svg", "image/svg+xml")]
        public void MimeTypeFollowsThePathsExtension(string path, string mimeType)
        {
            Assert.Equal(mimeType, ChromiumWebBrowser.Fetch(Root + path).MimeType);
        }

        [Theory]
        [InlineData("/CefSharp.Core.xml")]
        [InlineData("/docs/cefsharp.core.XML")]
        public void CefSharpCoreXmlIsServedFromTheWorkingFolder(string path)
        {
            var old = Environment.CurrentDirectory;
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllText(Path.Combine(folder, "CefSharp.Core.xml"), "<doc>核心</doc>");
                Environment.CurrentDirectory = folder;
                // Both paths shown, one at the root and one in a subfolder with different case,
                // are served from that file, here in 4-byte reads.
                var response = ChromiumWebBrowser.Fetch(Root + path, 4);
                Assert.Equal(200, response.StatusCode);
                Assert.Equal("text/xml", response.MimeType);
                // The body is the file's bytes, not a table entry.
                Assert.Equal(File.ReadAllBytes(Path.Combine(folder, "CefSharp.Core.xml")), response.Body);
            }
            finally
            {
                Environment.CurrentDirectory = old;
                Directory.Delete(folder, true);
            }
        }
    }
}
