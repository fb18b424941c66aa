/*
 * Runs the program on small address-book CSV files and an iCalendar file in the VCF, ICS and PST
 * formats through Sample.Run, then reads each result back with the vCard library, Ical.Net or the
 * lines of the PST listing. Other tests call Export.getProperty and Export.ReadCsv directly to
 * check header aliases and CSV quoting. Each test works in a fresh directory from Sample.NewDir.
 * Each input file's contents land under its file name without the extension. One test saves and
 * restores the static variables.arrayProperty, because a run with a Spanish header leaves a
 * different table there.
 */
using System.Data;
using FolkerKinzel.VCards;
using ThunderbirdWizardforMac;
using Xunit;

public class ContactsCalendarsTests
{
    /// <summary>
    /// Twelve columns; every row written by People follows this order, and the header is always the
    /// file's first line.
    /// </summary>
    private const string Header = "First Name,Last Name,Display Name,Nickname,Primary Email,Secondary Email,Work Phone,Home Phone,Mobile Phone,Job Title,Company,Web Page";

    /// <summary>
    /// With no rows this writes a header-only file, which the VCF test uses as an address book with
    /// no contacts.
    /// </summary>
    private static string AddressBook(string dir, string name, params string[] rows)
    {
        string file = Path.Combine(dir, name);
        File.WriteAllLines(file, new[] { Header }.Concat(rows));
        return file;
    }

    /// <summary>
    /// The second row's surname is quoted because it holds a comma, so a reader that splits on
    /// every comma would shift all later columns of that row by one.
    /// </summary>
    private static string People(string dir)
    {
        return AddressBook(dir, "abook.csv",
            "Ann,Lee,Ann Lee,,ann@example.com,ann@home.example,555-0101,555-0201,555-0301,Engineer,Acme,http://acme.example",
            "Bob,\"Stone, Jr\",Bob Stone,,bob@example.com,bob@home.example,555-0102,555-0202,555-0302,Manager,Beta Co,http://beta.example",
            "Cy,Wu,Cy Wu,,cy@example.com,cy@home.example,555-0103,555-0203,555-0303,Clerk,Gamma,http://gamma.example");
    }

    /// <summary>
    /// Writes two complete VCALENDAR blocks back to back in one file, one event each, so the reader
    /// has to handle more than one calendar per file.
    /// </summary>
    private static string Calendar(string dir)
    {
        string file = Path.Combine(dir, "cal.ics");
        // The day argument fills the day of the month in DTSTART and DTEND, giving a one-hour
        // event from 10:00 to 11:00 UTC; lines end in CRLF as iCalendar requires.
        string Event(string uid, string day, string summary, string location, string a1, string a2) =>
            "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//Test//EN\r\nBEGIN:VEVENT\r\nUID:" + uid + "\r\nDTSTAMP:20260601T090000Z\r\nDTSTART:202606" + day + "T100000Z\r\nDTEND:202606" + day +
            "T110000Z\r\nSUMMARY:" + summary + "\r\nLOCATION:" + location + "\r\nATTENDEE;CN=A:mailto:" + a1 + "\r\nATTENDEE;CN=B:mailto:" + a2 + "\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n";
        File.WriteAllText(file, Event("e1@example.com", "10", "Design review", "Room 1", "ann@example.com", "bob@example.com") + Event("e2@example.com", "11", "Planning", "Room 2", "cy@example.com", "dee@example.com"));
        return file;
    }

    [Fact]
    public void VcfCarriesTheAddressBookValues()
    {
        string root = Sample.NewDir();
        string dest = Path.Combine(root, "out");
        // Passed first so that a book without contacts is exported alongside a full one in the
        // same run.
        string empty = AddressBook(root, "empty.csv");

        Assert.Equal(0, Sample.Run("VCF", dest, empty, People(root)).Code);

        // Passes when the empty book produced either no folder or a folder with no files.
        Assert.False(Directory.Exists(Path.Combine(dest, "empty")) && Directory.GetFiles(Path.Combine(dest, "empty")).Length > 0);
        IReadOnlyList<VCard> cards = Vcf.Load(Path.Combine(dest, "abook", "AllContacts.vcf"));
        // The display name joins the first and last name columns, not the Display Name column:
        // "Bob" and "Stone, Jr" give "Bob Stone, Jr" where that column says "Bob Stone".
        Assert.Equal(new[] { "Ann Lee", "Bob Stone, Jr", "Cy Wu" }, cards.Select(c => c.DisplayNames.First().Value));
        VCard bob = cards[1];
        Assert.Equal("Stone, Jr", bob.NameViews.First().Value.Surnames.Single());
        Assert.Equal("Bob", bob.NameViews.First().Value.Given.Single());
        Assert.Equal(new[] { "bob@example.com", "bob@home.example" }, bob.EMails.Select(e => e.Value));
        // Phones come out in column order: Work, Home, then Mobile.
        Assert.Equal(new[] { "555-0102", "555-0202", "555-0302" }, bob.Phones.Select(p => p.Value));
        Assert.Equal("Beta Co", bob.Organizations.First().Value.Name);
        Assert.Equal("Manager", bob.Titles.First().Value);
        Assert.Equal("http://beta.example", bob.Urls.First().Value);
    }

    /// <summary>
    /// The first line passed is the header; the run's exit code is not checked, and Single throws
    /// unless exactly one card was written.
    /// </summary>
    private static VCard SingleContact(string name, params string[] lines)
    {
        string root = Sample.NewDir();
        string file = Path.Combine(root, name + ".csv");
        File.WriteAllLines(file, lines);
        string dest = Path.Combine(root, "out");

        Sample.Run("VCF", dest, file);

        return Vcf.Load(Path.Combine(dest, name, "AllContacts.vcf")).Single();
    }

