/*
 * Generates a Word exam paper in a temporary folder and returns its full path, or an empty string
 * when the input is invalid or any step fails. The header, the score table and the questions are
 * written in that order, and the file is saved only after all three.
 */
using BKB.Utility;
using MELLETRA.Resources;
using System;
using System.Collections.Generic;

namespace MELLETRA.Utility.Office
{
    class ExamCreateHelper
    {
        /// <summary>
        /// {0} takes the title and {1} the head message; the third line gives blank fields for
        /// school, class, name and exam number.
        /// </summary>
        private static string _header = @"<h3 align='center'>{0}</h3>
                                  <div align='center'>{1}</div>
                                  <div align='center'>学校:___________班级：___________姓名：___________考号：___________</div>";
        /// <summary>
        /// Computed once from the current directory when the type is first used.
        /// </summary>
        private static string _filePath = string.Format(Config.Local_TempFilePath, Environment.CurrentDirectory);

        public static string CreateExamDoc(string title, string headMessage, int bigQuestionCount, List<string> questionContent)
        {
            if (string.IsNullOrEmpty(title) ||
                string.IsNullOrEmpty(headMessage) ||
                bigQuestionCount <= 0 ||
                questionContent == null || questionContent.Count == 0) return string.Empty;
            try
            {
                if (!PathOperationHelper.IsExistedBy(_filePath) && !PathOperationHelper.CreatePathWith(_filePath)) return string.Empty;
                string fullPath = string.Format(Config.Local_TempFileName, _filePath, IDHelper.GetGuidString());
                using (WordDocHelper helper = new WordDocHelper(fullPath, WordDocHelper.DocPageSize.A4, WordDocHelper.DocFileFormat.Docx))
                {
                    helper.WriteHeaderToWordWith(string.Format(_header, title, headMessage));
                    helper.WriteTotalScoreTableWith(bigQuestionCount);
                    helper.WriteQuestionWith(questionContent);
                    helper.SaveToDocument();
                }
                return fullPath;
            }
            catch (Exception ex)
            {
                // Only the message is logged; the caller just sees an empty string.
                NLogHelper.Error(ex.Message);
            }
            return string.Empty;
        }
    }
}
