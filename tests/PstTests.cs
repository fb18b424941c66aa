/*
 * Drives the PST export end to end and the PersonalStorage API directly, reading each resulting
 * .pst file back as text lines. The first two tests build sample mail through Sample, run the
 * start in-process and check the listing. The third creates a store file and checks folder lookup
 * and item writes.
 */
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Xunit;

public class PstTests
{
    [Fact]
    public void PstListsAFolderPerMailboxWithItsMessages()
    {
        string root = Sample.NewDir();
        Sample.Mail(root);
        string dest = Path.Combine(root, "out");

        Assert.Equal(0, Sample.Run("PST", dest, Path.Combine(root, "sample")).Code);

        string[] lines = File.ReadAllLines(Path.Combine(dest, "BelvotoThunderbirdWizardPST.pst"));
        Assert.StartsWith("# PersonalStorage stand-in listing, not an Outlook store", lines[0]);
        // After the header, each line holds folder path, message class and subject separated by
        // tabs; note.eml sits directly in sample, so its folder is just sample/.
        Assert.Equal(new[]
        {
            "sample/Local Folders/Inbox\tIPM.Note\tReport",
            "sample/Local Folders/Inbox\tIPM.Note\tNewsletter",
            "sample/Local Folders/Inbox\tIPM.Note\tMeeting",
            "sample/Local Folders/Inbox/Work\tIPM.Note\tPlan",
            "sample/Local Folders/Inbox/Work\tIPM.Note\tBudget",
            "sample/\tIPM.Note\tNote",
        }, lines.Skip(1));
    }

    [Fact]
    public void TheDemoListsTwentyFiveMessagesAFolder()
    {
        string root = Sample.NewDir();
        string dest = Path.Combine(root, "out");

        Sample.Run("PST", dest, Sample.Many(root, 30));

        // Thirty messages go into one mailbox, but only 25 lines carry its folder prefix.
        Assert.Equal(25, File.ReadAllLines(Path.Combine(dest, "BelvotoThunderbirdWizardPST.pst")).Count(l => l.StartsWith("big/Many\t")));
    }

    [Fact]
    public void GetSubFolderFindsOnlyExistingFolders()
    {
        string file = Path.Combine(Sample.NewDir(), "test.pst");
        PersonalStorage storage = PersonalStorage.Create(file, FileFormatVersion.Unicode);

        Assert.Null(storage.RootFolder.GetSubFolder("Inbox"));
        FolderInfo inbox = storage.RootFolder.AddSubFolder("Inbox");
        FolderInfo contacts = storage.RootFolder.AddSubFolder("People", "IPF.Contact");

        Assert.Same(inbox, storage.RootFolder.GetSubFolder("Inbox"));
        // People was added under the root, so looking it up under Inbox finds nothing.
        Assert.Null(inbox.GetSubFolder("People"));
        contacts.AddMapiMessageItem(new MapiContact());
        // The contact has no subject, so the second line, the first after the header, ends with
        // the tab after its class.
        Assert.EndsWith("People\tIPF.Contact\t", File.ReadAllLines(file)[1]);
    }
}
