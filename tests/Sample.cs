/*
 * Builds throwaway mail trees on disk and runs the command-line start in-process, so tests can
 * check its exit code, console text and written files. Every test gets its own temp directory from
 * NewDir. Message and Mbox compose email text and mbox files, which Mail and Many write out. Run
 * swaps the process-wide console writers and the tests share static state, so parallel test runs
 * are turned off.
 */
using System.Text;
using ThunderbirdWizardforMac;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Files that the tests write, and the start run in-process with its output captured.
static class Sample
{
    public static readonly string ConfigHome = NewDir();

    /// <summary>
    /// The field initializer runs before this static constructor body, so the directory already
    /// exists when XDG_CONFIG_HOME is pointed at it for the rest of the process.
    /// </summary>
    static Sample()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
    }

    public static string NewDir()
    {
        // The N format gives 32 hex digits with no hyphens, so names don't collide; nothing here
        // removes these directories.
        string dir = Path.Combine(Path.GetTempPath(), "tbwizard-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static (int Code, string Output) Run(params string[] args)
    {
        TextWriter oldOut = Console.Out, oldError = Console.Error;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Console.SetError(output);
        try
        {
            // The tuple, output text included, is built inside try, before finally restores the
            // writers; stdout and stderr both land in the one buffer.
            return (MainClass.Run(args), output.ToString());
        }
        finally
        {
            Console.SetOut(oldOut);
            Console.SetError(oldError);
        }
    }

    public static string Message(int day, string subject, string body, string headers = "", string contentType = "text/plain; charset=utf-8")
    {
        // Lines end in a bare \n. The Date uses the current culture for day and month names; under
        // English, day 3 gives Wed, 03 Jun 2026 10:00:00 +0000. With contentType null, the body is
        // appended raw and must carry its own Content-Type and blank line.
        return "From: Alice <alice@example.com>\nTo: bob@example.com\n" + headers + "Subject: " + subject +
            "\nDate: " + new DateTime(2026, 6, day, 10, 0, 0).ToString("ddd, dd MMM yyyy HH:mm:ss") + " +0000\nMIME-Version: 1.0\n" +
            (contentType == null ? body : "Content-Type: " + contentType + "\n\n" + body + "\n");
    }

    public static string Mbox(params string[] messages)
    {
        StringBuilder mbox = new StringBuilder();
        foreach (string message in messages)
        {
            mbox.Append("From - Mon Jun 01 10:00:00 2026\n");
            foreach (string line in message.Split('\n'))
            {
                // A line that begins with "From " once leading > marks are stripped gets one more
                // >, so it can't start a new message. A message ending in \n splits into a
                // trailing empty string, which gives a blank line before the next separator.
                mbox.Append(line.TrimStart('>').StartsWith("From ") ? ">" + line : line).Append('\n');
            }
        }
        return mbox.ToString();
    }

    public const string AttachmentText = "attachment bytes 123\n";

    // sample/Local Folders/Inbox (3 messages: an attachment, HTML only, a Cc), its .msf index,
    // sample/Local Folders/Inbox.sbd/Work (2 messages) and sample/note.eml.
    public static string Mail(string root)
    {
        string sample = Path.Combine(root, "sample");
        string local = Path.Combine(sample, "Local Folders");
        // Creating Inbox.sbd makes Work a subfolder of Inbox.
        Directory.CreateDirectory(Path.Combine(local, "Inbox.sbd"));
        string attachment = Convert.ToBase64String(Encoding.ASCII.GetBytes(AttachmentText));
        File.WriteAllText(Path.Combine(local, "Inbox"), Mbox(
            Message(1, "Report", "Content-Type: multipart/mixed; boundary=\"b1\"\n\n--b1\nContent-Type: text/plain\n\nSee attached: a < b.\nFrom here on a line.\n--b1\n" +
                "Content-Type: text/plain; name=\"data.txt\"\nContent-Disposition: attachment; filename=\"data.txt\"\nContent-Transfer-Encoding: base64\n\n" + attachment + "\n--b1--\n", contentType: null),
            Message(2, "Newsletter", "<html><body><p>Hello &amp; <b>welcome</b></p></body></html>", contentType: "text/html; charset=utf-8"),
            Message(3, "Meeting", "Let us meet.", "Cc: carol@example.com\n")));
        File.WriteAllText(Path.Combine(local, "Inbox.msf"), "// index");
        File.WriteAllText(Path.Combine(local, "Inbox.sbd", "Work"), Mbox(Message(4, "Plan", "Plan body"), Message(5, "Budget", "Budget body")));
        File.WriteAllText(Path.Combine(sample, "note.eml"), Message(6, "Note", "Single note"));
        return sample;
    }

    public static string Many(string root, int count)
    {
        string big = Path.Combine(root, "big");
        Directory.CreateDirectory(big);
        File.WriteAllText(Path.Combine(big, "Many"), Mbox(Enumerable.Range(0, count).Select(i => Message(1, "Item " + i, "Body " + i)).ToArray()));
        return big;
    }

    public static string[] Files(string dir, string pattern)
    {
        return Directory.GetFiles(dir, pattern, SearchOption.AllDirectories).Select(f => Path.GetRelativePath(dir, f)).OrderBy(f => f, StringComparer.Ordinal).ToArray();
    }
}
