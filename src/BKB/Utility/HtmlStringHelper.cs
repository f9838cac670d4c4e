/*
 * Pulls every img src value out of an HTML string with one shared case-insensitive regex, reached
 * through a lazily created single instance.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BKB.Utility
{
    /// <summary>
    /// html 字符串处理
    /// </summary>
    public class HtmlStringHelper
    {
        private static HtmlStringHelper _instance;
        public static HtmlStringHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HtmlStringHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Group 1 is the value after src= with an optional opening quote, and it ends at a quote,
        /// whitespace or '&gt;'. For example, &lt;IMG alt="a" src='x.png'&gt; yields x.png, and
        /// unquoted src=y.gif yields y.gif.
        /// </summary>
        private static readonly Regex ImgSrc = new Regex("<img\\b[^>]*?\\bsrc\\s*=\\s*[\"']?([^\"'\\s>]+)", RegexOptions.IgnoreCase);

        /// <summary>
        /// 取出所有 img 标签的 src 值
        /// </summary>
        public List<string> GetOldSrc(string html)
        {
            List<string> list = new List<string>();
            foreach (Match m in ImgSrc.Matches(html))
            {
                list.Add(m.Groups[1].Value);
            }
            return list;
        }
    }
}
