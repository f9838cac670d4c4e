/*
 * Defines the student account model, the login request and response shapes, and a record of core
 * and school storage account and container names. StudentLoginInfo carries what the login form
 * sends. StudentLogin carries the result: a token, the StudentEntity, privilege codes and menu
 * entries, along with the school and remember options. All types are plain settable properties
 * with no logic.
 */
using System.Collections.Generic;

namespace MELLETRA.Entity
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly; it pairs a storage
    /// account with a container name for the core and the school scopes.
    /// </summary>
    class StorageContainer
    {
        public string CoreStorageAccount { get; set; }

        public string CoreContainerName { get; set; }

        public string SchoolStorageAccount { get; set; }

        public string SchoolContainerName { get; set; }
    }
    public class StudentEntity
    {
        public string ID { get; set; }
        public string Account { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// 视频鼠标编码ID
        /// </summary>
        public string MouseID { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }

        /// <summary>
        /// 学段
        /// </summary>
        public string LearningStageID { get; set; }

        /// <summary>
        /// 学科ID
        /// </summary>
        public string SubjectID { get; set; }

        /// <summary>
        /// 出版社ID
        /// </summary>
        public string PublisherID { get; set; }

        /// <summary>
        /// 课本ID
        /// </summary>
        public string TextBookID { get; set; }

        public string QQ { get; set; }
        public string Sex { get; set; }
        public string Photo { get; set; }
        /// <summary>
        /// ExpireDate is kept as a string, so any date parsing happens in calling code.
        /// </summary>
        public string ExpireDate { get; set; }
        /// <summary>
        /// FreeSpace and UsedSpace are long, so values beyond the int range fit.
        /// </summary>
        public long FreeSpace { get; set; }
        public long UsedSpace { get; set; }
        public string ExtendedInfo { get; set; }
        public string SchoolName { get; set; }
        public string FatherName { get; set; }
        public string FatherPhone { get; set; }
        public string MotherName { get; set; }
        public string MotherPhone { get; set; }
        /// <summary>
        /// Point and Price are float, a binary floating-point type, so decimal amounts may not be
        /// exact.
        /// </summary>
        public float Point { get; set; }
        public float Price { get; set; }
    }

    /// <summary>
    /// 登录信息
    /// </summary>
    public class StudentLoginInfo 
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 学校信息
        /// </summary>
        public string SchoolID { get; set; }

        public string SchoolName { get; set; }

        /// <summary>
        /// 自动登录
        /// </summary>
        public string Autologin { get; set; }

        /// <summary>
        /// 记住密码
        /// </summary>
        public string SavePwd { get; set; }

    }

    /// <summary>
    /// Autologin and SavePwd are strings here and in StudentLoginInfo, not bools; Privilege and
    /// Menu stay null until assigned.
    /// </summary>
    public class StudentLogin
    {
        public string Token { get; set; }

        /// <summary>
        /// 登录用户
        /// </summary>
        public StudentEntity Student { get; set; }

        /// <summary>
        /// 权限
        /// </summary>
        public List<int> Privilege { get; set; }

        /// <summary>
        /// 菜单对象
        /// </summary>
        public List<string> Menu { get; set; }

        /// <summary>
        /// 密码信息
        /// </summary>

        public string Password { get; set; }

        public string SchoolID { get; set; }

        public string SchoolName { get; set; }
        /// <summary>
        /// 自动登录
        /// </summary>
        public string Autologin { get; set; }

        /// <summary>
        /// 记住密码
        /// </summary>
        public string SavePwd { get; set; }
    }
}
