// Stand-in for Aspose.Words (a paid library and a renderer, not used here): a Document loads HTML
// and keeps its text; it saves that text as plain text, as a PDF (iTextSharp.LGPLv2.Core) or as a
// Word document (DocumentFormat.OpenXml). Only the members that the program calls.
using System.IO;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public enum SaveFormat
    {
        Text,
        Pdf,
        Doc
    }

    public class LoadOptions
    {
        public Encoding Encoding { get; set; }
    }

    public class Document
    {
        private readonly string text;

        public Document(Stream stream, LoadOptions loadOptions)
        {
            stream.Position = 0;
            using (StreamReader reader = new StreamReader(stream, loadOptions.Encoding ?? Encoding.UTF8))
            {
                text = HtmlText.ToText(reader.ReadToEnd());
            }
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
            string[] lines = text.Split('\n');
            if (saveFormat == SaveFormat.Text)
            {
                File.WriteAllText(fileName, text + "\n", new UTF8Encoding(false));
            }
            else if (saveFormat == SaveFormat.Pdf)
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Create))
                {
                    iTextSharp.text.Document pdf = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4);
                    iTextSharp.text.pdf.PdfWriter.GetInstance(pdf, stream);
                    pdf.Open();
                    iTextSharp.text.pdf.BaseFont baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(iTextSharp.text.pdf.BaseFont.HELVETICA, iTextSharp.text.pdf.BaseFont.CP1252, false);
                    iTextSharp.text.Font font = new iTextSharp.text.Font(baseFont, 11);
                    foreach (string line in lines)
                    {
                        pdf.Add(new iTextSharp.text.Paragraph(line.Length == 0 ? " " : line, font));
                    }
                    pdf.Close();
                }
            }
            else
            {
                // SaveFormat.Doc writes an Office Open XML (.docx) package here, with one
                // paragraph per line of text. Aspose.Words saves Doc in the binary Word 97-2003
                // format.
                using (WordprocessingDocument word = WordprocessingDocument.Create(fileName, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                {
                    MainDocumentPart main = word.AddMainDocumentPart();
                    W.Body body = new W.Body();
                    foreach (string line in lines)
                    {
                        body.Append(new W.Paragraph(new W.Run(new W.Text(line) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve })));
                    }
                    main.Document = new W.Document(body);
                }
            }
        }
    }
}
