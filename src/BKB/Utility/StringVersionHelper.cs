/*
 * Packs a dotted version into one long, four digits per part, so versions compare as numbers:
 * "1.2.3" gives 1000200030000 and "1.2.10" gives 1000200100000. Parts past the fourth are ignored,
 * and a non-numeric part throws from long.Parse.
 */
namespace BKB.Utility
{
    /// <summary>
    /// 版本号（如 1.2.3.4）转为可比较大小的数值
    /// </summary>
    public class StringVersionHelper
    {
        /// <summary>
        /// 最多四段，每段 0-9999；缺少的段按 0 计
        /// </summary>
        public static long StringToLong(string version)
        {
            string[] parts = version.Trim().Split('.');
            long result = 0;
            for (int i = 0; i < 4; i++)
            {
                result = result * 10000 + (i < parts.Length ? long.Parse(parts[i]) : 0);
            }
            return result;
        }
    }
}
