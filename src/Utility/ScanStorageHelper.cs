/*
 * Uploads, downloads, lists and deletes scanned images and their text files in the school's Azure
 * blob container. Each operation first gets a school SAS token from StorageHelper, returns false,
 * empty or null when no token comes back, and builds blob URIs from format strings in
 * Resources.Config. The actual transfer is left to AzureHelper. Uploads and listings go under a
 * path keyed by Global.currentStudent's Student.ID. The single-page listing keeps a continuation
 * token between calls, so its pages must be requested in order starting from page 1.
 */
using BKB.Utility;
using Microsoft.WindowsAzure.Storage.Blob;
using MELLETRA.Resources;
using MELLETRA.Utility;
using MELLETRA.Utility.Azure;
using System;
using System.Collections.Generic;
using System.IO;

namespace MELLETRA.Utility
{
    class ScanStorageHelper
    {
        #region singleton
        /// <summary>
        /// Built on the first read of Instance; the single instance also keeps the listing position
        /// in _continuationToken.
        /// </summary>
        private static ScanStorageHelper _scanStorageHelper;
        public static ScanStorageHelper Instance
        {
            get
            {
                if (_scanStorageHelper == null)
                {
                    _scanStorageHelper = new ScanStorageHelper();
                }
                return _scanStorageHelper;
            }
        }
        #endregion

        #region 變數宣告
        /// <summary>
        /// This holds the position in the blob listing between calls to the single-page overload of
        /// GetMyScanImagesPageBy. Page 1 resets it, and a null value after the first page means no
        /// more results.
        /// </summary>
        private BlobContinuationToken _continuationToken;
        #endregion

        #region 建構式
        private ScanStorageHelper()
        {

        }
        #endregion


        /// <summary>
        /// Only the two image names are checked; the text name and content go to AzureHelper as
        /// given. The result is AzureHelper's success flag for the combined image-and-text upload.
        /// </summary>
        public bool UpLoadImageAndTextBy(string imageFileName, string localImageFileName, string txtFileName, string txtContent)
        {

            if (string.IsNullOrEmpty(imageFileName) || string.IsNullOrEmpty(localImageFileName))
            {
                return false;
            }

            // A SAS token is fetched again on every call; an empty one means no access, and the
            // method returns false before any URI is built.
            string sasToken = StorageHelper.GetSchoolStorageSAS();
            if (String.IsNullOrEmpty(sasToken))
            {
                return false;
            }

            // Both URIs include the current student's ID, so the image and its text land in that
            // student's folder under the same container.
            Uri imgUri = new Uri(string.Format(Resources.Config.Azure_UpScanImage, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, Global.currentStudent.Student.ID, imageFileName));
            Uri txtUri = new Uri(string.Format(Resources.Config.Azure_UpScanImageText, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, Global.currentStudent.Student.ID, txtFileName)); 
            return AzureHelper.Instance.UploadImageAndTxtBy(sasToken, imgUri, localImageFileName, txtUri, txtContent);

        }

        /// <summary>
        /// Both the text name and the content must be non-empty, otherwise the method returns false
        /// before any network call.
        /// </summary>
        public bool UpLoadTextBy(string txtFileName, string txtContent)
        {

            if (string.IsNullOrEmpty(txtFileName) || string.IsNullOrEmpty(txtContent))
            {
                return false;
            }

            string sasToken = StorageHelper.GetSchoolStorageSAS();
            if (String.IsNullOrEmpty(sasToken))
            {
                return false;
            }

            // This URI has no student ID segment, so txtFileName must already carry any folder
            // path it needs.
            Uri txtUri = new Uri(string.Format(Resources.Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, txtFileName));
            return AzureHelper.Instance.UploadTxtBy(sasToken, txtUri, txtContent);

        }

        /// <summary>
        /// imageFileName must be an absolute blob URI, such as a FullImageFileName from a listing;
        /// new Uri throws on a bare relative name.
        /// </summary>
        public bool DownLoadMyImageFile(string imageFileName, string localImageFileName)
        {
            if (string.IsNullOrEmpty(imageFileName) || string.IsNullOrEmpty(localImageFileName))
            {
                return false;
            }

            string sasToken = StorageHelper.GetSchoolStorageSAS();
            if (String.IsNullOrEmpty(sasToken))
            {
                return false;
            }

            Uri uriOfAzure = new Uri(imageFileName);
            return AzureHelper.Instance.DownLoadFileBy(sasToken, uriOfAzure, localImageFileName);
        }

        /// <summary>
        /// Takes a name relative to the container and builds the full blob URI from it, unlike
        /// DownLoadMyImageFile.
        /// </summary>
        public bool DownLoadImageFileBy(string imageFileName, string localImageFileName)
        {
            if (string.IsNullOrEmpty(imageFileName) || string.IsNullOrEmpty(localImageFileName))
            {
                return false;
            }

            string sasToken = StorageHelper.GetSchoolStorageSAS();
            if (String.IsNullOrEmpty(sasToken))
            {
                return false;
            }

            Uri uriOfAzure = new Uri(string.Format(Resources.Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, imageFileName));
            return AzureHelper.Instance.DownLoadFileBy(sasToken, uriOfAzure, localImageFileName);
        }

