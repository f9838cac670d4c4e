/*
 * Fetches storage access strings and storage container details from REST endpoints through
 * RestHelper. The two SAS methods each send a GET request, read the Data field of the JSON reply
 * and decrypt it on every call. Container details are fetched once and kept in a static field
 * until ClearSchoolStorageSAS empties it.
 */
using MELLETRA.Entity;

namespace MELLETRA.Utility
{
    /// <summary>
    /// 存储空间帮助类
    /// </summary>
    class StorageHelper
    {
        private static StorageHelper _Instance;

        /// <summary>
        /// 实例
        /// </summary>
        public static StorageHelper Instance
        {
            get
            {
                // The instance is built on the first read and reused afterwards.
                if (_Instance == null)
                {
                    _Instance = new StorageHelper();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The private constructor makes Instance the only way to get an object, though the other
        /// members here are static.
        /// </summary>
        private StorageHelper()
        {
        }

        /// <summary>
        /// 获取SBKB核心空间的SAS
        /// </summary>
        /// <returns></returns>
        public static string GetCoreStorageSAS()
        {
            var request = new RestSharp.RestRequest(Resources.Resources.Storage_GetCoreStorageSAS, RestSharp.Method.GET);
            var response = RestHelper.Instance.Execute(request);
            // The reply must be a JSON object; if it has no Data field, json["Data"] is null and
            // the ToString call throws.
            var json = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(response.Content);
            return SymmetricEncryptUtility.PublicKeyInstance.DecryptText(json["Data"].ToString());
        }

        /// <summary>
        /// 获取学校空间存储的SAS
        /// </summary>
        /// <returns></returns>
        public static string GetSchoolStorageSAS()
        {
            var request = new RestSharp.RestRequest(Resources.Resources.Storage_GetSchoolStorageSAS, RestSharp.Method.GET);
            var response = RestHelper.Instance.Execute(request);
            var json = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(response.Content);
            return SymmetricEncryptUtility.PublicKeyInstance.DecryptText(json["Data"].ToString());
        }

        private static StorageContainer _storageContainer;
        /// <summary>
        /// 存储信息
        /// </summary>
        public static StorageContainer storageContainer
        {
            get
            {
                // A request is sent only when the cache is null; if the reply's Data is null, the
                // next read requests again.
                if (_storageContainer == null)
                {
                    var request = new RestSharp.RestRequest(Resources.Resources.Storage_GetStorageContainer, RestSharp.Method.GET);
                    _storageContainer= RestHelper.Instance.Execute<BaseEntity<StorageContainer>>(request).Data;
                }
                return _storageContainer;
            }
        }

        /// <summary>
        /// 清空学校空间
        /// </summary>
        public static void ClearSchoolStorageSAS()
        {
            // Only the cached container is cleared, so the next storageContainer read fetches it
            // again; the SAS methods keep no cache and are not affected.
            _storageContainer = null;
        }
    }
}
