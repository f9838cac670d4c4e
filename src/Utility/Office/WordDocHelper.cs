/*
 * Builds a Word document in memory and saves it to the one file path given at construction. The
 * constructor maps the public page-size and format enums to Spire values and creates the document.
 * It then registers six named paragraph styles and adds one section, whose page size and margins
 * follow the chosen size. That section, held in _section, receives the header, table and HTML
 * written by the public methods. Callers append parts in the order they should appear (header and
 * footer, an HTML heading, a score table, question or answer lists, a watermark) and finish with
 * SaveToDocument. Dispose releases the document and clears both fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Spire.Doc;
using Spire.Doc.Documents;
using Spire.Doc.Fields;
using Spire.Doc.Collections;

namespace MELLETRA.Utility.Office
{
    /// <summary>
    /// 生成word文件帮助类
    /// </summary>
    public class WordDocHelper : IDisposable
    {
        #region 字段变量

        /// <summary>
        /// Word文档处理对象
        /// </summary>
        private Document _wordDocument = null;

        /// <summary>
        /// 导出Word文件名
        /// </summary>
        private string _saveDocFileName = null;

        /// <summary>
        /// 保存Word文档类型
        /// </summary>
        private FileFormat _wordType;

        /// <summary>
        /// 当前Word文档页面大
        /// </summary>
        private SizeF _pageSize;

        /// <summary>
        /// 当前Word文档处理段落
        /// </summary>
        private Spire.Doc.Section _section = null;

        //段落样式
        private const string paragraphLeftNewStyle = "paragraphLeftNewStyle";
        /// <summary>
        /// Each alignment has a "New" style with 10 pt before and after, and an "Add" style whose
        /// before-spacing is 0 (center, right) or left unset (left). An "Add" paragraph therefore
        /// sits closer under the one above; otherwise each pair matches.
        /// </summary>
        private const string paragrapLeftAddStyle = "paragrapLeftAddStyle";

        private const string paragrapCenterNewStyle = "paragrapCenterNewStyle";
        private const string paragrapCenterAddStyle = "paragrapCenterAddStyle";

        private const string paragrapRightNewStyle = "paragrapRightNewStyle";
        private const string paragrapRightAddStyle = "paragrapRightAddStyle";
        #endregion

        #region 构造函数
        /// <summary>
        /// 创建默认创建Word文档
        /// </summary>
        /// <param name="saveDocFileName">保存文档名称</param>
        /// <param name="pageSize">word页面大小</param>
        /// <param name="wordType">Word文档格式</param>
        public WordDocHelper(
            string saveDocFileName,
            DocPageSize pageSize = DocPageSize.A4,
            DocFileFormat wordType = DocFileFormat.Docx)
        {
            //检查参数是否合法
            if (String.IsNullOrEmpty(saveDocFileName)) { throw new ArgumentNullException(); }

            _saveDocFileName = saveDocFileName;//设置导出文档名

            // Any DocPageSize other than A4 falls to A3, so _pageSize always holds exactly one of
            // the two sizes that SetWordPage and WriteHeaderAndFooterWith test for.
            if (pageSize == DocPageSize.A4)
            {
                _pageSize = PageSize.A4;
            }
            else
            {
                _pageSize = PageSize.A3;
            }

            // Likewise only Doc selects the legacy format; every other value saves as Docx.
            if (wordType == DocFileFormat.Doc)
            {
                _wordType = FileFormat.Doc;
            }
            else
            {
                _wordType = FileFormat.Docx;
            }

            // Init must follow the new Document: the styles and the default section are created on
            // it, and every write method relies on _section being set there.
            _wordDocument = new Document();
            Init();
        }

        #endregion

        #region 初始化
        /// <summary>
        /// 初始化操作
        /// </summary>
        private void Init()
        {
            // Styles are registered before any paragraph exists, so paragraphs added later can
            // pick them up by name through ApplyStyle.
            LoadWordStyles();
            CreateDefaultSection();
        }

        /// <summary>
        /// 预加载wordstyle段落式样
        /// </summary>
        public void LoadWordStyles()
        {
            _wordDocument.ViewSetup.DocumentViewType = DocumentViewType.PrintLayout;
            _wordDocument.ViewSetup.ZoomType = ZoomType.None;
            _wordDocument.ViewSetup.ZoomPercent = 100;

            //添加段落标记样式，加载后才可用，左对齐
            ParagraphStyle paragraphLeftNewParagraphStyle = new ParagraphStyle(_wordDocument);
            // Every style here uses 宋体 11 pt black with line spacing 15; only the before-spacing
            // and the alignment differ between them.
            paragraphLeftNewParagraphStyle.Name = paragraphLeftNewStyle;
            paragraphLeftNewParagraphStyle.CharacterFormat.FontName = "宋体";
            paragraphLeftNewParagraphStyle.CharacterFormat.FontSize = 11;
            paragraphLeftNewParagraphStyle.CharacterFormat.TextColor = Color.Black;
            paragraphLeftNewParagraphStyle.Document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
            paragraphLeftNewParagraphStyle.ParagraphFormat.LineSpacing = 15;
            paragraphLeftNewParagraphStyle.ParagraphFormat.BeforeSpacing = 10f;
            paragraphLeftNewParagraphStyle.ParagraphFormat.AfterSpacing = 10f;
            paragraphLeftNewParagraphStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;
            _wordDocument.Document.Styles.Add(paragraphLeftNewParagraphStyle);


            // Unlike the centered and right "Add" styles, this one never sets BeforeSpacing, so it
            // keeps the style's default value instead of 0.
            ParagraphStyle paragrapLeftAddParagraphStyle = new ParagraphStyle(_wordDocument);
            paragrapLeftAddParagraphStyle.Name = paragrapLeftAddStyle;
            paragrapLeftAddParagraphStyle.CharacterFormat.FontName = "宋体";
            paragrapLeftAddParagraphStyle.CharacterFormat.FontSize = 11;
            paragrapLeftAddParagraphStyle.CharacterFormat.TextColor = Color.Black;
            paragrapLeftAddParagraphStyle.Document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
            paragrapLeftAddParagraphStyle.ParagraphFormat.LineSpacing = 15;
            paragrapLeftAddParagraphStyle.ParagraphFormat.AfterSpacing = 10f;
            paragrapLeftAddParagraphStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;
            _wordDocument.Document.Styles.Add(paragrapLeftAddParagraphStyle);

            //添加段落标记样式，加载后才可用，居中
            ParagraphStyle paragrapCenterNewParagraphStyle = new ParagraphStyle(_wordDocument);
            paragrapCenterNewParagraphStyle.Name = paragrapCenterNewStyle;
            paragrapCenterNewParagraphStyle.CharacterFormat.FontName = "宋体";
            paragrapCenterNewParagraphStyle.CharacterFormat.FontSize = 11;
            paragrapCenterNewParagraphStyle.CharacterFormat.TextColor = Color.Black;
            paragrapCenterNewParagraphStyle.Document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
            paragrapCenterNewParagraphStyle.ParagraphFormat.LineSpacing = 15;
            paragrapCenterNewParagraphStyle.ParagraphFormat.BeforeSpacing = 10f;
            paragrapCenterNewParagraphStyle.ParagraphFormat.AfterSpacing = 10f;
            paragrapCenterNewParagraphStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
            _wordDocument.Document.Styles.Add(paragrapCenterNewParagraphStyle);

            ParagraphStyle paragrapCenterAddParagraphStyle = new ParagraphStyle(_wordDocument);
            paragrapCenterAddParagraphStyle.Name = paragrapCenterAddStyle;
            paragrapCenterAddParagraphStyle.CharacterFormat.FontName = "宋体";
            paragrapCenterAddParagraphStyle.CharacterFormat.FontSize = 11;
            paragrapCenterAddParagraphStyle.CharacterFormat.TextColor = Color.Black;
            paragrapCenterAddParagraphStyle.Document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
            paragrapCenterAddParagraphStyle.ParagraphFormat.LineSpacing = 15;
            paragrapCenterAddParagraphStyle.ParagraphFormat.BeforeSpacing = 0f;
            paragrapCenterAddParagraphStyle.ParagraphFormat.AfterSpacing = 10f;
            paragrapCenterAddParagraphStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
            _wordDocument.Document.Styles.Add(paragrapCenterAddParagraphStyle);

            //添加段落标记样式，加载后才可用，右对齐
            ParagraphStyle paragrapRightNewParagraphStyle = new ParagraphStyle(_wordDocument);
            paragrapRightNewParagraphStyle.Name = paragrapRightNewStyle;
            paragrapRightNewParagraphStyle.CharacterFormat.FontName = "宋体";
            paragrapRightNewParagraphStyle.CharacterFormat.FontSize = 11;
            paragrapRightNewParagraphStyle.CharacterFormat.TextColor = Color.Black;
            paragrapRightNewParagraphStyle.Document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
            paragrapRightNewParagraphStyle.ParagraphFormat.LineSpacing = 15;
            paragrapRightNewParagraphStyle.ParagraphFormat.BeforeSpacing = 10f;
            paragrapRightNewParagraphStyle.ParagraphFormat.AfterSpacing = 10f;
            paragrapRightNewParagraphStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Right;
            _wordDocument.Document.Styles.Add(paragrapRightNewParagraphStyle);

            ParagraphStyle paragrapRightAddParagraphStyle = new ParagraphStyle(_wordDocument);
            paragrapRightAddParagraphStyle.Name = paragrapRightAddStyle;
            paragrapRightAddParagraphStyle.CharacterFormat.FontName = "宋体";
            paragrapRightAddParagraphStyle.CharacterFormat.FontSize = 11;
            paragrapRightAddParagraphStyle.CharacterFormat.TextColor = Color.Black;
            paragrapRightAddParagraphStyle.Document.ViewSetup.DocumentViewType = DocumentViewType.WebLayout;
            paragrapRightAddParagraphStyle.ParagraphFormat.LineSpacing = 15;
            paragrapRightAddParagraphStyle.ParagraphFormat.BeforeSpacing = 0f;
            paragrapRightAddParagraphStyle.ParagraphFormat.AfterSpacing = 10f;
            paragrapRightAddParagraphStyle.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Right;
            _wordDocument.Document.Styles.Add(paragrapRightAddParagraphStyle);
        }

        /// <summary>
        /// 在默认文档中创建一个section,并设置默认页面大小
        /// </summary>
        private void CreateDefaultSection()
        {
            // The new section becomes _section, the target of the header, table and HTML methods;
            // SetWordPage then fixes its size and margins.
            _section = _wordDocument.AddSection();
            SetWordPage(_section, _pageSize);
        }

        /// <summary>
        /// 在默认章节中设置系统默认页面大小
        /// </summary>
        /// <param name="section">文档处理段落对象</param>
        /// <param name="pageSize">页面大小</param>
        private void SetWordPage(Spire.Doc.Section section, SizeF pageSize)
        {

            // The comparison is by SizeF value; since the constructor stores only A3 or A4, one
            // branch always runs.
            if (pageSize == PageSize.A3)
            {
                // A3 margins are in points: 72 pt top and bottom (2.54 cm at 28.3465 pt per cm),
                // and 89.85 pt left and right (about 3.17 cm).
                section.PageSetup.PageSize = PageSize.A3;
                //边距
                section.PageSetup.Margins.Top = 72f;
                section.PageSetup.Margins.Bottom = 72f;
                section.PageSetup.Margins.Left = 89.85f;
                section.PageSetup.Margins.Right = 89.85f;
            }
            else if (pageSize == PageSize.A4)
            {
                // A4 margins are narrower: 48 pt (about 1.69 cm) top and bottom, and 60 pt (about
                // 2.12 cm) left and right.
                section.PageSetup.PageSize = PageSize.A4;
                //边距
                section.PageSetup.Margins.Top = 48f;
                section.PageSetup.Margins.Bottom = 48f;
                section.PageSetup.Margins.Left = 60f;
                section.PageSetup.Margins.Right = 60f;
            }
        }

        #endregion

        #region 写公共应用方法

        /// <summary>
        /// Writes a header into _section only, and a page-number footer into every section present
        /// at the time of the call. Each call adds another header paragraph, but a footer is
        /// written only into sections whose footer is still empty.
        /// </summary>
        public void WriteHeaderAndFooterWith(string imgFileName, string headerText = "")
        {
            //插入页眉
            Paragraph header = _section.HeadersFooters.Header.AddParagraph();

            //插入图片
            DocPicture imgDocPicture = null;
            if (imgFileName != null && File.Exists(imgFileName))
            {
                // The document keeps its own copy of the picture, so the Image loaded from the file
                // is disposed at once. A missing or null path simply leaves the header without a
                // picture.
                using (Image image = Image.FromFile(imgFileName))
                {
                    imgDocPicture = header.AppendPicture(image);
                }
                // The picture is placed behind the header text and measured from the page edge
                // rather than the margins. Its offsets in points depend on the page size: 80/10 on
                // A3 and 50/11 on A4.
                imgDocPicture.TextWrappingStyle = TextWrappingStyle.Behind;
                imgDocPicture.HorizontalOrigin = HorizontalOrigin.Page;
                imgDocPicture.VerticalOrigin = VerticalOrigin.Page;
                if (this._pageSize == PageSize.A3)
                {
                    imgDocPicture.HorizontalPosition = 80f;
                    imgDocPicture.VerticalPosition = 10f;
                }
                else if (this._pageSize == PageSize.A4)
                {
                    imgDocPicture.HorizontalPosition = 50f;
                    imgDocPicture.VerticalPosition = 11f;
                }
            }

            //插入页眉文字

            if (headerText == "")
            {
                // Only an empty string gets this default text; a null headerText is not replaced
                // and goes to AppendText as is.
                headerText = "轻松备课，愉快教学";
            }
            TextRange text = header.AppendText(headerText);
            text.CharacterFormat.FontName = "宋体";
            text.CharacterFormat.FontSize = 10;
            text.CharacterFormat.TextColor = Color.CadetBlue;
            // Alignment and the bottom border belong to the whole header paragraph, so the picture
            // and text share one centred paragraph with a single line drawn under it.
            header.Format.HorizontalAlignment = HorizontalAlignment.Center;

            //添加段落分割线
            header.Format.Borders.Bottom.BorderType = BorderStyle.Single;
            header.Format.Borders.Bottom.Space = 0.05f;

            //插入页脚信息
            foreach (Section sectionItem in _wordDocument.Sections)
            {
                HeaderFooter footer = sectionItem.HeadersFooters.Footer;

                // Numbering restarts at 1 in every section, and the total is the section's own
                // page count, so page two of a five-page section reads 第 2 页，共 5 页.
                sectionItem.PageSetup.RestartPageNumbering = true;
                sectionItem.PageSetup.PageStartingNumber = 1;

                //插入页脚文字
                if (footer.Paragraphs.Count == 0)
                {
                    // The empty-footer check above keeps repeated calls from stacking a second
                    // page line in the same footer.
                    Paragraph footParagraph = footer.AddParagraph();
                    footParagraph.AppendText("第");
                    footParagraph.AppendField("第", FieldType.FieldPage);
                    footParagraph.AppendText(" 页，共 ");
                    footParagraph.AppendField("页", FieldType.FieldSectionPages);
                    footParagraph.AppendText("页");
                    footParagraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                    footParagraph.Format.Borders.Top.BorderType = BorderStyle.Single;
                    footParagraph.Format.Borders.Top.Space = 0.05f;
                }

            }
        }

        /// <summary>
        /// Passes true to WriteHtml, so the heading HTML always starts its own paragraph in
        /// _section and gets the left "New" style.
        /// </summary>
        public void WriteHeaderToWordWith(string writeHtml)
        {
            if (string.IsNullOrEmpty(writeHtml))
            {
                throw new ArgumentNullException();
            }
            WriteHtml(writeHtml, true);
        }

        /// <summary>
        /// Adds a two-row grid to _section. Row 0 holds 题目, then the numerals 一, 二, … and finally
        /// 总分; row 1 starts with 得分 and leaves the other cells empty for scores. A negative count
        /// throws, while zero yields only the two label columns.
        /// </summary>
        public void WriteTotalScoreTableWith(int questionNumber)
        {
            if (questionNumber < 0)
            {
                throw new ArgumentNullException();
            }

            Spire.Doc.Table t = _section.AddTable(true);

            t.TableFormat.HorizontalAlignment = RowAlignment.Center;
            // Columns run left to right: cell index 0 is the leftmost column.
            t.TableFormat.Bidi = false;
            t.TableFormat.Borders.BorderType = BorderStyle.Single;
            t.TableFormat.Borders.LineWidth = 2;
            // 20.12495 pt is about 0.71 cm, and 39.96645 pt is about 1.41 cm.
            t.DefaultRowHeight = 20.12495f;//基于磅，1厘米=28.3465磅
            t.DefaultColumnWidth = 39.96645f;//基于磅，1厘米=28.3465磅

            //创建2行、题目个数加2列的表格
            t.ResetCells(2, questionNumber + 2);


            // Example: questionNumber 3 gives 5 columns (3 + 2). Index 0 is 题目, indexes 1 to 3 are
            // 一 二 三, and index 4 is 总分, which is the questionNumber + 2 - 1 used below.
            TableRow tr0 = t.Rows[0];
            TableRow tr1 = t.Rows[1];

            tr0.RowFormat.HorizontalAlignment = RowAlignment.Center;
            tr1.RowFormat.HorizontalAlignment = RowAlignment.Center;

            // Any count above 33 throws inside NumberToChineseNumber, so the upper limit is 33
            // questions.
            for (int i = 1; i < questionNumber + 1; i++)
            {
                SetTotalScoreTableCell(tr0, i, NumberToChineseNumber(i), HorizontalAlignment.Center);
            }

            SetTotalScoreTableCell(tr0, 0, "题目", HorizontalAlignment.Center);
            SetTotalScoreTableCell(tr0, questionNumber + 2 - 1, "总分", HorizontalAlignment.Center);

            // Only the first cell of row 1 gets text, because SetTotalScoreTableCell rejects empty
            // text; the blank score cells are simply never touched.
            SetTotalScoreTableCell(tr1, 0, "得分", HorizontalAlignment.Center);

            // Passing false appends a line break to the document's last paragraph, or does nothing
            // if there is none, instead of opening a new paragraph after the table.
            WriteEnter(1, false);
        }

        /// <summary>
        /// Adds a new paragraph to the chosen cell and writes bold 宋体 11 pt text aligned as
        /// requested.
        /// </summary>
        private void SetTotalScoreTableCell(TableRow tableRow, int cellIndex, string setText, HorizontalAlignment paraHAlign)
        {
            // The bound of 34 is the 总分 column of 33 questions, the most NumberToChineseNumber
            // names (questionNumber + 2 columns). Out-of-range input raises ArgumentNullException,
            // not ArgumentOutOfRangeException.
            if (tableRow == null || cellIndex < 0 || cellIndex > 34 || String.IsNullOrEmpty(setText))
            {
                throw new ArgumentNullException();
            }

            Paragraph p = tableRow.Cells[cellIndex].AddParagraph();

            p.Format.HorizontalAlignment = paraHAlign;
            TextRange tr = p.AppendText(setText);
            tr.CharacterFormat.Bold = true;
            tr.CharacterFormat.FontName = "宋体";
            tr.CharacterFormat.FontSize = 11;
        }


        /// <summary>
        /// Maps 1 to 33 to Chinese numerals by direct lookup, for example 21 becomes 二十一. The range
        /// check before the switch means the default branch never runs.
        /// </summary>
        private string NumberToChineseNumber(int number)
        {
            if (number < 1 || number > 33)
            {
                throw new ArgumentNullException();
            }
            string cNumber = "";

            switch (number)
            {
                case 1:
                    cNumber = "一";
                    break;
                case 2:
                    cNumber = "二";
                    break;
                case 3:
                    cNumber = "三";
                    break;
                case 4:
                    cNumber = "四";
                    break;
                case 5:
                    cNumber = "五";
                    break;
                case 6:
                    cNumber = "六";
                    break;
                case 7:
                    cNumber = "七";
                    break;
                case 8:
                    cNumber = "八";
                    break;
                case 9:
                    cNumber = "九";
                    break;
                case 10:
                    cNumber = "十";
                    break;
                case 11:
                    cNumber = "十一";
                    break;
                case 12:
                    cNumber = "十二";
                    break;
                case 13:
                    cNumber = "十三";
                    break;
                case 14:
                    cNumber = "十四";
                    break;
                case 15:
                    cNumber = "十五";
                    break;
                case 16:
                    cNumber = "十六";
                    break;
                case 17:
                    cNumber = "十七";
                    break;
                case 18:
                    cNumber = "十八";
                    break;
                case 19:
                    cNumber = "十九";
                    break;
                case 20:
                    cNumber = "二十";
                    break;
                case 21:
                    cNumber = "二十一";
                    break;
                case 22:
                    cNumber = "二十二";
                    break;
                case 23:
                    cNumber = "二十三";
                    break;
                case 24:
                    cNumber = "二十四";
                    break;
                case 25:
                    cNumber = "二十五";
                    break;
                case 26:
                    cNumber = "二十六";
                    break;
                case 27:
                    cNumber = "二十七";
                    break;
                case 28:
                    cNumber = "二十八";
                    break;
                case 29:
                    cNumber = "二十九";
                    break;
                case 30:
                    cNumber = "三十";
                    break;
                case 31:
                    cNumber = "三十一";
                    break;
                case 32:
                    cNumber = "三十二";
                    break;
                case 33:
                    cNumber = "三十三";
                    break;
                default:
                    cNumber = "";
                    break;
            }
            return cNumber;

        }
        /// <summary>
        /// Questions and reference answers take the same path: the list is checked here, then all
        /// items go into one new paragraph through WriteListHtml.
        /// </summary>
        public void WriteQuestionWith(List<string> listHtml)
        {
            if (listHtml == null || listHtml.Count == 0)
            {
                throw new ArgumentNullException();
            }
            WriteListHtml(listHtml);
        }

        /// <summary>
        /// Identical to WriteQuestionWith, so answers get exactly the same formatting as questions.
        /// </summary>
        public void WriteReferenceAnswersWith(List<string> listHtml)
        {
            if (listHtml == null || listHtml.Count == 0)
            {
                throw new ArgumentNullException();
            }
            WriteListHtml(listHtml);
        }
        /// <summary>
        /// Sets a document-wide diagonal text watermark in 90 pt 宋体. A later call replaces the
        /// earlier watermark, since the property is simply reassigned.
        /// </summary>
        public void WriteWatermarkWith(string waterText)
        {
            if (string.IsNullOrEmpty(waterText))
            {
                throw new ArgumentNullException();
            }
            TextWatermark textWatermark = new TextWatermark();
            //设置水印文本
            textWatermark.Text = waterText;
            //设置文本大小
            textWatermark.FontSize = 90f;
            //设置文本样式
            textWatermark.Layout = WatermarkLayout.Diagonal;
            textWatermark.FontName = "宋体";
            this._wordDocument.Watermark = textWatermark;
        }

        /// <summary>
        /// Writes to the path and format fixed by the constructor. It can run more than once, each
        /// time writing the document's current state to the same path.
        /// </summary>
        public void SaveToDocument()
        {
            _wordDocument.SaveToFile(this._saveDocFileName, this._wordType);
        }
        #endregion

        #region 写私有方法
        /// <summary>
        /// Appends outLineCount "\r\n" runs, either to a fresh paragraph in the last section or to
        /// the document's last paragraph. With false and no paragraph yet, it returns without
        /// writing; a count of zero or less writes nothing.
        /// </summary>
        private void WriteEnter(int outLineCount = 1, bool isUseNewParagraph = false)
        {
            Paragraph currParagraph = null;
            if (isUseNewParagraph)
            {
                currParagraph = _wordDocument.LastSection.AddParagraph();
            }
            else
            {
                currParagraph = _wordDocument.LastParagraph;
                if (currParagraph == null)
                {
                    return;
                }
            }

            for (int i = 0; i < outLineCount; i++)
            {
                currParagraph.AppendText("\r\n");
            }

        }

        /// <summary>
        /// Picks the target paragraph, appends the HTML, adds one line break, then applies the left
        /// "New" style. With isUseNewParagraph false, it falls back to a new paragraph in _section
        /// when the document has no paragraph yet.
        /// </summary>
        private void WriteHtml(string outHtml, bool isUseNewParagraph)
        {

            if (String.IsNullOrEmpty(outHtml))
            {
                throw new ArgumentNullException();
            }

            Paragraph currParagraph = null;
            //是否使用新的段落
            if (isUseNewParagraph)
            {
                currParagraph = _section.AddParagraph();//设置新的段默认格式
            }
            else
            {
                currParagraph = _wordDocument.LastParagraph;
                if (currParagraph == null)
                {
                    currParagraph = _section.AddParagraph();//设置新的段默认格式
                }
            }

            currParagraph.AppendHTML(outHtml);
            WriteEnter(1, false);
            currParagraph.ApplyStyle(paragraphLeftNewStyle);
        }

        /// <summary>
        /// Puts every item into a single paragraph: exact lowercase &lt;p&gt; tags are removed and
        /// each &lt;/p&gt; becomes &lt;br/&gt;. So "&lt;p&gt;A&lt;/p&gt;&lt;p&gt;B&lt;/p&gt;" is
        /// appended as "A&lt;br/&gt;B&lt;br/&gt;", and the items read as lines of one paragraph. A
        /// null entry throws from Replace.
        /// </summary>
        private void WriteListHtml(List<string> listHtml)
        {

            if (listHtml == null || listHtml.Count == 0)
            {
                throw new ArgumentNullException();
            }

            Paragraph currParagraph = _section.AddParagraph();//设置新的段落后添加写入内容
            foreach (var item in listHtml)
            {
                string changeItem = item.Replace("<p>", "");
                changeItem = changeItem.Replace("</p>", "<br/>");
                currParagraph.AppendHTML(changeItem);

            }
            currParagraph.ApplyStyle(paragraphLeftNewStyle);

        }
        #endregion
        #region IDispose接口实现
        /// <summary>
        /// A second call finds _wordDocument null and does nothing. After disposal, the write
        /// methods dereference the cleared fields.
        /// </summary>
        public void Dispose()
        {
            if (_wordDocument != null)
            {
                _wordDocument.Dispose();

                _section = null;
                _wordDocument = null;
            }
        }
        #endregion


        #region 可访问的枚举
        /// <summary>
        /// Word页面大小
        /// </summary>
        public enum DocPageSize
        {
            A3 = 0,//科学全，其它类最佳选择
            A4 = 1//标准试卷使用
        }

        /// <summary>
        /// 保存的Doc文件类型
        /// </summary>
        public enum DocFileFormat
        {
            Doc = 0,//B/S和C/S 没有安装但需要使用doc的
            Docx = 1 //C/S软件系统使用wordx格式使用
        }

        #endregion

    }
}
