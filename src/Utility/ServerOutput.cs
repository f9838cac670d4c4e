using System;

namespace MELLETRA.Utility
{
    /// <summary>
    /// WCF所有的介面參數都必需回傳ServerOutput
    /// </summary>
    /// <typeparam name="T">類別不可為底層類別（Object?）</typeparam>
    public class ServerOutput<T>
    {
        /// <summary>
        /// 接口是否成功
        /// </summary>
        public bool IsSuccess
        {
            get;
            set;
        }

        /// <summary>
        /// 接口返回的資料
        /// 当IsSuccess=False时,此参数无效
        /// </summary>
        public T Data
        {
            // Data is meaningful only when IsSuccess is true; otherwise OutputMessage carries the
            // reason.
            get;
            set;
        }

        /// <summary>
        /// 接口返回消息（表示本次处理成功还是失敗的原因）
        /// </summary>
        public string OutputMessage
        {
            get;
            set;
        }
    }
}