        /// <summary>
        /// Returns the URL AzureHelper makes from the SAS token and the blob address, or an empty
        /// string when the name or the token is empty.
        /// </summary>
        public string GetImageUrl(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            string sasToken = StorageHelper.GetSchoolStorageSAS();
            if (String.IsNullOrEmpty(sasToken))
            {
                return string.Empty;
            }

            string fileUrl = string.Format(Resources.Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName);
            return AzureHelper.Instance.GetFileUrl(sasToken, fileUrl);
        }


        /// <summary>
        /// pageIndex only selects between restarting and continuing. Page 1, or any value of 0 or
        /// less, starts over; any higher value fetches the next page after the last call. For
        /// example, asking for 1 and then 5 returns the second page of results.
        /// </summary>
        public List<BKB.DB.ScanMy> GetMyScanImagesPageBy(int pageIndex)
        {
            List<BKB.DB.ScanMy> result = new List<BKB.DB.ScanMy>();
            if (pageIndex <= 0)
            {
                pageIndex = 1;
            }

            if (pageIndex == 1)
            {
                _continuationToken = null;
            }
            else if (pageIndex > 1 && _continuationToken == null)
            {
                return result;
            }

            string sasToken = StorageHelper.GetSchoolStorageSAS();
            if (String.IsNullOrEmpty(sasToken))
            {
                return result;
            }

            Uri containerAddress = new Uri(string.Format(Resources.Config.Azure_Container, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName));
            string prefix = string.Format(Resources.Config.Azure_Prefix, Global.currentStudent.Student.ID);
            // ListBlobsBy advances _continuationToken through the ref, which is what makes the
            // next call continue from here.
            IList<CloudBlockBlob> items = AzureHelper.Instance.ListBlobsBy(sasToken, containerAddress, prefix, ref _continuationToken);
            if (items == null || items.Count == 0)
            {
                return result;
            }

            foreach (CloudBlockBlob item in items)
            {
                try
                {
                    BKB.DB.ScanMy scanFile = new BKB.DB.ScanMy();
                    // Only .png blobs produce entries; text files and other blobs in the listing
                    // are skipped, so a page can hold fewer items than were listed.
                    if (item.Name.EndsWith(".png"))
                    {
                        scanFile.RelativeImageFileName = item.Name;
                        scanFile.FullImageFileName = string.Format(Resources.Config.Azure_FileUrlWithToken, item.Uri.AbsoluteUri, sasToken);

                        // The text name is derived from the image name: "scan1.png" becomes
                        // "scan1.txt", and the full URL has the SAS token added by
                        // Azure_FileUrlWithToken.
                        scanFile.RelativeTxtFileName = item.Name.Replace(".png", ".txt");
                        scanFile.FullTxtFileName = string.Format(Resources.Config.Azure_FileUrlWithToken, item.Uri.AbsoluteUri.Replace(".png", ".txt"), sasToken);
                        // The blob's LastModified is shown in local time as yyyy/MM/dd HH:mm:ss;
                        // without it, the current local time is used in the default format
                        // instead.
                        if (item.Properties.LastModified != null)
                        {
                            string createtime = item.Properties.LastModified.Value.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
                            scanFile.CreatTime = String.Format(Config.Local_ScanImgeCreateTime, createtime);
                        }
                        else
                        {
                            scanFile.CreatTime = String.Format(Config.Local_ScanImgeCreateTime, DateTime.Now.ToLocalTime().ToString());
                        }
                        result.Add(scanFile);
                    }
                }
                catch(Exception ex)
                {
                    // A failure on one blob is logged and skipped, so the rest of the page is
                    // still returned.
                    NLogHelper.Error(ex.Message);
                }
            }

            return result;
        }

