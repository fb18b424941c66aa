/*
 * Holds application-wide state as public static fields that any code in the assembly can read and
 * change, with no synchronization. It groups the user's selections and export options, running
 * counters for contacts, calendar entries, emails and files, Exchange Web Services and IMAP client
 * objects from Aspose.Email, config file names, paths and keys used by ActivationDialogue, license
 * numbers, and a table that maps contact fields to vCard property prefixes and column header
 * names. Fields without an initializer start as null, zero or false, so code reading them must
 * handle those defaults until something assigns them.
 */
using System;
using System.Collections.Generic;
using Aspose.Email.Clients.Exchange;
using Foundation;
using AppKit;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;

namespace ThunderbirdWizardforMac
{
    class variables
    {
        public static int nameType;
        public static long splitSize;
        public static bool separatePST;
        public static bool splitPST;
        /// <summary>
        /// The lists are created when the type is initialized, so callers can add to them without a
        /// null check unless a field is later reassigned.
        /// </summary>
        public static List<string> validMBOXFiles = new List<string>();
        public static List<SelectedPath> selectedPaths = new List<SelectedPath>();
        public static List<Node> selectedFiles=new List<Node>();
        public static List<string> selectedPST = new List<string>();
        public static string pst=null;
        public static string folder=null;
        public static string item=null;
        public static List<string> selectedunPST = new List<string>();
        public static List<string> selectedPSTfolders = new List<string>();
        public static string destination;
        /// <summary>
        /// These counters are only initialized to zero here; nothing in this class resets them.
        /// </summary>
        public static int contactCount = 0;
        public static int totcontactCount = 0;
        public static int contactperfolderCount = 0;
        public static int calendarCount = 0;
        public static int calendarperfolderCount = 0;
        public static int emailCount = 0;
        public static int emailperfolderCount = 0;
        public static int fileCount = 0;
        public static int foldercount = 0;
        public static int totMailCount=0;
        public static int fileCountdisp=0;
        public static string productName = "BelvoTo Thunderbird Wizard for Mac";
        public static string licType=null;
        public static string exportType=null;
        public static string filenameformat = null;
        public static string ext;
        public static string exportStatus;
        public static string pdfPath;
        public static string temp_attach_path;
        /// <summary>
        /// Per-item count and status lists, created empty like the other lists.
        /// </summary>
        public static List<int> totExportedCountlist = new List<int>();
        public static List<int> totContactCountlist = new List<int>();
        public static List<int> totCalendarCountlist = new List<int>();
        public static List<int> totItemCountlist = new List<int>();
        public static List<string> exportStatlist = new List<string>();
        public static string mailboxUri;
        public static string mboxfile=null;
        public static string currentPST=null;
        public static List<string> mboxfilesList = new List<string>();
        public static bool sepPDF = false;
        public static bool onePDF = false;
        public static bool appendAttach = false;
        public static bool convertAttach = false;
        public static bool embedAttach = false;
        public static bool extractAttach = false;
        public static string dl = null;
        public static string dl1 = null;
        public static string emailId=null;
        public static string password=null;
        public static string domain;
        /// <summary>
        /// Aspose.Email client objects; both start null, so callers must check before use.
        /// </summary>
        public static IEWSClient client = null;
        public static ImapClient imapClient = null;
        public static bool connected = false;
        public static bool stopExport = false;
        public static string rootname;
        /// <summary>
        /// Name under which ActivationDialogue writes the config when none exists; Config1.plist is
        /// the second name it uses while replacing an existing one.
        /// </summary>
        public static string configfile = "Config.plist";
        /// <summary>
        /// These paths have no initializer; CreateConfigFile joins configfilepath with "/" and a
        /// file name, and activate checks configfilepathwithname, so both must be assigned before
        /// activation runs.
        /// </summary>
        public static string configbasepath;
        public static string configfilepath;
        public static string configfilepathwithname;
        public static string configdir = "BelvoTo Thunderbird Wizard for Mac";
        /// <summary>
        /// Key passed to Security.Encrypt for the header line and for every entry line written
        /// during activation.
        /// </summary>
        public static string encdeckey = "BelvoTo Thunderbird Wizard for Mac";
        public static string seckey = "BelvoTo Thunderbird Wizard for Mac";
        public static string personalProductName = "BelvoTo Thunderbird Wizard for Mac - Personal License";
        public static string businessProductName = "BelvoTo Thunderbird Wizard for Mac - Business License";
        public static string demoProductName = "BelvoTo Thunderbird Wizard for Mac - Demo Version";
        public static string productType;
        /// <summary>
        /// Passed to getencryptedstring as the number whose low 16 bits form the XOR character; a
        /// match on LICPIN1 gives license type 2 and on LICPIN2 type 3.
        /// </summary>
        public static int LICPIN1 = 715;
        public static int LICPIN2 = 716;
        public static bool defaultMailbox = false;
        public static string applemailPath = null;
        public static string tbPathDisp = null;
        public static string applemailcontactPath = null;
        public static string applemailcontactPathDisp = null;
        public static bool tbisInstalled = false;
        public static List<string> emlxFiles = new List<string>();
        public static string appleversion = null;
        public static List<string> contactList = new List<string>();
        public static NSDictionary final = null;
        public static bool contactItems = false;
        public static bool calendarItems = false;
        public static bool emailItems = false;
        public static bool nofilesAdded = false;
        /// <summary>
        /// Each row has four columns: a level code, a display name, a vCard property prefix and a
        /// comma-separated list of alternative column header names. Rows coded "1" carry a
        /// structured prefix such as N:, ORG: or ADR and are followed by "2" rows that have no
        /// prefix of their own; rows coded "0" have a single prefix, except the first, which is
        /// empty. Some header lists end in a comma, so splitting them on commas yields an empty
        /// last entry.
        /// </summary>
        public static string[,] arrayProperty = new string[,]
        {
            { "0", "<empty>", "", "" },
            { "1", "Name (structured)", "N:", "" },
            { "2", "Last Name", "", "Family Name" },
            { "2", "First Name", "", "Given Name" },
            { "2", "Middle Name", "", "" },
            { "2", "Title", "", "" },
            { "2", "Suffix", "", "Name Suffix" },
            { "0", "Full Name", "FN:", "Name,Full Name" },
            { "0", "Nickname", "NICKNAME:", "" },
            { "0", "Birthday", "BDAY;VALUE=text:", "" },
            { "0", "Gender", "GENDER:", "" },
            { "1", "Company (structured)", "ORG:", "" },
            { "2", "Company", "", "Organization,Organization 1 - Name" },
            { "2", "Department", "", "Organization 1 - Department" },
            { "0", "Job Title", "TITLE:", "Organization 1 - Title,Occupation" },
            { "0", "Business Phone", "TEL;TYPE=VOICE,WORK;VALUE=text:", "Phone," },
            { "0", "Business Fax", "TEL;TYPE=FAX,WORK;VALUE=text:", "Fax" },
            { "0", "Mobile Phone", "TEL;TYPE=VOICE,CELL;VALUE=text:", "Mobile,Business mobile," },
            { "0", "Email", "EMAIL;TYPE=HOME,INTERNET,pref:", "E-mail 1 - Value,E-mail Address,E-mail,Business e-mail," },
            { "0", "Email-2", "EMAIL;TYPE=WORK,INTERNET:", "E-mail 2 - Value,E-mail 2 Address," },
            { "0", "Business Address", "ADR;TYPE=WORK:", "Organization 1 - Location,Address 1 - Formatted" },
            { "1", "Business Address (structured)", "ADR;TYPE=WORK:;;", "" },
            { "2", "Business Street", "", "Address 1 - Street,street," },
            { "2", "Business City", "", "Address 1 - City,city," },
            { "2", "Business State", "", "Address 1 - Region,state/province,state,province,Business state/province," },
            { "2", "Business Postal Code", "", "Address 1 - Postal Code,postal/ZIP code,postal,ZIP code,Business postal/ZIP code," },
            { "2", "Business Country", "", "Address 1 - Country,Business Country/Region,country/region,country,region,Business country/region," },
            { "0", "Website", "URL;TYPE=WORK:", "Web Page,Webpage,Homepage,web address,Business web address," },
            { "0", "Personal Website", "URL:", "Home web address" },
            { "0", "Home Phone", "TEL;TYPE=VOICE,HOME;VALUE=text:", "" },
            { "0", "Home Fax", "TEL;TYPE=FAX,HOME;VALUE=text:", "" },
            { "0", "Home Address", "ADR;TYPE=HOME:", "" },
            { "1", "Home Address (structured)", "ADR;TYPE=HOME:;;", "" },
            { "2", "Home Street", "", "" },
            { "2", "Home City", "", "" },
            { "2", "Home State", "", "Home state/province" },
            { "2", "Home Postal Code", "", "Home postal/ZIP code" },
            { "2", "Home Country", "", "Home Country/Region" }
        };
        public static List<string> filenodes = new List<string>();
        public static IEWSClient backupeWSClient = null;
        public static string finalMailboxuri = null;
        public static string loginmailBoxUri = null;
        public static string ewsrootfolder = null;
        public static string exInfoUri = null;
        /// <summary>
        /// Exchange folder descriptors from Aspose.Email, each starting null until code assigns it.
        /// </summary>
        public static ExchangeFolderInfo root=null;
        public static ExchangeFolderInfo parent=null;
        public static ExchangeFolderInfo SubFolder=null;
        public static ExchangeFolderInfo ContactFolder=null;
        public static ExchangeFolderInfo CalendarFolder=null;
        public static ExchangeFolderInfo TaskFolder = null;
    }

}
