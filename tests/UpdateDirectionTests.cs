/*
 * Checks UpdateDirection.UpdateBaseData, which brings the dictionary tables in DBHelper's database
 * up to the server's versions and returns how many tables it reloaded. The constructor moves the
 * current directory into DBHelperTests.Dir, where that database lives, and Dispose moves it back.
 * Use(false) is set, so the sync must work with no login token. EmptyDatabase clears sys_table,
 * the two chapter tables and the listed code tables, so each test can start from nothing.
 * MakeOlder sets one table's version in sys_table to 0 so that it looks stale.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using BKB.DB;
using MELLETRA.Utility;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MELLETRA.Tests
{
    /// <summary>
    /// The dictionary sync from the server stand-in into DBHelper's database (in DBHelperTests.Dir).
    /// </summary>
    [Collection("global")]
    public class UpdateDirectionTests : IDisposable
    {
        private readonly string _oldDirectory = Environment.CurrentDirectory;

        public void Dispose()
        {
            Environment.CurrentDirectory = _oldDirectory;
        }

        /// <summary>
        /// Fourteen code tables, each keyed by an ID column. The first full load reports 14, while
        /// chapters and chapter links arrive along with the textbooks.
        /// </summary>
        private static readonly string[] Tables = { "code_area", "code_knowledge", "code_learning_stage", "code_learning_stage_subject",
            "code_notify_category", "code_publisher", "code_question_ability", "code_question_difficalt", "code_question_type",
            "code_school_level", "code_subject", "code_tag", "code_teacher_level", "code_textbook" };

        public UpdateDirectionTests()
        {
            Environment.CurrentDirectory = System.IO.Directory.CreateDirectory(DBHelperTests.Dir).FullName;
            TestServer.Use(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void EmptyDatabase()
        {
            var db = DBHelper.Db();
            foreach (var row in db.Select<sys_table>("from sys_table")) db.Delete("sys_table", row.TableID);
            foreach (var row in db.Select<code_chapter>("from code_chapter")) db.Delete("code_chapter", row.ID);
            foreach (var row in db.Select<code_chapter_knowledge>("from code_chapter_knowledge")) db.Delete("code_chapter_knowledge", row.ChapterKnowledgeRID);
            foreach (string table in Tables)
            {
                // Rows are read as JObject because the tables have different types. ToList
                // finishes the selection before the deletes start.
                foreach (var row in db.Select<JObject>("from " + table).ToList()) db.Delete(table, row["ID"].ToObject<object>());
            }
        }

        private static int Count<T>(string table)
        {
            return DBHelper.Db().Select<T>("from " + table).Count();
        }

        private static void MakeOlder(string table)
        {
            var db = DBHelper.Db();
            // Single throws unless exactly one sys_table row names the table.
            sys_table row = db.Select<sys_table>("from sys_table where TableName==?", table).Single();
            row.Version = 0;
            Assert.True(db.Update<sys_table>("sys_table", new sys_table[] { row }));
        }

        [Fact]
        public void AnEmptyDatabaseLoadsEveryTableThenOnlyWhatChanged()
        {
            EmptyDatabase();

            // The first call loads all 14 tables. A second call right after finds nothing newer
            // and returns 0.
            Assert.Equal(14, UpdateDirection.UpdateBaseData());
            Assert.Equal("201101,201102,201103", string.Join(",", JArray.Parse(DBHelper.Instance.JsonQuestionType("2011")).Select(t => (string)t["ID"])));
            Assert.Equal("第一章 集合与常用逻辑用语", (string)JArray.Parse(DBHelper.Instance.JsonChapter("B3111P01A"))[0]["Name"]);
            Assert.Equal("数学 必修第一册", DBHelper.Instance.getTextBookName("B3111P01A"));
            Assert.Equal(7, Count<code_chapter>("code_chapter"));
            Assert.Equal(5, Count<code_chapter_knowledge>("code_chapter_knowledge"));
            Assert.Equal(0, UpdateDirection.UpdateBaseData());

            // With only code_area marked older, one table is reloaded and comes back with all 3
            // rows, while code_publisher keeps its own 3.
            MakeOlder("code_area");
            Assert.Equal(1, UpdateDirection.UpdateBaseData());
            Assert.Equal(3, Count<code_area>("code_area"));
            Assert.Equal(3, Count<code_publisher>("code_publisher"));
        }

        [Fact]
        public void TextbooksAreReloadedByTheirOwnVersion()
        {
            EmptyDatabase();
            UpdateDirection.UpdateBaseData();
            var db = DBHelper.Db();
            // a changed book: its stray chapter goes, its chapters and links come back tagged with it
            code_textbook changed = db.SelectKey<code_textbook>("code_textbook", "B2011P01A");
            changed.Version = 0;
            db.Update<code_textbook>("code_textbook", new code_textbook[] { changed });
            db.Insert<code_chapter>("code_chapter", new code_chapter[] { new code_chapter { ID = 99, Name = "旧章节", BookID = "B2011P01A" } });
            // a new book: removed here, added again
            db.Delete("code_textbook", "B3111P01A");
            foreach (var row in db.Select<code_chapter>("from code_chapter where BookID==?", "B3111P01A")) db.Delete("code_chapter", row.ID);
            foreach (var row in db.Select<code_chapter_knowledge>("from code_chapter_knowledge where BookID==?", "B3111P01A")) db.Delete("code_chapter_knowledge", row.ChapterKnowledgeRID);
            // an unchanged book is left alone: a chapter removed here stays removed
            db.Delete("code_chapter", 12);
            // Marking code_textbook older causes one table reload, inside which each book is
            // compared by its own Version.
            MakeOlder("code_textbook");

            Assert.Equal(1, UpdateDirection.UpdateBaseData());

            // The changed book takes version 1, loses chapter 99 and has chapters 1–3. The
            // re-added book gets chapters 21 and 22 with two links. The untouched book keeps only
            // chapter 11, since 12 stays deleted. That totals 6 chapters and 5 links.
            Assert.Equal(1, db.SelectKey<code_textbook>("code_textbook", "B2011P01A").Version);
            Assert.Equal(new[] { 1, 2, 3 }, db.Select<code_chapter>("from code_chapter where BookID==? order by ID", "B2011P01A").Select(c => c.ID));
            Assert.Equal(new[] { 21, 22 }, db.Select<code_chapter>("from code_chapter where BookID==? order by ID", "B3111P01A").Select(c => c.ID));
            Assert.Equal(2, db.Select<code_chapter_knowledge>("from code_chapter_knowledge where BookID==?", "B3111P01A").Count());
            Assert.Equal(new[] { 11 }, db.Select<code_chapter>("from code_chapter where BookID==?", "B2011P02A").Select(c => c.ID));
            Assert.Equal(6, Count<code_chapter>("code_chapter"));
            Assert.Equal(5, Count<code_chapter_knowledge>("code_chapter_knowledge"));
        }
    }
}
