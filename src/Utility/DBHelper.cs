/*
 * Wraps one embedded iBoxDB database kept in a data folder under the current working directory,
 * and exposes it to the rest of the app as JSON strings and record objects. A private constructor
 * runs Init, which creates the folder, registers every table with its key field and opens the box.
 * The static Instance holds that one object, and Db() reopens it after it was disposed or closed.
 * Most query methods read lookup tables, reshape rows into small ID/name entities and serialize
 * them with Json.NET. The login table is kept to one row by delete-then-insert, and scan records
 * are read, updated and deleted by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iBoxDB.LocalServer;
using BKB.DB;
using System.Data;
using Newtonsoft.Json;
using System.IO;
using MELLETRA.Entity;

namespace MELLETRA.Utility
{
    /// <summary>
    /// 本地数据库操作
    /// </summary>
    public class DBHelper : IDisposable
    {
        /// <summary>
        /// Created eagerly when the class is first used, so the database folder and files are
        /// opened at that point; every static and instance access goes through this one object.
        /// </summary>
        public static readonly DBHelper Instance = new DBHelper();
        /// <summary>
        /// Owns configuration and lifetime; Dispose and the finalizer close it, and Db() checks
        /// IsClosed on it before handing out the box.
        /// </summary>
        private iBoxDB.LocalServer.DB server;
        /// <summary>
        /// The AutoBox used by every query, insert, update and delete in this class.
        /// </summary>
        private iBoxDB.LocalServer.DB.AutoBox db;
        /// <summary>
        /// Guards Dispose so the close-and-null cleanup runs at most once.
        /// </summary>
        private bool isDisposed = false;
        /// <summary>
        /// 初始化数据库
        /// </summary>
        private DBHelper()
        {
            this.Init();
        }

        private void Init()
        {
            // Resolved against the process working directory, not the executable folder, so
            // starting the app from another directory opens a different database.
            string dbPath = string.Format("{0}/data/", System.Environment.CurrentDirectory);
            if (!System.IO.Directory.Exists(dbPath))
            {
                System.IO.Directory.CreateDirectory(dbPath);
            }
            // The root is set before the DB object is constructed so its files are placed in
            // dbPath.
            iBoxDB.LocalServer.DB.Root(dbPath);
            server = new DB(1);
            // Every table is registered with its key field before Open(0) runs. The key names
            // given here are what SelectKey, Update and Delete use elsewhere; for example,
            // StudentLoginInfo rows are deleted by UserName and ScanInfo rows by ID.
            var config = server.GetConfig();
            config.EnsureTable<sys_table>("sys_table", "TableID");
            config.EnsureTable<code_area>("code_area", "ID");
            config.EnsureTable<code_chapter>("code_chapter", "ID");
            config.EnsureTable<code_chapter_knowledge>("code_chapter_knowledge", "ChapterKnowledgeRID");
            config.EnsureTable<code_knowledge>("code_knowledge", "ID");
            config.EnsureTable<code_learning_stage>("code_learning_stage", "ID");
            config.EnsureTable<code_learning_stage_subject>("code_learning_stage_subject", "ID");
            config.EnsureTable<code_notify_category>("code_notify_category", "ID");
            config.EnsureTable<code_publisher>("code_publisher", "ID");
            config.EnsureTable<code_question_ability>("code_question_ability", "ID");
            config.EnsureTable<code_question_difficalt>("code_question_difficalt", "ID");
            config.EnsureTable<code_question_type>("code_question_type", "ID");
            config.EnsureTable<code_school_level>("code_school_level", "ID");
            config.EnsureTable<code_subject>("code_subject", "ID");
            config.EnsureTable<code_tag>("code_tag", "ID");
            config.EnsureTable<code_teacher_level>("code_teacher_level", "ID");
            config.EnsureTable<code_textbook>("code_textbook", "ID");
            config.EnsureTable<StudentLoginInfo>("StudentLoginInfo", "UserName");
            config.EnsureTable<ScanInfo>("ScanInfo", "ID");
            db = server.Open(0);
        }

        /// <summary>
        /// Closes and disposes the server if Dispose never ran, then drops both references.
        /// </summary>
        ~DBHelper()
        {
            if (server != null && !server.IsClosed())
            {
                server.Close();
                server.Dispose();
            }
            server = null;
            db = null;
        }
        /// <summary>
        /// 数据库
        /// </summary>
        /// <returns></returns>
        public static DB.AutoBox Db()
        {
            // After Dispose both fields are null, so this builds a fresh server and box; if only
            // the server was closed, a new box is opened on the existing server.
            if (Instance.server == null || Instance.db == null) Instance.Init();
            if (Instance.server.IsClosed())
            {
                Instance.db = Instance.server.Open(0);
            }
            return Instance.db;
        }
        /// <summary>
        /// 删除数据库文件
        /// </summary>
        public static void DeleteDbFile()
        {
            // Passes the same value used in new DB(1), so it targets this helper's database files;
            // the open server is not closed here.
            iBoxDB.DBDebug.DDebug.DeleteDBFiles(1);
        }

       
        public void Dispose()
        {
            // A second call skips cleanup and only sets the flag again. Afterwards only the static
            // Db() restores the connection, because instance methods read the db field directly.
            if (!isDisposed)
            {
                if (server != null && !server.IsClosed())
                {
                    server.Close();
                    server.Dispose();
                }
                server = null;
                db = null;
            }
            isDisposed = true;
        }
        /// <summary>
        /// 区域
        /// </summary>
        /// <returns></returns>
        public string JsonArea()
        {
            // Rows are serialized whole, ordered by ID.
            var result = db.Select<code_area>("from code_area order by ID");
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 学习阶段
        /// </summary>
        /// <returns></returns>
        public string JsonStage()
        {
            var result = db.Select<code_learning_stage>("from code_learning_stage order by ID");
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 所有学科列表
        /// </summary>
        /// <returns></returns>
        public string JsonSubject()
        {
            var result = db.Select<code_subject>("from code_subject order by ID");
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 某一个阶段所包含的学科
        /// </summary>
        /// <returns></returns>
        public string JsonSubjectInStage(int StageID)
        {
            // Emits the subject's own ID and name rather than the row ID, so the client receives
            // plain subject IDs for the chosen stage.
            var result = db.Select<code_learning_stage_subject>("from code_learning_stage_subject where LearningStageID==? order by ID", StageID);
            IList<IDValueEntity> SubjectList = new List<IDValueEntity>();
            foreach (var item in result)
            {
                IDValueEntity entity = new IDValueEntity { ID = item.SubjectID, Name = item.SubjectName };
                SubjectList.Add(entity);
            }
            return JsonConvert.SerializeObject(SubjectList);
        }
        /// <summary>
        /// 学科阶段列表
        /// </summary>
        /// <returns></returns>
        public string JsonStageSubject()
        {
            var result = db.Select<code_learning_stage_subject>("from code_learning_stage_subject order by ID");
            IList<IDValueEntity> SubjectList = new List<IDValueEntity>();
            foreach (var item in result)
            {
                // Uses the row ID and joins stage name and subject name with no separator into one
                // display string.
                IDValueEntity entity = new IDValueEntity { ID = item.ID, Name = item.LearningStageName + item.SubjectName };
                SubjectList.Add(entity);
            }
            return JsonConvert.SerializeObject(SubjectList);
        }
        /// <summary>
        /// 学科阶段列表
        /// </summary>
        /// <returns></returns>
        public string JsonStageSubjectAll()
        {
            // Same query as JsonStageSubject, but the full rows are serialized instead of ID/name
            // pairs.
            var result = db.Select<code_learning_stage_subject>("from code_learning_stage_subject order by ID");
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 出版社
        /// </summary>
        /// <returns></returns>
        public string JsonPublisher()
        {
            // limit 0,20 keeps only the first 20 publishers by ID, and only ID and FullName are
            // sent.
            var result = db.Select<code_publisher>("from code_publisher order by ID limit 0,20");
            IList<IDSValueEntity> slist = new List<IDSValueEntity>();
            foreach (var item in result)
            {
                IDSValueEntity entity = new IDSValueEntity { ID = item.ID, FullName = item.FullName };
                slist.Add(entity);
            }
            return JsonConvert.SerializeObject(slist);
        }
        /// <summary>
        /// 教材（区分出版社）
        /// </summary>
        /// <returns></returns>
        public string JsonTextBook(string publisherID)
        {
            var result = db.Select<code_textbook>("from code_textbook where PublisherID==? order by ID", publisherID);
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 全部教材
        /// </summary>
        /// <returns></returns>
        public string JsonTextBookFull()
        {
            // Maps publisher ID to name; Add throws if two rows share an ID.
            Dictionary<string, string> d = new Dictionary<string, string>();
            var publisher = db.Select<code_publisher>("from code_publisher order by ID");
            foreach (var item in publisher)
            {
                d.Add(item.ID, item.FullName);
            }
            // Keyed by stage*100+subject; for example, stage 12 and subject 3 give 1203. Add
            // throws on a repeated combination.
            Dictionary<int, string> sd = new Dictionary<int, string>();
            var subject = db.Select<code_learning_stage_subject>("from code_learning_stage_subject order by ID");
            foreach (var item in subject)
            {
                sd.Add(item.LearningStageID * 100 + item.SubjectID, item.LearningStageName + item.SubjectName);
            }

            IList<TextBookFull> tblist = new List<TextBookFull>();
            var result = db.Select<code_textbook>("from code_textbook order by ID");
            foreach (var item in result)
            {
                int lss = item.LearningStageID * 100 + item.SubjectID;
                // Stage 30 is remapped into the 31xx range, so SubjectID 5 yields 3105 instead of
                // 3005, and its name and ID come from the stage-31 entry.
                if (item.LearningStageID == 30)
                {
                    lss = 3100 + item.SubjectID;
                }
                // Both indexers throw KeyNotFoundException when a textbook's composite key or
                // publisher ID has no matching row, which aborts the whole list.
                TextBookFull tb = new TextBookFull
                {
                    ID = item.ID,
                    Name = item.Name,
                    LearningStageSubjectID = lss.ToString(),
                    LearningStageSubjectName = sd[lss],
                    PublisherID = item.PublisherID,
                    PublisherName = d[item.PublisherID]
                };
                tblist.Add(tb);
            }
            return JsonConvert.SerializeObject(tblist);
        }

        /// <summary>
        /// 教材（区分学段、学科和出版社）
        /// </summary>
        /// <returns></returns>
        public string JsonTextBook(string StageID, string SubjectID, string PublisherID)
        {
            // int.Parse throws FormatException for a non-numeric StageID or SubjectID; matches are
            // ordered by Sort.
            var result = db.Select<code_textbook>("from code_textbook where LearningStageID==? & SubjectID==? & PublisherID==? order by Sort", int.Parse(StageID), int.Parse(SubjectID), PublisherID);
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 教材对应的（学段+学科）列表
        /// </summary>
        /// <returns></returns>
        public string JsonTextbookStageSubject()
        {
            IList<IDValueEntity> SubjectList = new List<IDValueEntity>();
            // Ordering by stage, subject and sort makes the distinct keys collected below come out
            // in stage-then-subject order.
            var subject = db.Select<code_textbook>("from code_textbook order by LearningStageID,SubjectID,Sort");
            IList<string> ssList = new List<string>();
            foreach (var item in subject)
            {
                string str = (item.LearningStageID * 100 + item.SubjectID).ToString();
                // IndexOf on the list removes duplicates while keeping first-seen order, using a
                // linear scan per textbook.
                if (ssList.IndexOf(str) < 0) ssList.Add(str);
            }
            foreach (var item in ssList)
            {
                // Treats the composite stage*100+subject value as the stage-subject row ID, so a
                // combination with no matching row is silently left out.
                var result = db.Select<code_learning_stage_subject>("from code_learning_stage_subject where ID==?", int.Parse(item));
                foreach (var stageSubject in result)
                {
                    IDValueEntity entity = new IDValueEntity { ID = stageSubject.ID, Name = stageSubject.LearningStageName + stageSubject.SubjectName };
                    SubjectList.Add(entity);
                }
            }
            return JsonConvert.SerializeObject(SubjectList);
        }
        /// <summary>
        /// 学科阶段对应的教材的 出版商 列表
        /// </summary>
        /// <returns></returns>
        public string JsonTextbookPublisher(string StageSubjectID)
        {
            // Expects at least four characters: the first two are the stage and the next two the
            // subject, so 1203 gives stage 12 and subject 3. Shorter input throws
            // ArgumentOutOfRangeException.
            string stageid = StageSubjectID.Substring(0, 2);
            string subjectid = StageSubjectID.Substring(2, 2);
            IList<IDSValueEntity> plist = new List<IDSValueEntity>();
            var textbook = db.Select<code_textbook>("from code_textbook where LearningStageID==? & SubjectID==? order by Sort", int.Parse(stageid), int.Parse(subjectid));

            // Collects distinct publisher IDs in order of first appearance among the Sort-ordered
            // textbooks, then runs one query per publisher. The output follows textbook order, and
            // IDs with no publisher row are skipped.
            IList<string> ssList = new List<string>();
            foreach (var item in textbook)
            {
                string str = item.PublisherID.ToString();
                if (ssList.IndexOf(str) < 0) ssList.Add(str);
            }
            foreach (var item in ssList)
            {
                var result = db.Select<code_publisher>("from code_publisher where ID=?", item);
                foreach (var publisher in result)
                {
                    IDSValueEntity entity = new IDSValueEntity { ID = publisher.ID, FullName = publisher.FullName };
                    plist.Add(entity);
                }
            }
            return JsonConvert.SerializeObject(plist);
        }
        /// <summary>
        /// 学科阶段对应的教材的 出版商 列表
        /// </summary>
        /// <returns></returns>
        public string JsonTextbookPublisher(string StageID, string SubjectID)
        {
            // Same lookup as the overload above, but stage and subject arrive as separate strings
            // instead of one four-character code.
            IList<IDSValueEntity> plist = new List<IDSValueEntity>();
            var textbook = db.Select<code_textbook>("from code_textbook where LearningStageID==? & SubjectID==? order by Sort", int.Parse(StageID), int.Parse(SubjectID));

            IList<string> ssList = new List<string>();
            foreach (var item in textbook)
            {
                string str = item.PublisherID.ToString();
                if (ssList.IndexOf(str) < 0) ssList.Add(str);
            }
            foreach (var item in ssList)
            {
                var result = db.Select<code_publisher>("from code_publisher where ID=?", item);
                foreach (var publisher in result)
                {
                    IDSValueEntity entity = new IDSValueEntity { ID = publisher.ID, FullName = publisher.FullName };
                    plist.Add(entity);
                }
            }
            return JsonConvert.SerializeObject(plist);
        }

        /// <summary>
        /// 题型
        /// </summary>
        /// <returns></returns>
        public string JsonQuestionType(string StageSubjectid)
        {
            // Filters by the numeric stage-subject ID and orders by Sort; a non-numeric argument
            // makes int.Parse throw.
            var result = db.Select<code_question_type>("from code_question_type where LearningStageSubjectID=? order by Sort", int.Parse(StageSubjectid));
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 难度
        /// </summary>
        /// <returns></returns>
        public string JsonQuestionDifficalt()
        {
            var result = db.Select<code_question_difficalt>("from code_question_difficalt order by ID");
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 章节（区分教材）
        /// </summary>
        /// <returns></returns>
        public string JsonChapter(string BookID)
        {
            // Chapters of one book, matched on BookID and ordered by ID.
            var result = db.Select<code_chapter>("from code_chapter where BookID==? order by ID", BookID);
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// 删除用户信息
        /// </summary>
        /// <returns></returns>
        public bool DeleteUserInfo()
        {
            // Deletes row by row using the key fields registered in Init. The ordering on the scan
            // query does not change which rows are removed, and the method always returns true.
            var result = db.Select<StudentLoginInfo>("from StudentLoginInfo");
            foreach (var item in result)
            {
                db.Delete("StudentLoginInfo", item.UserName);
            }
            var scanresult = db.Select<ScanInfo>("from ScanInfo order by CreateDT desc");//默认按照创建时间排序
            foreach (var item in scanresult)
            {
                db.Delete("ScanInfo", item.ID);
            }
            return true;
        }
        /// <summary>
        /// 保存用户信息
        /// </summary>
        /// <returns></returns>
        public bool SaveUserInfo(StudentLoginInfo info)
        {
            // Clearing every row first keeps the table at a single user, which getUserInfo relies
            // on when it returns the first row.
            var result = db.Select<StudentLoginInfo>("from StudentLoginInfo");
            //需保证表中只有一个用户，如果有多余的用户必须全部清空，否则可能用户密码不正确
            foreach (var item in result)
            {
                db.Delete("StudentLoginInfo", item.UserName);
            }
            db.Insert("StudentLoginInfo", info);
            return true;
        }

        /// <summary>
        /// 获取用户登录信息
        /// </summary>
        /// <returns></returns>
        public StudentLoginInfo getUserInfo()
        {
            var result = db.Select<StudentLoginInfo>("from StudentLoginInfo");
            // Returns the first row found; because SaveUserInfo keeps one row, this is the saved
            // user.
            foreach (var item in result)
            {
                return item;
            }
            // Used when no user is saved: empty strings, with both flags set to the text "false".
            return new StudentLoginInfo { UserName = "", Password = "", SchoolID = "", SchoolName = "", Autologin = "false", SavePwd = "false" };
        }

        /// <summary>
        /// 更新用户密码
        /// </summary>
        public void UpdateUserPwd()
        {
            // When no user was saved, the default record is saved with only the password filled
            // in, so the new row's UserName key is an empty string.
            StudentLoginInfo user = getUserInfo();
            user.Password = Global.NewPassword;
            SaveUserInfo(user);
        }
        /// <summary>
        /// 用户修改帐号
        /// </summary>
        public void UpdateUserAccount()
        {
            // Replaces the key field; SaveUserInfo's delete-all step removes the row stored under
            // the old UserName before inserting this one.
            StudentLoginInfo user = getUserInfo();
            user.UserName = Global.currentStudent.Student.Account;
            SaveUserInfo(user);
        }
        /// <summary>
        /// 获取错误原因
        /// </summary>
        public string getErrorReason(int ID)
        {
            // Primary-key lookup that returns an empty string when no question type has this ID.
            var result = db.SelectKey<code_question_type>("code_question_type", ID);
            if (result != null) return result.ErrorReason;
            return "";
        }

        /// <summary>
        /// 根据学科id和阶段id获取名称
        /// </summary>       
        public string getStageSubjectName(string StageID, string SubjectID)
        {
            // Builds the key as stage*100+subject, so "12" and "3" give 1203. A missing row leaves
            // result null, and reading its names then throws.
            var result = db.SelectKey<code_learning_stage_subject>("code_learning_stage_subject", int.Parse(StageID) * 100 + int.Parse(SubjectID));

            return result.LearningStageName + result.SubjectName;
        }
        /// <summary>
        /// 根据出版社id获取出版社名称
        /// </summary>        
        public string getPublisherName(string ID)
        {
            // Keyed by the publisher's string ID; a missing row leaves result null, and reading
            // FullName then throws.
            var result = db.SelectKey<code_publisher>("code_publisher", ID);

            return result.FullName;
        }
        /// <summary>
        /// 根据教材id获取教材名称
        /// </summary>        
        public string getTextBookName(string ID)
        {
            // Same key lookup pattern as getPublisherName, applied to textbooks.
            var result = db.SelectKey<code_textbook>("code_textbook", ID);
            return result.Name;
        }
        public void InsertScan(ScanInfo scanInfo)
        {
            // Stored under the ScanInfo key field ID registered in Init.
            db.Insert("ScanInfo", scanInfo);
        }
        /// <summary>
        /// 扫描记录列表
        /// </summary>
        /// <returns></returns>
        public string getScanList()
        {
            // Newest records come first.
            var result = db.Select<ScanInfo>("from ScanInfo order by CreateDT desc");//默认按照创建时间排序
            List<ScanInfo> list = new List<ScanInfo>();
            foreach (var item in result)
            {
                // Records whose file is missing are still returned, with the path unchanged.
                if (File.Exists(item.FilePath))
                {
                    //文件存在则转化为base64字符串
                    FileStream fs = null;
                    try
                    {
                        // FileShare.ReadWrite lets the file open even while another handle has it
                        // open for writing.
                        fs = new FileStream(item.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                        byte[] bytes = new byte[(int)fs.Length];
                        // A single Read call fills the buffer from offset zero.
                        fs.Read(bytes, 0, bytes.Length);
                        // Only the in-memory copy changes; the stored record keeps its path
                        // because nothing is written back. The prefix always declares image/jpg.
                        item.FilePath = "data:image/jpg;base64," + Convert.ToBase64String(bytes);
                        fs.Close();
                    }
                    catch (Exception)
                    {
                        // On any read error the stream is closed and the record is returned with
                        // its original path.
                        if (fs != null) fs.Close();
                    }
                }
                list.Add(item);
            }

            return JsonConvert.SerializeObject(list);
        }

        /// <summary>
        /// 修改扫描记录的 OwnerID 值为 NewOwnerID
        /// </summary>
        /// <param name="ScanID">扫描记录ID</param>
        /// <param name="NewOwnerID">新用户ID</param>
        public string changeScanOwner(string ScanID, string NewOwnerID)
        {
            // A ScanID with no record gives null, and the next line throws instead of returning
            // the failure message.
            ScanInfo scanInfo = db.SelectKey<ScanInfo>("ScanInfo", ScanID);
            scanInfo.OwnerID = NewOwnerID;
            bool success = db.Update("ScanInfo", scanInfo);

            // Json.NET writes the Tuple as an object with Item1 holding the success flag and Item2
            // holding the message.
            return JsonConvert.SerializeObject(new Tuple<bool, string>(success, success ? "收藏成功" : "收藏失败"));
        }
        /// <summary>
        /// 删除扫描记录
        /// </summary>
        /// <param name="ScanID"></param>
        public string DeleteScan(string ScanID)
        {
            // The bool from Delete becomes Item1, paired with the matching message.
            bool success = db.Delete("ScanInfo", ScanID);
            return JsonConvert.SerializeObject(new Tuple<bool, string>(success, success ? "删除成功" : "删除失败"));
        }
        /// <summary>
        /// 删除扫描记录，用于删除收藏的题
        /// </summary>
        /// <param name="ScanID"></param>
        public bool DeleteScanRecord(string ScanID)
        {
            // Same key delete as DeleteScan, but it returns the raw bool instead of JSON.
            bool success = db.Delete("ScanInfo", ScanID);
            return success;
        }
        /// <summary>
        /// 获取扫描记录
        /// </summary>
        /// <param name="ScanID"></param>
        public ScanInfo getScanInfo(string ScanID)
        {
            // Returns null when no record has this key.
            return db.SelectKey<ScanInfo>("ScanInfo", ScanID);
        }
        /// <summary>
        /// 修改扫描记录的 WordsLocal 值为 words
        /// </summary>
        /// <param name="ScanID">扫描记录ID</param>
        /// <param name="words">新文字OCR</param>
        public string changeScanWords(string ScanID, string words)
        {
            // Same load-modify-update pattern as changeScanOwner; a missing ScanID throws on the
            // next line.
            ScanInfo scanInfo = db.SelectKey<ScanInfo>("ScanInfo", ScanID);
            scanInfo.WordsLocal = words;
            bool success = db.Update("ScanInfo", scanInfo);
            return JsonConvert.SerializeObject(new Tuple<bool, string>(success, success ? "更新文字成功" : "更新文字失败"));
        }
    }
}
