using System.Configuration;

namespace MELLETRA.Utility
{
    /// <summary>
    /// 读取 App.config 的 appSettings
    /// </summary>
    public static class ConfigHelper
    {
        public static string GetAppConfig(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
