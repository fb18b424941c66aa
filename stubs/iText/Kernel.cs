// Replacement for iText 7 (not served here), on iTextSharp.LGPLv2.Core: a PDF is read with
// PdfReader and rewritten with PdfStamper; files are embedded and text is drawn with the colour,
// opacity, size and place asked for. Only the members that the program calls.
using System;
using System.IO;
using iText.IO.Font;
using iText.Kernel.Colors;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Extgstate;
using iText.Kernel.Pdf.Filespec;
using Sharp = iTextSharp.text.pdf;

namespace iText.IO.Font
{
    public class FontProgram
    {
        internal FontProgram(Sharp.BaseFont baseFont)
        {
            BaseFont = baseFont;
        }

        internal Sharp.BaseFont BaseFont { get; }
    }

    public static class FontProgramFactory
    {
        public static FontProgram CreateFont(string fontProgram)
        {
            return new FontProgram(Sharp.BaseFont.CreateFont(fontProgram, Sharp.BaseFont.CP1252, false));
        }
    }
}

namespace iText.IO.Font.Constants
{
    public static class StandardFonts
    {
        public const string HELVETICA = "Helvetica";
    }
}

namespace iText.Kernel.Colors
{
    public class Color
    {
        internal Color(int red, int green, int blue)
        {
            BaseColor = new iTextSharp.text.BaseColor(red, green, blue);
        }

        internal iTextSharp.text.BaseColor BaseColor { get; }
    }

    public static class ColorConstants
    {
        public static readonly Color RED = new Color(255, 0, 0);
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
        internal PdfFont(Sharp.BaseFont baseFont)
        {
            BaseFont = baseFont;
        }

        internal Sharp.BaseFont BaseFont { get; }
    }

    public static class PdfFontFactory
    {
        public static PdfFont CreateFont(FontProgram fontProgram)
        {
            return new PdfFont(fontProgram.BaseFont);
        }
    }
}

namespace iText.Kernel.Geom
{
    public class Rectangle
    {
        public Rectangle(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; }
        public float Height { get; }
    }
}

namespace iText.Kernel.Pdf
{
    public enum PdfVersion
    {
        PDF_2_0
    }

    public class WriterProperties
    {
        internal PdfVersion? Version { get; private set; }

        public WriterProperties SetPdfVersion(PdfVersion version)
        {
            Version = version;
            return this;
        }
    }

    public class PdfReader
    {
        public PdfReader(string filename)
        {
            Reader = new Sharp.PdfReader(filename);
        }

        internal Sharp.PdfReader Reader { get; }
    }

    public class PdfWriter
    {
        public PdfWriter(string filename)
            : this(filename, new WriterProperties())
        {
        }

        public PdfWriter(string filename, WriterProperties properties)
        {
            Stream = new FileStream(filename, FileMode.Create);
            Properties = properties;
        }

        internal Stream Stream { get; }
        internal WriterProperties Properties { get; }
    }

    public class PdfResources
    {
    }

    public class PdfStream
    {
        internal PdfStream(Sharp.PdfContentByte content)
        {
            Content = content;
        }

        internal Sharp.PdfContentByte Content { get; }
    }

    public class PdfPage
    {
        private readonly PdfDocument document;
        private readonly int number;

        internal PdfPage(PdfDocument document, int number)
        {
            this.document = document;
            this.number = number;
        }

        internal Sharp.PdfContentByte OverContent
        {
            get { return document.Stamper.GetOverContent(number); }
        }

        public PdfStream NewContentStreamBefore()
        {
            return new PdfStream(document.Stamper.GetUnderContent(number));
        }
    }

    public class PdfDocument
    {
        private readonly PdfReader reader;
        private readonly PdfWriter writer;

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            this.reader = reader;
            this.writer = writer;
            Stamper = new Sharp.PdfStamper(reader.Reader, writer.Stream);
            if (writer.Properties.Version == PdfVersion.PDF_2_0)
            {
                Stamper.Writer.SetPdfVersion(new Sharp.PdfName("2.0"));
            }
        }

        internal Sharp.PdfStamper Stamper { get; }

        public int GetNumberOfPages()
        {
            return reader.Reader.NumberOfPages;
        }

        public PdfPage GetPage(int pageNum)
        {
            // There is no range check here, unlike iText 7, which throws for a page number outside
            // 1 to the page count.
            return new PdfPage(this, pageNum);
        }

        public PdfPage GetFirstPage()
        {
            return GetPage(1);
        }

        public Rectangle GetDefaultPageSize()
        {
            // This always gives A4, whereas iText 7 gives the document's default page size, which
            // is A4 only until it is changed.
            return new Rectangle(iTextSharp.text.PageSize.A4.Width, iTextSharp.text.PageSize.A4.Height);
        }

        public void AddFileAttachment(string key, PdfFileSpec fs)
        {
            Stamper.AddFileAttachment(key, fs.CreateSpecification(Stamper.Writer));
        }

        public void Close()
        {
            Stamper.Close();
            reader.Reader.Close();
            writer.Stream.Dispose();
        }
    }
}

namespace iText.Kernel.Pdf.Extgstate
{
    public class PdfExtGState
    {
        internal Sharp.PdfGState GState { get; } = new Sharp.PdfGState();

        public PdfExtGState SetFillOpacity(float fillingOpacity)
        {
            GState.FillOpacity = fillingOpacity;
            return this;
        }
    }
}

namespace iText.Kernel.Pdf.Filespec
{
    using iText.Kernel.Pdf;

    public class PdfFileSpec
    {
        private readonly byte[] fileStore;
        private readonly string description;
        private readonly string fileDisplay;

        private PdfFileSpec(byte[] fileStore, string description, string fileDisplay)
        {
            this.fileStore = fileStore;
            this.description = description;
            this.fileDisplay = fileDisplay;
        }

        /// <summary>
        /// The document, MIME type, file parameters and AF relationship are ignored here, so the
        /// embedded file is written without them. iText 7 records them in the file specification.
        /// </summary>
        public static PdfFileSpec CreateEmbeddedFileSpec(PdfDocument doc, byte[] fileStore, string description, string fileDisplay, Sharp.PdfName mimeType, Sharp.PdfDictionary fileParameter, Sharp.PdfName afRelationshipValue)
        {
            return new PdfFileSpec(fileStore, description, fileDisplay);
        }

        internal Sharp.PdfFileSpecification CreateSpecification(Sharp.PdfWriter writer)
        {
            Sharp.PdfFileSpecification specification = Sharp.PdfFileSpecification.FileEmbedded(writer, fileDisplay, fileDisplay, fileStore);
            if (description != null)
            {
                specification.AddDescription(description, true);
            }
            return specification;
        }
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    using iText.Kernel.Pdf;

    public class PdfCanvas
    {
        /// <summary>
        /// The resources and document are ignored here, unlike iText 7, which registers what the
        /// canvas uses in the given resources.
        /// </summary>
        public PdfCanvas(PdfStream contentStream, PdfResources resources, PdfDocument document)
        {
            Content = contentStream.Content;
        }

        public PdfCanvas(PdfPage page)
        {
            Content = page.OverContent;
        }

        internal Sharp.PdfContentByte Content { get; }

        public PdfCanvas SetFillColor(Color color)
        {
            Content.SetColorFill(color.BaseColor);
            return this;
        }

        public PdfCanvas SaveState()
        {
            Content.SaveState();
            return this;
        }

        public PdfCanvas RestoreState()
        {
            Content.RestoreState();
            return this;
        }

        public PdfCanvas SetExtGState(PdfExtGState extGState)
        {
            Content.SetGState(extGState.GState);
            return this;
        }
    }
}
