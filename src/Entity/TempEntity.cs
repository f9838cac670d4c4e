namespace MELLETRA.Entity
{
    /// <summary>
    /// Flat copy of student and textbook selection fields with Point and Price, alongside
    /// StudentEntity.
    /// </summary>
    public class TempEntity
    {
        public string ID { get; set; }
        public string Account { get; set; }
        public string FullName { get; set; }
        /// <summary>
        /// 学段
        /// </summary>
        public string LearningStageID { get; set; }
        /// <summary>
        /// 学段
        /// </summary>
        public string LearningStageName { get; set; }
        /// <summary>
        /// 学科ID
        /// </summary>
        public string SubjectID { get; set; }
        /// <summary>
        /// 学科 
        /// </summary>
        public string SubjectName { get; set; }
        /// <summary>
        /// 出版社ID
        /// </summary>
        public string PublisherID { get; set; }
        /// <summary>
        /// 课本ID
        /// </summary>
        public string TextBookID { get; set; }
        /// <summary>
        /// Point and Price are float, so decimal amounts may not round-trip exactly; compare with a
        /// tolerance.
        /// </summary>
        public float Point { get; set; }
        public float Price { get; set; }
    }
}
