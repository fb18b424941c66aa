/*
 * Exercises the start through Sample.Run and, in places, through the static variables and Export
 * directly. It covers the EML and other exports, naming, the demo cap, stopping, skipped bad
 * input, argument errors, activation, the about command, Security round trips, config reading and
 * the source walk. Tests share static state such as variables.selectedFiles, stopExport and the
 * config file, so tests that change it reset it.
 */
using MimeKit;
using ThunderbirdWizardforMac;
using Xunit;

public class StartTests
{
    [Fact]
    public void EmlExportMirrorsTheFoldersAndNamesBySubjectAndDate()
    {
        string root = Sample.NewDir();
        Sample.Mail(root);
        string dest = Path.Combine(root, "out");

        Assert.Equal(0, Sample.Run("EML", dest, Path.Combine(root, "sample")).Code);

        // Names are subject-day-month-year with the message's index in its mailbox in brackets,
        // and Inbox.sbd/Work comes out as Inbox/Work. The ordinal sort puts Meeting before
        // Newsletter before Report.
        Assert.Equal(new[]
        {
            "sample/Local Folders/Inbox/Meeting-03-06-2026[2].eml",
            "sample/Local Folders/Inbox/Newsletter-02-06-2026[1].eml",
            "sample/Local Folders/Inbox/Report-01-06-2026[0].eml",
            "sample/Local Folders/Inbox/Work/Budget-05-06-2026[1].eml",
            "sample/Local Folders/Inbox/Work/Plan-04-06-2026[0].eml",
            "sample/Note-06-06-2026[0].eml",
        }, Sample.Files(dest, "*.eml"));
        MimeMessage report = MimeMessage.Load(Path.Combine(dest, "sample/Local Folders/Inbox/Report-01-06-2026[0].eml"));
        Assert.Equal("Report", report.Subject);
        // That body line was >-quoted in the mbox; the check only needs its text to survive.
        Assert.Contains("From here on a line.", report.TextBody);
        Assert.Single(report.Attachments);
    }

    [Fact]
    public void NamingPatternOneIsFromSubjectAndIsoDate()
    {
        string root = Sample.NewDir();
        Sample.Mail(root);
        string dest = Path.Combine(root, "out");

        Sample.Run("EML", dest, Path.Combine(root, "sample", "note.eml"), "--naming", "1");

        // Pattern 1 puts the sender address first and writes the date as year-month-day.
        Assert.Equal(new[] { "alice@example.com-Note-2026-06-06[0].eml" }, Sample.Files(dest, "*.eml"));
    }

    [Fact]
    public void TheDemoExportsTwentyFiveMessagesAFolder()
    {
        string root = Sample.NewDir();
        string dest = Path.Combine(root, "out");

        Sample.Run("EML", dest, Sample.Many(root, 30));

        Assert.Equal(25, Sample.Files(dest, "*.eml").Length);
    }

    [Fact]
    public void StopExportEndsTheLoops()
    {
        string root = Sample.NewDir();
        Sample.Run("about");
        // selectedFiles is static, so it is reset to hold only this test's sources.
        variables.selectedFiles = new List<Node>();
        MainClass.AddSources(new[] { Sample.Many(root, 3) });
        variables.exportType = "EML";
        variables.destination = Path.Combine(root, "out");
        variables.stopExport = true;
        try
        {
            Export.save();
        }
        finally
        {
            // The flag is reset in finally, so a failing save can't leave later tests stopped.
            variables.stopExport = false;
        }
        // A stopped export writes nothing, not even the destination directory.
        Assert.False(Directory.Exists(variables.destination));

        Export.save();

        // With the same selection and the flag cleared, all 3 messages are exported, which is
        // under the 25 cap.
        Assert.Equal(3, Sample.Files(variables.destination, "*.eml").Length);
    }

