/*
 * Two subkey paths for the same install: one under WOW6432Node, where 64-bit Windows places 32-bit
 * programs' keys, and one at the plain location.
 */
namespace MELLETRA.Profiles
{
    /// <summary>
    /// 扫描鼠标程序在 HKEY_LOCAL_MACHINE 下的安装信息
    /// </summary>
    public static class RegistryKeys
    {
        public static string MouseInstall64bitPath = @"SOFTWARE\WOW6432Node\ScannerMouse";

        public static string MouseInstall32bitPath = @"SOFTWARE\ScannerMouse";
    }
}
