// Stand-in for Spire.Doc (not served by any registry): the members WordDocHelper and WordHelper call,
// written on DocumentFormat.OpenXml. The document lives as a real .docx package in memory; every
// object below is a view on its XML, so an opened file keeps everything it had when saved again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Spire.Doc.Collections;
using Spire.Doc.Documents;
using Spire.Doc.Formatting;
using V = DocumentFormat.OpenXml.Vml;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc
{
    public enum FileFormat { Doc, Docx }

    public enum FieldType { FieldPage, FieldSectionPages }

    // 文档中所有对象的基类，Document 指向所属文档（文档自身指向自己）
    public abstract class DocumentObject
    {
        protected DocumentObject(Document document)
        {
            Document = document ?? (Document)this;
        }

        public Document Document { get; private set; }

        // 取得子元素，没有时按架构顺序加入一个新的
        internal static T Get<T>(OpenXmlCompositeElement box) where T : OpenXmlElement, new()
        {
            T e = box.GetFirstChild<T>();
            if (e == null)
            {
                e = new T();
                box.AddChild(e, false);
            }
            return e;
        }

        // 用新元素替换同类子元素
        internal static void Put(OpenXmlCompositeElement box, OpenXmlElement e)
        {
            foreach (OpenXmlElement old in box.ChildElements.Where(c => c.GetType() == e.GetType()).ToList())
            {
                old.Remove();
            }
            box.AddChild(e, false);
        }

        // 磅换算为缇
        internal static int Twips(float points)
        {
            return (int)Math.Round(points * 20);
        }
    }

    public class Document : DocumentObject, IDisposable
    {
        private readonly MemoryStream _stream = new MemoryStream();
        private readonly WordprocessingDocument _package;

        public Document() : base(null)
        {
            _package = WordprocessingDocument.Create(_stream, WordprocessingDocumentType.Document);
            _package.AddMainDocumentPart().Document = new W.Document(new W.Body());
            Init();
        }

        // 打开已有的 .docx（复制到内存，原文件不变）
        public Document(string fileName) : base(null)
        {
            using (FileStream file = File.OpenRead(fileName))
            {
                file.CopyTo(_stream);
            }
            _package = WordprocessingDocument.Open(_stream, true);
            Init();
            if (Body.GetFirstChild<W.SectionProperties>() == null)
            {
                Body.AppendChild(new W.SectionProperties());
            }
        }

        private void Init()
        {
            Main = _package.MainDocumentPart;
            if (Main.StyleDefinitionsPart == null)
            {
                Main.AddNewPart<StyleDefinitionsPart>().Styles = new W.Styles();
            }
            if (Main.DocumentSettingsPart == null)
            {
                Main.AddNewPart<DocumentSettingsPart>().Settings = new W.Settings();
            }
            Styles = new StyleCollection(Main.StyleDefinitionsPart.Styles);
            ViewSetup = new ViewSetup(Main.DocumentSettingsPart.Settings);
        }

        internal MainDocumentPart Main { get; private set; }

        internal W.Body Body
        {
            get { return Main.Document.Body; }
        }

        // 已放入的图片数，用作图片 ID
        internal uint Pictures;

        public StyleCollection Styles { get; private set; }

        public ViewSetup ViewSetup { get; private set; }

        // 保存时写入每一节的页眉；再次设置则替换
        public TextWatermark Watermark { get; set; }

        // 每个节以它的 sectPr 为界：段落里的 sectPr 结束前面的节，body 末尾的 sectPr 是最后一节
        public SectionCollection Sections
        {
            get
            {
                return new SectionCollection(Body.Descendants<W.SectionProperties>()
                    .Where(sp => sp.Parent is W.Body || sp.Parent is W.ParagraphProperties)
                    .Select(sp => new Section(this, sp)).ToList());
            }
        }

        public Section LastSection
        {
            get { return Sections.LastOrDefault(); }
        }

        // 正文里最后一个段落（也可能在表格单元格中）；最后一节还没有段落时为 null
        public Paragraph LastParagraph
        {
            get
            {
                W.Paragraph p = Body.Descendants<W.Paragraph>().LastOrDefault();
                if (p == null || p.ParagraphProperties?.SectionProperties != null)
                {
                    return null;
                }
                return new Paragraph(this, Main, p);
            }
        }

        // 新节：上一节的 sectPr 移进一个结束它的段落，新的 sectPr 放在 body 末尾
        public Section AddSection()
        {
            W.SectionProperties last = Body.GetFirstChild<W.SectionProperties>();
            if (last != null)
            {
                last.Remove();
                Body.AppendChild(new W.Paragraph(new W.ParagraphProperties(last)));
            }
            W.SectionProperties sp = Body.AppendChild(new W.SectionProperties(
                new W.PageSize { Width = 11906, Height = 16838 },
                new W.PageMargin { Top = 1440, Bottom = 1440, Left = 1440, Right = 1440, Header = 851, Footer = 992, Gutter = 0 }));
            return new Section(this, sp);
        }

        // 总是写 .docx（没有调用者写旧的二进制 .doc）
        public void SaveToFile(string fileName, FileFormat fileFormat)
        {
            if (Watermark != null)
            {
                foreach (Section section in Sections)
                {
                    section.WriteWatermark(Watermark);
                }
            }
            // Word 要求单元格、页眉、页脚至少有一个段落
            IEnumerable<OpenXmlCompositeElement> boxes = Body.Descendants<W.TableCell>().Cast<OpenXmlCompositeElement>()
                .Concat(Main.HeaderParts.Select(h => (OpenXmlCompositeElement)h.Header))
                .Concat(Main.FooterParts.Select(f => (OpenXmlCompositeElement)f.Footer));
            foreach (OpenXmlCompositeElement box in boxes.Where(b => !b.Elements<W.Paragraph>().Any()).ToList())
            {
                box.AppendChild(new W.Paragraph());
            }
            _package.Save();
            File.WriteAllBytes(fileName, _stream.ToArray());
        }

        public void Dispose()
        {
            _package.Dispose();
            _stream.Dispose();
        }
    }

    public class ViewSetup
    {
        private readonly W.Settings _settings;

        internal ViewSetup(W.Settings settings)
        {
            _settings = settings;
        }

        public DocumentViewType DocumentViewType
        {
            set { DocumentObject.Put(_settings, new W.View { Val = value == DocumentViewType.WebLayout ? W.ViewValues.Web : W.ViewValues.Print }); }
        }

        public ZoomType ZoomType
        {
            set { DocumentObject.Get<W.Zoom>(_settings).Val = new W.PresetZoomValues(value.ToString().ToLowerInvariant()); }
        }

        public int ZoomPercent
        {
            set { DocumentObject.Get<W.Zoom>(_settings).Percent = value.ToString(); }
        }
    }

    public class Section : DocumentObject
    {
        private readonly W.SectionProperties _sp;

        internal Section(Document document, W.SectionProperties sp) : base(document)
        {
            _sp = sp;
            PageSetup = new PageSetup(sp);
            HeadersFooters = new HeadersFooters(this);
        }

        public PageSetup PageSetup { get; private set; }

        public HeadersFooters HeadersFooters { get; private set; }

        // 本节正文中的段落（不含表格里的）
        public ParagraphCollection Paragraphs
        {
            get
            {
                List<Paragraph> list = new List<Paragraph>();
                foreach (OpenXmlElement e in Document.Body.ChildElements)
                {
                    W.Paragraph p = e as W.Paragraph;
                    W.SectionProperties end = e as W.SectionProperties ?? p?.ParagraphProperties?.SectionProperties;
                    if (p != null)
                    {
                        list.Add(new Paragraph(Document, Document.Main, p));
                    }
                    if (end == _sp)
                    {
                        break;
                    }
                    if (end != null)
                    {
                        list.Clear();
                    }
                }
                return new ParagraphCollection(list);
            }
        }

        // 新内容放在本节结尾之前
        private T Insert<T>(T e) where T : OpenXmlElement
        {
            OpenXmlElement end = _sp.Parent is W.Body ? (OpenXmlElement)_sp : _sp.Parent.Parent;
            return end.InsertBeforeSelf(e);
        }

        public Paragraph AddParagraph()
        {
            return new Paragraph(Document, Document.Main, Insert(new W.Paragraph()));
        }

        public Table AddTable(bool showBorder)
        {
            return new Table(Document, Insert(new W.Table(new W.TableProperties(), new W.TableGrid())), showBorder);
        }

        // 本节的默认页眉或页脚，没有时新建
        internal HeaderFooter GetHeaderFooter(bool header)
        {
            MainDocumentPart main = Document.Main;
            W.HeaderFooterReferenceType r = _sp.Elements<W.HeaderFooterReferenceType>()
                .FirstOrDefault(e => e is W.HeaderReference == header && (e.Type == null || e.Type.Value == W.HeaderFooterValues.Default));
            OpenXmlPart part;
            if (r != null)
            {
                part = main.GetPartById(r.Id);
            }
            else
            {
                if (header)
                {
                    HeaderPart hp = main.AddNewPart<HeaderPart>();
                    hp.Header = new W.Header();
                    part = hp;
                    r = new W.HeaderReference();
                }
                else
                {
                    FooterPart fp = main.AddNewPart<FooterPart>();
                    fp.Footer = new W.Footer();
                    part = fp;
                    r = new W.FooterReference();
                }
                r.Type = W.HeaderFooterValues.Default;
                r.Id = main.GetIdOfPart(part);
                _sp.PrependChild(r);
            }
            return new HeaderFooter(Document, part, (OpenXmlCompositeElement)part.RootElement);
        }

        // 水印：页眉第一段里的一个 VML 艺术字形状，衬于文字下方、页面居中
        internal void WriteWatermark(TextWatermark watermark)
        {
            OpenXmlCompositeElement root = GetHeaderFooter(true).Root;
            foreach (W.Run old in root.Descendants<V.Shape>().Where(s => s.Id == "Watermark").Select(s => s.Ancestors<W.Run>().First()).ToList())
            {
                old.Remove();
            }
            W.Paragraph first = root.GetFirstChild<W.Paragraph>() ?? root.AppendChild(new W.Paragraph());
            float width = watermark.Text.Length * watermark.FontSize, height = watermark.FontSize;
            V.Shapetype type = new V.Shapetype(new V.Path { AllowTextPath = true }, new V.TextPath { On = true, FitShape = true })
            {
                Id = "_x0000_t136",
                CoordinateSize = "21600,21600",
                OptionalNumber = 136
            };
            V.Shape shape = new V.Shape(new V.Fill { Opacity = ".5" },
                new V.TextPath { Style = "font-family:\"" + watermark.FontName + "\";font-size:" + watermark.FontSize + "pt", String = watermark.Text })
            {
                Id = "Watermark",
                Type = "#_x0000_t136",
                Style = "position:absolute;margin-left:0;margin-top:0;width:" + width + "pt;height:" + height + "pt;"
                    + (watermark.Layout == WatermarkLayout.Diagonal ? "rotation:315;" : "")
                    + "z-index:-251657216;mso-position-horizontal:center;mso-position-horizontal-relative:margin;"
                    + "mso-position-vertical:center;mso-position-vertical-relative:margin",
                FillColor = "silver",
                Stroked = false
            };
            W.Run run = new W.Run(new W.Picture(type, shape));
            W.ParagraphProperties pPr = first.ParagraphProperties;
            if (pPr != null)
            {
                pPr.InsertAfterSelf(run);
            }
            else
            {
                first.PrependChild(run);
            }
        }
    }

    public class PageSetup
    {
        private readonly W.SectionProperties _sp;

        internal PageSetup(W.SectionProperties sp)
        {
            _sp = sp;
            Margins = new Margins(sp);
        }

        // 页面大小，单位磅
        public System.Drawing.SizeF PageSize
        {
            set
            {
                W.PageSize size = DocumentObject.Get<W.PageSize>(_sp);
                size.Width = (uint)DocumentObject.Twips(value.Width);
                size.Height = (uint)DocumentObject.Twips(value.Height);
            }
        }

        public Margins Margins { get; private set; }

        public bool RestartPageNumbering
        {
            set
            {
                W.PageNumberType type = DocumentObject.Get<W.PageNumberType>(_sp);
                type.Start = value ? (type.Start ?? 1) : null;
            }
        }

        public int PageStartingNumber
        {
            set { DocumentObject.Get<W.PageNumberType>(_sp).Start = value; }
        }
    }

    public class HeadersFooters
    {
        private readonly Section _section;

        internal HeadersFooters(Section section)
        {
            _section = section;
        }

        public HeaderFooter Header
        {
            get { return _section.GetHeaderFooter(true); }
        }

        public HeaderFooter Footer
        {
            get { return _section.GetHeaderFooter(false); }
        }
    }

    public class HeaderFooter : DocumentObject
    {
        private readonly OpenXmlPart _part;

        internal HeaderFooter(Document document, OpenXmlPart part, OpenXmlCompositeElement root) : base(document)
        {
            _part = part;
            Root = root;
        }

        internal OpenXmlCompositeElement Root { get; private set; }

        public ParagraphCollection Paragraphs
        {
            get { return new ParagraphCollection(Root.Elements<W.Paragraph>().Select(p => new Paragraph(Document, _part, p)).ToList()); }
        }

        public Paragraph AddParagraph()
        {
            return new Paragraph(Document, _part, Root.AppendChild(new W.Paragraph()));
        }
    }

    public class Table : DocumentObject
    {
        private readonly W.Table _table;
        private float _rowHeight;
        private float _columnWidth;

        internal Table(Document document, W.Table table, bool showBorder) : base(document)
        {
            _table = table;
            if (showBorder)
            {
                TableFormat.Borders.BorderType = BorderStyle.Single;
            }
        }

        public RowFormat TableFormat
        {
            get { return new RowFormat(_table.GetFirstChild<W.TableProperties>()); }
        }

        public float DefaultRowHeight
        {
            set { _rowHeight = value; }
        }

        public float DefaultColumnWidth
        {
            set { _columnWidth = value; }
        }

        // 重建为 rowsNum 行、columnsNum 列的空表，行高列宽取默认值
        public void ResetCells(int rowsNum, int columnsNum)
        {
            _table.RemoveAllChildren<W.TableRow>();
            W.TableGrid grid = _table.GetFirstChild<W.TableGrid>();
            grid.RemoveAllChildren();
            string width = Twips(_columnWidth).ToString();
            for (int c = 0; c < columnsNum; c++)
            {
                grid.AppendChild(new W.GridColumn { Width = width });
            }
            for (int r = 0; r < rowsNum; r++)
            {
                W.TableRow row = _table.AppendChild(new W.TableRow(new W.TableRowProperties()));
                if (_rowHeight > 0)
                {
                    row.TableRowProperties.AppendChild(new W.TableRowHeight { Val = (uint)Twips(_rowHeight) });
                }
                for (int c = 0; c < columnsNum; c++)
                {
                    row.AppendChild(new W.TableCell(new W.TableCellProperties(new W.TableCellWidth
                    {
                        Width = width,
                        Type = _columnWidth > 0 ? W.TableWidthUnitValues.Dxa : W.TableWidthUnitValues.Auto
                    })));
                }
            }
        }

        public RowCollection Rows
        {
            get { return new RowCollection(_table.Elements<W.TableRow>().Select(r => new TableRow(Document, r)).ToList()); }
        }
    }

    public class TableRow : DocumentObject
    {
        private readonly W.TableRow _row;

        internal TableRow(Document document, W.TableRow row) : base(document)
        {
            _row = row;
        }

        public RowFormat RowFormat
        {
            get { return new RowFormat(Get<W.TableRowProperties>(_row)); }
        }

        public CellCollection Cells
        {
            get { return new CellCollection(_row.Elements<W.TableCell>().Select(c => new TableCell(Document, c)).ToList()); }
        }
    }

    public class TableCell : DocumentObject
    {
        private readonly W.TableCell _cell;

        internal TableCell(Document document, W.TableCell cell) : base(document)
        {
            _cell = cell;
        }

        public Paragraph AddParagraph()
        {
            return new Paragraph(Document, Document.Main, _cell.AppendChild(new W.Paragraph()));
        }
    }

    public class TextWatermark
    {
        public string Text { get; set; }

        public float FontSize { get; set; }

        public string FontName { get; set; }

        public WatermarkLayout Layout { get; set; }
    }
}
