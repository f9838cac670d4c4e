// Stand-in for IWshRuntimeLibrary, the Windows Script Host's shortcut COM API (Windows only): a
// shortcut is a small text file of its own, one "Name=value" line per field; CreateShortcut reads
// back what an earlier Save wrote at that path, Save writes the fields again.
using System.Collections.Generic;
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { set; }
        int WindowStyle { set; }
        string IconLocation { set; }
        void Save();
    }

    public class WshShell
    {
        /// <summary>
        /// 返回 IWshShortcut；路径上已有快捷方式时带回其内容
        /// </summary>
        public object CreateShortcut(string path)
        {
            Shortcut shortcut = new Shortcut(path);
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int i = line.IndexOf('=');
                    if (i > 0)
                    {
                        shortcut.Fields[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                }
            }
            return shortcut;
        }
    }

    internal class Shortcut : IWshShortcut
    {
        private readonly string _path;
        internal readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

        internal Shortcut(string path)
        {
            _path = path;
        }

        public string TargetPath
        {
            get { string value; return Fields.TryGetValue("TargetPath", out value) ? value : ""; }
            set { Fields["TargetPath"] = value; }
        }

        public string WorkingDirectory { set { Fields["WorkingDirectory"] = value; } }

        public int WindowStyle { set { Fields["WindowStyle"] = value.ToString(); } }

        public string IconLocation { set { Fields["IconLocation"] = value; } }

        public void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> field in Fields)
            {
                lines.Add(field.Key + "=" + field.Value);
            }
            File.WriteAllLines(_path, lines);
        }
    }
}
