/*
 * Checks and creates directories. Creation makes every missing parent and succeeds when the
 * directory already exists. Only IOException becomes a logged false; other failures, such as
 * denied access or an invalid path, still throw.
 */
using System.IO;

namespace BKB.Utility
{
    /// <summary>
    /// 目录操作
    /// </summary>
    public class PathOperationHelper
    {
        public static bool IsExistedBy(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// 创建目录，失败时返回 false
        /// </summary>
        public static bool CreatePathWith(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (IOException e)
            {
                NLogHelper.Error(e.Message);
                return false;
            }
        }
    }
}
