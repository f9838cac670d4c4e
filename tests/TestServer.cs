using System;
using System.IO;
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
    }
}
