/*
 * Keeps local copies of the server's dictionary tables in sync with the REST service.
 * UpdateBaseData fetches the server's list of table versions and compares each one with the
 * sys_table row stored locally. For every new or changed table it calls UpdateTable, which routes
 * the table name to a refresh method. Most refresh methods delete every local row, fetch the full
 * list again and insert it. Textbooks instead compare per-book versions and rebuild only the
 * chapters and chapter-knowledge rows of new or changed books. All methods share one static
 * database handle.
 */
using BKB.DB;
using RestSharp;
using MELLETRA.Entity;
using MELLETRA.Resources;
using System.Collections.Generic;
using System.Threading;

namespace MELLETRA.Utility
{
    public class UpdateDirection
    {
        /// <summary>
        /// Opened once when the class is first used and shared by every method, so all refreshes
        /// write to the same local store.
        /// </summary>
        private static iBoxDB.LocalServer.AutoBox db = DBHelper.Db();

        /// <summary>
        /// Returns how many tables were refreshed, or 0 when the version request fails or returns
        /// null. Example: the server lists three tables, one missing from sys_table, one with a
        /// different Version and one matching. Two refreshes run and the result is 2.
        /// </summary>
        public static int UpdateBaseData()
        {

            var request = new RestRequest(Resources.Resources.Dictionary_GetDictionaryVersion, Method.GET);
            var response = RestHelper.Instance.Execute<BaseEntity<List<sys_table>>>(request);
            if (response == null || !response.IsSuccess) return 0;
            int result = 0;
            foreach (sys_table item in response.Data)
            {
                // Looked up by TableID; a null result means the table has never been synced.
                var dbTable = db.SelectKey<sys_table>("sys_table", item.TableID);
                if (dbTable == null)
                {
                    result += 1;
                    // The table is refreshed before its version row is written, so if the refresh
                    // throws, no new version is stored and the next run tries that table again.
                    UpdateTable(item.TableName);
                    db.Insert<sys_table>("sys_table", new sys_table[] { item });
                    // Pauses 500 ms after each refreshed table, so n refreshed tables add at least
                    // n half-seconds to the call.
                    Thread.Sleep(500);
                }
                else if (dbTable.Version != item.Version)
                {
                    result += 1;
                    UpdateTable(item.TableName);
                    // The row already exists, so it is updated with the server's copy, including
                    // its new Version.
                    db.Update<sys_table>("sys_table", new sys_table[] { item });
                    Thread.Sleep(500);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps a server table name to its refresh method. Names not listed do nothing, yet
        /// UpdateBaseData still records their version row, so they are not looked at again until
        /// their server version changes.
        /// </summary>
        private static void UpdateTable(string tableName)
        {
            switch (tableName)
            {
                case "code_area":
                    Update_Area();
                    break;
                case "code_knowledge":
                    Update_Knowledge();
                    break;
                case "code_learning_stage":
                    Update_Learningstage();
                    break;
                case "code_learning_stage_subject":
                    Update_Learningstagesubject();
                    break;
                case "code_notify_category":
                    Update_Notifycategory();
                    break;
                case "code_publisher":
                    Update_Publisher();
                    break;
                case "code_question_ability":
                    Update_Questionability();
                    break;
                case "code_question_difficalt":
                    Update_Questiondifficalt();
                    break;
                case "code_question_type":
                    Update_Questiontype();
                    break;
                case "code_school_level":
                    Update_Schoollevel();
                    break;
                case "code_subject":
                    Update_Subject();
                    break;
                case "code_tag":
                    Update_Tag();
                    break;
                case "code_teacher_level":
                    Update_TeacherLevel();
                    break;
                // Textbooks have their own per-book update rather than a full table reload.
                case "code_textbook":
                    Update_Textbook();
                    break;
            }
        }

        /// <summary>
        /// This is the full reload pattern shared by the refresh methods below, except textbooks.
        /// Every local row is deleted by its ID key, then the whole list is fetched and each item
        /// is inserted one at a time.
        /// </summary>
        private static void Update_Area()
        {
            var list = db.Select<code_area>("from code_area");
            foreach (code_area item in list)
            {
                db.Delete("code_area", new object[] { item.ID });
            }
            // From here until the inserts, the local code_area table is empty, so readers see no
            // areas while the request is being retried.
            var request = new RestRequest("api/v1/dict/code_area/list", Method.GET);
            BaseEntity<List<code_area>> response;

            // The request is repeated with no delay or attempt limit until IsSuccess is true. A
            // failed attempt never leaves this method with partial data, but a server that keeps
            // failing keeps the call in this loop.
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_area>>>(request);
            } while (!response.IsSuccess);

            // Data is inserted exactly as the server returns it; no field is changed.
            foreach (code_area item in response.Data)
            {
                db.Insert<code_area>("code_area", new code_area[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_knowledge.
        /// </summary>
        private static void Update_Knowledge()
        {
            var list = db.Select<code_knowledge>("from code_knowledge");
            foreach (code_knowledge item in list)
            {
                db.Delete("code_knowledge", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_knowledge/list", Method.GET);
            BaseEntity<List<code_knowledge>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_knowledge>>>(request);
            } while (!response.IsSuccess);

            foreach (code_knowledge item in response.Data)
            {
                db.Insert<code_knowledge>("code_knowledge", new code_knowledge[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_learning_stage.
        /// </summary>
        private static void Update_Learningstage()
        {
            var list = db.Select<code_learning_stage>("from code_learning_stage");
            foreach (code_learning_stage item in list)
            {
                db.Delete("code_learning_stage", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_learning_stage/list", Method.GET);
            BaseEntity<List<code_learning_stage>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_learning_stage>>>(request);
            } while (!response.IsSuccess);

            foreach (code_learning_stage item in response.Data)
            {
                db.Insert<code_learning_stage>("code_learning_stage", new code_learning_stage[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_learning_stage_subject.
        /// </summary>
        private static void Update_Learningstagesubject()
        {
            var list = db.Select<code_learning_stage_subject>("from code_learning_stage_subject");
            foreach (code_learning_stage_subject item in list)
            {
                db.Delete("code_learning_stage_subject", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_learning_stage_subject/list", Method.GET);
            BaseEntity<List<code_learning_stage_subject>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_learning_stage_subject>>>(request);
            } while (!response.IsSuccess);

            foreach (code_learning_stage_subject item in response.Data)
            {
                db.Insert<code_learning_stage_subject>("code_learning_stage_subject", new code_learning_stage_subject[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_notify_category.
        /// </summary>
        private static void Update_Notifycategory()
        {
            var list = db.Select<code_notify_category>("from code_notify_category");
            foreach (code_notify_category item in list)
            {
                db.Delete("code_notify_category", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_notify_category/list", Method.GET);
            BaseEntity<List<code_notify_category>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_notify_category>>>(request);
            } while (!response.IsSuccess);

            foreach (code_notify_category item in response.Data)
            {
                db.Insert<code_notify_category>("code_notify_category", new code_notify_category[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_publisher.
        /// </summary>
        private static void Update_Publisher()
        {
            var list = db.Select<code_publisher>("from code_publisher");
            foreach (code_publisher item in list)
            {
                db.Delete("code_publisher", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_publisher/list", Method.GET);
            BaseEntity<List<code_publisher>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_publisher>>>(request);
            } while (!response.IsSuccess);

            foreach (code_publisher item in response.Data)
            {
                db.Insert<code_publisher>("code_publisher", new code_publisher[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_question_ability.
        /// </summary>
        private static void Update_Questionability()
        {
            var list = db.Select<code_question_ability>("from code_question_ability");
            foreach (code_question_ability item in list)
            {
                db.Delete("code_question_ability", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_question_ability/list", Method.GET);
            BaseEntity<List<code_question_ability>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_question_ability>>>(request);
            } while (!response.IsSuccess);

            foreach (code_question_ability item in response.Data)
            {
                db.Insert<code_question_ability>("code_question_ability", new code_question_ability[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_question_difficalt.
        /// </summary>
        private static void Update_Questiondifficalt()
        {
            var list = db.Select<code_question_difficalt>("from code_question_difficalt");
            foreach (code_question_difficalt item in list)
            {
                db.Delete("code_question_difficalt", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_question_difficalt/list", Method.GET);
            BaseEntity<List<code_question_difficalt>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_question_difficalt>>>(request);
            } while (!response.IsSuccess);

            foreach (code_question_difficalt item in response.Data)
            {
                db.Insert<code_question_difficalt>("code_question_difficalt", new code_question_difficalt[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_question_type.
        /// </summary>
        private static void Update_Questiontype()
        {
            var list = db.Select<code_question_type>("from code_question_type");
            foreach (code_question_type item in list)
            {
                db.Delete("code_question_type", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_question_type/list", Method.GET);
            BaseEntity<List<code_question_type>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_question_type>>>(request);
            } while (!response.IsSuccess);

            foreach (code_question_type item in response.Data)
            {
                db.Insert<code_question_type>("code_question_type", new code_question_type[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_school_level.
        /// </summary>
        private static void Update_Schoollevel()
        {
            var list = db.Select<code_school_level>("from code_school_level");
            foreach (code_school_level item in list)
            {
                db.Delete("code_school_level", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_school_level/list", Method.GET);
            BaseEntity<List<code_school_level>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_school_level>>>(request);
            } while (!response.IsSuccess);

            foreach (code_school_level item in response.Data)
            {
                db.Insert<code_school_level>("code_school_level", new code_school_level[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_subject.
        /// </summary>
        private static void Update_Subject()
        {
            var list = db.Select<code_subject>("from code_subject");
            foreach (code_subject item in list)
            {
                db.Delete("code_subject", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_subject/list", Method.GET);
            BaseEntity<List<code_subject>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_subject>>>(request);
            } while (!response.IsSuccess);

            foreach (code_subject item in response.Data)
            {
                db.Insert<code_subject>("code_subject", new code_subject[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_tag.
        /// </summary>
        private static void Update_Tag()
        {
            var list = db.Select<code_tag>("from code_tag");
            foreach (code_tag item in list)
            {
                db.Delete("code_tag", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_tag/list", Method.GET);
            BaseEntity<List<code_tag>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_tag>>>(request);
            } while (!response.IsSuccess);

            foreach (code_tag item in response.Data)
            {
                db.Insert<code_tag>("code_tag", new code_tag[] { item });
            }
        }

        /// <summary>
        /// Same reload as Update_Area, applied to code_teacher_level.
        /// </summary>
        private static void Update_TeacherLevel()
        {
            var list = db.Select<code_teacher_level>("from code_teacher_level");
            foreach (code_teacher_level item in list)
            {
                db.Delete("code_teacher_level", new object[] { item.ID });
            }
            var request = new RestRequest("api/v1/dict/code_teacher_level/list", Method.GET);
            BaseEntity<List<code_teacher_level>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_teacher_level>>>(request);
            } while (!response.IsSuccess);

            foreach (code_teacher_level item in response.Data)
            {
                db.Insert<code_teacher_level>("code_teacher_level", new code_teacher_level[] { item });
            }
        }

        /// <summary>
        /// Unlike the other tables, code_textbook is not cleared first. The book list is fetched
        /// until success and each book is compared with its local row by ID, so only new or changed
        /// books are rebuilt. Local books that are not in the server list stay.
        /// </summary>
        private static void Update_Textbook()
        {
            var request = new RestRequest("api/v1/dict/code_textbook/list", Method.GET);
            BaseEntity<List<code_textbook>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_textbook>>>(request);
            } while (!response.IsSuccess);

            foreach (code_textbook item in response.Data)
            {
                // A null row means a new book (kind 1). A row whose Version differs means a
                // changed book (kind 2). An equal Version skips the book, including its chapters.
                code_textbook local = db.SelectKey<code_textbook>("code_textbook", item.ID);
                if (local == null)
                {
                    Update_Chapter(item, 1);
                }
                else if (!local.Version.Equals(item.Version))
                {
                    Update_Chapter(item, 2);
                }
            }
        }

        /// <summary>
        /// Writes a book's chapters and chapter-knowledge links, then the book row itself. Kind 2
        /// first deletes the existing chapter and chapter-knowledge rows whose BookID matches, and
        /// later the old book row; any other kind only inserts. The book row with the new Version
        /// is written last, so an interrupted run leaves the old version, or no row, in place. The
        /// exception also stops code_textbook's sys_table row from being updated, so the next run
        /// rebuilds the book.
        /// </summary>
        private static void Update_Chapter(code_textbook book, int kind)
        {
            if (kind == 2)
            {
                var chapterList = db.Select<code_chapter>("from code_chapter where BookID==?", book.ID);
                foreach (code_chapter item in chapterList)
                {
                    db.Delete("code_chapter", new object[] { item.ID });
                }
                var chapterKnowledgeList = db.Select<code_chapter_knowledge>("from code_chapter_knowledge where BookID==?", book.ID);
                foreach (code_chapter_knowledge item in chapterKnowledgeList)
                {
                    // Chapter-knowledge rows are keyed by ChapterKnowledgeRID, not ID, so that
                    // field is passed to Delete.
                    db.Delete("code_chapter_knowledge", new object[] { item.ChapterKnowledgeRID });
                }
            }
            var request = new RestRequest(Resources.Resources.Dictionary_GetChaptersOfTextbook, Method.GET);
            // The bookID placeholder in the route is filled with this book's ID.
            request.AddUrlSegment("bookID", book.ID);
            BaseEntity<List<code_chapter>> response;
            do
            {
                response = RestHelper.Instance.Execute<BaseEntity<List<code_chapter>>>(request);
            } while (!response.IsSuccess);

            foreach (code_chapter item in response.Data)
            {
                // Each chapter is stamped with the book's ID before insertion, so the BookID
                // filter above finds it when this book is next replaced.
                item.BookID = book.ID;
                db.Insert<code_chapter>("code_chapter", new code_chapter[] { item });
            }

            var knowledgeRequest = new RestRequest(Resources.Resources.Dictionary_GetKnowledgesOfTextbook, Method.GET);
            knowledgeRequest.AddUrlSegment("bookID", book.ID);
            BaseEntity<List<code_chapter_knowledge>> knowledgeResponse;
            do
            {
                knowledgeResponse = RestHelper.Instance.Execute<BaseEntity<List<code_chapter_knowledge>>>(knowledgeRequest);
            } while (!knowledgeResponse.IsSuccess);

            foreach (code_chapter_knowledge item in knowledgeResponse.Data)
            {
                // Stamped the same way, for the same BookID filter on code_chapter_knowledge.
                item.BookID = book.ID;
                db.Insert<code_chapter_knowledge>("code_chapter_knowledge", new code_chapter_knowledge[] { item });
            }

            if (kind == 2)
            {
                // The old row is removed so the insert below can store the server's copy with its
                // new Version.
                db.Delete("code_textbook", new object[] { book.ID });
            }
            db.Insert<code_textbook>("code_textbook", new code_textbook[] { book });
        }

        class BookInfo
        {
            public string id { get; set; }
            public int kind { get; set; }
        }
    }
}
