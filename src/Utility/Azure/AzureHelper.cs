/*
 * Wraps Azure blob storage calls for upload, download, delete and listing. Each call builds a
 * fresh CloudBlockBlob or container object from a URI and the caller's SAS, so the helper keeps no
 * connection state beyond its lazily made single instance. Nearly every operation goes through
 * Run, which turns any exception into a log entry plus a fallback value, so callers see only
 * false, null or an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BKB.Utility;
using MELLETRA.Resources;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Blob;

namespace MELLETRA.Utility.Azure
{
    /// <summary>
    /// Azure 存储操作，凭据为调用者给出的 SAS。失败记入日志，返回 false、null 或空列表。
    /// </summary>
    class AzureHelper
    {
        private static AzureHelper _azureHelper;
        public static AzureHelper Instance
        {
            get
            {
                if (_azureHelper == null)
                {
                    _azureHelper = new AzureHelper();
                }
                return _azureHelper;
            }
        }

        /// <summary>
        /// 扫描记录每页列出的文件数
        /// </summary>
        private const int PageSize = 10;

        private AzureHelper()
        {
        }

        private static CloudBlockBlob GetBlob(string sas, Uri uri)
        {
            return new CloudBlockBlob(uri, new StorageCredentials(sas));
        }

        /// <summary>
        /// For example, an upload that throws logs the message and yields the given false, while a
        /// successful one yields the action's own result.
        /// </summary>
        private static T Run<T>(Func<T> action, T failed)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                NLogHelper.Error(e.Message);
                return failed;
            }
        }

        #region 上传
        public bool UploadImageBy(string sas, Uri uri, Stream stream)
        {
            // Uploads from the stream's current position; this method does not close the stream.
            return Run(() => { GetBlob(sas, uri).UploadFromStream(stream); return true; }, false);
        }

        public bool UploadImageBy(string sas, Uri uri, string localFile)
        {
            return UploadFileBy(sas, uri, localFile);
        }

        public bool UploadFileBy(string sas, Uri uri, string localFile)
        {
            return Run(() => { GetBlob(sas, uri).UploadFromFile(localFile); return true; }, false);
        }

        /// <summary>
        /// 先上传图片，再上传它的文字
        /// </summary>
        public bool UploadImageAndTxtBy(string sas, Uri imgUri, string localImg, Uri txtUri, string txtContent)
        {
            // && stops after a failed image upload, so no text is sent; if the text upload fails,
            // the image already uploaded stays in storage.
            return UploadFileBy(sas, imgUri, localImg) && UploadTxtBy(sas, txtUri, txtContent);
        }

        public bool UploadTxtBy(string sas, Uri uri, string content)
        {
            // A null content uploads an empty text blob instead of failing.
            return Run(() => { GetBlob(sas, uri).UploadText(content ?? string.Empty, Encoding.UTF8); return true; }, false);
        }
        #endregion

        public bool DeleteBlobBy(string sas, Uri uri)
        {
            // DeleteIfExists returns false for a missing blob, the same value as a logged failure.
            return Run(() => GetBlob(sas, uri).DeleteIfExists(), false);
        }

        #region 下载
        /// <summary>
        /// 文件不存在时返回 false
        /// </summary>
        public bool DownLoadFileBy(string sas, Uri uri, string localFile)
        {
            return Run(() =>
            {
                CloudBlockBlob blob = GetBlob(sas, uri);
                if (!blob.Exists())
                {
                    return false;
                }
                // FileMode.Create replaces any existing local file.
                blob.DownloadToFile(localFile, FileMode.Create);
                return true;
            }, false);
        }

        /// <summary>
        /// 本地文件的 MD5（小写十六进制）与云端相同时不再下载
        /// </summary>
        public bool DownLoadFileBy(string sas, Uri uri, string localFile, string localMD5)
        {
            return Run(() =>
            {
                CloudBlockBlob blob = GetBlob(sas, uri);
                if (!blob.Exists())
                {
                    return false;
                }
                string blobMD5 = blob.Properties.ContentMD5;
                // ContentMD5 is the Base64 of the 16 hash bytes; it is rewritten as 32 lowercase
                // hex digits to match MD5Helper output. When either side is empty, the file is
                // downloaded again.
                if (!string.IsNullOrEmpty(localMD5) && !string.IsNullOrEmpty(blobMD5)
                    && localMD5 == string.Concat(Convert.FromBase64String(blobMD5).Select(b => b.ToString("x2"))))
                {
                    return true;
                }
                blob.DownloadToFile(localFile, FileMode.Create);
                return true;
            }, false);
        }

        public Stream GetBlobStreamBy(string sas, Uri uri)
        {
            return ReadBlob(GetBlob(sas, uri));
        }

        /// <summary>
        /// 地址中已带有 SAS
        /// </summary>
        public Stream GetBlobStreamBy(Uri uriWithToken)
        {
            // Built without credentials, so access relies on the token in the URI's query.
            return ReadBlob(new CloudBlockBlob(uriWithToken));
        }

        private static Stream ReadBlob(CloudBlockBlob blob)
        {
            return Run<Stream>(() =>
            {
                if (!blob.Exists())
                {
                    return null;
                }
                // The whole blob is buffered in memory; the position is reset so the caller reads
                // from the start, and the caller owns the stream.
                MemoryStream stream = new MemoryStream();
                blob.DownloadToStream(stream);
                stream.Position = 0;
                return stream;
            }, null);
        }
        #endregion

        public string GetFileUrl(string sas, string fileUrl)
        {
            // Config.Azure_FileUrlWithToken receives fileUrl as argument 0 and sas as argument 1.
            return string.Format(Config.Azure_FileUrlWithToken, fileUrl, sas);
        }

        #region 列表
        /// <summary>
        /// 每次列出一页，并把续传标记移到下一页；没有更多时标记为 null
        /// </summary>
        public IList<CloudBlockBlob> ListBlobsBy(string sas, Uri container, string prefix, ref BlobContinuationToken token)
        {
            try
            {
                // The flat listing (true) returns blobs from every virtual folder under prefix; a
                // null token starts at the first page.
                BlobResultSegment segment = new CloudBlobContainer(container, new StorageCredentials(sas))
                    .ListBlobsSegmented(prefix, true, BlobListingDetails.None, PageSize, token, null, null);
                token = segment.ContinuationToken;
                // Non-block blobs are dropped, so a page can hold fewer than PageSize items even
                // when more remain.
                return segment.Results.OfType<CloudBlockBlob>().ToList();
            }
            catch (Exception e)
            {
                NLogHelper.Error(e.Message);
                // A failure ends paging by clearing the token, so a caller looping until null
                // stops.
                token = null;
                return new List<CloudBlockBlob>();
            }
        }

        /// <summary>
        /// 跳过 currentCount 个文件后列出 pageCount 个
        /// </summary>
        public IList<CloudBlockBlob> ListBlobsBy(string sas, Uri container, string prefix, int pageCount, int currentCount)
        {
            // Enumerates from the start on each call: pageCount 10 with currentCount 20 returns
            // the 21st to 30th block blobs.
            return Run<IList<CloudBlockBlob>>(() => new CloudBlobContainer(container, new StorageCredentials(sas))
                .ListBlobs(prefix, true).OfType<CloudBlockBlob>().Skip(currentCount).Take(pageCount).ToList(),
                new List<CloudBlockBlob>());
        }
        #endregion
    }
}
