/*
 * Records a video log entry linking an explanation, a question and a class, with integer
 * QuestionType and Model values.
 */
namespace MELLETRA.Entity
{
    public class VideoLogEntity
    {
        public string ID { get; set; }
        public string ExplainID { get; set; }
        public string QuestionID { get; set; }
        /// <summary>
        /// 试题类型
        /// </summary>
        public int QuestionType { get; set; }
        public string ClassID { get; set; }
        public int Model { get; set; }
    }
}
