/*
 * Tests the local-database helper end to end. Each test makes the fixed temp folder current,
 * clears the login and scan rows through Reset, seeds the code tables through Fill, then calls
 * DBHelper.Instance and checks its JSON strings and row objects. Rows left by earlier tests or
 * runs stay in that folder, so Fill deletes every existing row of a table before it inserts. The
 * "global" collection keeps these tests from running alongside others that change the working
 * folder or Global.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using BKB.DB;
using MELLETRA.Entity;
using MELLETRA.Utility;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MELLETRA.Tests
{
    /// <summary>
    /// DBHelper over the local database. DBHelper opens &lt;CurrentDirectory&gt;/data once per process,
    /// so every test runs in Dir; rows go in through DBHelper.Db() as UpdateDirection puts them.
    /// </summary>
    [Collection("global")]
    public class DBHelperTests : IDisposable
    {
        /// <summary>
        /// The folder is fixed rather than made per test, because DBHelper keeps the database it
        /// opened for the life of the process; every test instance must land in that same folder.
        /// </summary>
        internal static readonly string Dir = Path.Combine(Path.GetTempPath(), "melletra-dbtests");
        /// <summary>
        /// Captured at construction so Dispose can put back the folder the runner started in.
        /// </summary>
        private readonly string _oldDirectory = Environment.CurrentDirectory;

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDirectory;
        }

        public DBHelperTests()
        {
            // The folder must exist and be current before Reset first touches DBHelper, or the
            // database would open under the runner's own folder.
            Directory.CreateDirectory(Dir);
            Environment.CurrentDirectory = Dir;
            Reset();
        }

        // Mono sets up DBHelper's statics when a method naming it is compiled: keep that after the folder is set.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Reset()
        {
            // Forces the one-time open here, while Dir is current.
            DBHelper.Db();
            // Clears the login row and every scan row, as LoginRow_DefaultSingleAndCleared shows,
            // so scan IDs such as "a" never collide with a previous test's rows.
            DBHelper.Instance.DeleteUserInfo();
        }

        /// <summary>Replaces a table's rows.</summary>
        private static void Fill<T>(string table, Func<T, object> key, params T[] rows)
        {
            var db = DBHelper.Db();
            // Deletes each row by the key the caller picks out of it, so afterwards the table
            // holds exactly the given rows.
            foreach (T row in db.Select<T>("from " + table)) db.Delete(table, new object[] { key(row) });
            // Inserts one row per call.
            foreach (T row in rows) db.Insert<T>(table, new T[] { row });
        }

        private static void FillBooks()
        {
            // Seeds three stage-subject pairs, two publishers and five books. The books' Sort
            // values differ from their ID order so that ordering shows in the results, and B4's
            // stage 30 has no stage-subject row.
            Fill<code_learning_stage_subject>("code_learning_stage_subject", r => r.ID,
                new code_learning_stage_subject { ID = 3112, LearningStageID = 31, SubjectID = 12, LearningStageName = "高中", SubjectName = "数学" },
                new code_learning_stage_subject { ID = 2011, LearningStageID = 20, SubjectID = 11, LearningStageName = "初中", SubjectName = "语文" },
                new code_learning_stage_subject { ID = 3111, LearningStageID = 31, SubjectID = 11, LearningStageName = "高中", SubjectName = "语文" });
            Fill<code_publisher>("code_publisher", r => r.ID,
                new code_publisher { ID = "P02", FullName = "人教" }, new code_publisher { ID = "P01", FullName = "北师" });
            Fill<code_textbook>("code_textbook", r => r.ID,
                new code_textbook { ID = "B1", Name = "必修一", PublisherID = "P02", LearningStageID = 31, SubjectID = 11, Sort = 3 },
                new code_textbook { ID = "B2", Name = "必修二", PublisherID = "P02", LearningStageID = 31, SubjectID = 11, Sort = 1 },
                new code_textbook { ID = "B3", Name = "选修", PublisherID = "P01", LearningStageID = 31, SubjectID = 11, Sort = 2 },
                new code_textbook { ID = "B4", Name = "数学", PublisherID = "P02", LearningStageID = 30, SubjectID = 12, Sort = 0 },
                new code_textbook { ID = "B5", Name = "初中", PublisherID = "P01", LearningStageID = 20, SubjectID = 11, Sort = 5 });
        }

        private static string Ids(string json)
        {
            // Returns the ID of each element of a JSON array, in order; for example, two books
            // give "B2,B1".
            return string.Join(",", JArray.Parse(json).Select(t => (string)t["ID"]));
        }

        private static ScanInfo Scan(string id, int year, string path = "none.jpg")
        {
            // Only the year varies between calls, so ordering by CreateDT follows the year. The
            // default path names a file that is never created.
            return new ScanInfo { ID = id, FilePath = path, OwnerID = "me", CreateDT = new DateTime(year, 5, 6, 7, 8, 9) };
        }

        [Fact]
        public void Job_DictionaryQueriesLoginAndScans()
        {
            FillBooks();
            var h = DBHelper.Instance;
            // Stage 31, subject 11 and publisher P02 match B1 (Sort 3) and B2 (Sort 1); ordered by
            // Sort, that gives B2,B1.
            Assert.Equal("B2,B1", Ids(h.JsonTextBook("31", "11", "P02")));
            var full = JArray.Parse(h.JsonTextBookFull());
            // Checks three joined fields of B4 taken from the full list: its stage-subject ID, its
            // stage-subject name and its publisher's full name.
            Assert.Equal("3112 高中数学 人教", string.Join(" ", full.Where(b => (string)b["ID"] == "B4")
                .SelectMany(b => new[] { b["LearningStageSubjectID"], b["LearningStageSubjectName"], b["PublisherName"] })));
            // Stage 31 with subject 12 is row 3112, and the result joins its stage name and
            // subject name.
            Assert.Equal("高中数学", h.getStageSubjectName("31", "12"));
            Assert.Equal("北师", h.getPublisherName("P01"));

            h.SaveUserInfo(new StudentLoginInfo { UserName = "s1", Password = "pw", Autologin = "true" });
            Assert.Equal("pw", h.getUserInfo().Password);

            string image = Path.Combine(Dir, "scan.jpg");
            File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            h.InsertScan(Scan("a", 2020, image));
            // getScanList puts the image file's content where the path was, as a data URI; the
            // bytes 1, 2, 3 base64-encode to AQID.
            Assert.Equal("data:image/jpg;base64,AQID", (string)JArray.Parse(h.getScanList())[0]["FilePath"]);
            // The change methods answer with a serialized bool and message pair, which Json.NET
            // writes as Item1 and Item2.
            Assert.Equal("{\"Item1\":true,\"Item2\":\"收藏成功\"}", h.changeScanOwner("a", "other"));
            Assert.Equal("{\"Item1\":true,\"Item2\":\"更新文字成功\"}", h.changeScanWords("a", "x+1"));
            Assert.Equal("other x+1", h.getScanInfo("a").OwnerID + " " + h.getScanInfo("a").WordsLocal);
            Assert.Equal("{\"Item1\":true,\"Item2\":\"删除成功\"}", h.DeleteScan("a"));
            // After DeleteScan the row is gone, and the lookup gives null.
            Assert.Null(h.getScanInfo("a"));
        }

        [Fact]
        public void OrderAndLimit()
        {
            FillBooks();
            // The books give the pairs (20,11), (30,12) and (31,11). (30,12) has no stage-subject
            // row and 3112 has no book, so only 2011 and 3111 appear.
            var h = DBHelper.Instance;
            // order by LearningStageID,SubjectID,Sort: the (stage, subject) pairs in that order
            Assert.Equal("2011,3111", Ids(h.JsonTextbookStageSubject()));
            // Inserts P25 down to P01, so the order of the result has to come from sorting and not
            // from insertion.
            Fill<code_publisher>("code_publisher", r => r.ID,
                Enumerable.Range(1, 25).Reverse().Select(i => new code_publisher { ID = "P" + i.ToString("00") }).ToArray());
            // Out of 25 publishers, only the first 20 IDs come back, in ascending order.
            Assert.Equal(string.Join(",", Enumerable.Range(1, 20).Select(i => "P" + i.ToString("00"))), Ids(h.JsonPublisher()));
            h.InsertScan(Scan("a", 2020));
            h.InsertScan(Scan("b", 2022));
            h.InsertScan(Scan("c", 2021));
            // Newest CreateDT first: 2022, 2021, 2020.
            Assert.Equal("b,c,a", Ids(h.getScanList()));
        }

        [Fact]
        public void WhereWithAndOfDoubleAndSingleEquals()
        {
            FillBooks();
            // Types 1 and 3 belong to 3111, with Sort 2 and 1; type 2 belongs to 2011 and must not
            // appear.
            Fill<code_question_type>("code_question_type", r => r.ID,
                new code_question_type { ID = 1, LearningStageSubjectID = 3111, Sort = 2 },
                new code_question_type { ID = 2, LearningStageSubjectID = 2011, Sort = 1 },
                new code_question_type { ID = 3, LearningStageSubjectID = 3111, Sort = 1 });
            var h = DBHelper.Instance;
            // LearningStageID==? & SubjectID==? & PublisherID==?: B1 and B2 match two of three
            Assert.Equal("B3", Ids(h.JsonTextBook("31", "11", "P01")));
            // publishers of the stage's books in Sort order, each looked up by ID=?
            Assert.Equal("P02,P01", Ids(h.JsonTextbookPublisher("3111")));
            // The combined ID 3111 gives B2 (P02), B3 (P01) and B1 (P02) in Sort order, so P02 is
            // listed once, at its first place. This overload takes stage 20 and subject 11
            // separately, which matches only B5.
            Assert.Equal("P01", Ids(h.JsonTextbookPublisher("20", "11")));
            // LearningStageSubjectID=? given an int parsed from the page's string, in Sort order
            Assert.Equal("3,1", Ids(h.JsonQuestionType("3111")));
        }

        [Fact]
        public void DuplicateAndMissingKeys()
        {
            var h = DBHelper.Instance;
            h.InsertScan(Scan("a", 2020, "first.jpg"));
            // A second insert with an existing ID leaves the first row as it was instead of
            // replacing it.
            h.InsertScan(Scan("a", 2021, "second.jpg"));
            Assert.Equal("first.jpg", h.getScanInfo("a").FilePath);
            // A batch holding the new b and the existing a returns false and keeps none of it; b
            // is absent afterwards.
            Assert.False(DBHelper.Db().Insert<ScanInfo>("ScanInfo", new ScanInfo[] { Scan("b", 2020), Scan("a", 2020) }));
            Assert.Null(h.getScanInfo("b"));
            Assert.Null(h.getScanInfo("zz"));
            // Deleting a missing ID returns false rather than throwing.
            Assert.False(h.DeleteScanRecord("zz"));
            Assert.Equal("{\"Item1\":false,\"Item2\":\"删除失败\"}", h.DeleteScan("zz"));
            Fill<code_question_type>("code_question_type", r => r.ID, new code_question_type { ID = 1, ErrorReason = "审题" });
            Assert.Equal("审题", h.getErrorReason(1));
            // An ID with no row gives an empty string.
            Assert.Equal("", h.getErrorReason(2));
        }

        [Fact]
        public void RowsSurviveReopen()
        {
            FillBooks();
            var h = DBHelper.Instance;
            h.SaveUserInfo(new StudentLoginInfo { UserName = "s1", Password = "pw" });
            h.InsertScan(Scan("a", 2020));
            h.InsertScan(Scan("b", 2021));
            h.changeScanWords("a", "1+1");
            // b is deleted before the reopen, so the file read back must reflect deletions as well
            // as inserts and updates.
            h.DeleteScan("b");
            // the next start: a second DBHelper opens the same folder and reads the file back
            var next = (DBHelper)Activator.CreateInstance(typeof(DBHelper), true);
            // The second instance comes from DBHelper's non-public constructor and is disposed in
            // finally, whatever the asserts do.
            try
            {
                Assert.Equal("pw", next.getUserInfo().Password);
                Assert.Equal(new DateTime(2020, 5, 6, 7, 8, 9), next.getScanInfo("a").CreateDT);
                Assert.Equal("1+1", next.getScanInfo("a").WordsLocal);
                Assert.Null(next.getScanInfo("b"));
                Assert.Equal("高中数学", next.getStageSubjectName("31", "12"));
            }
            finally
            {
                next.Dispose();
            }
        }

        [Fact]
        public void LoginRow_DefaultSingleAndCleared()
        {
            var h = DBHelper.Instance;
            // With no login saved, the helper still returns an object, filled with empty strings
            // and "false" flags.
            Assert.Equal("{\"UserName\":\"\",\"Password\":\"\",\"SchoolID\":\"\",\"SchoolName\":\"\",\"Autologin\":\"false\",\"SavePwd\":\"false\"}",
                Newtonsoft.Json.JsonConvert.SerializeObject(h.getUserInfo()));
            // Global.currentStudent is shared state, so it is saved here and restored in finally
            // for the tests that follow.
            var student = Global.currentStudent;
            try
            {
                h.SaveUserInfo(new StudentLoginInfo { UserName = "old", Password = "1" });
                // Saving again replaces the login row instead of adding one; the select below
                // finds a single row.
                h.SaveUserInfo(new StudentLoginInfo { UserName = "new", Password = "2" });
                Global.NewPassword = "3";
                // UpdateUserPwd takes the new password from Global.NewPassword, and
                // UpdateUserAccount takes the account from Global.currentStudent.
                h.UpdateUserPwd();
                Global.currentStudent = new StudentLogin { Student = new StudentEntity { Account = "renamed" } };
                h.UpdateUserAccount();
            }
            finally
            {
                Global.currentStudent = student;
            }
            var rows = DBHelper.Db().Select<StudentLoginInfo>("from StudentLoginInfo");
            // One row remains, named by the last account change and holding the last password.
            Assert.Equal("renamed:3", string.Join(";", rows.Select(u => u.UserName + ":" + u.Password)));
            h.InsertScan(Scan("a", 2020));
            // DeleteUserInfo clears scans as well, so the scan just inserted is gone.
            Assert.True(h.DeleteUserInfo());
            Assert.Equal("", h.getUserInfo().UserName);
            Assert.Equal("[]", h.getScanList());
        }
    }
}
