/*
 * Gives one shared instance that loads templates from a "templates" folder under the application
 * base directory. It keeps each loaded template in a static cache keyed by name, so each file is
 * read once.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MELLETRA.Utility.Office
{
    public class TemplateManager
    {
        public static TemplateManager Instance
        {
            get
            {
                // Created on first access.
                if (_Instance == null)
                {
                    _Instance = new TemplateManager()
                    {
                        TemplatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"templates\")
                    };
                }
                return _Instance;
            }
        }
        /// <summary>
        /// 模板文件夹
        /// </summary>
        public string TemplatePath { get; private set; }

        public string CurrentTemplateName { get; set; }

        private static TemplateManager _Instance = null;
        private static Dictionary<string, Template> _DictTemplate = new Dictionary<string, Template>();

        internal Template this[string templateName]
        {
            get
            {
                // A failed load returns null and caches nothing, so the next lookup tries the file
                // again.
                if (!_DictTemplate.ContainsKey(templateName))
                {
                    try
                    {
                        Template template = new Template(this.TemplatePath, templateName);
                        // Only set on a first successful load, not when a cached template is
                        // returned.
                        CurrentTemplateName = templateName;
                        _DictTemplate.Add(templateName, template);
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }
                return _DictTemplate[templateName];
            }
        }
    }
}
