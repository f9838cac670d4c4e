/*
 * Replaces the updater program in the current directory with a freshly downloaded copy, on a
 * background thread. The download goes to a temporary file, is checked against App.UpMD5, and only
 * then overwrites GlobalConfig.UpApp.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using BKB.Utility;
using MELLETRA.Profiles;

namespace MELLETRA.Update
{
    /// <summary>
    /// 后台下载新的升级程序，MD5 相符才替换工作目录中的 GlobalConfig.UpApp
    /// </summary>
    public static class UpUpdaterScheduler
    {
        public static void Start()
        {
            new Thread(Run) { IsBackground = true }.Start();
        }

        internal static void Run()
        {
            // Resolved against the process's current directory at the moment Run executes.
            string upApp = Path.Combine(Environment.CurrentDirectory, GlobalConfig.UpApp);
            // 先下载到临时文件，校验通过后再替换
            string tempFile = upApp + ".download";
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(AutoUpdaterConfig.App.UpUrl, tempFile);
                }
                if (MD5Helper.GetMD5HashFromFile(tempFile) == AutoUpdaterConfig.App.UpMD5)
                {
                    File.Copy(tempFile, upApp, true);
                }
                else
                {
                    NLogHelper.Error("升级程序 MD5 不符：{0}", AutoUpdaterConfig.App.UpUrl);
                }
                // The temporary file is removed after a match as well as after a mismatch.
                File.Delete(tempFile);
            }
            catch (Exception e)
            {
                NLogHelper.Error(e.Message);
            }
        }
    }
}
