/*
 * Process-wide update state that must be filled before either scheduler starts, since both read
 * App and UpBKBScheduler also reads ZipFileName.
 */
using MELLETRA.Profiles;

namespace MELLETRA.Update
{
    /// <summary>
    /// 本次启动读到的升级信息
    /// </summary>
    public static class AutoUpdaterConfig
    {
        public static AppInformation App { get; set; }

        /// <summary>
        /// 下载的升级包
        /// </summary>
        public static string ZipFileName { get; set; }
    }
}
