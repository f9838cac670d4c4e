/*
 * Builds blob URIs for two storage areas, the school container used for personal resources and the
 * core container used for cloud resources, and hands each URI with a SAS token to AzureHelper to
 * upload, download, delete or stream. Every method fetches a token from StorageHelper and formats
 * the URI from the account and container names in StorageHelper.storageContainer plus the file
 * name. It returns false, null or an empty string when an argument or the token is missing. The
 * URL builders embed the token to give a directly usable link, and the two html methods rewrite
 * every source found in a markup string into such a link. StorageHelper.storageContainer must
 * already be populated, because every URI is built from its names.
 */
using MELLETRA.Entity;
using MELLETRA.Resources;
using MELLETRA.Utility.Azure;
using BKB.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace MELLETRA.Utility
{
    /// <summary>
    /// Space Storage Helper class
    /// </summary>
    class SpaceStorageHelper
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards; the class keeps no other
        /// state, so each call works from a token fetched at that moment.
        /// </summary>
        static SpaceStorageHelper _spaceStorageHelper;
        public static SpaceStorageHelper Instance
        {
            get
            {
                if (_spaceStorageHelper == null)
                {
                    _spaceStorageHelper = new SpaceStorageHelper();
                }
                return _spaceStorageHelper;
            }
        }

        #region 将图片上传到我的资源
        /// <summary>
        /// Uploads an in-memory image stream to the school container under the blob name fileName
        /// and returns AzureHelper's result.
        /// </summary>
        public bool UpLoadImageStream(string fileName, Stream stream)
        {
            if (string.IsNullOrEmpty(fileName) || stream == null)
            {
                return false;
            }
            // A token is requested on every call rather than kept here, and an empty token stops
            // the operation before any URI is built.
            string saPublicToken = StorageHelper.GetSchoolStorageSAS();
            if (string.IsNullOrEmpty(saPublicToken))
            {
                return false;
            }
            // Azure_FileUrlWithoutToken is filled with account, container and file name in that
            // order, and the token goes to AzureHelper as a separate argument.
            Uri fileUri = new Uri(string.Format(Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName));
            return MELLETRA.Utility.Azure.AzureHelper.Instance.UploadImageBy(saPublicToken, fileUri, stream);
        }
        #endregion

        #region 将本地截图上传到我的资源
        /// <summary>
        /// Works like the stream upload but reads the image from localImageFileName on disk;
        /// fileName is the blob name in storage, not the local path.
        /// </summary>
        public bool UpLoadMyResourceImageFileBy(string fileName, string localImageFileName)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(localImageFileName))
            {
                return false;
            }
            string saPublicToken = StorageHelper.GetSchoolStorageSAS();
            if (string.IsNullOrEmpty(saPublicToken))
            {
                return false;
            }
            Uri fileUri = new Uri(string.Format(Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName));
            return MELLETRA.Utility.Azure.AzureHelper.Instance.UploadImageBy(saPublicToken, fileUri, localImageFileName);
        }
        #endregion

        #region 上传我的资源
        /// <summary>
        /// 上传我的资源
        /// </summary>
        public bool UpLoadMyResourceBy(string fileName, string localFileName)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(localFileName))
            {
                return false;
            }
            string saPublicToken = StorageHelper.GetSchoolStorageSAS();
            if (string.IsNullOrEmpty(saPublicToken))
            {
                return false;
            }
            Uri fileUri = new Uri(string.Format(Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName));
            // Non-image files go through UploadFileBy instead of the image upload;
            // TestHelper.updatefile picks between the two by file extension.
            return MELLETRA.Utility.Azure.AzureHelper.Instance.UploadFileBy(saPublicToken, fileUri, localFileName);
        }
        #endregion

        #region 删除我的资源
        /// <summary>
        /// 删除我的资源
        /// </summary>
        public bool DeleteMyResourceBy(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            string saPublicToken = StorageHelper.GetSchoolStorageSAS();
            if (string.IsNullOrEmpty(saPublicToken))
            {
                return false;
            }
            Uri fileUri = new Uri(string.Format(Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName));
            // AzureHelper's result is returned directly, so false covers both a missing argument
            // or token and a failed delete.
            return MELLETRA.Utility.Azure.AzureHelper.Instance.DeleteBlobBy(saPublicToken, fileUri);
        }
        #endregion

        #region 下载我的资源
        /// <summary>
        /// 下载我的资源
        /// </summary>
        public bool DownLoadMyResourceBy(string fileName,string localFileName)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            string saPublicToken = StorageHelper.GetSchoolStorageSAS();
            if (string.IsNullOrEmpty(saPublicToken))
            {
                return false;
            }
            Uri fileUri = new Uri(string.Format(Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName));
            // Downloads the school blob to localFileName without passing a hash, unlike
            // DownLoadMyResourceByMD5.
            return MELLETRA.Utility.Azure.AzureHelper.Instance.DownLoadFileBy(saPublicToken, fileUri, localFileName);
        }
        /// <summary>
        /// 下载我的资源带MD5的
        /// </summary>
        public bool DownLoadMyResourceByMD5(string fileName,string localFileName)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(localFileName))
            {
                return false;
            }
            // The target folder is created first so the download has a directory to write into.
            if (!Directory.Exists(Path.GetDirectoryName(localFileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(localFileName));
            }
            // localMD5 stays empty when there is no local copy; otherwise the hash of the existing
            // file is passed to AzureHelper together with the URI.
            string localMD5 = string.Empty;
            if (File.Exists(localFileName))
            {
                localMD5 = MD5Helper.GetMD5HashFromFile(localFileName);
            }

            string saPublicToken = StorageHelper.GetSchoolStorageSAS();
            if (string.IsNullOrEmpty(saPublicToken))
            {
                return false;
            }
            Uri fileUri = new Uri(string.Format(Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName));
            return MELLETRA.Utility.Azure.AzureHelper.Instance.DownLoadFileBy(saPublicToken, fileUri, localFileName, localMD5);
        }
        #endregion

        #region 获取我的资源缓存
        /// <summary>
        /// Returns the blob content as a stream, or null when the name or token is missing; this
        /// method does not dispose the stream.
        /// </summary>
        public Stream GetMyResourceStreamBy(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            string saPublicToken = StorageHelper.GetSchoolStorageSAS();
            if (string.IsNullOrEmpty(saPublicToken))
            {
                return null;
            }
            Uri fileUri = new Uri(string.Format(Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName));
            return MELLETRA.Utility.Azure.AzureHelper.Instance.GetBlobStreamBy(saPublicToken, fileUri);
        }
        #endregion

        /// <summary>
        /// Azure_FileUrl takes the token as its fourth argument, so the result is a link that
        /// already carries the school SAS; an empty string means there was no name or no token.
        /// </summary>
        public string GetMyResourceUrl(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            string saPublicToken = StorageHelper.GetSchoolStorageSAS();
            if (string.IsNullOrEmpty(saPublicToken))
            {
                return string.Empty;
            }
            return string.Format(Config.Azure_FileUrl, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName, saPublicToken);
        }

        #region 云端资源

        /// <summary>
        /// Core-container counterpart of GetMyResourceUrl, signed with the core SAS instead of the
        /// school one.
        /// </summary>
        public string GetCloudResourceUrl(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            string coreToken = StorageHelper.GetCoreStorageSAS();
            if (string.IsNullOrEmpty(coreToken))
            {
                return string.Empty;
            }
            return string.Format(Config.Azure_FileUrl, StorageHelper.storageContainer.CoreStorageAccount, StorageHelper.storageContainer.CoreContainerName, fileName, coreToken);
        }


        /// <summary>
        /// 云端资源
        /// </summary>
        public bool DownLoadCloudResourceBy(string fileName, string localFileName)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            // Cloud methods pair GetCoreStorageSAS with CoreStorageAccount and CoreContainerName,
            // so each token matches the account it addresses.
            string coreToken = StorageHelper.GetCoreStorageSAS();
            if (string.IsNullOrEmpty(coreToken))
            {
                return false;
            }
            Uri fileUri = new Uri(string.Format(Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.CoreStorageAccount, StorageHelper.storageContainer.CoreContainerName, fileName));
            return MELLETRA.Utility.Azure.AzureHelper.Instance.DownLoadFileBy(coreToken, fileUri, localFileName);
        }
        /// <summary>
        /// Mirrors DownLoadMyResourceByMD5 for the core container: it creates the folder, hashes
        /// any existing local file and passes that hash on.
        /// </summary>
        public bool DownLoadCloudResourceByMD5(string fileName, string localFileName)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(localFileName))
            {
                return false;
            }
            if (!Directory.Exists(Path.GetDirectoryName(localFileName)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(localFileName));
            }
            string localMD5 = string.Empty;
            if (File.Exists(localFileName))
            {
                localMD5 = MD5Helper.GetMD5HashFromFile(localFileName);
            }

            string coreToken = StorageHelper.GetCoreStorageSAS();
            if (string.IsNullOrEmpty(coreToken))
            {
                return false;
            }
            Uri fileUri = new Uri(string.Format(Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.CoreStorageAccount, StorageHelper.storageContainer.CoreContainerName, fileName));
            return MELLETRA.Utility.Azure.AzureHelper.Instance.DownLoadFileBy(coreToken, fileUri, localFileName, localMD5);
        }
        /// <summary>
        /// Streams a core-container blob, returning null when the name or token is missing.
        /// </summary>
        public Stream GetCloudResourceStreamBy(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            string coreToken = StorageHelper.GetCoreStorageSAS();
            if (string.IsNullOrEmpty(coreToken))
            {
                return null;
            }
            Uri fileUri = new Uri(string.Format(Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.CoreStorageAccount, StorageHelper.storageContainer.CoreContainerName, fileName));
            return MELLETRA.Utility.Azure.AzureHelper.Instance.GetBlobStreamBy(coreToken, fileUri);
        }
        #endregion


        /// <summary>
        /// Unlike the other builders, this one takes the token from the caller and fetches none, so
        /// getFileNameReplaceFullName can fetch one school SAS and reuse it for every source in a
        /// document. An empty personToken still yields a URL, with an empty token part.
        /// </summary>
        public string GetPersonFileStringUrl(string personToken, string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            string url = string.Format(Config.Azure_FileUrl, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName, personToken);
            return url;
        }

        public string getCloudToken()
        {

            // The endpoint uses the Azure China blob host with the core account and container, and
            // ends in a slash so blob names can be appended.
            string storageEndPoint = string.Format("https://{0}.blob.core.chinacloudapi.cn/{1}/", StorageHelper.storageContainer.CoreStorageAccount, StorageHelper.storageContainer.CoreContainerName);
            string coreToken = StorageHelper.GetCoreStorageSAS();
            // Serialized as an object with StorageEndPoint and Token fields; the token is not
            // checked here and is serialized as returned, even when empty.
            var obj = new { StorageEndPoint = storageEndPoint, Token = coreToken };
            return JsonConvert.SerializeObject(obj);
        }

        #region html字符串转换方式
        /// <summary>
        /// Rewrites each source that HtmlStringHelper.GetOldSrc finds in the markup into a full
        /// school-container link carrying the SAS. It returns the input unchanged when the markup
        /// is empty, has no sources or no token can be obtained, or when any step throws.
        /// </summary>
        public string getFileNameReplaceFullName(string htmlString)
        {
            if (string.IsNullOrEmpty(htmlString))
            {
                return htmlString;
            }
            try
            {
                string resultStr = htmlString;
                List<string> resultList = HtmlStringHelper.Instance.GetOldSrc(resultStr);
                if (resultList.Count == 0)
                {
                    return htmlString;
                }
                // One token is fetched for the whole document, not one per source.
                string sasToken = StorageHelper.GetSchoolStorageSAS();
                if (string.IsNullOrEmpty(sasToken))
                {
                    return htmlString;
                }
                foreach (string item in resultList)
                {
                    if (string.IsNullOrEmpty(item))
                    {
                        continue;
                    }
                    string itemUrl = GetPersonFileStringUrl(sasToken, item);
                    if (string.IsNullOrEmpty(itemUrl))
                    {
                        continue;
                    }
                    // Replace changes every occurrence of the name anywhere in resultStr,
                    // including text outside src attributes.
                    resultStr = resultStr.Replace(item, itemUrl);
                }
                return resultStr;
            }
            catch (Exception e)
            {
                // Only the message is logged, and the caller gets the original markup back, so it
                // can still be shown with its sources unresolved.
                NLogHelper.Error(e.Message);
                return htmlString;
            }
        }
        /// <summary>
        /// Same rewriting but with core-container links; GetCloudResourceUrl calls
        /// StorageHelper.GetCoreStorageSAS once for each source, so a document with n sources asks
        /// for a token n times.
        /// </summary>
        public string getCloudFullName(string htmlString)
        {
            if (string.IsNullOrEmpty(htmlString))
            {
                return htmlString;
            }
            try
            {
                string resultStr = htmlString;
                List<string> resultList = HtmlStringHelper.Instance.GetOldSrc(resultStr);
                if (resultList.Count == 0)
                {
                    return htmlString;
                }
                foreach (string item in resultList)
                {
                    if (string.IsNullOrEmpty(item))
                    {
                        continue;
                    }
                    string itemUrl = GetCloudResourceUrl(item);
                    if (string.IsNullOrEmpty(itemUrl))
                    {
                        continue;
                    }
                    resultStr = resultStr.Replace(item, itemUrl);
                }
                return resultStr;
            }
            catch (Exception e)
            {
                NLogHelper.Error(e.Message);
                return htmlString;
            }
        }

        #endregion
    }
}
