/*
 * Holds the page addresses of the jalrolin scheme as named string constants, so code that opens a
 * page uses a constant instead of retyping its URL. Each value has the form scheme, host, then an
 * .html file name. When a page is requested, SchemeHandlerFactory.Create receives the address.
 * None of these addresses ends in CefSharp.Core.xml, so every one of them is passed to
 * SchemeHandler.
 */
namespace MELLETRA.SchemeHandler
{
    /// <summary>
    /// Page addresses under the jalrolin scheme, all on the cefsharp host. The prefix must stay
    /// equal to SchemeHandlerFactory.SchemeName, or requests will not reach the factory's XML
    /// check.
    /// </summary>
    public class SchemeUrl
    {

        /// <summary>
        /// These are const fields, so C# copies each value into the calling code at compile time.
        /// If you change a URL here, any other assembly that uses it keeps the old value until that
        /// assembly is rebuilt.
        /// </summary>
        public const string Url_assignmentCorrect_list = "jalrolin://cefsharp/assignmentCorrect_list.html";
        public const string Url_assignmentHistory_list = "jalrolin://cefsharp/assignmentHistory_list.html";
        public const string Url_assignmentNew_list = "jalrolin://cefsharp/assignmentNew_list.html";
        /// <summary>
        /// The numbered variants point to different .html files from their unnumbered counterparts,
        /// and nothing here links the two.
        /// </summary>
        public const string Url_assignmentCorrect_list2 = "jalrolin://cefsharp/assignmentCorrect_list2.html";
        public const string Url_assignmentHistory_list2 = "jalrolin://cefsharp/assignmentHistory_list2.html";
        public const string Url_assignmentNew_list2 = "jalrolin://cefsharp/assignmentNew_list2.html";
        /// <summary>
        /// For example, this address has scheme jalrolin, so the factory tests whether it ends in
        /// CefSharp.Core.xml. It does not, so the factory returns a SchemeHandler.
        /// </summary>
        public const string Url_correct_homework = "jalrolin://cefsharp/correct_homework.html";
        public const string Url_do_homework = "jalrolin://cefsharp/do_homework.html";
        public const string Url_do_homework2 = "jalrolin://cefsharp/do_homework2.html";
        public const string Url_error_question = "jalrolin://cefsharp/error_question.html";
        public const string Url_error_subjectset = "jalrolin://cefsharp/error_subjectset.html";
        public const string Url_look_homework = "jalrolin://cefsharp/look_homework.html";
        public const string Url_select_school = "jalrolin://cefsharp/select_school.html";
        public const string Url_student_register = "jalrolin://cefsharp/student_register.html";
        public const string Url_user_findpwd = "jalrolin://cefsharp/user_findpwd.html";
        public const string Url_user_loading = "jalrolin://cefsharp/user_loading.html";
        public const string Url_user_login = "jalrolin://cefsharp/user_login.html";
        public const string Url_usercenter_feedback = "jalrolin://cefsharp/usercenter_feedback.html";
        public const string Url_usercenter_info = "jalrolin://cefsharp/usercenter_info.html";//个人信息
        public const string Url_usercenter_help = "jalrolin://cefsharp/usercenter_help.html";//帮助
        public const string Url_usercenter_myclass = "jalrolin://cefsharp/usercenter_myclass.html";//班级管理
        public const string Url_usercenter_myclass_join = "jalrolin://cefsharp/usercenter_myclass_join.html";//加入班级
        public const string Url_usercenter_pass = "jalrolin://cefsharp/usercenter_pass.html";//密码修改
        public const string Url_usercenter_test = "jalrolin://cefsharp/usercenter_test.html";//我的考试
        /// <summary>
        /// The scan pages follow the same prefix rule as the rest, so they go through the same path
        /// in the factory.
        /// </summary>
        public const string Url_scan_local = "jalrolin://cefsharp/scan_local.html";
        public const string Url_scan_my = "jalrolin://cefsharp/scan_my.html";
        public const string Url_assignment_view = "jalrolin://cefsharp/assignment_view.html";//课后作业
        public const string Url_usercenter_classvote = "jalrolin://cefsharp/usercenter_classvote.html";//班级投票
        public const string Url_usercenter_myvote_join = "jalrolin://cefsharp/usercenter_myvote_join.html";//收到的投票
        public const string Url_error_question_practice = "jalrolin://cefsharp/error_question_practice.html";//错题练习
        public const string Url_fault_analysis = "jalrolin://cefsharp/fault_analysis.html";//错题分析
    }
}
