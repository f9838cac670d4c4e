/*
 * Exercises the REST helper against the test server, which TestServer.Use switches between logged
 * in and logged out. Each call form sends the stored user token and replaces Global.UserToken with
 * the token the server returns. Calls made without a login store no token. The helpers built on
 * the REST helper either report success or fall back to defaults: new-task polling, explain logs,
 * and scan and OCR logs. The last test checks that parent fields are copied out of the student's
 * ExtendedInfo JSON. All tests share static Global state, so they sit in the "global" xUnit
 * collection, which runs them one at a time.
 */
using System.Net;
using System.Threading;
using MELLETRA.Entity;
using MELLETRA.Utility;
using RestSharp;
using Xunit;

namespace MELLETRA.Tests
{
    [Collection("global")]
    public class ServerTests
    {
        /// <summary>
        /// Every call below gets its own request object. All four call forms in the first test hit
        /// this same endpoint.
        /// </summary>
        private static RestRequest NewTask()
        {
            return new RestRequest("api/v1/studentspace/student/newtask", Method.GET);
        }

        [Fact]
        public void EveryCallFormSendsTheTokenAndKeepsTheRotatedOne()
        {
            TestServer.Use(true);

            IRestResponse plain = RestHelper.Instance.Execute(NewTask());
            Assert.Equal(HttpStatusCode.OK, plain.StatusCode);
            string afterPlain = Global.UserToken;
            // The token stored after the first plain call must differ from TestServer.FirstToken
            // yet keep the tok-S1001- prefix. So the server hands out a new token on each request
            // rather than echoing the old one back.
            Assert.NotEqual(TestServer.FirstToken, afterPlain);
            Assert.StartsWith("tok-S1001-", afterPlain);

            // The typed overload must rotate the token too. Its result is compared with the value
            // the plain call left, not with the first token.
            var typed = RestHelper.Instance.Execute<BaseEntity<NewTaskEntity>>(NewTask());
            Assert.True(typed.IsSuccess);
            Assert.NotEqual(afterPlain, Global.UserToken);

            string beforeAsync = Global.UserToken;
            IRestResponse asyncReply = null;
            // The async forms report through a callback. The event blocks the test until the
            // callback fires and fails the assert if 10 seconds pass first, so the reply is set
            // before it is read below.
            using (var done = new ManualResetEventSlim())
            {
                RestHelper.Instance.ExecuteAsync(NewTask(), r => { asyncReply = r; done.Set(); });
                Assert.True(done.Wait(10000));
            }
            Assert.Equal(HttpStatusCode.OK, asyncReply.StatusCode);
            Assert.NotEqual(beforeAsync, Global.UserToken);

            string beforeTypedAsync = Global.UserToken;
            BaseEntity<NewTaskEntity> asyncTyped = null;
            using (var done = new ManualResetEventSlim())
            {
                RestHelper.Instance.ExecuteAsync<BaseEntity<NewTaskEntity>>(NewTask(), r => { asyncTyped = r; done.Set(); });
                Assert.True(done.Wait(10000));
            }
            Assert.True(asyncTyped.Data.NewAssignment);
            Assert.NotEqual(beforeTypedAsync, Global.UserToken);
        }

        [Fact]
        public void WithoutATokenTheCallGoesOutBareAndNothingIsStored()
        {
            // Use(false) leaves no token, so the request goes out without one, and the reply is
            // one that IsUnauthorized recognizes.
            TestServer.Use(false);

            IRestResponse refused = RestHelper.Instance.Execute(NewTask());
            Assert.True(RestHelper.Instance.IsUnauthorized(refused));
            Assert.Null(Global.UserToken);

            // This endpoint answers without a login, yet even its successful reply must leave
            // UserToken null.
            Assert.True(RestHelper.Instance.Execute<BaseEntity<string>>(new RestRequest("api/v1/test/testapi", Method.GET)).IsSuccess);
            Assert.Null(Global.UserToken);
        }

