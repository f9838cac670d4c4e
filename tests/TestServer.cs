using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MELLETRA.Utility;
using Newtonsoft.Json.Linq;
using Xunit;

// The tests share the program's statics, working folder and services: they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MELLETRA.Tests
{
    /// <summary>
    /// Where the services that `make test` starts are, and the student the server's data file names.
    /// </summary>
    static class TestServer
    {
        public static readonly string RepoRoot = FindRoot();
        public static readonly JObject Data = JObject.Parse(File.ReadAllText(Path.Combine(RepoRoot, "stubs", "server", "data.json")));
        public static readonly string FirstToken = (string)Data["student"]["Token"];

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "server")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }

        /// <summary>Points the program at the server stand-in, logged in as the data file's student or not.</summary>
        public static void Use(bool loggedIn)
        {
            Global.ServerHost = "http://localhost:5050/";
            Global.UserToken = loggedIn ? FirstToken : null;
        }

        public static string Log()
        {
            using (var reader = new StreamReader(new FileStream(Path.Combine(RepoRoot, ".run", "server.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>How many requests the server stand-in has logged whose line starts so.</summary>
        public static int Requests(string start)
        {
            return Log().Split('\n').Count(l => l.StartsWith(start));
        }

        /// <summary>Waits, handling window messages, until done or the time is up; answers done.</summary>
        public static bool Until(Func<bool> done, int seconds)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < deadline)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }
    }
}
