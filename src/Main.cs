/*
 * Runs one command-line export: it reads the licence level from an encrypted config file, collects
 * the named sources as Node entries and hands them to the Export method picked by the format, or
 * runs an IMAP upload, the about sheet or licence activation. All steps share state through the
 * static variables class, which Run fills before any Export call. Address books (.csv) and
 * calendars (.ics) are split off and exported after the mail, with selectedFiles swapped to them.
 * Ctrl+C only sets stopExport.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AppKit;
using Foundation;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;

namespace ThunderbirdWizardforMac
{
    public static class MainClass
    {
        /// <summary>
        /// Matched against the first argument ignoring case; the spelling here is what Run stores
        /// and switches on, so 'pdf' becomes 'PDF'.
        /// </summary>
        private static readonly string[] formats = { "EML", "PST", "PDF", "TXT", "DOC", "HTML", "MHT", "MBOX", "Thunderbird", "CSV", "VCF", "ICS" };

        public static int Main(string[] args)
        {
            Console.CancelKeyPress += (sender, e) =>
            {
                // Cancel keeps the process alive after Ctrl+C; Run then sees stopExport and skips
                // the contacts and calendars step.
                e.Cancel = true;
                variables.stopExport = true;
            };
            return Run(args);
        }

        public static int Run(string[] args)
        {
            variables.configbasepath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify);
            variables.configfilepath = Path.Combine(variables.configbasepath, variables.configdir);
            variables.configfilepathwithname = Path.Combine(variables.configfilepath, variables.configfile);
            ReadLicense();

            variables.stopExport = false;
            variables.selectedFiles = new List<Node>();
            variables.nameType = 0;
            variables.embedAttach = false;

            if (args.Length == 1 && args[0] == "about")
            {
                return ShowAbout();
            }
            if (args.Length == 3 && args[0] == "activate")
            {
                return ShowActivation(args[1], args[2]);
            }
            if (args.Length >= 7 && args[0] == "IMAP")
            {
                return ExportToImap(args);
            }
            // Fewer than three arguments or an unknown first argument leave format null and print
            // usage; 'mbox out Inbox' gives MBOX, 'zip out Inbox' gives null.
            string format = args.Length >= 3 ? formats.FirstOrDefault(f => string.Equals(f, args[0], StringComparison.OrdinalIgnoreCase)) : null;
            if (format == null)
            {
                return Usage();
            }

            List<string> sources = new List<string>();
            for (int i = 2; i < args.Length; i++)
            {
                // Scanning starts at 2 since args[1] is the destination; --naming needs a value
                // from 0 to 9 and consumes it with i++, while '--naming 12' fails here and the
                // '--' branch returns usage.
                if (args[i] == "--naming" && i + 1 < args.Length && int.TryParse(args[i + 1], out int nameType) && nameType >= 0 && nameType <= 9)
                {
                    variables.nameType = nameType;
                    i++;
                }
                else if (args[i] == "--embed-attachments")
                {
                    variables.embedAttach = true;
                }
                else if (args[i].StartsWith("--"))
                {
                    return Usage();
                }
                else
                {
                    sources.Add(args[i]);
                }
            }
            if (sources.Count == 0 || !AddSources(sources))
            {
                return Usage();
            }

            variables.exportType = format;
            // A relative 'out/' becomes the absolute path of out under the working directory;
            // CreateDirectory also makes missing parents and leaves an existing folder alone.
            variables.destination = Path.GetFullPath(args[1]).TrimEnd(Path.DirectorySeparatorChar);
            Directory.CreateDirectory(variables.destination);

            List<Node> allFiles = variables.selectedFiles;
            // AddNode keeps only .eml, .csv, .ics, .mbox and extensionless files, so this
            // separates address books and calendars from the mail.
            List<Node> contactsCalendars = allFiles.Where(n => n.FullPath.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) || n.FullPath.EndsWith(".ics", StringComparison.OrdinalIgnoreCase)).ToList();
            // Except compares Node objects by reference, as Node has no Equals override, so
            // exactly these objects are removed.
            variables.selectedFiles = allFiles.Except(contactsCalendars).ToList();
            if (variables.selectedFiles.Count > 0)
            {
                // Thunderbird shares the MBOX writer; VCF and ICS have no mail writer and reach
                // default, while their .csv and .ics sources still go through the step below.
                switch (format)
                {
                    case "EML": Export.save(); break;
                    case "PST": Export.savetopst(); break;
                    case "PDF": Export.savetoPDF(); break;
                    case "TXT": Export.savetoTXT(); break;
                    case "DOC": Export.savetoDOC(); break;
                    case "HTML": Export.savetoHTML(); break;
                    case "MHT": Export.savetoMHT(); break;
                    case "MBOX": Export.savetoMBOX(); break;
                    case "Thunderbird": Export.savetoMBOX(); break;
                    case "CSV": Export.savetoCSV(); break;
                    default: Log.WriteErrorLog(" " + format + " takes address books (.csv) and calendars (.ics) only"); break;
                }
            }
            // Swapped just before savecontactscalendars; the mail export above saw only the other
            // files.
            variables.selectedFiles = contactsCalendars;
            if (variables.selectedFiles.Count > 0 && !variables.stopExport)
            {
                Export.savecontactscalendars();
            }
            return 0;
        }

        /// <summary>
        /// Expects IMAP host port user password root source...; sources start at args[6], and a
        /// non-integer port or a missing source gives usage before any connection.
        /// </summary>
        private static int ExportToImap(string[] args)
        {
            if (!int.TryParse(args[2], out int port) || !AddSources(args.Skip(6)))
            {
                return Usage();
            }
            variables.exportType = "IMAP";
            variables.emailId = args[3];
            variables.password = args[4];
            variables.rootname = args[5];
            try
            {
                variables.imapClient = new ImapClient(args[1], port, variables.emailId, variables.password, SecurityOptions.Auto);
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(" Connection to " + args[1] + " failed: " + ex.Message);
                return 1;
            }
            // The client stays in variables while savetoImap runs; using disposes it even on an
            // exception, and it is then cleared.
            using (variables.imapClient)
            {
                Export.savetoImap();
            }
            variables.imapClient = null;
            return 0;
        }

        /// <summary>
        /// productType starts at "1" and changes only for a line decrypting exactly to ProType:2 or
        /// ProType:3, where Substring(8) keeps the digit after the 8-character prefix; lines that
        /// fail to decrypt are skipped, and with several matches the last wins.
        /// </summary>
        private static void ReadLicense()
        {
            variables.productType = "1";
            try
            {
                if (!File.Exists(variables.configfilepathwithname))
                {
                    return;
                }
                foreach (string line in File.ReadAllLines(variables.configfilepathwithname))
                {
                    string strData = null;
                    try
                    {
                        strData = Security.Decrypt(line.Trim(), variables.encdeckey);
                    }
                    catch
                    {
                        continue;
                    }
                    if (strData == "ProType:2" || strData == "ProType:3")
                    {
                        variables.productType = strData.Substring(8);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(" " + string.Format("{0} exception caught", ex) + " in ReadLicense");
            }
        }

        /// <summary>
        /// A folder contributes every file beneath it in ordinal path order, independent of
        /// enumeration order, and a file contributes itself; AddNode then filters by extension.
        /// </summary>
        internal static bool AddSources(IEnumerable<string> sources)
        {
            foreach (string source in sources)
            {
                // Trimming the trailing separator makes GetDirectoryName return the real parent:
                // for '/mail/Local.sbd/' the parent is '/mail', not '/mail/Local.sbd', so the
                // source's own name heads each Tag.
                string fullPath = Path.GetFullPath(source).TrimEnd(Path.DirectorySeparatorChar);
                string parent = Path.GetDirectoryName(fullPath);
                if (Directory.Exists(fullPath))
                {
                    foreach (string file in Directory.EnumerateFiles(fullPath, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    {
                        AddNode(file, parent);
                    }
                }
                else if (File.Exists(fullPath))
                {
                    AddNode(fullPath, parent);
                }
                else
                {
                    Console.Error.WriteLine("Not found: " + source);
                    return false;
                }
            }
            return true;
        }

        private static void AddNode(string file, string parent)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            // Extensionless and .mbox files become "dir" entries, .eml, .csv and .ics become
            // "file" entries; any other extension adds nothing.
            string type = (ext == "" || ext == ".mbox") ? "dir" : (ext == ".eml" || ext == ".csv" || ext == ".ics") ? "file" : null;
            if (type == null)
            {
                return;
            }
            // The Tag is the path relative to the source's parent, with .sbd removed from each
            // folder part and the extension dropped from the last part: parent '/mail' and file
            // '/mail/Local.sbd/Work.mbox' give 'Local/Work'.
            string[] parts = Path.GetRelativePath(parent, file).Split(Path.DirectorySeparatorChar);
            for (int i = 0; i < parts.Length - 1; i++)
            {
                if (parts[i].EndsWith(".sbd"))
                {
                    parts[i] = parts[i].Substring(0, parts[i].Length - 4);
                }
            }
            parts[parts.Length - 1] = Path.GetFileNameWithoutExtension(file);
            variables.selectedFiles.Add(new Node { FullPath = file, Type = type, Tag = string.Join(Path.DirectorySeparatorChar, parts) });
        }

        private static int ShowAbout()
        {
            // Presents the about sheet on a bare controller with no window, prints the product
            // name and fires the close action; the exit code is 0 only when no controller is left
            // presented.
            NSViewController mainWindow = new NSViewController();
            AboutUsDialogue aboutUs = new AboutUsDialogue(IntPtr.Zero);
            aboutUs.Presentor = mainWindow;
            mainWindow.PresentViewControllerAsSheet(aboutUs);
            Console.WriteLine(variables.productName);
            SendAction(aboutUs, "clostBtn:");
            return mainWindow.PresentedViewControllers.Length == 0 ? 0 : 1;
        }

        private static int ShowActivation(string emailAddress, string licenseKey)
        {
            NSViewController mainWindow = new NSViewController();
            ActivationDialogue activation = new ActivationDialogue(IntPtr.Zero);
            activation.Presentor = mainWindow;
            // The email and key go into the dialog's outlet fields before it is presented and its
            // apply action is sent; the exit code is 0 if that leaves no controller presented.
            ConnectOutlet(activation, "emailAddress", new NSTextField { StringValue = emailAddress });
            ConnectOutlet(activation, "licenseKey", new NSTextField { StringValue = licenseKey });
            mainWindow.PresentViewControllerAsSheet(activation);
            SendAction(activation, "applyBtn:");
            return mainWindow.PresentedViewControllers.Length == 0 ? 0 : 1;
        }

        private static void ConnectOutlet(NSViewController controller, string name, NSObject value)
        {
            PropertyInfo outlet = controller.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (outlet != null && outlet.GetCustomAttribute<OutletAttribute>() != null)
            {
                outlet.SetValue(controller, value);
            }
        }

        private static void SendAction(NSViewController controller, string selector)
        {
            // Finds the method whose [Action] selector equals the given one, e.g. "applyBtn:", and
            // calls it with the controller as sender; with no match nothing is called.
            foreach (MethodInfo method in controller.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ActionAttribute action = method.GetCustomAttribute<ActionAttribute>();
                if (action != null && action.Selector == selector)
                {
                    method.Invoke(controller, new object[] { controller });
                    return;
                }
            }
        }

        private static int Usage()
        {
            Console.Error.WriteLine("usage: ThunderbirdWizardforMac <FORMAT> <destination> <source>... [--naming N] [--embed-attachments]");
            Console.Error.WriteLine("       ThunderbirdWizardforMac IMAP <host> <port> <user> <password> <root folder> <source>...");
            Console.Error.WriteLine("       ThunderbirdWizardforMac activate <email> <licence key>");
            Console.Error.WriteLine("       ThunderbirdWizardforMac about");
            Console.Error.WriteLine("FORMAT: " + string.Join(", ", formats));
            return 1;
        }
    }
}