    [Fact]
    public void PhoneAndWebsiteValuesTakeTheTypeInTheColumnBefore()
    {
        // The phone and website values have no type of their own; each takes it from the "Type"
        // column just before it, so "Mobile" gives a cell phone.
        VCard ann = SingleContact("google", "Name,Given Name,Family Name,Phone 1 - Type,Phone 1 - Value,Website 1 - Type,Website 1 - Value", "Ann Lee,Ann,Lee,Mobile,555-0301,Blog,http://ann.example");

        Assert.Equal("555-0301", ann.Phones.Single().Value);
        Assert.Equal(FolkerKinzel.VCards.Enums.Tel.Cell, ann.Phones.Single().Parameters.PhoneType);
        Assert.Equal("http://ann.example", ann.Urls.Single().Value);
    }

    [Fact]
    public void ASpanishHeaderMapsThroughTheSpanishTable()
    {
        // Keeps the reference so that the finally block can put the English table back even when
        // an assertion fails; otherwise the Spanish table would stay in place for later tests.
        string[,] english = variables.arrayProperty;
        try
        {
            VCard ana = SingleContact("agenda", "Nombre,Apellidos,Compañía", "Ana,García,Acme");

            Assert.Equal("Ana García", ana.DisplayNames.First().Value);
            Assert.Equal("García", ana.NameViews.First().Value.Surnames.Single());
            // After the run, the Spanish header maps to itself and the English one maps to
            // nothing, which shows that the table in use has changed.
            Assert.Equal("Nombre", Export.getProperty("Nombre"));
            Assert.Equal("", Export.getProperty("First Name"));
        }
        finally
        {
            variables.arrayProperty = english;
        }
    }

    [Fact]
    public void GetPropertyKnowsTheAliases()
    {
        // Several header spellings map to the same target; an empty string means the column is not
        // mapped at all.
        Assert.Equal("Email", Export.getProperty("Primary Email"));
        Assert.Equal("Business Phone", Export.getProperty("Work Phone"));
        Assert.Equal("Email-2", Export.getProperty("Secondary Email"));
        Assert.Equal("Email", Export.getProperty("E-mail Address"));
        Assert.Equal("Mobile Phone", Export.getProperty("General Mobile"));
        Assert.Equal("", Export.getProperty("Display Name"));
    }

    [Fact]
    public void QuotedCommasStayInOneColumn()
    {
        // The title field is quoted because it holds a comma, and its inner quotes are doubled, so
        // it reads back as Boss, "Big".
        string file = AddressBook(Sample.NewDir(), "quoted.csv", "Bob,\"Stone, Jr\",Bob Stone,,bob@example.com,,,,,\"Boss, \"\"Big\"\"\",Beta Co,http://beta.example");

        DataTable table = Export.ReadCsv(file);

        // The data row is at index 1 because ReadCsv keeps the header line as row 0; empty fields
        // come back as empty strings.
        Assert.Equal(new object[] { "Bob", "Stone, Jr", "Bob Stone", "", "bob@example.com", "", "", "", "", "Boss, \"Big\"", "Beta Co", "http://beta.example" }, table.Rows[1].ItemArray);
    }

    [Fact]
    public void IcsHoldsBothEvents()
    {
        string root = Sample.NewDir();
        string dest = Path.Combine(root, "out");

        Assert.Equal(0, Sample.Run("ICS", dest, Calendar(root)).Code);

        // CalendarCollection.Load is needed because the output may hold more than one VCALENDAR
        // block.
        Ical.Net.Calendar[] calendars = Ical.Net.CalendarCollection.Load(File.ReadAllText(Path.Combine(dest, "cal", "AllCalendars.ics"))).ToArray();
        Ical.Net.CalendarComponents.CalendarEvent[] events = calendars.SelectMany(c => c.Events).ToArray();
        // The export puts "DEMO " in front of every summary.
        Assert.Equal(new[] { "DEMO Design review", "DEMO Planning" }, events.Select(e => e.Summary));
        Assert.Equal(new[] { "Room 1", "Room 2" }, events.Select(e => e.Location));
        // The second event keeps the 10:00 and 11:00 clock times of its UTC input.
        Assert.Equal(new DateTime(2026, 6, 11, 10, 0, 0), events[1].DtStart.Value);
        Assert.Equal(new DateTime(2026, 6, 11, 11, 0, 0), events[1].DtEnd.Value);
        Assert.Equal(new[] { "mailto:cy@example.com", "mailto:dee@example.com" }, events[1].Attendees.Select(a => a.Value.ToString()));
    }

    [Fact]
    public void PstPutsContactsAndEventsInTheirFolders()
    {
        string root = Sample.NewDir();
        string dest = Path.Combine(root, "out");

        // The exit code is not checked; the listing alone is compared.
        Sample.Run("PST", dest, Calendar(root), People(root));

        // Skip(1) drops the comment line that PersonalStorage.Create writes. Each input file
        // becomes a folder whose container class supplies the item kind, and the calendar's items
        // come first because its file is passed first.
        Assert.Equal(new[]
        {
            "cal\tIPF.Appointment\tDEMO Design review",
            "cal\tIPF.Appointment\tDEMO Planning",
            "abook\tIPF.Contact\tAnn Lee",
            "abook\tIPF.Contact\tBob Stone, Jr",
            "abook\tIPF.Contact\tCy Wu",
        }, File.ReadAllLines(Path.Combine(dest, "BelvoToThunderbirdWizard.pst")).Skip(1));
    }
}
