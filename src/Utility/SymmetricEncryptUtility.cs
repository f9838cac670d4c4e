/*
 * Encrypts and decrypts UTF-8 text with Triple DES and exchanges the ciphertext as Base64 strings.
 * Key and IV live in static properties shared by all instances: the constructor overwrites them,
 * and the public-key getters load them from the Base64 app settings S_KEY and S_IV while they are
 * still null. TestHelper uses PublicKeyInstance to decrypt the SAS tokens the server returns.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MELLETRA.Utility
{
    #region 加解密 DES

    public class SymmetricEncryptUtility : IDisposable
    {
        /// <summary>
        /// Static, so constructing any instance with another key changes the key that every
        /// instance uses from then on.
        /// </summary>
        public static byte[] KEY { get; set; }

        public static byte[] IV { get; set; }

        public static byte[] SymmetricPublicKey
        {
            get
            {
                // Loaded only while KEY is null; a missing setting throws, and a value that is not
                // Base64 makes Convert throw FormatException.
                if (KEY == null)
                {
                    string key = ConfigHelper.GetAppConfig("S_KEY");
                    if (string.IsNullOrEmpty(key))
                    {
                        throw new Exception("web.config appsettings not foud S_KEY set.");
                    }
                    KEY = Convert.FromBase64String(key);
                }
                return KEY;
            }
        }

        public static byte[] SymmetricPublicIV
        {
            get
            {
                if (IV == null)
                {
                    string iv = ConfigHelper.GetAppConfig("S_IV");
                    if (string.IsNullOrEmpty(iv))
                    {
                        throw new Exception("web.config appsettings not foud S_IV set.");
                    }
                    IV = Convert.FromBase64String(iv);
                }
                return IV;
            }
        }

        /// <summary>
        /// 系统全局的秘钥和盐
        /// </summary>
        public static SymmetricEncryptUtility PublicKeyInstance
        {
            get
            {
                // Each read returns a new instance with its own provider, which Dispose clears.
                return new SymmetricEncryptUtility(SymmetricPublicKey, SymmetricPublicIV);
            }
        }

        /// <summary>
        /// 初始化加密提供程序
        /// </summary>
        private TripleDESCryptoServiceProvider _tDESalg = new TripleDESCryptoServiceProvider();

        /// <summary>
        /// 填充密钥
        /// </summary>
        public SymmetricEncryptUtility(byte[] key, byte[] iv)
        {
            // These assignments write the static properties, not instance fields, so
            // SymmetricPublicKey and SymmetricPublicIV afterwards return whatever was assigned
            // last.
            KEY = key;
            IV = iv;
        }

        /// <summary>
        /// 加密的字符串
        /// </summary>
        public string EncryptText(string data)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // FlushFinalBlock writes the last padded block, which is why ms.ToArray is read
                // only after it.
                using (CryptoStream cs = new CryptoStream(ms, _tDESalg.CreateEncryptor(KEY, IV), CryptoStreamMode.Write))   //创建加密器
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(data); 
                    cs.Write(bytes, 0, bytes.Length);
                    cs.FlushFinalBlock();
                    var encodedText = Convert.ToBase64String(ms.ToArray());
                    cs.Close();
                    ms.Close();
                    return encodedText;
                }
            }
        }

        /// <summary>
        /// 解密数据
        /// </summary>
        public string DecryptText(string data)
        {
            // Decrypted text is never longer than the ciphertext, so a buffer of the ciphertext's
            // length is large enough; only the bytes returned by this single Read are decoded.
            byte[] bytes = Convert.FromBase64String(data);
            using (MemoryStream ms = new MemoryStream(bytes))
            {
                using (CryptoStream cs = new CryptoStream(ms, _tDESalg.CreateDecryptor(KEY, IV), CryptoStreamMode.Read))//创建解密器
                {
                    var len = bytes.Length;
                    byte[] buffer = new byte[len];
                    int read = cs.Read(buffer, 0, buffer.Length);
                    var decodedText = Encoding.UTF8.GetString(buffer, 0, read);
                    cs.Close();
                    ms.Close();
                    return decodedText;
                }
            }
        }

        public void Dispose()
        {
            _tDESalg.Clear();
            _tDESalg.Dispose();
        }
    }

    #endregion
}
