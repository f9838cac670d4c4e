/*
 * Holds one question as settable properties with no logic: text, answer, analysis, difficulty,
 * score, sort order, and linked chapters and knowledge points.
 */
namespace MELLETRA.Entity
{
    public class QuestionContent
    {
        public int QuestionID { get; set; }
        public int QuerstionTypeID { get; set; }
        public string Topic { get; set; }        
        public string Answer { get; set; }
        public string Analysis { get; set; }
        /// <summary>
        /// Each HasPicture flag pairs with the text property of the same name and defaults to
        /// false.
        /// </summary>
        public bool HasPictureTopic { get; set; }
        public bool HasPictureAnswer { get; set; }
        public bool HasPictureAnalysis { get; set; }
        public int DifficaltID { get; set; }
        public string DifficaltName { get; set; }
        public string Ability { get; set; }
        public int Sort { get; set; }
        public int Score { get; set; }
        public string[] Chapters { get; set; }
        public string[] Knowledges { get; set; }
        public string callback { get; set;}
    }
}
