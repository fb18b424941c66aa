/*
 * Starts a dovecot IMAP server on a free loopback port from a config template in the test output
 * folder, with a single user whose password is stored in plain text. xUnit shares that one server
 * among the tests of ImapTests as a class fixture. The tests upload the sample mail through
 * Sample.Run with the IMAP format, then log in with MailKit to list the folders under "Wizard" and
 * the messages in each. A second upload and a wrong password check what repeated runs and a
 * refused login do.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using MailKit;
using Xunit;

// Debian's dovecot on a free loopback port, started and stopped by the tests.
public sealed class Dovecot : IDisposable
{
    /// <summary>
    /// Holds the config, user list, log, run and state folders and the mail store for this server
    /// only.
    /// </summary>
    private readonly string dir = Sample.NewDir();

    public Dovecot()
    {
        // Binding port 0 lets the system pick a free port. The listener is stopped at once so that
        // dovecot can bind that port.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        foreach (string sub in new[] { "run", "state", "mail" })
        {
            Directory.CreateDirectory(Path.Combine(dir, sub));
        }
        // Hands the mail folder to nobody:nogroup, and waits for chown to finish before the server
        // is started.
        Process.Start("chown", new[] { "nobody:nogroup", Path.Combine(dir, "mail") }).WaitForExit();
        File.WriteAllText(Path.Combine(dir, "users"), "user@example.com:{PLAIN}secret\n");
        // Fills the template's <tmp> and <port> placeholders with this server's folder and port.
        File.WriteAllText(Path.Combine(dir, "dovecot.conf"), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dovecot.conf")).Replace("<tmp>", dir).Replace("<port>", Port.ToString()));
        // The launch command finishing does not mean the port accepts connections yet, so the loop
        // below polls it.
        Process.Start("dovecot", new[] { "-c", Path.Combine(dir, "dovecot.conf") }).WaitForExit();
        // Up to 100 tries, 100 ms apart, about ten seconds in all; the first connection that
        // succeeds ends the constructor.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using (new TcpClient("127.0.0.1", Port))
                {
                    return;
                }
            }
            catch (SocketException)
            {
                Thread.Sleep(100);
            }
        }
        // Includes dovecot's log in the message so that a failed start can be diagnosed.
        throw new InvalidOperationException("dovecot did not start: " + File.ReadAllText(Path.Combine(dir, "dovecot.log")));
    }

    public int Port { get; }

    public void Dispose()
    {
        // Kills the master process recorded in its pid file; if that file is missing, nothing is
        // stopped.
        string pid = Path.Combine(dir, "run", "master.pid");
        if (File.Exists(pid))
        {
            Process.GetProcessById(int.Parse(File.ReadAllText(pid).Trim())).Kill();
        }
    }
}

public class ImapTests : IClassFixture<Dovecot>
{
    private readonly Dovecot dovecot;

    public ImapTests(Dovecot dovecot)
    {
        this.dovecot = dovecot;
    }

    private (int Code, string Output) Upload(string root, string password)
    {
        // Arguments: host, port, user, password, the top folder "Wizard" to create, and the source
        // folder.
        return Sample.Run("IMAP", "127.0.0.1", dovecot.Port.ToString(), "user@example.com", password, "Wizard", Path.Combine(root, "sample"));
    }

    /// <summary>
    /// Each folder under "Wizard" maps to "Subject: trimmed text body" for each of its messages; a
    /// message with no plain-text body gives just "Subject: ", as the HTML-only newsletter does.
    /// </summary>
    private Dictionary<string, string[]> Mailboxes()
    {
        using (MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient())
        {
            client.Connect("127.0.0.1", dovecot.Port, MailKit.Security.SecureSocketOptions.None);
            client.Authenticate("user@example.com", "secret");
            Dictionary<string, string[]> mailboxes = new Dictionary<string, string[]>();
            foreach (IMailFolder folder in client.GetFolders(client.PersonalNamespaces[0]).Where(f => f.FullName.StartsWith("Wizard")))
            {
                folder.Open(FolderAccess.ReadOnly);
                mailboxes[folder.FullName] = Enumerable.Range(0, folder.Count).Select(i => folder.GetMessage(i)).Select(m => m.Subject + ": " + m.TextBody?.Trim()).ToArray();
            }
            return mailboxes;
        }
    }

    [Fact]
    public void UploadCreatesTheFoldersAndAppendsTheMessages()
    {
        string root = Sample.NewDir();
        Sample.Mail(root);
        // An empty .eml file in the source; the run must still exit with 0, and no message for it
        // appears in any folder.
        File.WriteAllText(Path.Combine(root, "sample", "bad.eml"), "");

        Assert.Equal(0, Upload(root, "secret").Code);

        Dictionary<string, string[]> mailboxes = Mailboxes();
        Assert.Equal(new[] { "Report: See attached: a < b.\nFrom here on a line.", "Newsletter: ", "Meeting: Let us meet." }, mailboxes["Wizard/sample/Local Folders/Inbox"]);
        Assert.Equal(new[] { "Plan: Plan body", "Budget: Budget body" }, mailboxes["Wizard/sample/Local Folders/Inbox/Work"]);
        // The mailbox file at the source root lands in the folder named after the source directory
        // itself.
        Assert.Equal(new[] { "Note: Single note" }, mailboxes["Wizard/sample"]);

        // Uploading again must create no new folders but appends every message again, so the
        // counts double from 3 to 6 and from 2 to 4.
        Assert.Equal(0, Upload(root, "secret").Code);

        Dictionary<string, string[]> again = Mailboxes();
        Assert.Equal(mailboxes.Keys.OrderBy(k => k), again.Keys.OrderBy(k => k));
        Assert.Equal(6, again["Wizard/sample/Local Folders/Inbox"].Length);
        Assert.Equal(4, again["Wizard/sample/Local Folders/Inbox/Work"].Length);
    }

    [Fact]
    public void AWrongPasswordEndsTheRunWithTheRefusal()
    {
        string root = Sample.NewDir();
        Sample.Mail(root);

        (int code, string output) = Upload(root, "wrong");

        // A refused login ends the run with exit code 1, and the output contains the server's
        // refusal text.
        Assert.Equal(1, code);
        Assert.Contains("Authentication failed", output);
    }
}
