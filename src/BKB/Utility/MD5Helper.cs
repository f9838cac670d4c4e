/*
 * Hashes a file's bytes with MD5 and writes each of the 16 bytes as two lowercase hex digits,
 * giving a 32-character string, the form the update schedulers compare against.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BKB.Utility
{
    /// <summary>
    /// 文件的 MD5，小写十六进制
    /// </summary>
    public class MD5Helper
    {
        public static string GetMD5HashFromFile(string path)
        {
            // FileShare.Read lets other readers keep the file open; a missing file throws instead
            // of returning.
            using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(file);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
