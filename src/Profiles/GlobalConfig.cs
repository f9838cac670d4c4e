/*
 * Process-wide settings held in static properties that any code can read or assign. Nothing here
 * loads or checks them, so each value stays null until something sets it, and the last assignment
 * wins.
 */
namespace MELLETRA.Profiles
{
    /// <summary>
    /// 程序运行时的全局配置，由配置文件与注册表读入
    /// </summary>
    public static class GlobalConfig
    {
        /// <summary>
        /// 扫描鼠标输出的图片文件
        /// </summary>
        public static string ScanImageDirectory { get; set; }

        public static string RestApiHost { get; set; }

        /// <summary>
        /// 升级清单的地址
        /// </summary>
        public static string Upgrade { get; set; }

        public static string Version { get; set; }

        /// <summary>
        /// 升级程序的文件名
        /// </summary>
        public static string UpApp { get; set; }

        public static string UpgradeAppVersion { get; set; }
    }
}
