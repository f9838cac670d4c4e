/*
 * Loads a template's text by reading that template folder's template.cshtml file whole as UTF-8.
 */
using System.Text;
using System.IO;

namespace MELLETRA.Utility.Office
{
    class Template
    {
        public string Content { get; set; }

        public Template(string TemplatePath, string templateName)
        {
            // For path "templates\" and name "report", this opens
            // "templates\report\template.cshtml".
            StreamReader sr = new StreamReader(Path.Combine(TemplatePath, templateName + @"\template.cshtml"), Encoding.UTF8);
            Content = sr.ReadToEnd();
            sr.Close();
        }
    }
}
