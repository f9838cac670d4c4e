/*
 * Loads an existing Word file, sets TextAlignment.Center on each paragraph in every section's
 * Paragraphs, and saves the result as Docx under a new name. The work goes through a lazily
 * created single instance; its first access also fixes the license file that is set before
 * processing.
 */
using System;
using System.IO;
using Spire.Doc;
using Spire.Doc.Documents;
using Spire.License;

namespace MELLETRA.Utility.Office
{
    class WordHelper
    {
        private static WordHelper _wordHelper;
        private static FileInfo licenseFile;
        public static WordHelper Instance
        {
            get 
            { 
                if (_wordHelper == null)
                {
                    _wordHelper = new WordHelper();
                    // The relative name is resolved against the current directory at the first
                    // access to Instance.
                    licenseFile = new FileInfo("license.elic.xml");
                }
                return _wordHelper; 
            }
           
        }


        private WordHelper()
        {

        }
        /// <summary>
        /// 调整word样稿颜色
        /// </summary>
        /// <param name="oldFileName"></param>
        /// <param name="newFileName"></param>
        /// <returns></returns>
        public bool ChangeWordStyle(string oldFileName, string newFileName)
        {
            try
            {
                // Empty names return false instead of throwing. Any exception while loading,
                // editing or saving is logged by its message only and also yields false.
                if (string.IsNullOrEmpty(oldFileName) || string.IsNullOrEmpty(newFileName))
                {
                    return false;
                }
                using (Document document = new Document(oldFileName))
                {
                    LicenseProvider.SetLicenseFile(licenseFile);
                    foreach (Section section in document.Sections)
                    {
                        foreach (Paragraph paragraph in section.Paragraphs)
                        {
                            paragraph.Format.TextAlignment = TextAlignment.Center;
                        }
                    }
                    document.SaveToFile(newFileName, Spire.Doc.FileFormat.Docx);
                    return true;
                }

            }
            catch (Exception ex)
            {
                BKB.Utility.NLogHelper.Error(ex.Message);
                return false;
            }
        }
    }
}
