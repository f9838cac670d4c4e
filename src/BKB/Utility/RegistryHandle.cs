/*
 * Opens one read-only subkey under HKEY_LOCAL_MACHINE at construction and reads named values from
 * it until disposed. A missing subkey leaves the key null, so every read then returns null, as it
 * also does after Dispose.
 */
using System;
using Microsoft.Win32;

namespace BKB.Utility
{
    /// <summary>
    /// 读取 HKEY_LOCAL_MACHINE 下某个子键的值
    /// </summary>
    public class RegistryHandle : IDisposable
    {
        private RegistryKey _key;

        public RegistryHandle(string subKeyPath)
        {
            _key = Registry.LocalMachine.OpenSubKey(subKeyPath);
        }

        /// <summary>
        /// 子键或值不存在时返回 null
        /// </summary>
        public string GetRegistrySubValueBy(string valueName)
        {
            if (_key == null)
            {
                return null;
            }
            object value = _key.GetValue(valueName);
            // Any value type is turned into a string, so a DWORD comes back as its decimal text.
            return value == null ? null : value.ToString();
        }

        public void Dispose()
        {
            if (_key != null)
            {
                _key.Close();
                _key = null;
            }
        }
    }
}
