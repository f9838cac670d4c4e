/*
 * Produces strings for naming: a 17-digit local timestamp down to milliseconds, a 32-digit GUID
 * without hyphens, and an HH:mm:ss display of a millisecond duration.
 */
using System;

namespace BKB.Utility
{
    /// <summary>
    /// 生成文件名用的时间串、GUID，以及时长的显示
    /// </summary>
    public class IDHelper
    {
        public static string GetTimeString()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }

        public static string GetGuidString()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// 毫秒转为 HH:mm:ss
        /// </summary>
        public static string DurationToHMS(long duration)
        {
            TimeSpan span = TimeSpan.FromMilliseconds(duration);
            // Hours come from TotalHours, so they pass 24 without wrapping: 90061000 ms gives
            // "25:01:01".
            return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
        }
    }
}
