/*
 * Exports the sample mail as HTML, MHT, MBOX, the nested .sbd mailbox layout and CSV through
 * Sample.Run, and checks the files it produces, mostly by their relative paths from Sample.Files.
 * The MBOX output is exported again as EML, which checks that mboxrd quoting is undone on reading.
 * Two CSV tests cover the header row, how quotes are escaped and how attachments with the same
 * name are kept. The last test writes and reads mboxrd directly with MboxrdStorageWriter and
 * MboxrdStorageReader.
 */
using System.Text;
using Aspose.Email;
using Aspose.Email.Storage.Mbox;
using MimeKit;
using Xunit;

public class MailFormatTests
{
    /// <summary>
    /// Asserts exit code 0 and returns the output folder. The root is passed back through out so
    /// that a test can run a second export beside it.
    /// </summary>
    private static string Export(string format, out string root)
    {
        root = Sample.NewDir();
        Sample.Mail(root);
        string dest = Path.Combine(root, "out");
        Assert.Equal(0, Sample.Run(format, dest, Path.Combine(root, "sample")).Code);
        return dest;
    }

    [Fact]
    public void HtmlShowsTheHeaderAndBodyAndSavesAttachments()
    {
        string dest = Export("HTML", out _);
        string inbox = Path.Combine(dest, "sample/Local Folders/Inbox");

        Assert.Equal(6, Sample.Files(dest, "*.html").Length);
        string report = File.ReadAllText(Path.Combine(inbox, "Report-01-06-2026[0].html"));
        foreach (string header in new[] { "From:", "Sent:", "To:", "Cc:", "Subject:", "alice@example.com", "Monday, June 1, 2026" })
        {
            Assert.Contains(header, report);
        }
        // The plain-text body is HTML-escaped, so "<" appears as "&lt;".
        Assert.Contains("See attached: a &lt; b.", report);
        // An HTML body is kept as markup, not escaped.
        Assert.Contains("<p>Hello &amp; <b>welcome</b></p>", File.ReadAllText(Path.Combine(inbox, "Newsletter-02-06-2026[1].html")));
        Assert.Contains("carol@example.com", File.ReadAllText(Path.Combine(inbox, "Meeting-03-06-2026[2].html")));
        Assert.Equal(Sample.AttachmentText, File.ReadAllText(Path.Combine(inbox, "Attachments", "data.txt")));
    }

    [Fact]
    public void MhtIsMimeHoldingTheHtml()
    {
        string dest = Export("MHT", out _);

        MimeMessage mht = MimeMessage.Load(Path.Combine(dest, "sample/Local Folders/Inbox/Newsletter-02-06-2026[1].mht"));

        // The MHT root is multipart/related, and its HTML part carries both the header block and
        // the body.
        Assert.IsType<MultipartRelated>(mht.Body);
        Assert.Contains("Subject:", mht.HtmlBody);
        Assert.Contains("<p>Hello &amp; <b>welcome</b></p>", mht.HtmlBody);
        Assert.Equal(6, Sample.Files(dest, "*.mht").Length);
    }

    [Fact]
    public void MboxReadsBackThroughTheEmlExport()
    {
        // Writes one .mbox per folder; a subfolder's file goes into a directory named after its
        // parent, as in Inbox/Work.mbox.
        string dest = Export("MBOX", out string root);
        Assert.Contains("sample/Local Folders/Inbox.mbox", Sample.Files(dest, "*.mbox"));
        Assert.Contains("sample/Local Folders/Inbox/Work.mbox", Sample.Files(dest, "*.mbox"));
        string back = Path.Combine(root, "back");

        // Exports the .mbox output again as EML; message indexes start again at 0 in each mailbox,
        // and the root mailbox file note becomes a folder.
        Sample.Run("EML", back, Path.Combine(dest, "sample"));

        Assert.Equal(new[]
        {
            "sample/Local Folders/Inbox/Meeting-03-06-2026[2].eml",
            "sample/Local Folders/Inbox/Newsletter-02-06-2026[1].eml",
            "sample/Local Folders/Inbox/Report-01-06-2026[0].eml",
            "sample/Local Folders/Inbox/Work/Budget-05-06-2026[1].eml",
            "sample/Local Folders/Inbox/Work/Plan-04-06-2026[0].eml",
            "sample/note/Note-06-06-2026[0].eml",
        }, Sample.Files(back, "*.eml"));
        // This body line begins with "From ", so it survives only if the mboxrd quoting added on
        // write is removed on read.
        Assert.Contains("From here on a line.", MimeMessage.Load(Path.Combine(back, "sample/Local Folders/Inbox/Report-01-06-2026[0].eml")).TextBody);
    }

    [Fact]
    public void ThunderbirdNestsTheMailboxesInSbdFolders()
    {
        string dest = Export("Thunderbird", out _);

        string[] files = Sample.Files(dest, "*.mbox");

        // A folder with children becomes a Name.sbd directory next to its Name.mbox, all under one
        // top .sbd folder.
        Assert.Contains("MBOXConverter_out.sbd/sample.sbd/Local Folders.sbd/Inbox.mbox", files);
        Assert.Contains("MBOXConverter_out.sbd/sample.sbd/Local Folders.sbd/Inbox.sbd/Work.mbox", files);
        Assert.Contains("MBOXConverter_out.sbd/sample.sbd/note.mbox", files);
    }

