namespace MELLETRA.Utility
{
    /// <summary>
    /// bkb背景服務的資訊定義加解密與串接token，
    /// 此物件必須傳送給服務
    /// </summary>
    public class SafeInfo
    {
        /// <summary>
        /// 是否加密傳送資料
        /// </summary>
        public bool SafeLock { get; set; }

        /// <summary>
        /// 是否加密使用此屬性
        /// </summary>
        public string SafePwd { get; set; }
    }
}
