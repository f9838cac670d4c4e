/*
 * Copies a file and overwrites an existing destination; it returns true whenever the copy
 * finished, and any failure arrives as an exception, never as false.
 */
using System.IO;

namespace BKB.Utility
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public class FileOperationHelper
    {
        public static bool CopyFileWith(string sourcePath, string destPath)
        {
            File.Copy(sourcePath, destPath, true);
            return true;
        }
    }
}
