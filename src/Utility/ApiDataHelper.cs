/*
 * Wraps student-space REST calls made through the shared RestHelper singleton: one refreshes the
 * global new-task flags, and three create and then update an explain-viewing log. CreateExplainLog
 * returns the server's log ID, which callers pass on to UpdateExplainTime and UpdateExplainEnd. A
 * failed create yields "0", which those two methods would insert into their URL unchanged.
 */
using BKB.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using MELLETRA.Entity;

namespace MELLETRA.Utility
{
    public static class ApiDataHelper
    {
        /// <summary>
        /// 获取试题蓝新布置和未更正的作业
        /// </summary>
        public static void getNewTask()
        {
            // Both flags are reset to false before the request, so if the call fails
            // Global.NewTask still exists and reports no new work instead of keeping old values.
            if (Global.NewTask == null)
                Global.NewTask = new NewTaskEntity();
            Global.NewTask.NewAssignment = false;
            Global.NewTask.NewCorrect = false;

            IRestRequest request = new RestRequest("api/v1/studentspace/student/newtask", Method.GET);
            var entity = RestHelper.Instance.Execute<BaseEntity<NewTaskEntity>>(request);
            if (entity.IsSuccess)
            {
                // On success the whole object is replaced by the server's data, so the flags reset
                // above are discarded.
                Global.NewTask = entity.Data;
            }
        }

        /// <summary>
        /// 创建讲解日志
        /// </summary>
        public static string CreateExplainLog(VideoLogEntity log)
        {

            IRestRequest request = new RestRequest("api/v1/studentspace/explain/log/create", Method.POST);
            request.AddParameter("ExplainID", log.ExplainID);
            request.AddParameter("QuestionID", log.QuestionID);
            request.AddParameter("QuestionType", log.QuestionType);
            request.AddParameter("ClassID", log.ClassID);
            request.AddParameter("Model", log.Model);
            var entity = RestHelper.Instance.Execute<BaseEntity<string>>(request);
            if (entity.IsSuccess)
            {
                return entity.Data;
            }
            else
            {
                // "0" marks failure, so callers must check for it before using the value as a log
                // ID.
                return "0";
            }
        }

        /// <summary>
        /// 更新讲解时长
        /// </summary>
        public static void UpdateExplainTime(string logID)
        {
            // The log ID travels only in the path, and the response is not inspected, so a failed
            // update goes unreported.
            string url = string.Format("api/v1/studentspace/explain/log/{0}/time", logID);
            IRestRequest request = new RestRequest(url, Method.GET);
            RestHelper.Instance.Execute<BaseEntity<string>>(request);
        }

        /// <summary>
        /// 确认讲解观看完成
        /// </summary>
        public static void UpdateExplainEnd(string logID)
        {
            string url = string.Format("api/v1/studentspace/explain/log/{0}/end", logID);
            IRestRequest request = new RestRequest(url, Method.GET);
            RestHelper.Instance.Execute<BaseEntity<string>>(request);
        }
    }
}
