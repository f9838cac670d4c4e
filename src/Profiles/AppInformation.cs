/*
 * One entry of the update list: Url, MD5 and Version describe the main package that UpBKBScheduler
 * downloads, while the Up-prefixed trio describes the updater program that UpUpdaterScheduler
 * replaces.
 */
namespace MELLETRA.Profiles
{
    /// <summary>
    /// 升级清单中的一个程序
    /// </summary>
    public class AppInformation
    {
        public string Id { get; set; }
        public string Url { get; set; }
        public string Version { get; set; }
        public string MD5 { get; set; }
        public string UpUrl { get; set; }
        public string UpMD5 { get; set; }
        public string UpVersion { get; set; }
    }
}
