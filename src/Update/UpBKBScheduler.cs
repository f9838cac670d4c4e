/*
 * Downloads the main update package on a background thread, then checks its MD5 against
 * AutoUpdaterConfig.App.MD5 and deletes the file on mismatch, so only a matching package stays at
 * ZipFileName.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using BKB.Utility;

namespace MELLETRA.Update
{
    /// <summary>
    /// 后台下载升级包到 AutoUpdaterConfig.ZipFileName，MD5 不符则删除；下次启动时交给升级程序
    /// </summary>
    public static class UpBKBScheduler
    {
        public static void Start()
        {
            // A background thread, so it does not keep the process alive on exit.
            new Thread(Run) { IsBackground = true }.Start();
        }

        internal static void Run()
        {
            string zipFileName = AutoUpdaterConfig.ZipFileName;
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(AutoUpdaterConfig.App.Url, zipFileName);
                }
                // Both sides are compared as plain strings in lowercase hex, so App.MD5 must be
                // given in that form to match.
                if (MD5Helper.GetMD5HashFromFile(zipFileName) != AutoUpdaterConfig.App.MD5)
                {
                    NLogHelper.Error("升级包 MD5 不符，已删除：{0}", AutoUpdaterConfig.App.Url);
                    File.Delete(zipFileName);
                }
            }
            catch (Exception e)
            {
                NLogHelper.Error(e.Message);
            }
        }
    }
}
