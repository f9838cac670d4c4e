/*
 * Forwards error and info messages to one NLog logger named after this class; msg is a format
 * string, so "{0}" is filled from args, as the update schedulers use it.
 */
using NLog;

namespace BKB.Utility
{
    /// <summary>
    /// 日志帮助类，写入 NLog.config 配置的日志文件
    /// </summary>
    public class NLogHelper
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        public static void Error(string msg, params object[] args)
        {
            _logger.Error(msg, args);
        }

        public static void Info(string msg, params object[] args)
        {
            _logger.Info(msg, args);
        }
    }
}
