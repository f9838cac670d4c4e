// Stand-in for Spire.Doc.Formatting, Spire.Doc.Collections and Spire.License (not served by any
// registry): character, paragraph, row and border formats written into OpenXml property elements
// (sizes in points), the read-only collections the document hands out, and the licence call.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using Spire.Doc.Documents;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Spire.Doc.Formatting
{
    // 字符格式：写入 w:rPr（或样式的 rPr）
    public class CharacterFormat
    {
        private readonly OpenXmlCompositeElement _rPr;

        internal CharacterFormat(OpenXmlCompositeElement rPr)
        {
            _rPr = rPr;
        }

        public string FontName
        {
            set { DocumentObject.Put(_rPr, new W.RunFonts { Ascii = value, HighAnsi = value, EastAsia = value, ComplexScript = value }); }
        }

        public float FontSize
        {
            set { DocumentObject.Put(_rPr, new W.FontSize { Val = ((int)Math.Round(value * 2)).ToString() }); }
        }

        public Color TextColor
        {
            set { DocumentObject.Put(_rPr, new W.Color { Val = value.R.ToString("X2") + value.G.ToString("X2") + value.B.ToString("X2") }); }
        }

        public bool Bold
        {
            set { DocumentObject.Put(_rPr, new W.Bold { Val = value }); }
        }
    }

    // 段落格式：写入 w:pPr（或样式的 pPr）；行距按 12 磅为单倍
    public class ParagraphFormat
    {
        private readonly OpenXmlCompositeElement _pPr;

        internal ParagraphFormat(OpenXmlCompositeElement pPr)
        {
            _pPr = pPr;
        }

        public float LineSpacing
        {
            set
            {
                W.SpacingBetweenLines spacing = DocumentObject.Get<W.SpacingBetweenLines>(_pPr);
                spacing.Line = DocumentObject.Twips(value).ToString();
                spacing.LineRule = W.LineSpacingRuleValues.Auto;
            }
        }

        public float BeforeSpacing
        {
            set { DocumentObject.Get<W.SpacingBetweenLines>(_pPr).Before = DocumentObject.Twips(value).ToString(); }
        }

        public float AfterSpacing
        {
            set { DocumentObject.Get<W.SpacingBetweenLines>(_pPr).After = DocumentObject.Twips(value).ToString(); }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            set { DocumentObject.Put(_pPr, new W.Justification { Val = new W.JustificationValues(value.ToString().ToLowerInvariant()) }); }
        }

        public TextAlignment TextAlignment
        {
            set { DocumentObject.Put(_pPr, new W.TextAlignment { Val = new W.VerticalTextAlignmentValues(value.ToString().ToLowerInvariant()) }); }
        }

        public Borders Borders
        {
            get { return new Borders(DocumentObject.Get<W.ParagraphBorders>(_pPr), typeof(W.TopBorder), typeof(W.LeftBorder), typeof(W.BottomBorder), typeof(W.RightBorder)); }
        }
    }

    // 表格（w:tblPr）或行（w:trPr）的格式；行上没有的设置不写
    public class RowFormat
    {
        private readonly OpenXmlCompositeElement _props;

        internal RowFormat(OpenXmlCompositeElement props)
        {
            _props = props;
        }

        public RowAlignment HorizontalAlignment
        {
            set { DocumentObject.Put(_props, new W.TableJustification { Val = new W.TableRowAlignmentValues(value.ToString().ToLowerInvariant()) }); }
        }

        public bool Bidi
        {
            set { DocumentObject.Put(_props, new W.BiDiVisual { Val = value ? W.OnOffOnlyValues.On : W.OnOffOnlyValues.Off }); }
        }

        public Borders Borders
        {
            get
            {
                return new Borders(DocumentObject.Get<W.TableBorders>(_props), typeof(W.TopBorder), typeof(W.LeftBorder), typeof(W.BottomBorder),
                    typeof(W.RightBorder), typeof(W.InsideHorizontalBorder), typeof(W.InsideVerticalBorder));
            }
        }
    }

    // 一组边框（段落或表格）；BorderType、LineWidth 作用于所有边
    public class Borders
    {
        private readonly OpenXmlCompositeElement _box;
        private readonly Type[] _sides;

        internal Borders(OpenXmlCompositeElement box, params Type[] sides)
        {
            _box = box;
            _sides = sides;
        }

        private Border Side(Type type)
        {
            W.BorderType side = _box.ChildElements.FirstOrDefault(c => c.GetType() == type) as W.BorderType;
            if (side == null)
            {
                side = (W.BorderType)Activator.CreateInstance(type);
                side.Val = W.BorderValues.None;
                _box.AddChild(side, false);
            }
            return new Border(side);
        }

        public Border Top
        {
            get { return Side(typeof(W.TopBorder)); }
        }

        public Border Bottom
        {
            get { return Side(typeof(W.BottomBorder)); }
        }

        public BorderStyle BorderType
        {
            set
            {
                foreach (Type type in _sides)
                {
                    Side(type).BorderType = value;
                }
            }
        }

        public float LineWidth
        {
            set
            {
                foreach (Type type in _sides)
                {
                    Side(type).LineWidth = value;
                }
            }
        }
    }

    public class Border
    {
        private readonly W.BorderType _side;

        internal Border(W.BorderType side)
        {
            _side = side;
        }

        public BorderStyle BorderType
        {
            set
            {
                _side.Val = new W.BorderValues(value.ToString().ToLowerInvariant());
                _side.Size = _side.Size ?? 4;
            }
        }

        // 线宽（磅），存为八分之一磅
        internal float LineWidth
        {
            set { _side.Size = (uint)Math.Round(value * 8); }
        }

        // 与文字的距离（磅）
        public float Space
        {
            set { _side.Space = (uint)Math.Round(value); }
        }
    }

    // 页边距（磅），写入节的 w:pgMar
    public class Margins
    {
        private readonly W.SectionProperties _sp;

        internal Margins(W.SectionProperties sp)
        {
            _sp = sp;
        }

        private W.PageMargin Margin
        {
            get { return DocumentObject.Get<W.PageMargin>(_sp); }
        }

        public float Top
        {
            set { Margin.Top = DocumentObject.Twips(value); }
        }

        public float Bottom
        {
            set { Margin.Bottom = DocumentObject.Twips(value); }
        }

        public float Left
        {
            set { Margin.Left = (uint)DocumentObject.Twips(value); }
        }

        public float Right
        {
            set { Margin.Right = (uint)DocumentObject.Twips(value); }
        }
    }
}

