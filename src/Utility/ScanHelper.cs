/*
 * Holds a single process-wide scan state in a lazily created instance, plus a delegate shape for
 * passing a new scan image path. ScanState has no checks, so any int can be stored besides 0 and
 * 1.
 */
namespace MELLETRA.Utility
{
    public delegate void ScanImageChangedEventHandler(object sender, string newScanImagePath);

    /// <summary>
    /// 扫描状态：0 等待扫描，1 已收到扫描图片
    /// </summary>
    public class ScanHelper
    {
        private static ScanHelper _instance;
        public static ScanHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ScanHelper();
                }
                return _instance;
            }
        }

        public int ScanState { get; set; }
    }
}
