/*
 * Exports the sample mail to PDF, TXT and DOC through Sample.Run and reads the files back with
 * PdfPig, iTextSharp and the Open XML SDK. The PDF tests check the header block, the body, the
 * watermark and whether attachments are embedded or saved beside the PDF. One test watermarks a
 * two-page PDF built here by calling Export.WaterMarkPdf directly. The last test loads HTML into
 * Aspose.Words.Document and saves it as text, which checks the HTML-to-text rules.
 */
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using ThunderbirdWizardforMac;
using Xunit;
using PdfReader = iTextSharp.text.pdf.PdfReader;
using PigDocument = UglyToad.PdfPig.PdfDocument;

public class DocumentTests
{
    /// <summary>
    /// Asserts exit code 0 and returns the exported Inbox folder. Extra options go after the input
    /// path. Files are named as subject, a day-month-year date and the message's zero-based
    /// position in its folder in brackets.
    /// </summary>
    private static string ExportMail(string format, string dest, params string[] options)
    {
        string root = Sample.NewDir();
        Sample.Mail(root);
        Assert.Equal(0, Sample.Run(new[] { format, dest, Path.Combine(root, "sample") }.Concat(options).ToArray()).Code);
        return Path.Combine(dest, "sample/Local Folders/Inbox");
    }

    /// <summary>
    /// Page numbers start at 1. Words are joined by newlines, so a phrase has to be rejoined with
    /// spaces or searched for with newlines between its words.
    /// </summary>
    private static string Text(string file, int page)
    {
        using (PigDocument document = PigDocument.Open(file))
        {
            return string.Join("\n", document.GetPage(page).GetWords().Select(w => w.Text));
        }
    }

    /// <summary>
    /// The raw content stream, decoded as ASCII so that PDF drawing operators can be searched as
    /// text.
    /// </summary>
    private static string Content(PdfReader reader, int page)
    {
        return Encoding.ASCII.GetString(reader.GetPageContent(page));
    }

    [Fact]
    public void PdfHoldsTheHeaderBodyAndDemoWatermark()
    {
        string inbox = ExportMail("PDF", Path.Combine(Sample.NewDir(), "out"));

        string file = Path.Combine(inbox, "Report-01-06-2026[0].pdf");
        string text = string.Join(" ", Text(file, 1).Split('\n'));
        foreach (string expected in new[] { "From: Alice <alice@example.com>", "Sent: Monday, June 1, 2026", "To: bob@example.com", "Subject: Report", "See attached: a < b.", "BelvoTo Demo Version" })
        {
            Assert.Contains(expected, text);
        }
        using (PigDocument document = PigDocument.Open(file))
        {
            // Without the embed option the PDF has no embedded files, and the attachment is saved
            // in an Attachments folder next to it instead.
            Assert.False(document.Advanced.TryGetEmbeddedFiles(out _));
        }
        Assert.True(File.Exists(Path.Combine(inbox, "Attachments", "data.txt")));
        // One PDF per message in the Inbox, and none for the attachment.
        Assert.Equal(3, Directory.GetFiles(inbox, "*.pdf").Length);
    }

    [Fact]
    public void EmbeddedAttachmentsComeBackWithTheSameBytes()
    {
        string inbox = ExportMail("PDF", Path.Combine(Sample.NewDir(), "out"), "--embed-attachments");

        using (PigDocument document = PigDocument.Open(Path.Combine(inbox, "Report-01-06-2026[0].pdf")))
        {
            Assert.True(document.Advanced.TryGetEmbeddedFiles(out var files));
            Assert.Equal("data.txt", Assert.Single(files).Name);
            Assert.Equal(Sample.AttachmentText, Encoding.ASCII.GetString(files[0].Bytes.ToArray()));
        }
        // With embedding switched on, no Attachments folder is created.
        Assert.False(Directory.Exists(Path.Combine(inbox, "Attachments")));
    }

    [Fact]
    public void TheWatermarkIsOnEveryPage()
    {
        // Builds a two-page PDF independently of the export, so the watermark is tested on its
        // own.
        string file = Path.Combine(Sample.NewDir(), "two.pdf");
        using (FileStream output = File.Create(file))
        {
            iTextSharp.text.Document document = new iTextSharp.text.Document();
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, output);
            document.Open();
            document.Add(new iTextSharp.text.Paragraph("page one"));
            document.NewPage();
            document.Add(new iTextSharp.text.Paragraph("page two"));
            document.Close();
        }