namespace Spire.Doc.Collections
{
    public class SectionCollection : ReadOnlyCollection<Section>
    {
        internal SectionCollection(IList<Section> list) : base(list)
        {
        }
    }

    public class ParagraphCollection : ReadOnlyCollection<Paragraph>
    {
        internal ParagraphCollection(IList<Paragraph> list) : base(list)
        {
        }
    }

    public class RowCollection : ReadOnlyCollection<TableRow>
    {
        internal RowCollection(IList<TableRow> list) : base(list)
        {
        }
    }

    public class CellCollection : ReadOnlyCollection<TableCell>
    {
        internal CellCollection(IList<TableCell> list) : base(list)
        {
        }
    }

    // 文档的样式表（styles.xml）
    public class StyleCollection
    {
        private readonly W.Styles _styles;

        internal StyleCollection(W.Styles styles)
        {
            _styles = styles;
        }

        // 同 ID 的旧样式被替换
        public void Add(ParagraphStyle style)
        {
            foreach (W.Style old in _styles.Elements<W.Style>().Where(s => s.StyleId == style.Element.StyleId).ToList())
            {
                old.Remove();
            }
            _styles.AppendChild(style.Element);
        }
    }
}

namespace Spire.License
{
    public static class LicenseProvider
    {
        // 不授予任何东西，也不产生密钥：文件不被读取
        public static void SetLicenseFile(FileInfo licenseFile)
        {
        }
    }
}
