/*
 * Row shapes for the dictionary tables. Each class mirrors one table column by column: the code_
 * tables pair an ID with a name or a few links, and sys_table records one version number per
 * table. The classes hold no logic. Records refer to one another only through ID fields, such as a
 * chapter's BookID naming a textbook, or a chapter-knowledge row joining a chapter to a knowledge
 * point.
 */
namespace BKB.DB
{
    /// <summary>
    /// 字典表的版本，每张表一行
    /// </summary>
    public class sys_table
    {
        public int TableID { get; set; }
        public string TableName { get; set; }
        public int Version { get; set; }
    }

    /// <summary>
    /// 区域
    /// </summary>
    public class code_area
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 知识点
    /// </summary>
    public class code_knowledge
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 学段
    /// </summary>
    public class code_learning_stage
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 学段学科，ID = 学段ID * 100 + 学科ID
    /// </summary>
    public class code_learning_stage_subject
    {
        /// <summary>
        /// The combined ID decodes back only while SubjectID stays between 0 and 99: stage 3 with
        /// subject 5 gives 305, and 305 / 100 = 3, 305 % 100 = 5.
        /// </summary>
        public int ID { get; set; }
        public int LearningStageID { get; set; }
        public int SubjectID { get; set; }
        public string LearningStageName { get; set; }
        public string SubjectName { get; set; }
    }

    /// <summary>
    /// 通知类别
    /// </summary>
    public class code_notify_category
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 出版社
    /// </summary>
    public class code_publisher
    {
        /// <summary>
        /// Publisher IDs are strings, and code_textbook.PublisherID carries the same string type.
        /// </summary>
        public string ID { get; set; }
        public string FullName { get; set; }
    }

    /// <summary>
    /// 能力
    /// </summary>
    public class code_question_ability
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 难度
    /// </summary>
    public class code_question_difficalt
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 题型
    /// </summary>
    public class code_question_type
    {
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Named for a code_learning_stage_subject ID, whose form is stage * 100 + subject, e.g.
        /// 305.
        /// </summary>
        public int LearningStageSubjectID { get; set; }
        public int Sort { get; set; }
        public string ErrorReason { get; set; }
    }

    /// <summary>
    /// 学校等级
    /// </summary>
    public class code_school_level
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 学科
    /// </summary>
    public class code_subject
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 标签
    /// </summary>
    public class code_tag
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 教师等级
    /// </summary>
    public class code_teacher_level
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 教材
    /// </summary>
    public class code_textbook
    {
        /// <summary>
        /// Textbook IDs are strings; code_chapter.BookID and code_chapter_knowledge.BookID use the
        /// same string type.
        /// </summary>
        public string ID { get; set; }
        public string Name { get; set; }
        public string PublisherID { get; set; }
        public int LearningStageID { get; set; }
        public int SubjectID { get; set; }
        public int Sort { get; set; }
        /// <summary>
        /// A per-book version, separate from the per-table Version kept in sys_table.
        /// </summary>
        public int Version { get; set; }
    }

    /// <summary>
    /// 教材的章节
    /// </summary>
    public class code_chapter
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string BookID { get; set; }
    }

    /// <summary>
    /// 章节与知识点的关联
    /// </summary>
    public class code_chapter_knowledge
    {
        /// <summary>
        /// The row's own key, separate from the ChapterID and KnowledgeID pair it links.
        /// </summary>
        public int ChapterKnowledgeRID { get; set; }
        public int ChapterID { get; set; }
        public int KnowledgeID { get; set; }
        /// <summary>
        /// The book is stored again here beside ChapterID, so rows for one book can be picked
        /// without going through code_chapter.
        /// </summary>
        public string BookID { get; set; }
    }
}