    [Fact]
    public void CsvHasARowPerMessageAndSavesAttachments()
    {
        string dest = Export("CSV", out _);

        // Rows are split on CRLF; 4 parts mean a header plus three rows and no line break after
        // the last row.
        string[] inbox = File.ReadAllText(Path.Combine(dest, "sample/Local Folders/Inbox.csv")).Split("\r\n");

        // TrimStart lets the file begin with a UTF-8 byte order mark; the eight column names are
        // each quoted.
        Assert.Equal("\"Date\",\"Subject\",\"Body\",\"From:\",\"To:\",\"CC:\",\"Attachments:\",\"Attachments Path:\"", inbox[0].TrimStart('\uFEFF'));
        Assert.Equal(4, inbox.Length);
        // Concatenating the DateTime uses the current culture's format, so the expected date
        // follows whatever culture the test runs under.
        Assert.StartsWith("\"" + new DateTime(2026, 6, 1, 10, 0, 0) + "\",\"Report\",\"See attached: a < b.", inbox[1]);
        // Each attachment name is followed by "; ". The path column is the absolute Attachments
        // folder beside Inbox.csv, and the row ends with a comma.
        Assert.EndsWith("\"alice@example.com\",\"bob@example.com\",\"\",\"data.txt; \",\"" + Path.Combine(dest, "sample/Local Folders/Attachments") + "\",", inbox[1]);
        Assert.Contains("\"Newsletter\",\"Hello & welcome\"", inbox[2]);
        Assert.Contains("\"carol@example.com\"", inbox[3]);
        // A header and two rows for the two Work messages.
        Assert.Equal(3, File.ReadAllText(Path.Combine(dest, "sample/Local Folders/Inbox/Work.csv")).Split("\r\n").Length);
        // CSV attachments go into the Attachments folder beside the mailbox files, not inside the
        // Inbox folder as the HTML export puts them.
        Assert.Equal(Sample.AttachmentText, File.ReadAllText(Path.Combine(dest, "sample/Local Folders/Attachments/data.txt")));
    }

    [Fact]
    public void CsvQuotesQuotesInTheSubjectAndKeepsAttachmentsOfTheSameName()
    {
        string root = Sample.NewDir();
        string dest = Path.Combine(root, "out");
        string Attached(int day, string subject, string text) => Sample.Message(day, subject, "--b1\nContent-Type: text/plain\n\nSee attached.\n--b1\n" +
            "Content-Type: text/plain; name=\"a.txt\"\nContent-Disposition: attachment; filename=\"a.txt\"\n\n" + text + "\n--b1--\n", contentType: "multipart/mixed; boundary=\"b1\"");
        // A mailbox file named Inbox with no extension at the root, so Inbox.csv and Attachments
        // are written at the top of the output.
        File.WriteAllText(Path.Combine(root, "Inbox"), Sample.Mbox(Attached(1, "He said \"hi\", then left", "first"), Attached(2, "Second", "second")));

        Sample.Run("CSV", dest, Path.Combine(root, "Inbox"));

        string[] rows = File.ReadAllText(Path.Combine(dest, "Inbox.csv")).Split("\r\n");
        // Quotes inside a field are doubled, as CSV requires.
        Assert.Contains(",\"He said \"\"hi\"\", then left\",\"See attached.\",", rows[1]);
        // The second a.txt is saved as a_0.txt instead of overwriting the first.
        Assert.Equal(new[] { "first", "second" }, new[] { "a.txt", "a_0.txt" }.Select(f => File.ReadAllText(Path.Combine(dest, "Attachments", f))));
    }

    [Fact]
    public void MboxrdQuotingRoundTrips()
    {
        MimeMessage message = new MimeMessage();
        message.From.Add(MailboxAddress.Parse("alice@example.com"));
        message.Subject = "Quoting";
        // One line starts with "From ", two are already quoted once and twice, and a bare "From"
        // has no trailing space, so it is not a From line.
        message.Body = new TextPart("plain") { Text = "From the start\n>From quoted once\n>>From quoted twice\nFrom\n" };
        MemoryStream stream = new MemoryStream();
        // leaveOpen is true so that the MemoryStream can still be read after the writer is
        // disposed.
        using (MboxStorageWriter writer = new MboxrdStorageWriter(stream, true))
        {
            writer.WriteMessage(MailMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(message.ToString()))));
            // Written twice so that the reader has to find where one message ends and the next
            // begins.
            writer.WriteMessage(MailMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(message.ToString()))));
        }
        string mbox = Encoding.UTF8.GetString(stream.ToArray());
        // Each From line gains one more '>': ">From quoted once" becomes ">>From quoted once",
        // while the bare "From" is left as it is.
        Assert.Contains("\n>From the start\n>>From quoted once\n>>>From quoted twice\nFrom\n", mbox);

        stream.Position = 0;
        MboxrdStorageReader reader = new MboxrdStorageReader(stream, false);
        MailMessage first = reader.ReadNextMessage();
        MailMessage second = reader.ReadNextMessage();

        // After the last message, the reader returns null.
        Assert.Null(reader.ReadNextMessage());
        Assert.Equal(new[] { "Quoting", "Quoting" }, new[] { first.Subject, second.Subject });
        string text = Aspose.Email.Mapi.MapiMessage.FromMailMessage(second).Body;
        // Reading removes exactly one '>' from each quoted line, which gives back the original
        // body once CRLF is normalised.
        Assert.Equal("From the start\n>From quoted once\n>>From quoted twice\nFrom\n", text.Replace("\r\n", "\n"));
    }
}
