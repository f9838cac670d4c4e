// Stand-in for the program's updater (the maker's own Updater.exe, not to be had): waits for the
// program to end, extracts a.zip from its own folder over that folder, deletes it and starts
// MELLETRA.exe again (Mono's Process.Start runs a managed .exe through mono itself).
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;

namespace Updater
{
    internal static class Program
    {
        private static void Main()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string zipFile = Path.Combine(folder, "a.zip");
            try
            {
                // 等待主程序退出
                Thread.Sleep(1000);
                using (ZipArchive zip = ZipFile.OpenRead(zipFile))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string target = Path.Combine(folder, entry.FullName);
                        if (entry.Name.Length == 0)
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
            }
            // 失败也删除，免得下次启动又交给升级程序
            File.Delete(zipFile);
            Process.Start(new ProcessStartInfo(Path.Combine(folder, "MELLETRA.exe")) { WorkingDirectory = folder });
        }
    }
}
