/*
 * Groups REST calls for class membership and storage tokens with a file upload that builds a blob
 * name for each student. updatefile reads Global.currentStudent, so a student must be loaded
 * first, and it sends images and other files to different SpaceStorageHelper uploads. The two SAS
 * getters read the Data field of the JSON reply and decrypt it with
 * SymmetricEncryptUtility.PublicKeyInstance.
 */
using System;
using System.Collections.Generic;
using MELLETRA.Entity;
using MELLETRA.Resources;
using MELLETRA.Utility.Azure;
using BKB.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace MELLETRA.Utility
{
    /// <summary>
    /// 其他人的方法
    /// </summary>
    public static class TestHelper
    {

        #region 班级相关
        public static void getMyClass()
        {
            IRestRequest request = new RestRequest(Resources.Resources.Student_GetStudentClasses, Method.GET);
            var entity = RestHelper.Instance.Execute<BaseEntity<List<JoinClassInfo>>>(request);
            if (entity.IsSuccess)
            {
                // Global.joinClasses is replaced only on success; a failed call keeps the previous
                // list, which is null if it was never loaded.
                Global.joinClasses = entity.Data;
            }

        }
        #endregion

        #region 存储相关
        public static bool updatefile(string filePath)
        {
            // Gives the extension without its dot, for example "C:\a\photo.jpg" gives "jpg"; a
            // path with no extension gives an empty string.
            string extension = System.IO.Path.GetExtension(filePath).Replace(".", "");
            // Azure_Resource is filled with the student ID, a new GUID and the extension, so each
            // upload gets a fresh blob name.
            string fileName = string.Format(Config.Azure_Resource, Global.currentStudent.Student.ID, IDHelper.GetGuidString(), extension);
            bool res = false;

            var ex = BKB.Utility.ExtentionStringHelper.GetExtensionByFileExtention(extension);
            if (ex == Extension.IMAGE)
            {
                res = SpaceStorageHelper.Instance.UpLoadMyResourceImageFileBy(fileName, filePath);
            }
            else
            {
                res = SpaceStorageHelper.Instance.UpLoadMyResourceBy(fileName, filePath);
            }
            return res;
        }

        /// <summary>
        /// 获取云端SAS
        /// </summary>
        /// <returns>SAS</returns>
        public static string GetCoreStorageSAS()
        {
            IRestRequest request = new RestRequest(Resources.Resources.Storage_GetCoreStorageSAS, Method.GET);
            var response = RestHelper.Instance.Execute(request);
            // The reply must be a JSON object whose Data field holds the encrypted token as
            // Base64.
            var sasTokenStr = ((JObject)JsonConvert.DeserializeObject(response.Content))["Data"];
            string saPublicToken = SymmetricEncryptUtility.PublicKeyInstance.DecryptText(sasTokenStr.ToString());
            return saPublicToken;
        }

        public static string GetSchoolStorageSAS()
        {
            IRestRequest request = new RestRequest(Resources.Resources.Storage_GetSchoolStorageSAS, Method.GET);
            var response = RestHelper.Instance.Execute(request);
            var sasTokenStr = ((JObject)JsonConvert.DeserializeObject(response.Content))["Data"];
            string saPublicToken = SymmetricEncryptUtility.PublicKeyInstance.DecryptText(sasTokenStr.ToString());
            return saPublicToken;
        }

        public static IRestResponse GetStorageContainer()
        {
            IRestRequest request = new RestRequest(Resources.Resources.Storage_GetStorageContainer, Method.GET);

            var response = RestHelper.Instance.Execute(request);

            return response;
        }
        #endregion
    }
}
