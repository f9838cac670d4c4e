/*
 * Tests the Office helpers against documents read back with the Open XML SDK.
 * WordHelper.ChangeWordStyle is checked for copying a .docx with its body paragraphs aligned.
 * WordDocHelper is checked for page size, answers, header, footer, watermark, the score table and
 * its input checks. ExamCreateHelper.CreateExamDoc is checked for assembling an exam. HTML content
 * ends up in altChunk parts, and Chunk extracts the body of one part so tests can compare it. Temp
 * gives every call its own file name in the temp folder. The files are not deleted afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using MELLETRA.Utility.Office;
using Xunit;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using V = DocumentFormat.OpenXml.Vml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace MELLETRA.Tests
{
    public class WordTests
    {
        // altChunk 的 HTML 正文
        internal static string Chunk(OpenXmlPart part, W.AltChunk chunk)
        {
            // GetPartById resolves the chunk's relationship ID to its part. Splitting on the two
            // tags gives [before, body, after], so index 1 is the body; for
            // "<html><body>x</body></html>" it is "x". Without a body tag the index throws.
            using (StreamReader reader = new StreamReader(part.GetPartById(chunk.Id).GetStream()))
            {
                return reader.ReadToEnd().Split(new[] { "<body>", "</body>" }, StringSplitOptions.None)[1];
            }
        }

        private static string Temp(string name)
        {
            // The GUID goes first and the name is appended, so the extension stays at the end (for
            // example "…source.docx").
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);
        }

        // 正文段落全部居中（文字对齐），表格里的段落不变
        [Fact]
        public void ChangeWordStyleCentresBodyParagraphsIntoNewFile()
        {
            string source = Temp("source.docx"), target = Temp("target.docx");
            using (WordprocessingDocument doc = WordprocessingDocument.Create(source, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                // A paragraph inside a table cell sits between two body paragraphs, so the test
                // can tell body paragraphs from cell paragraphs.
                doc.AddMainDocumentPart().Document = new W.Document(new W.Body(
                    new W.Paragraph(new W.Run(new W.Text("第一段"))),
                    new W.Table(new W.TableRow(new W.TableCell(new W.Paragraph(new W.Run(new W.Text("单元格")))))),
                    new W.Paragraph(new W.Run(new W.Text("第二段")))));
            }

            Assert.True(WordHelper.Instance.ChangeWordStyle(source, target));

            using (WordprocessingDocument doc = WordprocessingDocument.Open(target, false))
            {
                W.Body body = doc.MainDocumentPart.Document.Body;
                // Elements only returns direct children of the body, so the cell paragraph is left
                // out. The texts must survive unchanged and in order.
                Assert.Equal(new[] { "第一段", "第二段" }, body.Elements<W.Paragraph>().Select(p => p.InnerText));
                // The check reads TextAlignment, the paragraph's vertical text alignment, not its
                // justification. A paragraph without properties would throw here.
                Assert.All(body.Elements<W.Paragraph>(), p => Assert.Equal(W.VerticalTextAlignmentValues.Center, p.ParagraphProperties.TextAlignment.Val.Value));
                // The paragraph in the cell must not gain a TextAlignment.
                Assert.Null(body.Descendants<W.TableCell>().Single().Descendants<W.TextAlignment>().FirstOrDefault());
            }
        }

        [Fact]
        public void ChangeWordStyleAnswersFalseForMissingNamesOrUnreadableFile()
        {
            string notDocx = Temp("text.docx");
            File.WriteAllText(notDocx, "not a word file");

            // An empty source, an empty target, a file that is not a package, and a missing file
            // must all return false rather than throw.
            Assert.False(WordHelper.Instance.ChangeWordStyle("", Temp("out.docx")));
            Assert.False(WordHelper.Instance.ChangeWordStyle(notDocx, ""));
            Assert.False(WordHelper.Instance.ChangeWordStyle(notDocx, Temp("out.docx")));
            Assert.False(WordHelper.Instance.ChangeWordStyle(Temp("missing.docx"), Temp("out.docx")));
        }

        // WordDocHelper 其余公开调用：A3、参考答案、图文页眉和页脚、水印
        [Fact]
        public void WordDocHelperWritesA3PageAnswersHeaderFooterAndWatermark()
        {
            string image = Temp("logo.png"), path = Temp("answers.docx");
            // A blank 40 × 20 PNG is enough to give the header one image part.
            using (Bitmap bitmap = new Bitmap(40, 20))
            {
                bitmap.Save(image, ImageFormat.Png);
            }
            using (WordDocHelper helper = new WordDocHelper(path, WordDocHelper.DocPageSize.A3))
            {
                helper.WriteReferenceAnswersWith(new List<string> { "<p>答案A</p>", "<p>答案B</p>" });
                helper.WriteHeaderAndFooterWith(image, "");
                helper.WriteWatermarkWith("样卷");
                helper.SaveToDocument();
            }

            using (WordprocessingDocument doc = WordprocessingDocument.Open(path, false))
            {
                MainDocumentPart main = doc.MainDocumentPart;
                W.SectionProperties section = main.Document.Body.Elements<W.SectionProperties>().Single();
                W.PageSize size = section.GetFirstChild<W.PageSize>();
                // Sizes are in twentieths of a point. A3 is 297 × 420 mm, which is 841.9 × 1190.55
                // pt, and that gives 16838 × 23811.
                Assert.Equal(new uint[] { 16838, 23811 }, new[] { size.Width.Value, size.Height.Value });
                Assert.Equal(1, section.GetFirstChild<W.PageNumberType>().Start.Value);
                // Each answer becomes its own altChunk, kept in the order given.
                Assert.Equal(new[] { "答案A<br/>", "答案B<br/>" }, main.Document.Body.Elements<W.AltChunk>()
                    .Select(c => Chunk(main, c)));

                HeaderPart headerPart = main.HeaderParts.Single();
                W.Paragraph header = headerPart.Header.Elements<W.Paragraph>().Single();
                Assert.Equal("轻松备课，愉快教学", string.Concat(header.Descendants<W.Text>().Select(t => t.Text)));
                // The header paragraph carries a single bottom border, an image anchored behind
                // the text, and the watermark as a VML text path.
                Assert.Equal(W.BorderValues.Single, header.ParagraphProperties.ParagraphBorders.BottomBorder.Val.Value);
                Assert.True(header.Descendants<DW.Anchor>().Single().BehindDoc.Value);
                Assert.Single(headerPart.ImageParts);
                Assert.Equal("样卷", header.Descendants<V.TextPath>().Single(t => t.String != null).String.Value);

                W.Paragraph footer = main.FooterParts.Single().Footer.Elements<W.Paragraph>().Single();
                // The footer holds a PAGE field and then a SECTIONPAGES field, and the literal
                // text around them must match InnerText exactly.
                Assert.Equal(new[] { " PAGE ", " SECTIONPAGES " }, footer.Elements<W.SimpleField>().Select(f => f.Instruction.Value));
                Assert.Equal("第第 页，共 页页", footer.InnerText);
            }
        }

        // 得分表：0 题只有“题目”“总分”两列，33 题是上限
        [Theory]
        [InlineData(0, "题目,总分")]
        [InlineData(33, "三十三,总分")]
        public void ScoreTableHasQuestionCountPlusTwoColumns(int count, string lastTwo)
        {
            string path = Temp("score.docx");
            using (WordDocHelper helper = new WordDocHelper(path))
            {
                helper.WriteTotalScoreTableWith(count);
                helper.SaveToDocument();
            }
            using (WordprocessingDocument doc = WordprocessingDocument.Open(path, false))
            {
                // The first row holds a label cell, one cell per question and a total cell, so
                // count + 2 cells. Skip(count) leaves the last two: for 0 that is the label and
                // the total, for 33 the last question and the total.
                List<string> cells = doc.MainDocumentPart.Document.Body.Descendants<W.TableRow>().First().Elements<W.TableCell>().Select(c => c.InnerText).ToList();
                Assert.Equal(count + 2, cells.Count);
                Assert.Equal(lastTwo, string.Join(",", cells.Skip(count)));
            }
        }

        [Fact]
        public void WordDocHelperRejectsInvalidInput()
        {
            // Every rejected input throws ArgumentNullException, even the out-of-range counts. The
            // accepted range of WriteTotalScoreTableWith is 0 to 33.
            Assert.Throws<ArgumentNullException>(() => new WordDocHelper(""));
            using (WordDocHelper helper = new WordDocHelper(Temp("bad.docx")))
            {
                Assert.Throws<ArgumentNullException>(() => helper.WriteTotalScoreTableWith(-1));
                Assert.Throws<ArgumentNullException>(() => helper.WriteTotalScoreTableWith(34));
                Assert.Throws<ArgumentNullException>(() => helper.WriteQuestionWith(new List<string>()));
                Assert.Throws<ArgumentNullException>(() => helper.WriteWatermarkWith(""));
                Assert.Throws<ArgumentNullException>(() => helper.WriteHeaderToWordWith(""));
            }
        }
    }

    // 试卷文件放在首次使用时的工作目录下，所以和改工作目录的测试分开跑
    [Collection("global")]
    public class ExamDocTests
    {
        // 试卷 .docx 依次是卷头、得分表、每道题
        [Fact]
        public void CreateExamDocWritesHeaderScoreTableAndQuestions()
        {
            // The count is 3 while only two questions are given, so the score table gets three
            // question columns but only two question chunks follow.
            string path = ExamCreateHelper.CreateExamDoc("期中考试", "数学", 3, new List<string> { "<p>1+1=?</p>", "<p>2+2=?</p>" });

            // The exam is written under "Temp" in the working directory.
            Assert.StartsWith(Path.Combine(Environment.CurrentDirectory, "Temp"), path);
            using (WordprocessingDocument doc = WordprocessingDocument.Open(path, false))
            {
                MainDocumentPart main = doc.MainDocumentPart;
                List<W.AltChunk> chunks = main.Document.Body.Elements<W.AltChunk>().ToList();
                Assert.Equal(3, chunks.Count);
                string header = WordTests.Chunk(main, chunks[0]);
                Assert.Contains("<h3 align='center'>期中考试</h3>", header);
                Assert.Contains("<div align='center'>数学</div>", header);
                Assert.Contains("学校:___________班级：___________姓名：___________考号：", header);
                Assert.Equal(new[] { "1+1=?<br/>", "2+2=?<br/>" }, chunks.Skip(1).Select(c => WordTests.Chunk(main, c)));

                W.Table table = main.Document.Body.Elements<W.Table>().Single();
                // The order must be the header chunk, then the score table, then the questions.
                Assert.True(chunks[0].IsBefore(table) && table.IsBefore(chunks[1]));
                List<W.TableRow> rows = table.Elements<W.TableRow>().ToList();
                Assert.Equal(2, rows.Count);
                Assert.Equal(new[] { "题目", "一", "二", "三", "总分" }, rows[0].Elements<W.TableCell>().Select(c => c.InnerText));
                // The second row has the score label followed by blank cells to fill in.
                Assert.Equal(new[] { "得分", "", "", "", "" }, rows[1].Elements<W.TableCell>().Select(c => c.InnerText));
            }
        }

        [Theory]
        [InlineData("", "head", 1, "<p>q</p>")]
        [InlineData("title", "", 1, "<p>q</p>")]
        [InlineData("title", "head", 0, "<p>q</p>")]
        [InlineData("title", "head", 1, null)]
        public void CreateExamDocRejectsMissingInput(string title, string head, int count, string question)
        {
            // Each missing input returns an empty path instead of throwing. A count of 0 is
            // refused here, while WriteTotalScoreTableWith accepts it.
            Assert.Equal("", ExamCreateHelper.CreateExamDoc(title, head, count, question == null ? new List<string>() : new List<string> { question }));
        }
    }
}