        [Fact]
        public void UpdateTokenTakesTheHeaderOfAnOkReplyOnly()
        {
            // updateToken is driven directly with hand-built replies. An Authorization header on a
            // 401 is ignored, and the same header on a 200 is stored. A 200 without the header
            // keeps the stored token rather than clearing it.
            Global.UserToken = "old";
            var reply = new RestResponse { StatusCode = HttpStatusCode.Unauthorized };
            reply.Headers.Add(new Parameter("Authorization", "new", ParameterType.HttpHeader));
            RestHelper.Instance.updateToken(reply);
            Assert.Equal("old", Global.UserToken);

            reply.StatusCode = HttpStatusCode.OK;
            RestHelper.Instance.updateToken(reply);
            Assert.Equal("new", Global.UserToken);

            RestHelper.Instance.updateToken(new RestResponse { StatusCode = HttpStatusCode.OK });
            Assert.Equal("new", Global.UserToken);
        }

        [Fact]
        public void NewTasksComeFromTheServerOrStayFalse()
        {
            // getNewTask writes into Global.NewTask. After the refused call both flags read false,
            // so the true value from the first half is overwritten, not kept.
            TestServer.Use(true);
            ApiDataHelper.getNewTask();
            Assert.True(Global.NewTask.NewAssignment);
            Assert.False(Global.NewTask.NewCorrect);

            TestServer.Use(false);
            ApiDataHelper.getNewTask();
            Assert.False(Global.NewTask.NewAssignment);
            Assert.False(Global.NewTask.NewCorrect);
        }

        [Fact]
        public void AnExplainLogIsCreatedTimedAndEnded()
        {
            TestServer.Use(true);
            var log = new VideoLogEntity { ExplainID = "E7", QuestionID = "Q7", QuestionType = 2, ClassID = "C201", Model = 1 };

            // CreateExplainLog returns the server's id as a string, and "0" means failure, as the
            // logged-out call at the end shows. Two creations from the same entity must get
            // different ids.
            string id = ApiDataHelper.CreateExplainLog(log);
            Assert.NotEqual("0", id);
            Assert.NotEqual(id, ApiDataHelper.CreateExplainLog(log));
            ApiDataHelper.UpdateExplainTime(id);
            ApiDataHelper.UpdateExplainEnd(id);

            // The server log must show the entity posted as JSON, with the numeric QuestionType
            // and Model sent as strings. It must also show the time update as a GET that answered
            // 200, and the end recorded as 0 s watched.
            string serverLog = TestServer.Log();
            Assert.Contains("explain log " + id + " created: {\"ExplainID\":\"E7\",\"QuestionID\":\"Q7\",\"QuestionType\":\"2\",\"ClassID\":\"C201\",\"Model\":\"1\"}", serverLog);
            Assert.Contains("GET /api/v1/studentspace/explain/log/" + id + "/time -> 200", serverLog);
            Assert.Contains("explain log " + id + ": 0 s watched, ended", serverLog);

            TestServer.Use(false);
            Assert.Equal("0", ApiDataHelper.CreateExplainLog(log));
        }

        [Fact]
        public void ScanAndOcrLogsNeedALogin()
        {
            // Both log helpers return true when the server accepts the call. Once the login is
            // taken away they return false.
            TestServer.Use(true);
            Assert.True(SysLogHelper.UpdateScanLog());
            Assert.True(SysLogHelper.UpdateOcrLog());

            TestServer.Use(false);
            Assert.False(SysLogHelper.UpdateScanLog());
            Assert.False(SysLogHelper.UpdateOcrLog());
        }

        [Fact]
        public void ParentInfoIsCopiedOutOfExtendedInfo()
        {
            Global.currentStudent = new StudentLogin
            {
                Student = new StudentEntity { ExtendedInfo = "{\"FatherName\":\"李强\",\"FatherPhone\":\"13800000001\",\"MotherName\":\"王芳\",\"MotherPhone\":\"13800000002\"}" }
            };

            // UploadExtendedInfo parses the JSON into the four parent fields and then sets
            // ExtendedInfo to an empty string, as the last element of the expected array shows.
            Global.UploadExtendedInfo();

            StudentEntity student = Global.currentStudent.Student;
            Assert.Equal(new[] { "李强", "13800000001", "王芳", "13800000002", "" },
                new[] { student.FatherName, student.FatherPhone, student.MotherName, student.MotherPhone, student.ExtendedInfo });
        }
    }
}
