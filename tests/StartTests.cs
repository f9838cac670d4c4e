/*
 * Runs the built program as a separate mono process from a fresh copy of its Debug output, then
 * watches files, logs and /proc to see what it did. The constructor copies the output without
 * logs, data, a.zip or shortcuts and adds the repository's MELLETRA.cfg. Dispose kills every
 * process still working in that copy. The tests cover three starts: a first start downloads the
 * update package and writes the startup shortcut; a prepared package is consumed and the program
 * comes back with the new version; a broken config makes Main show a box, log an error and stop.
 * Shell runs bash and Running reads /proc, so these tests need a Linux host.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using BKB.Utility;
using MELLETRA.Profiles;
using MELLETRA.Resources;
using MELLETRA.Utility;
using Xunit;

namespace MELLETRA.Tests
{
    /// <summary>
    /// The built program started as a process from a copy of its output folder, the services running.
    /// </summary>
    [Collection("global")]
    public class StartTests : IDisposable
    {
        private static readonly string Output = Path.Combine(TestServer.RepoRoot, "src", "bin", "Debug");
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));

        public StartTests()
        {
            Directory.CreateDirectory(_dir);
            // The filters use forward slashes, matching paths on the Linux host. Logs, data, an
            // already downloaded a.zip and .lnk files are left out, so every test begins like a
            // first run.
            foreach (string file in Directory.GetFiles(Output, "*", SearchOption.AllDirectories)
                .Where(f => !f.Contains("/logs/") && !f.Contains("/data/") && Path.GetFileName(f) != "a.zip" && !f.EndsWith(".lnk")))
            {
                // Strips the output folder plus one separator to get the path relative to the
                // copy.
                string target = Path.Combine(_dir, file.Substring(Output.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // The copy may already hold a MELLETRA.cfg, so overwrite is true and the repository's
            // file replaces it.
            File.Copy(Path.Combine(TestServer.RepoRoot, "src", "MELLETRA.cfg"), Path.Combine(_dir, "MELLETRA.cfg"), true);
        }

        public void Dispose()
        {
            // Each entry starts with the pid, as Running writes it, so the first space-separated
            // field is what kill receives.
            foreach (string running in Running())
            {
                Shell("kill " + running.Split(' ')[0]);
            }
        }

        private static string Shell(string command)
        {
            // The command is wrapped in single quotes for bash -c, so the command itself must not
            // contain single quotes. Output is read to the end before WaitForExit so that a full
            // pipe cannot block the child.
            var bash = Process.Start(new ProcessStartInfo("bash", "-c '" + command + "'") { UseShellExecute = false, RedirectStandardOutput = true });
            string output = bash.StandardOutput.ReadToEnd();
            bash.WaitForExit();
            return output;
        }

        /// <summary>"pid command line" of each process whose working folder is the copy.</summary>
        private string[] Running()
        {
            // Compares each process's cwd link with the copy and prints the pid followed by its
            // NUL-separated command line, joined with spaces. A process whose link cannot be read
            // yields an empty string, which never matches.
            return Shell("for p in /proc/[0-9]*; do [ \"$(readlink $p/cwd)\" = \"" + _dir + "\" ] && echo ${p#/proc/} $(tr \"\\0\" \" \" < $p/cmdline); done")
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private void Start()
        {
            Process.Start(new ProcessStartInfo("mono", "MELLETRA.exe") { WorkingDirectory = _dir, UseShellExecute = false });
        }

        private string Log()
        {
            string logs = Path.Combine(_dir, "logs");
            // Concatenates every file under logs in the copy, or returns empty if the program has
            // not created that folder yet.
            return Directory.Exists(logs) ? string.Concat(Directory.GetFiles(logs).Select(f => File.ReadAllText(f))) : "";
        }

        private void SetConfig(string element, string value)
        {
            string cfg = Path.Combine(_dir, "MELLETRA.cfg");
            string text = File.ReadAllText(cfg);
            int at = text.IndexOf("<" + element + ">");
            // end points just past the closing tag, which is the name plus three characters for
            // "</" and ">". The whole element, tags included, is therefore replaced by value. For
            // example, SetConfig("Version", "") removes the Version element entirely. Only the
            // first occurrence is touched.
            int end = text.IndexOf("</" + element + ">") + element.Length + 3;
            File.WriteAllText(cfg, text.Substring(0, at) + value + text.Substring(end));
        }

        [Fact]
        public void TheFirstStartWritesTheShortcutAndDownloadsTheNewerPackage()
        {
            // Loads the copy's config into GlobalConfig, so the test reads the same Upgrade
            // manifest the program will read.
            XmlHelper.ReadBKBXML(Path.Combine(_dir, "MELLETRA.cfg"));
            Start();

            string zip = Path.Combine(_dir, "a.zip");
            string md5 = XmlHelper.ReadServerXML(GlobalConfig.Upgrade).MD5;
            // Until polls the condition with a limit of 30. The package counts only once its MD5
            // matches the manifest, so a partly written file does not pass.
            Assert.True(TestServer.Until(() => File.Exists(zip) && MD5Helper.GetMD5HashFromFile(zip) == md5, 30));
            string shortcut = File.ReadAllText(Path.Combine(_dir, MELLETRA.Resources.Messages.BKB_Startup));
            // The startup shortcut is read as text and must point at the exe inside the copy.
            Assert.Contains("TargetPath=" + Path.Combine(_dir, "MELLETRA.exe"), shortcut);
            Assert.DoesNotContain("ERROR", Log());
            // past the https probe and on to the main window
            Assert.Contains(Running(), p => p.Contains("MELLETRA.exe"));
        }

        [Fact]
        public void AValidPackageIsHandedToTheUpdaterAndTheProgramComesBackNewer()
        {
            XmlHelper.ReadBKBXML(Path.Combine(_dir, "MELLETRA.cfg"));
            AppInformation app = XmlHelper.ReadServerXML(GlobalConfig.Upgrade);
            // The manifest's package is placed in the copy beforehand, so the program takes the
            // install path instead of downloading.
            new WebClient().DownloadFile(app.Url, Path.Combine(_dir, "a.zip"));

            Start();

            // Three things must happen: the package disappears, the config's Version becomes the
            // manifest's, and a MELLETRA.exe process runs again in the copy. The five-second pause
            // then checks that it stays up and that no new a.zip appears.
            Assert.True(TestServer.Until(() => !File.Exists(Path.Combine(_dir, "a.zip")), 30));
            Assert.True(TestServer.Until(() => File.ReadAllText(Path.Combine(_dir, "MELLETRA.cfg")).Contains("<Version>" + app.Version + "</Version>"), 30));
            Assert.True(TestServer.Until(() => Running().Any(p => p.Contains("MELLETRA.exe")), 30));
            Thread.Sleep(5000);
            Assert.Contains(Running(), p => p.Contains("MELLETRA.exe"));
            Assert.False(File.Exists(Path.Combine(_dir, "a.zip")));
        }

        /// <summary>
        /// The config checks run Program.Main in this process, in the copy, and close the box as a user would.
        /// </summary>
        [Theory]
        [InlineData("Version", "配置文件内容不完整：")]
        [InlineData("UpApp", "配置文件内容不完整：")]
        [InlineData(null, "配置文件不存在：")]
        public void AMissingOrIncompleteConfigShowsTheBoxIsLoggedAndEndsTheStart(string missing, string logged)
        {
            string cfg = Path.Combine(_dir, "MELLETRA.cfg");
            // Either the config file is removed or one element is cut out by SetConfig. These give
            // the two logged messages matched below.
            if (missing == null)
            {
                File.Delete(cfg);
            }
            else
            {
                SetConfig(missing, "");
            }
            string box = null;
            // A WinForms timer ticks on the thread that pumps messages, so it runs while Main
            // waits on the notify box. It finds the box by its caption, records it and closes it.
            var closer = new System.Windows.Forms.Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                Form shown = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == Messages.BKB_MSGNotify);
                if (shown != null)
                {
                    box = shown.Text;
                    shown.Close();
                }
            };
            string oldDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = _dir;
            try
            {
                // as in a new process
                GlobalConfig.RestApiHost = GlobalConfig.Version = GlobalConfig.UpApp = null;
                // Disposed if an earlier run of Main in this test process left it set.
                if (Program.ProgramStarted != null)
                {
                    Program.ProgramStarted.Dispose();
                }
                closer.Start();
                // Main is private, so it is found by reflection and given an empty argument array.
                typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
            }
            finally
            {
                closer.Dispose();
                Environment.CurrentDirectory = oldDirectory;
            }

            Assert.Equal(Messages.BKB_MSGNotify, box);
            // The log is read from this test process's own logs folder, because Main ran here and
            // not in the copy. The message must end with the full path of the config.
            string log = string.Concat(Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs")).Select(f => File.ReadAllText(f)));
            Assert.Contains("ERROR " + logged + cfg, log);
            Assert.False(File.Exists(Path.Combine(_dir, "a.zip")));
        }
    }
}
