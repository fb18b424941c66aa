// Replacement for iText 7's layout (not served here), on iTextSharp.LGPLv2.Core: a paragraph of
// one font and size drawn at a place on a canvas. Only the members that the program calls.
using System;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Layout.Element;
using iText.Layout.Properties;
using Sharp = iTextSharp.text.pdf;

namespace iText.Layout.Properties
{
    public enum TextAlignment
    {
        LEFT,
        CENTER,
        RIGHT
    }

    public enum VerticalAlignment
    {
        TOP,
        MIDDLE,
        BOTTOM
    }
}

namespace iText.Layout.Element
{
    public class Paragraph
    {
        public Paragraph(string text)
        {
            Text = text;
        }

        internal string Text { get; }
        internal PdfFont Font { get; private set; }
        internal float FontSize { get; private set; } = 12;

        public Paragraph SetFont(PdfFont font)
        {
            Font = font;
            return this;
        }

        public Paragraph SetFontSize(float fontSize)
        {
            FontSize = fontSize;
            return this;
        }
    }
}

namespace iText.Layout
{
    public class Canvas
    {
        private readonly PdfCanvas pdfCanvas;

        /// <summary>
        /// This stub ignores pdfDocument and rootArea and keeps only the PdfCanvas, unlike iText
        /// 7's Canvas, which lays its content out within the given root area of that document.
        /// </summary>
        public Canvas(PdfCanvas pdfCanvas, PdfDocument pdfDocument, Rectangle rootArea)
        {
            this.pdfCanvas = pdfCanvas;
        }

        public Canvas ShowTextAligned(Paragraph p, float x, float y, int pageNumber, TextAlignment textAlign, VerticalAlignment vertAlign, float radAngle)
        {
            Sharp.BaseFont font = p.Font?.BaseFont ?? Sharp.BaseFont.CreateFont(Sharp.BaseFont.HELVETICA, Sharp.BaseFont.CP1252, false);
            float ascent = font.GetFontDescriptor(Sharp.BaseFont.ASCENT, p.FontSize);
            float baseline = vertAlign == VerticalAlignment.TOP ? y - ascent : vertAlign == VerticalAlignment.MIDDLE ? y - ascent / 2 : y;
            int align = textAlign == TextAlignment.CENTER ? Sharp.PdfContentByte.ALIGN_CENTER : textAlign == TextAlignment.RIGHT ? Sharp.PdfContentByte.ALIGN_RIGHT : Sharp.PdfContentByte.ALIGN_LEFT;
            Sharp.PdfContentByte content = pdfCanvas.Content;
            content.BeginText();
            content.SetFontAndSize(font, p.FontSize);
            content.ShowTextAligned(align, p.Text, x, baseline, (float)(radAngle * 180 / Math.PI));
            content.EndText();
            return this;
        }
    }
}
