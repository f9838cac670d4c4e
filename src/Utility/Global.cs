/*
 * Static, process-wide session state: login token, current student, school, password and
 * auto-login flags, joined classes, a pending task and the server host. ServerHost is read from
 * the app config on first use, and a set value overrides it. UploadExtendedInfo unpacks the
 * current student's ExtendedInfo JSON into the parent name and phone fields; it needs
 * currentStudent and its Student set first.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace MELLETRA.Utility
{
    public static class Global
    {
        public const string STR_TRUE = "true";
        public const string STR_FALSE = "false";
        public const string PUSHTYPE_StudentCorrect = "StudentCorrect";
        public static string UserToken { get; set; }
        public static Entity.StudentLogin currentStudent { get; set; }
        //信鸽注册ID
        public static string RegisterID { get; set; }

        //学校ID
        public static string SchoolID { get; set; }

        //学校名字
        public static string SchoolName { get; set; }

        public static string AutoLogin { get; set; }

        public static string SavePwd { get; set; }

        public static string Password { get; set; }

        public static string NewPassword { get; set; }

        public static List<Entity.JoinClassInfo> joinClasses { get; set; }

        public static int joinClassesCount { get; set; }

        /// <summary>
        /// 全局静态变量--若为true表示存在自己的鼠标指针
        /// </summary>
        public static bool ExistMouse { get; set; }

        /// <summary>
        /// 新的任务
        /// </summary>
        public static Entity.NewTaskEntity NewTask { get; set; }          
        private static string _ServerHost = "";
        /// <summary>
        /// 服务器地址
        /// </summary>
        public static string ServerHost
        {
            get
            {
                // An empty string marks "not loaded yet". If the config lookup also yields "",
                // every later get repeats the lookup. Setting "" forces a re-read on the next get.
                if (_ServerHost == "")
                {
                    _ServerHost = ConfigHelper.GetAppConfig("ServerHost");
                }
                return _ServerHost;
            }
            set { _ServerHost = value; }
        }

        #region 上传额外信息，防止为空时服务器报错
        /// <summary>
        /// 上传额外信息。用于防止为空时服务器报错。
        /// </summary>
        public static void UploadExtendedInfo()
        {
            // ExtendedInfo must hold a JSON object, or this cast fails. It must also have all four
            // keys, because a missing key gives a null token and ToString on it throws.
            JObject extendedJson = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(currentStudent.Student.ExtendedInfo);

            currentStudent.Student.FatherName = extendedJson["FatherName"].ToString();
            currentStudent.Student.FatherPhone = extendedJson["FatherPhone"].ToString();
            currentStudent.Student.MotherName = extendedJson["MotherName"].ToString();
            currentStudent.Student.MotherPhone = extendedJson["MotherPhone"].ToString();
            // The JSON is cleared after its values are copied out. A second call then parses an
            // empty string instead of the object.
            currentStudent.Student.ExtendedInfo = "";
        }
        #endregion
    }

}