        // Rewrites the file in place; the reads below open the same path.
        Export.WaterMarkPdf(file);

        PdfReader reader = new PdfReader(file);
        Assert.Equal(2, reader.NumberOfPages);
        for (int page = 1; page <= 2; page++)
        {
            Assert.Contains("BelvoTo\nDemo\nVersion", Text(file, page));
            string content = Content(reader, page);
            // PDF operators: "rg" sets the fill colour to red, "Tf" selects a 35-point font, and
            // "gs" applies a graphics state.
            Assert.Contains("1 0 0 rg", content);
            Assert.Contains("35 Tf", content);
            Assert.Contains(" gs", content);
            iTextSharp.text.pdf.PdfDictionary states = reader.GetPageN(page).GetAsDict(iTextSharp.text.pdf.PdfName.Resources).GetAsDict(iTextSharp.text.pdf.PdfName.Extgstate);
            // The fill opacity key ca of 0.5 makes the watermark half transparent.
            Assert.Contains("0.5", states.Keys.Select(k => states.GetAsDict(k).Get(new iTextSharp.text.pdf.PdfName("ca")).ToString()));
        }
        // The page's own text is still present after watermarking.
        Assert.Contains("page\ntwo", Text(file, 2));
    }

    [Fact]
    public void TxtHoldsTheHeaderAndBody()
    {
        string dest = Path.Combine(Sample.NewDir(), "out");
        string inbox = ExportMail("TXT", dest);

        // The pattern ends in "]", so it matches only message files named with a bracketed index
        // and leaves saved attachments out; six messages across all folders.
        Assert.Equal(6, Sample.Files(dest, "*].txt").Length);
        string text = File.ReadAllText(Path.Combine(inbox, "Newsletter-02-06-2026[1].txt"));
        // Header lines come in a fixed order, an empty Cc still gets its line, and a blank line
        // separates them from the body, whose HTML has become decoded text.
        Assert.StartsWith("From: Alice <alice@example.com>\nSent: Tuesday, June 2, 2026 10:00 AM\nTo: bob@example.com\nCc:\nSubject: Newsletter\n\nHello & welcome", text);
    }

    [Fact]
    public void DocIsAWordDocumentWithTheSameText()
    {
        string dest = Path.Combine(Sample.NewDir(), "out");
        string inbox = ExportMail("DOC", dest);

        Assert.Equal(6, Sample.Files(dest, "*.doc").Length);
        // The .doc file opens as an Open XML package, so the test reads its paragraphs with the
        // Open XML SDK.
        using (WordprocessingDocument word = WordprocessingDocument.Open(Path.Combine(inbox, "Meeting-03-06-2026[2].doc"), false))
        {
            string[] paragraphs = word.MainDocumentPart.Document.Body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().Select(p => p.InnerText).ToArray();
            Assert.Contains("Cc: carol@example.com", paragraphs);
            Assert.Contains("Subject: Meeting", paragraphs);
            Assert.Contains("Let us meet.", paragraphs);
        }
    }

    [Fact]
    public void TextFromHtmlDecodesEntitiesAndKeepsLineBreaks()
    {
        // The head, title and style are dropped, &nbsp; becomes a space, <br/> and closing p, div
        // and tr tags break lines, and a closing td adds a space, so the table row reads "To:
        // bob".
        string html = "<html><head><title>t</title><style>p { color: red }</style></head><body>\n<p>Fish &amp; chips&nbsp;&lt;3</p>\n<div>one<br/>two</div><table><tr><td><b>To:</b></td><td>bob</td></tr></table></body></html>";
        Aspose.Words.Document document = new Aspose.Words.Document(new MemoryStream(Encoding.UTF8.GetBytes(html)), new Aspose.Words.LoadOptions { Encoding = Encoding.UTF8 });
        string file = Path.Combine(Sample.NewDir(), "text.txt");

        document.Save(file, Aspose.Words.SaveFormat.Text);

        // The saved text ends with exactly one newline.
        Assert.Equal("Fish & chips <3\none\ntwo\nTo: bob\n", File.ReadAllText(file));
    }
}