        /// <summary>
        /// Passes explicit paging values to AzureHelper and leaves _continuationToken untouched, so
        /// it does not interfere with the single-argument overload's position.
        /// </summary>
        public List<BKB.DB.ScanMy> GetMyScanImagesPageBy(int pageCount, int currentCount)
        {
            List<BKB.DB.ScanMy> result = new List<BKB.DB.ScanMy>();
            if (pageCount <= 0)
            {
                // Zero or a negative page size falls back to 10; currentCount is passed on
                // unchanged.
                pageCount = 10;
            }
         
            string sasToken = StorageHelper.GetSchoolStorageSAS();
            if (String.IsNullOrEmpty(sasToken))
            {
                return result;
            }

            Uri containerAddress = new Uri(string.Format(Resources.Config.Azure_Container, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName));
            string prefix = string.Format(Resources.Config.Azure_Prefix, Global.currentStudent.Student.ID);
            IList<CloudBlockBlob> items = AzureHelper.Instance.ListBlobsBy(sasToken, containerAddress, prefix, pageCount, currentCount);
            if (items == null || items.Count == 0)
            {
                return result;
            }

            foreach (CloudBlockBlob item in items)
            {
                try
                {
                    BKB.DB.ScanMy scanFile = new BKB.DB.ScanMy();
                    if (item.Name.EndsWith(".png"))
                    {
                        scanFile.RelativeImageFileName = item.Name;
                        scanFile.FullImageFileName = string.Format(Resources.Config.Azure_FileUrlWithToken, item.Uri.AbsoluteUri, sasToken);

                        scanFile.RelativeTxtFileName = item.Name.Replace(".png", ".txt");
                        scanFile.FullTxtFileName = string.Format(Resources.Config.Azure_FileUrlWithToken, item.Uri.AbsoluteUri.Replace(".png", ".txt"), sasToken);
                        if (item.Properties.LastModified != null)
                        {
                            string createtime = item.Properties.LastModified.Value.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
                            scanFile.CreatTime = String.Format(Config.Local_ScanImgeCreateTime, createtime);
                        }
                        else
                        {
                            scanFile.CreatTime = String.Format(Config.Local_ScanImgeCreateTime, DateTime.Now.ToLocalTime().ToString());
                        }
                        result.Add(scanFile);
                    }
                }
                catch (Exception ex)
                {
                    NLogHelper.Error(ex.Message);
                }
            }

            return result;
        }


        /// <summary>
        /// 刪除圖檔與顯示文字檔
        /// </summary>
        /// <param name="imageFileName"></param>
        /// <param name="txtFileName"></param>
        /// <returns></returns>
        public bool DeleteImageAndTxtBy(string imageFileName, string txtFileName)
        {
            // Both arguments are absolute blob URIs. The text file is deleted only after the image
            // delete succeeds, and an empty text name counts as success once the image is gone.
            if (String.IsNullOrEmpty(imageFileName))
            {
                return false;
            }

            string sasToken = StorageHelper.GetSchoolStorageSAS();
            if (String.IsNullOrEmpty(sasToken))
            {
                return false;
            }

            Uri img = new Uri(imageFileName);
            if (!AzureHelper.Instance.DeleteBlobBy(sasToken, img))
            {
                return false;
            }

            if (string.IsNullOrEmpty(txtFileName))
            {
                return true;
            }

            Uri txt = new Uri(txtFileName);
            // The result of the text delete is ignored, so true means only that the image was
            // deleted.
            AzureHelper.Instance.DeleteBlobBy(sasToken, txt);
            return true;

        }

        /// <summary>
        /// Takes a container-relative name and returns AzureHelper's delete result.
        /// </summary>
        public bool DeleteImageFileBy(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
            {
                return false;
            }

            string sasToken = StorageHelper.GetSchoolStorageSAS();
            if (String.IsNullOrEmpty(sasToken))
            {
                return false;
            }

            Uri azureUri = new Uri(string.Format(Resources.Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName));
            return AzureHelper.Instance.DeleteBlobBy(sasToken, azureUri);
        }


        /// <summary>
        /// .png or .txt
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="extension"></param>
        /// <returns></returns>
        public string GetNewFileNameBy(string fileName, string extension)
        {
            // Returns an empty string when either part is missing; extension is passed to
            // Config.Local_FileName as given.
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(extension))
            {
                return string.Empty;
            }

            // Combines the current student's ID, the fixed "scanimages" folder, the name and the
            // extension through Config.Local_FileName.
            return string.Format(Config.Local_FileName, Global.currentStudent.Student.ID, "scanimages", fileName, extension);


        }

        public Stream GetImageStreamBy(string fileFullName)
        {
            if (string.IsNullOrEmpty(fileFullName))
            {
                return null;
            }

            // No SAS token is fetched here; the single-argument GetBlobStreamBy is given the full
            // URI as it stands, such as one that already carries a token from a listing.
            return AzureHelper.Instance.GetBlobStreamBy(new Uri(fileFullName));

        }

        /// <summary>
        /// Builds the blob URI from a container-relative name, then opens the stream with a fresh
        /// SAS token; an empty name or token returns null.
        /// </summary>
        public Stream GetRelativeImageNameStreamBy(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            string sasToken = StorageHelper.GetSchoolStorageSAS();
            if (String.IsNullOrEmpty(sasToken))
            {
                return null;
            }

            Uri azureUri = new Uri(string.Format(Resources.Config.Azure_FileUrlWithoutToken, StorageHelper.storageContainer.SchoolStorageAccount, StorageHelper.storageContainer.SchoolContainerName, fileName));
            return AzureHelper.Instance.GetBlobStreamBy(sasToken, azureUri);

        }
    }
}