    [Theory]
    [InlineData("EML")]
    [InlineData("TXT")]
    [InlineData("DOC")]
    [InlineData("HTML")]
    [InlineData("MHT")]
    [InlineData("MBOX")]
    [InlineData("CSV")]
    public void AnUnreadableMessageFileIsSkippedAndTheNextExported(string format)
    {
        string root = Sample.NewDir();
        string dest = Path.Combine(root, "out");
        // An empty file is the unreadable input. The run must still exit 0 and produce exactly one
        // Good file with the format's lower-case extension; for example, MBOX gives Good*.mbox.
        File.WriteAllText(Path.Combine(root, "Bad.eml"), "");
        File.WriteAllText(Path.Combine(root, "Good.eml"), Sample.Message(7, "Good", "Good body"));

        Assert.Equal(0, Sample.Run(format, dest, Path.Combine(root, "Bad.eml"), Path.Combine(root, "Good.eml")).Code);

        Assert.Single(Sample.Files(dest, "Good*." + format.ToLower()));
    }

    [Fact]
    public void BadArgumentsPrintTheUsage()
    {
        (int code, string output) = Sample.Run("XLS", "out", "in");
        Assert.Equal(1, code);
        Assert.Contains("usage:", output);
        // An unknown format, a missing source path and no arguments each give exit code 1.
        Assert.Equal(1, Sample.Run("EML", "out", "/no/such/source").Code);
        Assert.Equal(1, Sample.Run().Code);
    }

    [Theory]
    [InlineData("", "KEY", "Email Address is missing.")]
    [InlineData("user@example.com", "", "License Key is missing.")]
    [InlineData("user@example.com", "0123456789ABCDEF0123456789ABCDEF", "Activation Failed")]
    public void ActivationRefusesAndWritesNoConfig(string email, string key, string message)
    {
        (int code, string output) = Sample.Run("activate", email, key);

        Assert.Equal(1, code);
        Assert.Contains(message, output);
        // Each refusal leaves no config file and leaves productType at "1".
        Assert.False(File.Exists(variables.configfilepathwithname));
        Assert.Equal("1", variables.productType);
    }

    [Fact]
    public void AboutShowsTheProductAndClosesThroughItsAction()
    {
        (int code, string output) = Sample.Run("about");

        Assert.Equal(0, code);
        Assert.Contains("BelvoTo Thunderbird Wizard for Mac", output);
    }

    [Fact]
    public void SecurityDecryptsWhatItEncrypts()
    {
        string cipher = Security.Encrypt("ProType:1", variables.encdeckey);

        Assert.NotEqual("ProType:1", cipher);
        Assert.Equal("ProType:1", Security.Decrypt(cipher, variables.encdeckey));
        // A wrong key either throws CryptographicException, which is mapped to null, or yields
        // other text; both pass.
        Assert.NotEqual("ProType:1", SafeDecrypt(cipher, "another key"));
    }

    private static string SafeDecrypt(string cipher, string key)
    {
        try
        {
            return Security.Decrypt(cipher, key);
        }
        catch (System.Security.Cryptography.CryptographicException)
        {
            return null;
        }
    }

    [Fact]
    public void TheConfigThatCreateConfigFileWritesKeepsTheDemo()
    {
        Sample.Run("about");
        ActivationDialogue dialogue = new ActivationDialogue(IntPtr.Zero);
        try
        {
            Assert.Equal(0, dialogue.CreateConfigFile(variables.configfile));
            // Appends a line that isn't base64 and a valid cipher of ProType:9; the rerun below
            // must still report product type 1.
            File.AppendAllText(variables.configfilepathwithname, "not base64\n" + Security.Encrypt("ProType:9", variables.encdeckey) + "\n");

            Sample.Run("about");

            Assert.Equal("1", variables.productType);
        }
        finally
        {
            // Deleting the file keeps later activation checks valid, since they expect no config
            // file.
            File.Delete(variables.configfilepathwithname);
        }
    }

    [Fact]
    public void TheWalkTagsMailboxesAndFiles()
    {
        string root = Sample.NewDir();
        Sample.Mail(root);
        variables.selectedFiles = new List<Node>();

        Assert.True(MainClass.AddSources(new[] { Path.Combine(root, "sample") }));

        // Mailboxes are tagged dir and loose .eml files are tagged file. Tags drop the .sbd and
        // .eml parts, and Inbox.msf is not listed.
        Assert.Equal(new[]
        {
            "dir sample/Local Folders/Inbox",
            "dir sample/Local Folders/Inbox/Work",
            "file sample/note",
        }, variables.selectedFiles.Select(n => n.Type + " " + n.Tag).ToArray());
    }
}
