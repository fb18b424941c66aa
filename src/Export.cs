using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Calendar;
using Aspose.Words;
using iText.IO.Font;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Extgstate;
using iText.Kernel.Pdf.Filespec;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;

namespace ThunderbirdWizardforMac
{
    /// <summary>
    /// Every method and field here is static, so the state of an export lives in static fields of
    /// this class (the CSV column map, the last DataTable, the current PST and IMAP folders) and in
    /// the shared variables fields. The save methods take no parameters and return nothing. They
    /// read their settings from variables and report progress only by writing counters, status text
    /// and the current item back to it.
    /// </summary>
    class Export
    {
        /// <summary>
        /// Column map for the CSV being converted. Entry i describes column i: col0 is the header
        /// text, col1 is the vCard table label it maps to (empty when nothing matched), and col2 is
        /// set to "select". ConvertCSVVCF clears and rebuilds it during its header pass.
        /// getProperty(DataRow, string) searches it by col1 to pick the cell of a data row, so its
        /// order must match the column order of the second ReadCsv pass.
        /// </summary>
        public static List<structCVC> CSVToVCFList = new List<structCVC>();

        /// <summary>
        /// Saves each message of every selected source as its own file, using Aspose's default EML
        /// options, in a folder tree under variables.destination that mirrors the source's Tag.
        /// Within a mailbox, a message that fails to convert or save is skipped and the next one is
        /// read. A source whose first read or single-message load throws is abandoned with
        /// continue, so it is neither marked Completed nor given a new fileCount position.
        /// </summary>
        public static void save()
        {
            // The extension follows the export type, so an exportType of "EML" gives ".eml".
            // get_email_file_path_using_message appends variables.ext to every name it builds and
            // counts its length when shortening the subject.
            variables.ext = "." + variables.exportType.ToLower();
           
            // Sources are handled in list order. fileCount advances only at the end of an
            // iteration, so all progress rows of one source land at the same position.
            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                // Tested before any work on the source, and again before its progress rows are
                // created. Breaking out here skips the Completed bookkeeping for the current
                // source but still runs the closing log lines after the loop.
                if(variables.stopExport)
                {
                    break;
                }

                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());

                string destinationFolder = null;

                // Starts at the export root and grows by one Tag segment at a time in the branches
                // below. The final value is the folder that receives this source's files.
                destinationFolder = variables.destination;

                // variables.folder and variables.mboxfile both receive the path of the source now
                // being read; this method only writes them.
                variables.folder = variables.selectedFiles[i].FullPath;

                // Status and mail count restart for each source. contactCount and calendarCount
                // are not touched here, so whatever values they already hold are republished in
                // their lists beside the mail count.
                variables.exportStatus = "In Progress";

                variables.emailCount = 0;
       
                variables.mboxfile = variables.selectedFiles[i].FullPath;

                MailMessage out_message = null;

                if (variables.stopExport)
                {
                    break;
                }

                // Each list receives this source's figures at position fileCount. The status and
                // count rows are inserted again after every saved message and once more at
                // completion, so that position keeps showing the latest values.
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                // fileCountdisp rises as soon as a source starts, while fileCount rises only after
                // a source completes, so after a stop or a skipped source the two differ.
                variables.fileCountdisp = variables.fileCountdisp + 1;

                // An entry of Type "dir" is opened with an mbox reader, so its FullPath names an
                // mbox file whose messages are exported one by one; an entry of Type "file" names
                // a single message. An entry of any other Type matches neither branch and is
                // marked Completed with no output.
                if (variables.selectedFiles[i].Type == "dir")
                {
                   // Each Tag segment becomes one nested folder, created when missing. With
                   // destination "/out" and Tag "Local/Inbox", "/out/Local" and then
                   // "/out/Local/Inbox" are created, and the messages are written into the last
                   // one.
                   foreach (string tempPath in variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar))
                   {
                        destinationFolder = Path.Combine(destinationFolder, tempPath);
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                   }

                    using MboxrdStorageReader mboxrdStorageReader = new MboxrdStorageReader(new FileStream(variables.selectedFiles[i].FullPath, FileMode.Open, FileAccess.Read), false);
                    
                    // The first read uses ?., so a mailbox that yields null at once skips the
                    // message loop and completes with zero messages. If the read throws, continue
                    // moves to the next source before this one is marked Completed. BodyEncoding
                    // is set to UTF-8 on every message read.
                    try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message?.BodyEncoding = Encoding.UTF8; } catch { continue; }

                    string destinationFileEML = null;
                    // Ends when a read yields null. The reads inside the loop set BodyEncoding
                    // without ?., so a null result makes that assignment throw. The catch then
                    // continues with out_message already null, and this test ends the loop.
                    while (out_message != null)
                    {
                        if (variables.stopExport)
                        {
                            break;
                        }
                        // When productType is "1" at most 25 messages are written per source.
                        // emailCount restarts for every source, so each mailbox gets its own 25.
                        if (variables.productType == "1")
                        {
                            if (variables.emailCount >= 25)
                            {
                                break;
                            }
                        }

                        try
                        {
                            // The name is built from the MAPI form of the message (sender SMTP
                            // address, subject, delivery time) plus the running index, so the
                            // first message of a mailbox ends in "[0]" followed by the extension.
                            destinationFileEML = get_email_file_path_using_message(MapiMessage.FromMailMessage(out_message), variables.emailCount, destinationFolder);

                            variables.item = out_message.Subject;
                            // emailCount rises only after Save returns, so when a save fails the
                            // index is not used up and the next message takes it.
                            out_message.Save(destinationFileEML, SaveOptions.DefaultEml);
                            variables.emailCount = variables.emailCount + 1;
                        }
                        catch
                        {
                            // A message that fails to convert or save is skipped: the next one is
                            // read and the loop restarts without refreshing the progress rows.
                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            continue;
                        }

                        // Reading ahead before the progress refresh means that after the last
                        // message the null read throws and continues, skipping the refresh below.
                        // The completion block after the loop republishes the final count.
                        try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }

                        if (variables.stopExport)
                        {
                            break;
                        }

                        // Publishes the running count after every saved message, so position
                        // fileCount tracks progress within a large mailbox.
                        variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                        variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                        variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                        variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                    }
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    // For a single message the file name is cut out of Tag before splitting, so
                    // only its folders are recreated. Tag "Saved/note.eml" becomes "Saved/", which
                    // splits into "Saved" and an empty segment. Path.Combine with an empty second
                    // part returns the first unchanged, so the empty segment adds no folder.
                    foreach (string tempPath in variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag),"").Split(Path.DirectorySeparatorChar))
                    {
                         destinationFolder = Path.Combine(destinationFolder, tempPath);
                         if (!Directory.Exists(destinationFolder))
                         {
                             Directory.CreateDirectory(destinationFolder);
                         }
                    }

                     // A message that cannot be loaded skips the entry with continue: no Completed
                     // status and no fileCount step.
                     try { out_message = MailMessage.Load(variables.selectedFiles[i].FullPath); } catch { continue; }
            
                     // emailCount is still 0 here, so a single-message entry always gets the "[0]"
                     // suffix.
                     string destinationFileEML = get_email_file_path_using_message(MapiMessage.FromMailMessage(out_message), variables.emailCount, destinationFolder);

                    variables.item = out_message.Subject;
                    // Unlike the mailbox branch, a failure while naming or saving here is not
                    // caught inside save() and propagates to its caller.
                    out_message.Save(destinationFileEML, SaveOptions.DefaultEml);
                    variables.emailCount = variables.emailCount + 1;

                    variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                    variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                    variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                    variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                }

                if (variables.stopExport)
                {
                    break;
                }

                // Reached only when the source was neither skipped nor stopped. The status becomes
                // Completed, the final figures are inserted, the total is logged, and fileCount
                // advances so the next source writes to the next position.
                variables.exportStatus = "Completed";

                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);

                Log.WriteLog("Total Messages Converted : " + variables.emailCount.ToString());
                variables.fileCount = variables.fileCount + 1;
            }

            // Emptied once the loop ends, whether every source finished or a stop broke out early;
            // exportStatlist keeps the per-source values.
            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : " + variables.destination);
        }

        /// <summary>
        /// Adds every message of the selected sources to one Unicode PST, created in
        /// variables.destination under a fixed file name, below nested PST folders that mirror each
        /// source's Tag. The folder walk and the message import each sit in a try whose catch only
        /// prints to the console, so a source that fails there is still marked Completed. The PST
        /// is disposed once after the loop, also when a stop breaks out early.
        /// </summary>
        public static void savetopst()
        {
            PersonalStorage pstx = null;
            // Created before the loop and shared by all sources, so every source ends up in this
            // single file.
            pstx = PersonalStorage.Create(variables.destination + Path.DirectorySeparatorChar + "BelvotoThunderbirdWizardPST.pst", FileFormatVersion.Unicode);
           
            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                // emailCount is reset for each source, so the 25-message cap and the logged total
                // are per source.
                variables.emailCount = 0;

                if (variables.stopExport)
                {
                    break;
                }

                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());

                variables.folder = variables.selectedFiles[i].FullPath;

                variables.exportStatus = "In Progress";

                variables.emailCount = 0;

                variables.mboxfile = variables.selectedFiles[i].FullPath;

                FolderInfo destinationFolderInfo = null;

                if (variables.stopExport)
                {
                    break;
                }

                // Zero until the first path segment has been placed directly under the PST root,
                // then one. Being local, it restarts for every source, so each source's walk
                // begins again at the root.
                int cntforrf = 0;
                string[] folderPath = null;
             
                // A mailbox entry turns every Tag segment into a PST folder; a single-message
                // entry first drops the file name from Tag so that only its folders are used.
                if ((variables.selectedFiles[i].Type == "dir"))
                {
                    folderPath = variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar);
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    string filepth = variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag), "");
                    Console.WriteLine(filepth);
                    folderPath = filepth.Split(Path.DirectorySeparatorChar);
                }

                try
                {
                    foreach (string path in folderPath)
                    {
                        // String.Split never returns null elements, so every segment passes this
                        // test, an empty one included.
                        if (path != null)
                        {
                            if (cntforrf == 0)
                            {
                                FolderInfo tempPSTFolderInfo = new FolderInfo();
                                // A single segment contains no separator, so Path.GetFileName
                                // returns it unchanged. An existing top-level folder of that name
                                // is reused rather than duplicated, so sources whose Tags share a
                                // first segment end up under one PST folder.
                                tempPSTFolderInfo = pstx.RootFolder.GetSubFolder(Path.GetFileName(path));

                                if (tempPSTFolderInfo == null)
                                {
                                    rootfolder = pstx.RootFolder.AddSubFolder(Path.GetFileName(path));
                                }
                                else
                                {
                                    rootfolder = tempPSTFolderInfo;
                                }

                                // parentfolder is the cursor for the segments that follow;
                                // rootfolder keeps the top folder of this source.
                                parentfolder = rootfolder;
                                cntforrf = cntforrf + 1;
                            }
                            else
                            {
                                FolderInfo tempPSTFolderInfoTemp = new FolderInfo();
                                // Each further segment is looked up under the cursor and created
                                // when absent. Tag "Local/Inbox/Work" yields the root, then Local,
                                // then Inbox, then Work, and the messages go into Work.
                                tempPSTFolderInfoTemp = parentfolder.GetSubFolder(path);

                                if (tempPSTFolderInfoTemp == null)
                                {
                                    parentfolder = parentfolder.AddSubFolder(path);
                                }
                                else
                                {
                                    parentfolder = tempPSTFolderInfoTemp;
                                }
                            }
                        }
                    }
                }
                catch (Exception s)
                {
                    // A failure during the walk is only printed; the import below still runs into
                    // whatever folder parentfolder holds at that moment.
                    Console.WriteLine(s.Message);
                }

                // The messages of this source go into the folder the walk reached last.
                destinationFolderInfo = parentfolder;

                if (variables.stopExport)
                {
                    break;
                }

                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                variables.fileCountdisp = variables.fileCountdisp + 1;

                try
                {
                    // Mailbox entries are streamed message by message. The using declaration
                    // disposes the reader when this block ends, including on break or continue.
                    if (variables.selectedFiles[i].Type == "dir")
                    {
                        using MboxrdStorageReader mboxrdStorageReader = new MboxrdStorageReader(new FileStream(variables.selectedFiles[i].FullPath, FileMode.Open, FileAccess.Read), false);

                        if (variables.stopExport)
                        {
                            break;
                        }

                        MailMessage out_message;

                        // If the first read throws, continue abandons the source before it is
                        // marked Completed. A null first read leaves the loop body unrun, and the
                        // source completes with zero messages.
                        try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message?.BodyEncoding = Encoding.UTF8; } catch { continue; }
                        while (out_message != null)
                        {
                            if (variables.stopExport)
                            {
                                break;
                            }
                            if (variables.productType == "1")
                            {
                                if (variables.emailCount >= 25)
                                {
                                    break;
                                }
                            }

                            try
                            {
                                // Each message is converted to MAPI form and added to the target
                                // folder; the count rises only once AddMessage has returned.
                                MapiMessage outMapiMessage = MapiMessage.FromMailMessage(out_message);

                                variables.item = out_message.Subject;
                                destinationFolderInfo.AddMessage(outMapiMessage);

                                variables.emailCount = variables.emailCount + 1;
                            }
                            catch
                            {
                                // A message that fails to convert or add is skipped. The
                                // read-ahead here ends the loop in the same way as in save() once
                                // the mailbox is exhausted.
                                try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                                continue;
                            }

                            if (variables.stopExport)
                            {
                                break;
                            }

                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }

                            if (variables.stopExport)
                            {
                                break;
                            }

                            variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                            variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                            variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                            variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                        }
                    }
                    else if (variables.selectedFiles[i].Type == "file")
                    {
                        MailMessage out_message;

                        // The single message is loaded without a try of its own. A load or add
                        // failure goes to the catch below, is printed, and the source is still
                        // marked Completed with a count of 0.
                        out_message = MailMessage.Load(variables.selectedFiles[i].FullPath);

                        MapiMessage outMapiMessage = MapiMessage.FromMailMessage(out_message);

                        variables.item = out_message.Subject;
                        destinationFolderInfo.AddMessage(outMapiMessage);

                        variables.emailCount = variables.emailCount + 1;

                        if (variables.stopExport)
                        {
                            break;
                        }
                    }
                }
                catch (Exception s)
                {
                    // Exceptions from the import are printed to the console only and do not reach
                    // the log file.
                    Console.WriteLine(s.Message);
                }

                // Only the mail count and the status are republished at completion; the contact
                // and calendar rows keep the values inserted when the source started.
                variables.exportStatus = "Completed";
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);

                if (variables.stopExport)
                {
                    break;
                }

                Log.WriteLog("Total Messages Converted : " + variables.emailCount.ToString());
               
                variables.fileCount = variables.fileCount + 1;
            }

            // Disposed once, after the last source or a stop, so all sources share the one PST.
            pstx.Dispose();
            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : " + variables.destination);
        }

        /// <summary>
        /// Turns .ics and .csv sources into calendar and contact items. When exportType is "PST"
        /// the items go into one Unicode PST with a fixed name, in a folder per source file;
        /// otherwise they are appended to AllCalendars.ics or AllContacts.vcf inside a folder tree
        /// built from Tag. Each source is cut into single BEGIN/END blocks, and every block is
        /// written to a temporary file and parsed through Aspose.Email. A bad block is mostly
        /// swallowed and skipped. CSV sources are first rewritten as a temporary vCard file by
        /// ConvertCSVVCF.
        /// </summary>
        public static void savecontactscalendars()
        {
            // Stays null unless the export type is "PST"; the ?. on Dispose after the loop depends
            // on that.
            PersonalStorage pstx = null;
            if (variables.exportType == "PST")
            {
                pstx = PersonalStorage.Create(variables.destination + Path.DirectorySeparatorChar + "BelvoToThunderbirdWizard.pst", FileFormatVersion.Unicode);
            }

            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                // All three counters restart for every source, so the logged totals and the
                // 25-contact cap apply per source file.
                variables.emailCount = 0;
                variables.calendarCount = 0;
                variables.contactCount = 0;

                if (variables.stopExport)
                {
                    break;
                }

                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());

                variables.folder = variables.selectedFiles[i].FullPath;
                // Preset with the source's base name before any item is read; each item added
                // later overwrites it with its own subject.
                variables.item = "Calendar Item :" +  Path.GetFileNameWithoutExtension(variables.selectedFiles[i].FullPath);
                variables.exportStatus = "In Progress";

                variables.emailCount = 0;

                variables.mboxfile = variables.selectedFiles[i].FullPath;

                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                variables.fileCountdisp = variables.fileCountdisp + 1;

                // The source kind is chosen by how the path ends, compared case-insensitively.
                // "ics" selects calendars, "csv" selects contacts, and anything else skips
                // straight to the completion rows.
                if (variables.selectedFiles[i].FullPath.EndsWith("ics", StringComparison.OrdinalIgnoreCase))
                {
                    int tempCounter = 0;
                    // A missing file is passed over silently, and the source still completes with
                    // zero calendars.
                    if (File.Exists(variables.selectedFiles[i].FullPath))
                    {
                        try
                        {
                            MapiCalendar orgMapiCalendar = null;

                            // The whole file is read as UTF-8 text at once; the loop below cuts
                            // calendars out of this string one at a time.
                            byte[] utf8Bytes = File.ReadAllBytes(variables.selectedFiles[i].FullPath);
                            string fileText = System.Text.Encoding.UTF8.GetString(utf8Bytes);

                            bool isContinue = true;
                            // isContinue is never cleared, so the loop ends only through a break:
                            // no further BEGIN:VCALENDAR, no END:VCALENDAR after it, or a stop
                            // request in the PST branch. An exception inside one pass is swallowed
                            // by the catch at the end of the loop body, and the loop carries on.
                            while (isContinue)
                            {
                                try
                                {
                                    tempCounter = tempCounter + 1;
                                    // Searches always begin at 0 because the text before the last
                                    // END found is removed at the end of each pass.
                                    int tempFirstPosition = fileText.IndexOf("BEGIN:VCALENDAR", 0, StringComparison.OrdinalIgnoreCase);
                                    if (tempFirstPosition == -1)
                                    {
                                        break;
                                    }

                                    // The END search starts at the BEGIN position, so an END line
                                    // that appears before the first BEGIN is never paired with it.
                                    int tempLastPosition = fileText.IndexOf("END:VCALENDAR", tempFirstPosition, StringComparison.OrdinalIgnoreCase);
                                    if (tempLastPosition == -1)
                                    {
                                        break;
                                    }

                                    // Worked example: for text
                                    // "BEGIN:VCALENDAR…END:VCALENDAR\r\nBEGIN:VCALENDAR…", BEGIN
                                    // is at 0 and END at some k. The block is therefore the k + 13
                                    // characters from 0, the first calendar with its END line.
                                    // Removing characters 0 to k leaves "END:VCALENDAR\r\nBEGIN…",
                                    // and the next search from 0 lands on the second calendar.
                                    string tempStr2 = fileText.Substring(tempFirstPosition, tempLastPosition + "END:VCALENDAR".Length - tempFirstPosition);

                                    fileText = fileText.Remove(0, tempLastPosition);

                                    // Every block is written to the same fixed file in the temp
                                    // folder, deleted first, so Appointment.Load always sees just
                                    // the current block.
                                    string tempItemPath = Path.GetTempPath();
                                    tempItemPath = tempItemPath + "tempCsv.ics";

                                    if (File.Exists(tempItemPath))
                                    {
                                        File.Delete(tempItemPath);
                                    }

                                    File.WriteAllBytes(tempItemPath, System.Text.Encoding.UTF8.GetBytes(tempStr2));

                                    if (File.Exists(tempItemPath))
                                    {
                                        try
                                        {
                                            Appointment tempAppointment = Appointment.Load(tempItemPath);

                                            // The calendar reaches MAPI form by a detour. The
                                            // appointment's request form is added as an alternate
                                            // view of an empty MailMessage, that message is
                                            // converted with Unicode options, and
                                            // ToMapiMessageItem yields the item that is cast to
                                            // MapiCalendar.
                                            MailMessage tempRequestMessage = new MailMessage();
                                            try
                                            {
                                                tempRequestMessage.AddAlternateView(tempAppointment.RequestApointment());
                                                orgMapiCalendar = (MapiCalendar)MapiMessage.FromMailMessage(tempRequestMessage, MapiConversionOptions.UnicodeFormat).ToMapiMessageItem();
                                            }
                                            catch
                                            {
                                                // A failed conversion leaves orgMapiCalendar null.
                                                // The file branch tests for null, and the other
                                                // steps that use it run inside try blocks, so a null
                                                // calendar does not end the loop.
                                                orgMapiCalendar = null;
                                            }

                                            // When productType is "1" every calendar subject gets
                                            // the literal prefix "DEMO "; the empty catch covers a
                                            // null calendar.
                                            if (variables.productType == "1")
                                            {
                                                try { orgMapiCalendar.Subject = "DEMO " + orgMapiCalendar.Subject; } catch { }
                                            }

                                            try
                                            {
                                                if (tempAppointment != null)
                                                {
                                                    if (tempAppointment.Attendees != null)
                                                    {
                                                        if (tempAppointment.Attendees.Count > 0)
                                                        {
                                                            // Every attendee of the parsed appointment becomes a
                                                            // To recipient, with the attendee's ToString used as
                                                            // both address and display name. The new list
                                                            // replaces the attendees produced by the conversion
                                                            // and asks for no responses.
                                                            MapiRecipientCollection allRecipients = new MapiRecipientCollection();
                                                            for (int cnt = 0; cnt < tempAppointment.Attendees.Count; cnt++)
                                                            {
                                                                allRecipients.Add(tempAppointment.Attendees[cnt].ToString(), tempAppointment.Attendees[cnt].ToString(), MapiRecipientType.MAPI_TO);
                                                            }

                                                            MapiCalendarAttendees att = new MapiCalendarAttendees();
                                                            att.AppointmentRecipients = allRecipients;
                                                            att.ResponseRequested = false;
                                                            orgMapiCalendar.Attendees = att;
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }

                                            FolderInfo tempPSTFolderInfo2;

                                            if (variables.exportType == "PST")
                                            {
                                                try
                                                {
                                                    // One PST folder per source file, named after the
                                                    // file without its extension and placed directly
                                                    // under the PST root; a later source with the same
                                                    // base name reuses it.
                                                    string subFoldName = Path.GetFileNameWithoutExtension(variables.selectedFiles[i].FullPath);
                                                    if (variables.stopExport)
                                                    {
                                                        // This break leaves the block loop, not the source
                                                        // loop; the stop test after the loop then ends the
                                                        // source loop.
                                                        break;
                                                    }
                                                    tempPSTFolderInfo2 = new FolderInfo();
                                                    tempPSTFolderInfo2 = pstx.RootFolder.GetSubFolder(subFoldName);

                                                    if (tempPSTFolderInfo2 == null)
                                                    {
                                                        // A new folder is created with the "IPF.Appointment"
                                                        // container class, so it is a calendar folder.
                                                        rootfolder = pstx.RootFolder.AddSubFolder(subFoldName, "IPF.Appointment");
                                                    }
                                                    else
                                                    {
                                                        rootfolder = tempPSTFolderInfo2;
                                                    }

                                                    rootfolder.AddMapiMessageItem(orgMapiCalendar);

                                                    try
                                                    {
                                                        // Count and item text are updated in their own try,
                                                        // so a failure here cannot reach the catch below;
                                                        // continue then moves straight on to the next block.
                                                        variables.calendarCount = variables.calendarCount + 1;
                                                        variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                                                        variables.item = "Calendar item - " + orgMapiCalendar.Subject;
                                                    }
                                                    catch { }
                                                    continue;
                                                }
                                                catch
                                                {
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                string destinationFolder2 = null;

                                                destinationFolder2 = variables.destination;

                                                foreach (string tempPath in variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar))
                                                {
                                                    destinationFolder2 = Path.Combine(destinationFolder2, tempPath);
                                                    if (!Directory.Exists(destinationFolder2))
                                                    {
                                                        Directory.CreateDirectory(destinationFolder2);
                                                    }
                                                }
                                                try
                                                {
                                                    string tempFilePath = string.Empty;

                                                    tempFilePath = destinationFolder2 + "/" + "Calendar" + "_" + variables.calendarCount.ToString() + ".ics";

                                                    string tempFilePathAll = string.Empty;

                                                    tempFilePathAll = destinationFolder2 + "/" + "AllCalendars" + ".ics";

                                                    if (orgMapiCalendar != null)
                                                    {
                                                        orgMapiCalendar.Save(tempFilePath, AppointmentSaveFormat.Ics);

                                                        try
                                                        {
                                                            byte[] utf8BytesItem = File.ReadAllBytes(tempFilePath);
                                                            string itemText = System.Text.Encoding.UTF8.GetString(utf8BytesItem);
                                                            if (File.Exists(tempFilePathAll))
                                                            {
                                                                File.AppendAllText(tempFilePathAll, "\r\n");
                                                            }
                                                            File.AppendAllText(tempFilePathAll, itemText);

                                                            File.Delete(tempFilePath);

                                                            try
                                                            {
                                                                variables.calendarCount = variables.calendarCount + 1;
                                                                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                                                                variables.item = "Calendar item - " + orgMapiCalendar.Subject;
                                                            }
                                                            catch { }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                                catch
                                {

                                }
                            }
                        }
                        catch (Exception pstException)
                        {
                            string tempMess = string.Format("{0} exception caught", pstException);
                            Log.WriteErrorLog(" " + tempMess + " RFS.046");
                        }
                    }

                    if (variables.stopExport)
                    {
                        break;
                    }
             
                    Log.WriteLog("Total Calendars Converted : " + variables.calendarCount.ToString());
                }
                else if (variables.selectedFiles[i].FullPath.EndsWith("csv", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        int tempCounter = 0;

                        string tempvcarddata = Path.GetTempPath();
                        tempvcarddata = tempvcarddata + "temp_" + tempCounter.ToString() + ".vcf";
                        ConvertCSVVCF(variables.selectedFiles[i].FullPath, tempvcarddata);

                        if (File.Exists(tempvcarddata))
                        {
                            try
                            {
                                byte[] utf8Bytes = File.ReadAllBytes(tempvcarddata);
                                string fileText = System.Text.Encoding.UTF8.GetString(utf8Bytes);

                                bool isContinue = true;

                                while (isContinue)
                                {
                                    try
                                    {
                                        if (variables.stopExport)
                                        {
                                            break;
                                        }

                                        if (variables.productType == "1")
                                        {
                                            if (variables.contactCount >= 25)
                                            {
                                                break;
                                            }
                                        }

                                        tempCounter = tempCounter + 1;
                                        int tempFirstPosition = fileText.IndexOf("BEGIN:VCARD", 0, StringComparison.OrdinalIgnoreCase);
                                        if (tempFirstPosition == -1)
                                        {
                                            break;
                                        }

                                        int tempLastPosition = fileText.IndexOf("END:VCARD", tempFirstPosition, StringComparison.OrdinalIgnoreCase);
                                        if (tempLastPosition == -1)
                                        {
                                            break;
                                        }
                                        string tempStr2 = fileText.Substring(tempFirstPosition, tempLastPosition + "END:VCARD".Length - tempFirstPosition);
                                        fileText = fileText.Remove(0, tempLastPosition);
                                        string tempItemPath = Path.GetTempPath();
                                        tempItemPath = tempItemPath + "tempCsv.vcf";

                                        if (File.Exists(tempItemPath))
                                        {
                                            File.Delete(tempItemPath);
                                        }

                                        File.WriteAllBytes(tempItemPath, System.Text.Encoding.UTF8.GetBytes(tempStr2));

                                        if (File.Exists(tempItemPath))
                                        {
                                            ContactsClass fnlContact = new ContactsClass();
                                            MapiContact orgMapiContact = MapiContact.FromVCard(tempItemPath, System.Text.Encoding.UTF8);

                                            string strfullName = orgMapiContact.NameInfo.DisplayName;
                                            string strCompany = orgMapiContact.ProfessionalInfo.CompanyName;
                                            string strEmail = string.Empty;
                                            string tempStrEmail1 = string.Empty;
                                            string tempStrEmail2 = string.Empty;
                                            string tempStrEmail3 = string.Empty;

                                            try { tempStrEmail1 = (orgMapiContact.ElectronicAddresses.Email1 == null) ? "" : Convert.ToString(orgMapiContact.ElectronicAddresses.Email1.EmailAddress); } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.011"); }
                                            try { tempStrEmail2 = (orgMapiContact.ElectronicAddresses.Email2 == null) ? "" : Convert.ToString(orgMapiContact.ElectronicAddresses.Email2.EmailAddress); } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.012"); }
                                            try { tempStrEmail3 = (orgMapiContact.ElectronicAddresses.Email3 == null) ? "" : Convert.ToString(orgMapiContact.ElectronicAddresses.Email3.EmailAddress); } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.013"); }

                                            if (tempStrEmail1 == null)
                                            {
                                                tempStrEmail1 = string.Empty;
                                            }
                                            if (tempStrEmail2 == null)
                                            {
                                                tempStrEmail2 = string.Empty;
                                            }
                                            if (tempStrEmail3 == null)
                                            {
                                                tempStrEmail3 = string.Empty;
                                            }

                                            if (tempStrEmail1 != string.Empty && tempStrEmail2 != string.Empty && tempStrEmail3 != string.Empty)
                                            {
                                                strEmail = Convert.ToString(orgMapiContact.ElectronicAddresses.Email1.EmailAddress) + "  , " + Convert.ToString(orgMapiContact.ElectronicAddresses.Email2.EmailAddress) + " ,  " + Convert.ToString(orgMapiContact.ElectronicAddresses.Email3.EmailAddress);
                                            }
                                            else if (tempStrEmail1 != string.Empty && tempStrEmail2 != string.Empty && tempStrEmail3 == string.Empty)
                                            {
                                                strEmail = Convert.ToString(orgMapiContact.ElectronicAddresses.Email1.EmailAddress) + "  , " + Convert.ToString(orgMapiContact.ElectronicAddresses.Email2.EmailAddress);
                                            }
                                            else if (tempStrEmail1 != string.Empty && tempStrEmail2 == string.Empty && tempStrEmail3 != string.Empty)
                                            {
                                                strEmail = Convert.ToString(orgMapiContact.ElectronicAddresses.Email1.EmailAddress) + "  , " + Convert.ToString(orgMapiContact.ElectronicAddresses.Email3.EmailAddress);
                                            }
                                            else if (tempStrEmail1 == string.Empty && tempStrEmail2 != string.Empty && tempStrEmail3 != string.Empty)
                                            {
                                                strEmail = Convert.ToString(orgMapiContact.ElectronicAddresses.Email2.EmailAddress) + "  , " + Convert.ToString(orgMapiContact.ElectronicAddresses.Email3.EmailAddress);
                                            }
                                            else if (tempStrEmail1 != string.Empty && tempStrEmail2 == string.Empty && tempStrEmail3 == string.Empty)
                                            {
                                                strEmail = Convert.ToString(orgMapiContact.ElectronicAddresses.Email1.EmailAddress);
                                            }
                                            else if (tempStrEmail1 == string.Empty && tempStrEmail2 != string.Empty && tempStrEmail3 == string.Empty)
                                            {
                                                strEmail = Convert.ToString(orgMapiContact.ElectronicAddresses.Email2.EmailAddress);
                                            }
                                            else if (tempStrEmail1 == string.Empty && tempStrEmail2 == string.Empty && tempStrEmail3 != string.Empty)
                                            {
                                                strEmail = Convert.ToString(orgMapiContact.ElectronicAddresses.Email3.EmailAddress);
                                            }
                                            else if (tempStrEmail1 == string.Empty && tempStrEmail2 == string.Empty && tempStrEmail3 == string.Empty)
                                            {
                                                strEmail = string.Empty;
                                            }

                                            string strJobTitle = string.Empty;
                                            string strWebPageAddress = string.Empty;
                                            string strBusinessAddress = string.Empty;
                                            string strBusinessPhoneNumber = string.Empty;
                                            string strBusiness2PhoneNumber = string.Empty;
                                            string strBusinessPhoneNo = string.Empty;

                                            try { strJobTitle = orgMapiContact.ProfessionalInfo.Title; } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.014"); }
                                            try { strWebPageAddress = orgMapiContact.PersonalInfo.BusinessHomePage; } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.015"); }
                                            try { strBusinessAddress = orgMapiContact.PhysicalAddresses.WorkAddress.Address; } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.016"); }
                                            try { strBusinessPhoneNumber = Convert.ToString(orgMapiContact.Telephones.BusinessTelephoneNumber); } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.017"); }
                                            try { strBusiness2PhoneNumber = Convert.ToString(orgMapiContact.Telephones.Business2TelephoneNumber); } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.018"); }

                                            if (strBusinessPhoneNumber == null)
                                            {
                                                strBusinessPhoneNumber = string.Empty;
                                            }

                                            if(strBusiness2PhoneNumber == null)
                                            {
                                                strBusiness2PhoneNumber = string.Empty;
                                            }

                                            if (strBusinessPhoneNumber != string.Empty && strBusiness2PhoneNumber != string.Empty)
                                            {
                                                strBusinessPhoneNo = Convert.ToString(orgMapiContact.Telephones.BusinessTelephoneNumber) + " , " + orgMapiContact.Telephones.Business2TelephoneNumber;
                                            }
                                            else if (strBusinessPhoneNumber == string.Empty && strBusiness2PhoneNumber != string.Empty)
                                            {
                                                strBusinessPhoneNo = Convert.ToString(orgMapiContact.Telephones.Business2TelephoneNumber);
                                            }
                                            if (strBusinessPhoneNumber != string.Empty && strBusiness2PhoneNumber == string.Empty)
                                            {
                                                strBusinessPhoneNo = Convert.ToString(orgMapiContact.Telephones.BusinessTelephoneNumber);
                                            }

                                            string strHomePhoneNumber = string.Empty;
                                            string strHome2PhoneNumber = string.Empty;

                                            try { strHomePhoneNumber = orgMapiContact.Telephones.HomeTelephoneNumber; } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.019"); }
                                            try { strHome2PhoneNumber = orgMapiContact.Telephones.Home2TelephoneNumber; } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.020"); }

                                            if (strHomePhoneNumber == null)
                                            {
                                                strHomePhoneNumber = string.Empty;
                                            }

                                            if (strHome2PhoneNumber == null)
                                            {
                                                strHome2PhoneNumber = string.Empty;
                                            }
                                            string strHomePhoneNo = string.Empty;

                                            if (strHomePhoneNumber != string.Empty && strHome2PhoneNumber != string.Empty)
                                            {
                                                strHomePhoneNo = Convert.ToString(orgMapiContact.Telephones.HomeTelephoneNumber) + " , " + Convert.ToString(orgMapiContact.Telephones.Home2TelephoneNumber);
                                            }
                                            else if (strHomePhoneNumber != string.Empty && strHome2PhoneNumber == string.Empty)
                                            {
                                                strHomePhoneNo = Convert.ToString(orgMapiContact.Telephones.HomeTelephoneNumber);
                                            }
                                            else if (strHomePhoneNumber == string.Empty && strHome2PhoneNumber != string.Empty)
                                            {
                                                strHomePhoneNo = Convert.ToString(orgMapiContact.Telephones.Home2TelephoneNumber);
                                            }

                                            string tempBusinessFaxNo = string.Empty;
                                            string tempMobilePhoneNo = string.Empty;
                                            string tempHomeAddress = string.Empty;

                                            try { tempBusinessFaxNo = (orgMapiContact.ElectronicAddresses.BusinessFax == null) ? "" : orgMapiContact.ElectronicAddresses.BusinessFax.FaxNumber; } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.021"); }
                                            try { tempMobilePhoneNo = orgMapiContact.Telephones.MobileTelephoneNumber; } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.022"); }
                                            try { tempHomeAddress = orgMapiContact.PhysicalAddresses.HomeAddress.Address; } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.023"); }

                                            if(strfullName == null || strfullName.Trim() == string.Empty)
                                            {
                                                strfullName = "";
                                            }
                                            if (strCompany == null || strCompany.Trim() == string.Empty)
                                            {
                                                strCompany = "";
                                            }
                                            if (strEmail == null || strEmail.Trim() == string.Empty)
                                            {
                                                strEmail = "";
                                            }
                                            if (strJobTitle == null || strJobTitle.Trim() == string.Empty)
                                            {
                                                strJobTitle = "";
                                            }
                                            if (strWebPageAddress == null || strWebPageAddress.Trim() == string.Empty)
                                            {
                                                strWebPageAddress = "";
                                            }
                                            if (strBusinessAddress == null || strBusinessAddress.Trim() == string.Empty)
                                            {
                                                strBusinessAddress = "";
                                            }
                                            if (strBusinessPhoneNo == null || strBusinessPhoneNo.Trim() == string.Empty)
                                            {
                                                strBusinessPhoneNo = "";
                                            }
                                            if (strHomePhoneNo == null || strHomePhoneNo.Trim() == string.Empty)
                                            {
                                                strHomePhoneNo = "";
                                            }
                                            if (tempBusinessFaxNo == null || tempBusinessFaxNo.Trim() == string.Empty)
                                            {
                                                tempBusinessFaxNo = "";
                                            }
                                            if (tempMobilePhoneNo == null || tempMobilePhoneNo.Trim() == string.Empty)
                                            {
                                                tempMobilePhoneNo = "";
                                            }
                                            if (tempHomeAddress == null || tempHomeAddress.Trim() == string.Empty)
                                            {
                                                tempHomeAddress = "";
                                            }

                                            fnlContact.SNo = tempCounter.ToString();
                                            fnlContact.FullName = strfullName.Trim();
                                            fnlContact.Company = strCompany.Trim();
                                            fnlContact.Email = strEmail;
                                            fnlContact.JobTitle = strJobTitle;
                                            fnlContact.WebPageAddress = strWebPageAddress;
                                            fnlContact.BusinessAddress = strBusinessAddress;
                                            fnlContact.BusinessPhoneNo = strBusinessPhoneNo;
                                            fnlContact.HomePhoneNo = strHomePhoneNo;
                                            fnlContact.BusinessFaxNo = tempBusinessFaxNo;
                                            fnlContact.MobilePhoneNo = tempMobilePhoneNo;
                                            fnlContact.HomeAddress = tempHomeAddress;

                                            string tempMsgPath = Path.GetTempPath();
                                            tempMsgPath = tempMsgPath + "tempMsg.msg";

                                            if (File.Exists(tempMsgPath))
                                            {
                                                File.Delete(tempMsgPath);
                                            }

                                            orgMapiContact.Save(tempMsgPath, ContactSaveFormat.Msg);
                                            MailMessage orgMessage = MailMessage.Load(tempMsgPath);
                                            MapiMessage orgMapiMessage = MapiMessage.FromFile(tempMsgPath);

                                            StringBuilder body = new StringBuilder();

                                            body.Append("<style type=\"text/css\"> table.gridtable { font-family: verdana,arial,sans-serif; font-size:14px; color:#333333; border-width: 1px; border-color: #666666; border-collapse: collapse; } </style>");
                                            body.Append("<table width=\"100%\" border=\"0\" class=\"gridtable\">");

                                            try
                                            {
                                                if (orgMapiMessage.Attachments.Count > 0)
                                                {
                                                    string temp_imagePath = string.Empty;

                                                    foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                                                    {
                                                        temp_imagePath = Path.GetTempPath();
                                                        temp_imagePath = temp_imagePath + attachment.LongFileName;
                                                        if (File.Exists(temp_imagePath))
                                                        {
                                                            File.Delete(temp_imagePath);
                                                        }
                                                        attachment.Save(temp_imagePath);
                                                        break;
                                                    }

                                                    if (File.Exists(temp_imagePath))
                                                    {
                                                        body.Append("<tr>");
                                                        body.Append("<td rowspan='10'>");
                                                        body.Append("<img src='" + temp_imagePath + "' height=\"150\" width=\"150\">");
                                                        body.Append("</td><td></td><td></td>");
                                                        body.Append("</tr>");
                                                    }
                                                }
                                            }
                                            catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.025"); }

                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Full Name : " + fnlContact.FullName);
                                            body.Append("</td>");
                                            body.Append("</tr>");
                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Email : " + fnlContact.Email);
                                            body.Append("</td>");
                                            body.Append("</tr>");
                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Company : " + fnlContact.Company);
                                            body.Append("</td>");
                                            body.Append("</tr>");
                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Job Title : " + fnlContact.JobTitle);
                                            body.Append("</td>");
                                            body.Append("</tr>");
                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Web Page Address : " + fnlContact.WebPageAddress);
                                            body.Append("</td>");
                                            body.Append("</tr>");

                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Business Address : " + fnlContact.BusinessAddress);
                                            body.Append("</td>");
                                            body.Append("</tr>");
                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Business Phone No : " + fnlContact.BusinessPhoneNo);
                                            body.Append("</td>");
                                            body.Append("</tr>");
                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Home Phone No : " + fnlContact.HomePhoneNo);
                                            body.Append("</td>");
                                            body.Append("</tr>");
                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Business Fax No : " + fnlContact.BusinessFaxNo);
                                            body.Append("</td>");
                                            body.Append("</tr>");
                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Mobile Phone No : " + fnlContact.MobilePhoneNo);
                                            body.Append("</td>");
                                            body.Append("</tr>");
                                            body.Append("<tr>");
                                            body.Append("<td Colspan=\"2\">");
                                            body.Append("Home Address : " + fnlContact.HomeAddress);
                                            body.Append("</td>");
                                            body.Append("</tr>");

                                            body.Append("</table>");

                                            try { orgMessage.HtmlBody = body.ToString(); } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.026"); }
                                            try { if (fnlContact.Email != null && fnlContact.Email.Length > 0) { orgMessage.To = fnlContact.Email; } else { orgMessage.To = " "; } } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.027"); }
                                            try { orgMessage.Date = System.DateTime.Today; } catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " RFS.028"); }

                                            if (variables.exportType == "PST")
                                            {
                                                try
                                                {
                                                    string subFoldName = Path.GetFileNameWithoutExtension(variables.selectedFiles[i].FullPath);
                                                    if (variables.stopExport)
                                                    {
                                                        break;
                                                    }
                                                    FolderInfo tempPSTFolderInfo2 = new FolderInfo();
                                                    tempPSTFolderInfo2 = pstx.RootFolder.GetSubFolder(subFoldName);

                                                    if (tempPSTFolderInfo2 == null)
                                                    {
                                                        rootfolder = pstx.RootFolder.AddSubFolder(subFoldName, "IPF.Contact");
                                                    }
                                                    else
                                                    {
                                                        rootfolder = tempPSTFolderInfo2;
                                                    }

                                                    rootfolder.AddMapiMessageItem(orgMapiContact);

                                                    try
                                                    {
                                                        variables.contactCount = variables.contactCount + 1;
                                                        variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                                                        variables.item = "Contact - " + orgMapiContact.Subject;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string exstr = string.Format("{0} exception caught", ex);
                                                        Log.WriteErrorLog(" " + exstr + " RFS.029");
                                                    }
                                                    continue;
                                                }
                                                catch (Exception ex)
                                                {
                                                    string exstr = string.Format("{0} exception caught", ex);
                                                    Log.WriteErrorLog(" " + exstr + " RFS.029.1");
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                string destinationFolder2 = null;

                                                destinationFolder2 = variables.destination;

                                                foreach (string tempPath in variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar))
                                                {
                                                    destinationFolder2 = Path.Combine(destinationFolder2, tempPath);
                                                    if (!Directory.Exists(destinationFolder2))
                                                    {
                                                        Directory.CreateDirectory(destinationFolder2);
                                                    }
                                                }
                                                try
                                                {

                                                    string tempFilePath = string.Empty;

                                                    tempFilePath = destinationFolder2 + "/" + "Contact" + "_" + tempCounter.ToString() + ".vcf";

                                                    string tempFilePathAll = string.Empty;

                                                    tempFilePathAll = destinationFolder2 + "/" + "AllContacts" + ".vcf";

                                                    MapiContact tmpOrgMapiContact = (MapiContact)orgMapiMessage.ToMapiMessageItem();

                                                    if (tmpOrgMapiContact != null)
                                                    {
                                                        tmpOrgMapiContact.Save(tempFilePath, ContactSaveFormat.VCard);

                                                        try
                                                        {
                                                            byte[] utf8BytesItem = File.ReadAllBytes(tempFilePath);
                                                            string itemText = System.Text.Encoding.UTF8.GetString(utf8BytesItem);

                                                            if (File.Exists(tempFilePathAll))
                                                            {
                                                                File.AppendAllText(tempFilePathAll, "\r\n");
                                                            }

                                                            File.AppendAllText(tempFilePathAll, itemText);

                                                            File.Delete(tempFilePath);

                                                            try
                                                            {
                                                                variables.contactCount = variables.contactCount + 1;
                                                                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                                                                variables.item = "Contact - " + orgMapiContact.Subject;
                                                            }
                                                            catch { }
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            catch { }

                            try
                            {
                                File.Delete(tempvcarddata);
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }

                    Log.WriteLog("Total Contacts Converted : " + variables.contactCount.ToString());
                }

                variables.exportStatus = "Completed";
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);

                if (variables.stopExport)
                {
                    break;
                }
                variables.fileCount = variables.fileCount + 1;

            }

            pstx?.Dispose();
            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : " + variables.destination);
      }

        public static DataTable dataTable;

        private static string[] GetRow(string line, int cnt)

        {

            string[] orgRowArr = line.Split(',');

            if (orgRowArr.Length == cnt)

                return RemoveQuotes(orgRowArr);



            List<string> newStrList = new List<string>();

            int numOfQuote = 0;

            int nextNumOfQuote = 0;

            bool isReadyToAdd = false;

            for (int i = 0; i < orgRowArr.Length; i++)
            {

                try
                {

                    if ((orgRowArr[i].IndexOf("\"") == -1) || ((isReadyToAdd == false) && orgRowArr[i][0] != '"'))

                    {



                        if (newStrList.Count < cnt)

                            newStrList.Add(orgRowArr[i]);

                        continue;

                    }

                    numOfQuote = 0;

                    string tmpStr = orgRowArr[i];

                    for (int j = 0; j < tmpStr.Length; j++)

                    {

                        if (tmpStr[j] == '"')

                            numOfQuote++;

                    }

                    if (numOfQuote % 2 != 0)

                    {

                        isReadyToAdd = true;


                        nextNumOfQuote = i;

                        i = nextNumOfQuote + 1;

                        for (; i < orgRowArr.Length; i++)

                        {

                            string tmpStr2 = orgRowArr[i];

                            for (int j = 0; j < tmpStr2.Length; j++)

                            {

                                if (tmpStr2[j] == '"')

                                    numOfQuote++;

                            }

                            if ((orgRowArr[i][orgRowArr[i].Length - 1] == '"') && numOfQuote % 2 == 0)

                            {


                                StringBuilder sb = new StringBuilder();

                                for (; nextNumOfQuote <= i; nextNumOfQuote++)

                                {

                                    sb.Append(orgRowArr[nextNumOfQuote]);

                                    if (nextNumOfQuote != i)

                                        sb.Append(",");

                                }

                                if (newStrList.Count >= cnt)

                                    break;

                                newStrList.Add(sb.ToString());

                                break;

                            }

                        }
                }

                else

                {

                    if (newStrList.Count < cnt)

                        newStrList.Add(orgRowArr[i]);

                }

            }
            catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " in GROW.01"); }
            }

            return RemoveQuotes(newStrList.ToArray());
        }

        public static DataTable ReadCsv(string filepath, bool multiline = false, bool columnsOnly = false)
        {
           
                DataTable dt = new DataTable("NewTable");
            try
            {

                string[] orgRowArr = File.ReadAllLines(filepath, Encoding.Default);

                string[] colArr = orgRowArr[0].Split(',');
                int numOfCol = colArr.Length;

                for (int i = 0; i < numOfCol; i++)
                {

                    string tmpStr = colArr[i].Replace("\"", " ").Trim();

                    dt.Columns.Add(tmpStr);

                }
                int orgRowArrLen = orgRowArr.Length;

                if (columnsOnly)
                {

                    orgRowArrLen = Math.Min(2, orgRowArrLen);

                }
                    

                if (multiline)
                {
                    string[] rowArr2 = new string[0];

                    for (int i = 0; i < orgRowArrLen; i++)
                    {
                        try
                        {
                            string[] rowArr = orgRowArr[i].Split(',');
                            if (rowArr.Length >= numOfCol)
                            {
                                rowArr = GetRow(orgRowArr[i], numOfCol);

                            }
                            if (rowArr2.Length != 0)
                            {
                                for (int j = 0; j < rowArr.Length; j++)
                                {
                                    if (j != 0)
                                    {
                                        Array.Resize(ref rowArr2, rowArr2.Length + 1);

                                        rowArr2[rowArr2.Length - 1] = rowArr[j];
                                    }
                                    else
                                    {
                                        rowArr2[rowArr2.Length - 1] = rowArr2[rowArr2.Length - 1] + rowArr[0];
                                    }
                                }
                            }
                            else
                            {
                                rowArr2 = rowArr;
                            }
                            if (rowArr2.Length >= numOfCol)
                            {
                                rowArr2 = RemoveQuotes(rowArr2);

                                DataRow row = dt.NewRow();
                                row.ItemArray = rowArr2;
                                dt.Rows.Add(row);
                                rowArr2 = new string[0];
                            }
                        }
                        catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " in RCSV.01"); rowArr2 = new string[0]; }
                    }

                    return dt;
                }

                for (int i = 0; i < orgRowArrLen; i++)
                {

                    orgRowArr[i].Trim();
                    if (string.IsNullOrWhiteSpace(orgRowArr[i]))
                        continue;

                    DataRow dr = dt.NewRow();
                    try
                    {
                        dr.ItemArray = GetRow(orgRowArr[i], numOfCol);
                        dt.Rows.Add(dr);
                    }
                    catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " in RCSV.02"); }
                }


                return dt;

            }
            catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " in RCSV.03"); return null; }
         }



        public static string[] RemoveQuotes(string[] strs)

        {
            for (int i = 0; i < strs.Length; i++)
            {
                try
                {
                    if (strs[i] != "\"\"")
                    {
                        if (strs[i].Length > 2 && strs[i][0] == '"' && strs[i][strs[i].Length - 1] == '"')
                        {

                            strs[i] = strs[i].Substring(1, (strs[i].Length - 2));
                        }

                        strs[i] = strs[i].Replace("\"\"", "\"");
                    }
                    else
                    {
                        strs[i] = "";
                    }


                }
                catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " in RemQu.01"); }
            }

            return strs;

        }

        public static bool ConvertCSVVCF(string strSourceFile, string strOutputFile)
        {
            try
            {
                // reading csv data
                if (dataTable != null)       // Check if !null
                {
                    dataTable.Dispose();     // Release internal resources
                    dataTable = null;        // Mark as unusable / ready for GC
                }

                dataTable = Export.ReadCsv(strSourceFile, false, true);
                if (null == dataTable)
                {
                    return false;
                }
                if (dataTable.Rows.Count == 0)
                {
                    return false;
                }
           
                if ((dataTable.Columns.Count > 0) && (dataTable.Columns[0].ColumnName == "Nombre"))
                {
                    LanguageHandling();
                }
            

                CSVToVCFList.Clear();
                // Get Header Column data and separate VCF property for which the data need to be written into
                for (int i = 0; i < dataTable.Columns.Count; i++)
                {
                    string property;

                    property = getProperty(dataTable.Columns[i].ColumnName);

                    structCVC temp;

                    temp = new structCVC();

                    temp.col0 = dataTable.Columns[i].ColumnName;
                    temp.col1 = property;
                    temp.col2 = "select";


                    if ((property == "") && (dataTable.Rows.Count > 0) && i > 1)
                    {
                        try
                        {
                            if (dataTable.Rows.Count > 1)
                            {
                                string tempVal = dataTable.Rows[1][i - 1].ToString();
                                for (int j = 1; j < 10; j++)
                                {
                                    if (dataTable.Columns[i].ColumnName == "Phone " + j.ToString() + " - Value" && dataTable.Columns[i - 1].ColumnName == "Phone " + j.ToString() + " - Type")
                                    {
                                        if (String.Equals(tempVal, "Mobile", StringComparison.OrdinalIgnoreCase))
                                        {
                                            temp.col1 = "Mobile Phone";
                                        }
                                        if (String.Equals(tempVal, "Home", StringComparison.OrdinalIgnoreCase))
                                        {
                                            temp.col1 = "Home Phone";
                                        }
                                        if (String.Equals(tempVal, "Work", StringComparison.OrdinalIgnoreCase))
                                        {
                                            temp.col1 = "Business Phone";
                                        }
                                        if (String.Equals(tempVal, "Home Fax", StringComparison.OrdinalIgnoreCase))
                                        {
                                            temp.col1 = "Home Fax";
                                        }
                                        if (String.Equals(tempVal, "Work Fax", StringComparison.OrdinalIgnoreCase))
                                        {
                                            temp.col1 = "Business Fax";
                                        }
                                    }
                                }

                                 for (int j = 1; j < 10; j++)
                                {
                                    if (dataTable.Columns[i].ColumnName == "Website " + j.ToString() + " - Value" && dataTable.Columns[i - 1].ColumnName == "Website " + j.ToString() + " - Type")
                                    {
                                        if (String.Equals(tempVal, "Blog", StringComparison.OrdinalIgnoreCase))
                                        {
                                            temp.col1 = "Personal Website";
                                        }
                                        else
                                        {
                                            if (j == 1)
                                            {
                                                temp.col1 = "Website";
                                            }
                                        }
                                    }
                                }
                              }
                        }
                        catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " in CCSV.01 "); }
                    }
                    
                    CSVToVCFList.Insert(i, temp);
                }
            }
            catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " in CCSV.02 "); }
        
            try
            {
                if (dataTable != null)       // Check if !null
                {
                    dataTable.Dispose();     // Release internal resources
                    dataTable = null;        // Mark as unusable / ready for GC
                }

                dataTable = Export.ReadCsv(strSourceFile, false, false);
                if (null == dataTable)
                {
                    return false;
                }
        
                List<string> temp_vcf = new List<string>();

                for (int i = 1; i < dataTable.Rows.Count; i++)
                {
                   string status = "Enumerating " + i.ToString() + "/" + dataTable.Rows.Count.ToString() + " contacts data. Please wait";
                   if (variables.productType == "1")
                   {
                        if (variables.contactCount >= 25)
                        {
                            break;
                        }
                   }

                    temp_vcf.Add("BEGIN:VCARD");
                    temp_vcf.Add("VERSION:3.0");

                    string group = "";
                    string value = "";
                    for (int j = 0; j < variables.arrayProperty.GetLength(0); j++)
                    {
                        if (variables.arrayProperty[j, 0] != "2")
                        {
                            if (group != "" && value.Replace("\"", "").Trim() != "")
                            {
                                temp_vcf.Add(group + value);

                                group = "";
                                value = "";
                            }
                        }

                        if (variables.arrayProperty[j, 0] == "0" && variables.arrayProperty[j, 2] != "")
                        {
                            string temp = getProperty(dataTable.Rows[i], variables.arrayProperty[j, 1]);
                            if (temp != "")
                            {
                                temp = temp.Replace(";", " ").Trim();

                                if (variables.arrayProperty[j, 2] == "GENDER:" && temp == "Unspecified")
                                {
                                    temp = "";

                                }
                                if (variables.arrayProperty[j, 2] == "BDAY;VALUE=text:" && temp == "0/0/00")
                                {
                                    temp = "";

                                }

                                if (temp != "")
                                {
                                    temp_vcf.Add(variables.arrayProperty[j, 2] + temp);
                                }
                            }
                            else if (variables.arrayProperty[j, 1] == "Full Name")
                            {
                                temp = getProperty(dataTable.Rows[i], variables.arrayProperty[2, 1]);
                                if (temp == "")
                                {
                                    getProperty(dataTable.Rows[i], "Family Name");
                                }

                                temp = getProperty(dataTable.Rows[i], variables.arrayProperty[3, 1]) + " " + getProperty(dataTable.Rows[i], "Middle Name") + " " + temp;

                                temp = temp.Trim();
                                if (temp != "")
                                {
                                    temp = temp.Replace(";", " ").Replace("  ", " ").Replace("  ", " ").Trim();
                                    temp_vcf.Add(variables.arrayProperty[j, 2] + temp);
                                }
                            }
                        }

                        if (variables.arrayProperty[j, 0] == "1" && variables.arrayProperty[j, 2] != "")
                        {
                            group = variables.arrayProperty[j, 2];
                            value = "";
                        }

                        if (variables.arrayProperty[j, 0] == "2" && group != "")
                        {
                            string temp = getProperty(dataTable.Rows[i], variables.arrayProperty[j, 1]);

                            if (value != "")
                            {
                                value += ";";
                            }
                            value += temp;
                        }
                    }

                    if (group != "" && value.Replace("\"", "").Trim() != "")
                    {
                        temp_vcf.Add(group + value);

                        group = "";
                        value = "";
                    }

                    if (!(i == 1 && temp_vcf.Count == 2))
                    {
                        temp_vcf.Add("END:VCARD");
                    }
                    else
                    {
                        return false;
                    }
                }

                Encoding encoding = Encoding.Default;

                StreamWriter outFile = new StreamWriter(strOutputFile, false, encoding);

                foreach (string item in temp_vcf)
                {
                    outFile.WriteLine(item);
                }

                outFile.Close();

                temp_vcf.Clear();
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static void LanguageHandling()
        {
            try
            {
                variables.arrayProperty = new string[,]
                {
                    { "0", "<empty>", "", "" },
                    { "1", "Name (structured)", "N:", "" },
                    { "2", "Apellidos", "", "Family Name" },
                    { "2", "Nombre", "", "Given Name" },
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
                    { "0", "TelÈfono (Trabajo)", "TEL;TYPE=VOICE,WORK;VALUE=text:", "Phone," },
                    { "0", "Business Fax", "TEL;TYPE=FAX,WORK;VALUE=text:", "Fax" },
                    { "0", "Mobile Phone", "TEL;TYPE=VOICE,CELL;VALUE=text:", "Mobile,Business mobile," },
                    { "0", "DirecciÛn de correo electrÛnico principal", "EMAIL;TYPE=HOME,INTERNET,pref:", "E-mail 1 - Value,E-mail Address,E-mail,Business e-mail," },
                    { "0", "DirecciÛn de correo electrÛnico secundaria", "EMAIL;TYPE=WORK,INTERNET:", "E-mail 2 - Value,E-mail 2 Address," },
                    { "0", "Business Address", "ADR;TYPE=WORK:", "Organization 1 - Location,Address 1 - Formatted" },
                    { "1", "Business Address (structured)", "ADR;TYPE=WORK:;;", "" },
                    { "2", "Business Street", "", "Address 1 - Street,street," },
                    { "2", "Business City", "", "Address 1 - City,city," },
                    { "2", "Business State", "", "Address 1 - Region,state/province,state,province,Business state/province," },
                    { "2", "Business Postal Code", "", "Address 1 - Postal Code,postal/ZIP code,postal,ZIP code,Business postal/ZIP code," },
                    { "2", "Business Country", "", "Address 1 - Country,Business Country/Region,country/region,country,region,Business country/region," },
                    { "0", "Website", "URL;TYPE=WORK:", "Web Page,Webpage,Homepage,web address,Business web address," },
                    { "0", "Personal Website", "URL:", "Home web address" },
                    { "0", "TelÈfono particular", "TEL;TYPE=VOICE,HOME;VALUE=text:", "" },
                    { "0", "Home Fax", "TEL;TYPE=FAX,HOME;VALUE=text:", "" },
                    { "0", "Home Address", "ADR;TYPE=HOME:", "" },
                    { "1", "Home Address (structured)", "ADR;TYPE=HOME:;;", "" },
                    { "2", "Home Street", "", "" },
                    { "2", "Home City", "", "" },
                    { "2", "Home State", "", "Home state/province" },
                    { "2", "Home Postal Code", "", "Home postal/ZIP code" },
                    { "2", "Home Country", "", "Home Country/Region" }
                };
            }
            catch { }
        }

        public static string getProperty(DataRow row, string key)
        {
            for (int i = 0; i < CSVToVCFList.Count; i++)
            {
                try
                {
                    if (CSVToVCFList[i].col1.IndexOf(key, StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        return row[i].ToString().Replace(",", "\\,").Trim();
                    }
                }
                catch (Exception ex) { string exstr = string.Format("{0} exception caught", ex); Log.WriteErrorLog(" " + exstr + " in GProp.01"); }

            }
            return "";
        }

        public static string getProperty(string name)
        {
            string tempName = name.ToLower();

            if (tempName.StartsWith("general ", StringComparison.OrdinalIgnoreCase))
            {
                tempName = tempName.Substring(8).Trim();
            }

            for (int i = 0; i < variables.arrayProperty.GetLength(0); i++)
            {
                if (variables.arrayProperty[i, 1] != "<empty>")
                {
                    switch (i)
                    {
                        case 15:
                            if (string.Equals(name, "Work Phone", StringComparison.OrdinalIgnoreCase))
                            {
                                return variables.arrayProperty[i, 1];
                            }
                            break;
                        case 18:
                            if (string.Equals(name, "Primary Email", StringComparison.OrdinalIgnoreCase))
                            {
                                return variables.arrayProperty[i, 1];
                            }
                            break;
                        case 19:
                            if (string.Equals(name, "Secondary Email", StringComparison.OrdinalIgnoreCase))
                            {
                                return variables.arrayProperty[i, 1];
                            }
                            break;
                    }

                    if (string.Equals(variables.arrayProperty[i, 1], name, StringComparison.OrdinalIgnoreCase))
                    {
                        return variables.arrayProperty[i, 1];
                    }
                    if (string.Equals(variables.arrayProperty[i, 3], name, StringComparison.OrdinalIgnoreCase))
                    {
                        return variables.arrayProperty[i, 1];
                    }
                    if (variables.arrayProperty[i, 3].IndexOf(name + ",", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return variables.arrayProperty[i, 1];
                    }
                    if (string.Equals(variables.arrayProperty[i, 1], tempName, StringComparison.OrdinalIgnoreCase))
                    {
                        return variables.arrayProperty[i, 1];
                    }
                    if (string.Equals(variables.arrayProperty[i, 3], tempName, StringComparison.OrdinalIgnoreCase))
                    {
                        return variables.arrayProperty[i, 1];
                    }
                    if (variables.arrayProperty[i, 3].IndexOf(tempName + ",", StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        return variables.arrayProperty[i, 1];
                    }
                }
            }

            return "";
        }

        public static void savetoPDF()
        {
            variables.ext = ".html";

            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }
                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());

                string destinationFolder = null;

                destinationFolder = variables.destination;

                variables.folder = variables.selectedFiles[i].FullPath;

                variables.exportStatus = "In Progress";

                variables.emailCount = 0;

                variables.mboxfile = variables.selectedFiles[i].FullPath;

                string[] folderPath = null;

                if ((variables.selectedFiles[i].Type == "dir"))
                {
                    folderPath = variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar);
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    folderPath = variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag),"").Split(Path.DirectorySeparatorChar);
                }

                foreach (string path in folderPath)
                {
                    if (path != null)
                    {
                        destinationFolder = Path.Combine(destinationFolder, path);
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                    }
                }

                MailMessage out_message = null;
                string destinationFileEML = null;
              
                if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }

                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                variables.fileCountdisp = variables.fileCountdisp + 1;

                destinationFileEML = null;
               
                if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }

                if (variables.selectedFiles[i].Type == "dir")
                {
                    using MboxrdStorageReader mboxrdStorageReader = new MboxrdStorageReader(new FileStream(variables.selectedFiles[i].FullPath, FileMode.Open, FileAccess.Read), false);

                    try {  if (variables.stopExport) { variables.exportStatus = "Aborted"; break; } out_message = mboxrdStorageReader.ReadNextMessage(); out_message?.BodyEncoding = Encoding.UTF8; } catch { continue; }

                    while (out_message != null)
                    {
                        if (variables.stopExport || (variables.productType == "1" && variables.emailCount >= 25))
                        {
                            break;
                        }
                        try
                        {
                            HtmlSaveOptions options = new HtmlSaveOptions() { HtmlFormatOptions = HtmlFormatOptions.WriteHeader | HtmlFormatOptions.RenderCalendarEvent, CheckBodyContentEncoding = true };

                            MapiMessage orgMapiMessage = MapiMessage.FromMailMessage(out_message);
                            destinationFileEML = get_email_file_path_using_message(orgMapiMessage, variables.emailCount, destinationFolder);
                            variables.item = out_message.Subject;
                            out_message.Save(destinationFileEML, options);

                            int fileNamelengthTemp = destinationFileEML.Length;

                            string fileNewNamePdf = "";

                            try
                            {
                                fileNewNamePdf = destinationFileEML.Substring(0, fileNamelengthTemp - 4);
                                fileNewNamePdf = fileNewNamePdf + "pdf";

                                if (fileNewNamePdf.Length > 250)
                                {
                                    fileNewNamePdf = destinationFileEML.Remove(250, destinationFileEML.Length - 250);
                                    fileNewNamePdf = fileNewNamePdf + ".pdf";
                                }

                                int TempfileNamingCounter = 0;
                                while (File.Exists(fileNewNamePdf))
                                {
                                    fileNewNamePdf = destinationFileEML + "_" + TempfileNamingCounter.ToString() + ".pdf";
                                    TempfileNamingCounter++;
                                }
                            }
                            catch
                            {
                                try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                                if (File.Exists(destinationFileEML))
                                {
                                    File.Delete(destinationFileEML);
                                }
                                continue;
                            }

                            byte[] data = File.ReadAllBytes(destinationFileEML);

                            string embedAttachmentList = string.Empty;
                            string folderPathOut = Path.Combine(destinationFolder, "Attachments");
                            try
                            {
                                foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                                {
                                    string attachmentName = string.Empty;

                                    if (attachment.LongFileName != null)
                                    {
                                        attachmentName = attachment.LongFileName;
                                    }
                                    else if (attachment.DisplayName != null)
                                    {
                                        attachmentName = attachment.DisplayName;
                                    }
                                    else if (attachment.FileName != null)
                                    {
                                        attachmentName = attachment.FileName;
                                    }

                                    if (attachmentName.Length > 0)
                                    {
                                        embedAttachmentList += attachmentName;
                                        embedAttachmentList += "; ";
                                    }

                                    attachmentName.Trim();

                                    attachmentName = attachmentName.Replace(':', '_');
                                    attachmentName = attachmentName.Replace('*', '_');
                                    attachmentName = attachmentName.Replace('?', '_');
                                    attachmentName = attachmentName.Replace('>', '_');
                                    attachmentName = attachmentName.Replace('<', '_');
                                    attachmentName = attachmentName.Replace('|', '_');
                                    attachmentName = attachmentName.Replace('"', '_');
                                    attachmentName = attachmentName.Replace('\\', '_');
                                    attachmentName = attachmentName.Replace('/', '_');
                                    attachmentName = attachmentName.Replace('\t', '_');
                                    attachmentName = attachmentName.Replace('\n', '_');

                                    var tmp_path = Path.Combine(folderPathOut, attachmentName);

                                    if (!Directory.Exists(folderPathOut))
                                    {
                                        Directory.CreateDirectory(folderPathOut);
                                    }

                                    FileInfo fileInfo = new FileInfo(tmp_path);

                                    string tempExt = fileInfo.Extension;

                                    string tempFileNameWithoutExtnsn = attachmentName;

                                    if (tempExt.Length > 0){ tempFileNameWithoutExtnsn = attachmentName.Substring(0, attachmentName.Length - tempExt.Length); } else { tempExt = ""; }

                                    int tempFileNamingCounter = 0;

                                    while (File.Exists(tmp_path)) { tmp_path = folderPathOut + "/" + tempFileNameWithoutExtnsn + "_" + tempFileNamingCounter.ToString() + tempExt; tempFileNamingCounter = tempFileNamingCounter + 1; }

                                    attachment.Save(tmp_path);
                                }
                            }
                            catch { }

                            string initText = System.Text.Encoding.UTF8.GetString(data);

                            if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }

                            MemoryStream memorystream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(initText));
                            StreamWriter streamwriter = new StreamWriter(memorystream);
                            streamwriter.Write(initText);
                            streamwriter.Flush();

                            Aspose.Words.LoadOptions loadOptions = new Aspose.Words.LoadOptions();
                            loadOptions.Encoding = Encoding.UTF8;
                            Aspose.Words.Document doc = new Aspose.Words.Document(memorystream, loadOptions);

                            doc.Save(fileNewNamePdf, Aspose.Words.SaveFormat.Pdf);


                            if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }

                            string newPdfPath = fileNewNamePdf.Remove(fileNewNamePdf.Length - 4);
                            newPdfPath = newPdfPath + "1.pdf";

                            if (File.Exists(destinationFileEML))
                            {
                                File.Delete(destinationFileEML);
                            }

                            PdfReader pdfReader = new PdfReader(fileNewNamePdf);
                            PdfWriter pdfWriter = new PdfWriter(newPdfPath, new WriterProperties()
                            .SetPdfVersion(PdfVersion.PDF_2_0));
                            PdfDocument pdfDocument = new PdfDocument(pdfReader, pdfWriter);

                            try
                            {
                                if (variables.embedAttach && embedAttachmentList.Length > 0)
                                {
                                    foreach (string file in Directory.EnumerateFiles(folderPathOut, ".", SearchOption.AllDirectories))
                                    {
                                        FileInfo fileInfo = new FileInfo(file);
                                        byte[] dataFl = File.ReadAllBytes(file);
                                        iText.Kernel.Pdf.Filespec.PdfFileSpec fs = PdfFileSpec.CreateEmbeddedFileSpec(pdfDocument, dataFl, null, fileInfo.Name, null, null, null);
                                        pdfDocument.AddFileAttachment(fileInfo.Name, fs);

                                        if (File.Exists(file))
                                        {
                                            File.Delete(file);
                                        }
                                    }

                                    if (Directory.Exists(folderPathOut))
                                    {
                                        Directory.Delete(folderPathOut);
                                    }
                                }

                                 pdfDocument.Close();
                                 File.Delete(fileNewNamePdf);
                                 File.Move(newPdfPath, fileNewNamePdf);
                                 File.Delete(newPdfPath);

                                if (variables.productType == "1")
                                {
                                    WaterMarkPdf(fileNewNamePdf);
                                }
                            }
                            catch
                            {
                                pdfDocument.Close();
                                File.Delete(newPdfPath);
                            }
                            if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }

                            variables.emailCount = variables.emailCount + 1;
                        }
                        catch
                        {
                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            continue;
                        }

                        if (variables.stopExport) { variables.exportStatus = "Aborted"; break; } variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                        variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                        variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                        variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                        variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);

                        if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }
                        try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                    }
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    try
                    {
                        if (variables.stopExport || (variables.productType == "1" && variables.emailCount >= 25)) { break; }
                        out_message = MailMessage.Load(variables.selectedFiles[i].FullPath);

                        HtmlSaveOptions options = new HtmlSaveOptions() { HtmlFormatOptions = HtmlFormatOptions.WriteHeader | HtmlFormatOptions.RenderCalendarEvent, CheckBodyContentEncoding = true };

                        MapiMessage orgMapiMessage = MapiMessage.FromMailMessage(out_message);
                        destinationFileEML = get_email_file_path_using_message(orgMapiMessage, variables.emailCount, destinationFolder);
                        variables.item = out_message.Subject;
                        out_message.Save(destinationFileEML, options);

                        int fileNamelengthTemp = destinationFileEML.Length;

                        string fileNewNamePdf = "";

                        try
                        {
                            fileNewNamePdf = destinationFileEML.Substring(0, fileNamelengthTemp - 4);
                            fileNewNamePdf = fileNewNamePdf + "pdf";

                            if (fileNewNamePdf.Length > 250)
                            {
                                fileNewNamePdf = destinationFileEML.Remove(250, destinationFileEML.Length - 250);
                                fileNewNamePdf = fileNewNamePdf + ".pdf";
                            }

                            int TempfileNamingCounter = 0;
                            while (File.Exists(fileNewNamePdf))
                            {
                                fileNewNamePdf = destinationFileEML + "_" + TempfileNamingCounter.ToString() + ".pdf";
                                TempfileNamingCounter++;
                            }
                        }
                        catch
                        {
                            if (File.Exists(destinationFileEML))
                            {
                                File.Delete(destinationFileEML);
                            }
                            continue;
                        }

                        byte[] data = File.ReadAllBytes(destinationFileEML);

                        string embedAttachmentList = string.Empty;
                        string folderPathOut = Path.Combine(destinationFolder, "Attachments");
                        try
                        {
                            foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                            {
                                string attachmentName = string.Empty;

                                if (attachment.LongFileName != null)
                                {
                                    attachmentName = attachment.LongFileName;
                                }
                                else if (attachment.DisplayName != null)
                                {
                                    attachmentName = attachment.DisplayName;
                                }
                                else if (attachment.FileName != null)
                                {
                                    attachmentName = attachment.FileName;
                                }

                                if (attachmentName.Length > 0)
                                {
                                    embedAttachmentList += attachmentName;
                                    embedAttachmentList += "; ";
                                }

                                attachmentName.Trim();

                                attachmentName = attachmentName.Replace(':', '_');
                                attachmentName = attachmentName.Replace('*', '_');
                                attachmentName = attachmentName.Replace('?', '_');
                                attachmentName = attachmentName.Replace('>', '_');
                                attachmentName = attachmentName.Replace('<', '_');
                                attachmentName = attachmentName.Replace('|', '_');
                                attachmentName = attachmentName.Replace('"', '_');
                                attachmentName = attachmentName.Replace('\\', '_');
                                attachmentName = attachmentName.Replace('/', '_');
                                attachmentName = attachmentName.Replace('\t', '_');
                                attachmentName = attachmentName.Replace('\n', '_');

                                var tmp_path = Path.Combine(folderPathOut, attachmentName);

                                if (!Directory.Exists(folderPathOut))
                                {
                                    Directory.CreateDirectory(folderPathOut);
                                }

                                FileInfo fileInfo = new FileInfo(tmp_path);

                                string tempExt = fileInfo.Extension;

                                string tempFileNameWithoutExtnsn = attachmentName;

                                if (tempExt.Length > 0){ tempFileNameWithoutExtnsn = attachmentName.Substring(0, attachmentName.Length - tempExt.Length); } else { tempExt = ""; }

                                int tempFileNamingCounter = 0;

                                while (File.Exists(tmp_path)) { tmp_path = folderPathOut + "/" + tempFileNameWithoutExtnsn + "_" + tempFileNamingCounter.ToString() + tempExt; tempFileNamingCounter = tempFileNamingCounter + 1; }

                                attachment.Save(tmp_path);
                            }
                        }
                        catch { }

                        string initText = System.Text.Encoding.UTF8.GetString(data);

                        if (variables.stopExport)
                        {
                            variables.exportStatus = "Aborted";
                            break;
                        }

                        MemoryStream memorystream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(initText));
                        StreamWriter streamwriter = new StreamWriter(memorystream);
                        streamwriter.Write(initText);
                        streamwriter.Flush();

                        Aspose.Words.LoadOptions loadOptions = new Aspose.Words.LoadOptions();
                        loadOptions.Encoding = Encoding.UTF8;
                        Aspose.Words.Document doc = new Aspose.Words.Document(memorystream, loadOptions);
            
                        doc.Save(fileNewNamePdf, Aspose.Words.SaveFormat.Pdf);


                        if (variables.stopExport)
                        {
                            variables.exportStatus = "Aborted";
                            break;
                        }

                        string newPdfPath = fileNewNamePdf.Remove(fileNewNamePdf.Length - 4);
                        newPdfPath = newPdfPath + "1.pdf";

                        if (File.Exists(destinationFileEML))
                        {
                            File.Delete(destinationFileEML);
                        }
         
                        PdfReader pdfReader = new PdfReader(fileNewNamePdf);
                        PdfWriter pdfWriter = new PdfWriter(newPdfPath, new WriterProperties()
                        .SetPdfVersion(PdfVersion.PDF_2_0));
                        PdfDocument pdfDocument = new PdfDocument(pdfReader, pdfWriter);

                        try
                        {
                            if (variables.embedAttach && embedAttachmentList.Length > 0)
                            {
                                foreach (string file in Directory.EnumerateFiles(folderPathOut, ".", SearchOption.AllDirectories))
                                {
                                    FileInfo fileInfo = new FileInfo(file);
                                    byte[] dataFl = File.ReadAllBytes(file);
                                    iText.Kernel.Pdf.Filespec.PdfFileSpec fs = PdfFileSpec.CreateEmbeddedFileSpec(pdfDocument, dataFl, null, fileInfo.Name, null, null, null);
                                    pdfDocument.AddFileAttachment(fileInfo.Name, fs);

                                    if (File.Exists(file))
                                    {
                                        File.Delete(file);
                                    }
                                }

                                if (Directory.Exists(folderPathOut))
                                {
                                    Directory.Delete(folderPathOut);
                                }
                            }

                             pdfDocument.Close();
                             File.Delete(fileNewNamePdf);
                             File.Move(newPdfPath, fileNewNamePdf);
                             File.Delete(newPdfPath);

                            if (variables.productType == "1")
                            {
                                WaterMarkPdf(fileNewNamePdf);
                            }
                        }
                        catch
                        {
                            pdfDocument.Close();
                            File.Delete(newPdfPath);
                        }


                        if (variables.stopExport)
                        {
                            variables.exportStatus = "Aborted";
                            break;
                        }
                        variables.emailCount = variables.emailCount + 1;
                    }
                    catch
                    {
                        continue;
                    }
                }

                if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }

                variables.exportStatus = "Completed";

                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);

                Log.WriteLog("Total Messages Converted : " + variables.emailCount.ToString());
                variables.fileCount = variables.fileCount + 1;
            }

            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : " + variables.destination);
        }

        public static void savetoTXT()
        {
            variables.ext = ".html";

            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                if (variables.stopExport)
                {
                    variables.exportStatus = "Aborted";
                    break;
                }

                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());

                string destinationFolder = null;

                destinationFolder = variables.destination;

                variables.folder = variables.selectedFiles[i].FullPath;

                variables.exportStatus = "In Progress";

                variables.emailCount = 0;

                variables.mboxfile = variables.selectedFiles[i].FullPath;

                string[] folderPath = null;

                if ((variables.selectedFiles[i].Type == "dir"))
                {
                    folderPath = variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar);
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    folderPath = variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag),"").Split(Path.DirectorySeparatorChar);
                }

                foreach (string path in folderPath)
                {
                    if (path != null)
                    {
                        destinationFolder = Path.Combine(destinationFolder, path);
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                    }
                }

                MailMessage out_message = null;
                string destinationFileEML = null;

                if (variables.stopExport)
                {
                    variables.exportStatus = "Aborted";
                    break;
                }

                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                variables.fileCountdisp = variables.fileCountdisp + 1;

                if (variables.selectedFiles[i].Type == "dir")
                {
                    using MboxrdStorageReader mboxrdStorageReader = new MboxrdStorageReader(new FileStream(variables.selectedFiles[i].FullPath, FileMode.Open, FileAccess.Read), false);

                    if (variables.stopExport)
                    {
                        variables.exportStatus = "Aborted";
                        break;
                    }

                    try {  if (variables.stopExport) { variables.exportStatus = "Aborted"; break; } out_message = mboxrdStorageReader.ReadNextMessage(); out_message?.BodyEncoding = Encoding.UTF8; } catch { continue; }

                    while (out_message != null)
                    {
                        if (variables.stopExport || (variables.productType == "1" && variables.emailCount >= 25))
                        {
                            break;
                        }
                        try
                        {
                            HtmlSaveOptions options = new HtmlSaveOptions() { HtmlFormatOptions = HtmlFormatOptions.WriteHeader | HtmlFormatOptions.RenderCalendarEvent, CheckBodyContentEncoding = true };

                            MapiMessage orgMapiMessage = MapiMessage.FromMailMessage(out_message);
                            destinationFileEML = get_email_file_path_using_message(orgMapiMessage, variables.emailCount, destinationFolder);
                            variables.item = out_message.Subject;
                            out_message.Save(destinationFileEML, options);

                            int fileNamelengthTemp = destinationFileEML.Length;

                            string fileNewNameTxt = "";

                            try
                            {
                                fileNewNameTxt = destinationFileEML.Substring(0, fileNamelengthTemp - 4);
                                fileNewNameTxt = fileNewNameTxt + "txt";

                                if (fileNewNameTxt.Length > 250)
                                {
                                    fileNewNameTxt = destinationFileEML.Remove(250, destinationFileEML.Length - 250);
                                    fileNewNameTxt = fileNewNameTxt + ".txt";
                                }

                                int TempfileNamingCounter = 0;
                                while (File.Exists(fileNewNameTxt))
                                {
                                    fileNewNameTxt = destinationFileEML + "_" + TempfileNamingCounter.ToString() + ".txt";
                                    TempfileNamingCounter++;
                                }
                            }
                            catch
                            {
                                try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                                if (File.Exists(destinationFileEML))
                                {
                                    File.Delete(destinationFileEML);
                                }
                                continue;
                            }

                            byte[] data = File.ReadAllBytes(destinationFileEML);

                            string embedAttachmentList = string.Empty;
                            string folderPathOut = Path.Combine(destinationFolder, "Attachments");
                            try
                            {
                                foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                                {
                                    string attachmentName = string.Empty;

                                    if (attachment.LongFileName != null)
                                    {
                                        attachmentName = attachment.LongFileName;
                                    }
                                    else if (attachment.DisplayName != null)
                                    {
                                        attachmentName = attachment.DisplayName;
                                    }
                                    else if (attachment.FileName != null)
                                    {
                                        attachmentName = attachment.FileName;
                                    }

                                    if (attachmentName.Length > 0)
                                    {
                                        embedAttachmentList += attachmentName;
                                        embedAttachmentList += "; ";
                                    }

                                    attachmentName.Trim();

                                    attachmentName = attachmentName.Replace(':', '_');
                                    attachmentName = attachmentName.Replace('*', '_');
                                    attachmentName = attachmentName.Replace('?', '_');
                                    attachmentName = attachmentName.Replace('>', '_');
                                    attachmentName = attachmentName.Replace('<', '_');
                                    attachmentName = attachmentName.Replace('|', '_');
                                    attachmentName = attachmentName.Replace('"', '_');
                                    attachmentName = attachmentName.Replace('\\', '_');
                                    attachmentName = attachmentName.Replace('/', '_');
                                    attachmentName = attachmentName.Replace('\t', '_');
                                    attachmentName = attachmentName.Replace('\n', '_');

                                    var tmp_path = Path.Combine(folderPathOut, attachmentName);

                                    if (!Directory.Exists(folderPathOut))
                                    {
                                        Directory.CreateDirectory(folderPathOut);
                                    }

                                    FileInfo fileInfo = new FileInfo(tmp_path);

                                    string tempExt = fileInfo.Extension;

                                    string tempFileNameWithoutExtnsn = attachmentName;

                                    if (tempExt.Length > 0){ tempFileNameWithoutExtnsn = attachmentName.Substring(0, attachmentName.Length - tempExt.Length); } else { tempExt = ""; }

                                    int tempFileNamingCounter = 0;

                                    while (File.Exists(tmp_path)) { tmp_path = folderPathOut + "/" + tempFileNameWithoutExtnsn + "_" + tempFileNamingCounter.ToString() + tempExt; tempFileNamingCounter = tempFileNamingCounter + 1; }

                                    attachment.Save(tmp_path);
                                }
                            }
                            catch { }

                            string initText = System.Text.Encoding.UTF8.GetString(data);

                            if (variables.stopExport)
                            {
                                variables.exportStatus = "Aborted";
                                break;
                            }

                            MemoryStream memorystream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(initText));
                            StreamWriter streamwriter = new StreamWriter(memorystream);
                            streamwriter.Write(initText);
                            streamwriter.Flush();

                            Aspose.Words.LoadOptions loadOptions = new Aspose.Words.LoadOptions();
                            loadOptions.Encoding = Encoding.UTF8;
                            Aspose.Words.Document doc = new Aspose.Words.Document(memorystream, loadOptions);

                            doc.Save(fileNewNameTxt, Aspose.Words.SaveFormat.Text);

                            if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }

                            variables.emailCount = variables.emailCount + 1;

                        }
                        catch
                        {
                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            continue;
                        }

                        if (variables.stopExport)
                        {
                            variables.exportStatus = "Aborted";
                            break;
                        }
                        variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                        variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                        variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                        variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                        
                        if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }
                        try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                    }
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    if (variables.stopExport)
                    {
                        break;
                    }
                    if (variables.productType == "1")
                    {
                        if (variables.emailCount >= 25)
                        {
                            break;
                        }
                    }
                    try { out_message = MailMessage.Load(variables.selectedFiles[i].FullPath); } catch { continue; }
                    try
                    {

                        HtmlSaveOptions options = new HtmlSaveOptions() { HtmlFormatOptions = HtmlFormatOptions.WriteHeader | HtmlFormatOptions.RenderCalendarEvent, CheckBodyContentEncoding = true };

                        MapiMessage orgMapiMessage = MapiMessage.FromMailMessage(out_message);
                        destinationFileEML = get_email_file_path_using_message(orgMapiMessage, variables.emailCount, destinationFolder);
                        variables.item = out_message.Subject;
                        out_message.Save(destinationFileEML, options);

                        int fileNamelengthTemp = destinationFileEML.Length;

                        string fileNewNameTxt = "";

                        try
                        {
                            fileNewNameTxt = destinationFileEML.Substring(0, fileNamelengthTemp - 4);
                            fileNewNameTxt = fileNewNameTxt + "txt";

                            if (fileNewNameTxt.Length > 250)
                            {
                                fileNewNameTxt = destinationFileEML.Remove(250, destinationFileEML.Length - 250);
                                fileNewNameTxt = fileNewNameTxt + ".txt";
                            }

                            int TempfileNamingCounter = 0;
                            while (File.Exists(fileNewNameTxt))
                            {
                                fileNewNameTxt = destinationFileEML + "_" + TempfileNamingCounter.ToString() + ".txt";
                                TempfileNamingCounter++;
                            }
                        }
                        catch
                        {
                            if (File.Exists(destinationFileEML))
                            {
                                File.Delete(destinationFileEML);
                            }
                            continue;
                        }

                        byte[] data = File.ReadAllBytes(destinationFileEML);

                        string embedAttachmentList = string.Empty;
                        string folderPathOut = Path.Combine(destinationFolder, "Attachments");
                        try
                        {
                            foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                            {
                                string attachmentName = string.Empty;

                                if (attachment.LongFileName != null)
                                {
                                    attachmentName = attachment.LongFileName;
                                }
                                else if (attachment.DisplayName != null)
                                {
                                    attachmentName = attachment.DisplayName;
                                }
                                else if (attachment.FileName != null)
                                {
                                    attachmentName = attachment.FileName;
                                }

                                if (attachmentName.Length > 0)
                                {
                                    embedAttachmentList += attachmentName;
                                    embedAttachmentList += "; ";
                                }

                                attachmentName.Trim();

                                attachmentName = attachmentName.Replace(':', '_');
                                attachmentName = attachmentName.Replace('*', '_');
                                attachmentName = attachmentName.Replace('?', '_');
                                attachmentName = attachmentName.Replace('>', '_');
                                attachmentName = attachmentName.Replace('<', '_');
                                attachmentName = attachmentName.Replace('|', '_');
                                attachmentName = attachmentName.Replace('"', '_');
                                attachmentName = attachmentName.Replace('\\', '_');
                                attachmentName = attachmentName.Replace('/', '_');
                                attachmentName = attachmentName.Replace('\t', '_');
                                attachmentName = attachmentName.Replace('\n', '_');

                                var tmp_path = Path.Combine(folderPathOut, attachmentName);

                                if (!Directory.Exists(folderPathOut))
                                {
                                    Directory.CreateDirectory(folderPathOut);
                                }

                                FileInfo fileInfo = new FileInfo(tmp_path);

                                string tempExt = fileInfo.Extension;

                                string tempFileNameWithoutExtnsn = attachmentName;

                                if (tempExt.Length > 0){ tempFileNameWithoutExtnsn = attachmentName.Substring(0, attachmentName.Length - tempExt.Length); } else { tempExt = ""; }

                                int tempFileNamingCounter = 0;

                                while (File.Exists(tmp_path)) { tmp_path = folderPathOut + "/" + tempFileNameWithoutExtnsn + "_" + tempFileNamingCounter.ToString() + tempExt; tempFileNamingCounter = tempFileNamingCounter + 1; }

                                attachment.Save(tmp_path);
                            }
                        }
                        catch { }

                        string initText = System.Text.Encoding.UTF8.GetString(data);

                        if (variables.stopExport)
                        {
                            variables.exportStatus = "Aborted";
                            break;
                        }

                        MemoryStream memorystream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(initText));
                        StreamWriter streamwriter = new StreamWriter(memorystream);
                        streamwriter.Write(initText);
                        streamwriter.Flush();

                        Aspose.Words.LoadOptions loadOptions = new Aspose.Words.LoadOptions();
                        loadOptions.Encoding = Encoding.UTF8;
                        Aspose.Words.Document doc = new Aspose.Words.Document(memorystream, loadOptions);
            
                        doc.Save(fileNewNameTxt, Aspose.Words.SaveFormat.Text);

                        if (variables.stopExport)
                        {
                            variables.exportStatus = "Aborted";
                            break;
                        }
                        variables.emailCount = variables.emailCount + 1;
                    }
                    catch
                    {
                        continue;
                    }
                }

                if (variables.stopExport)
                {
                    variables.exportStatus = "Aborted";
                    break;
                }

                variables.exportStatus = "Completed";
                
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                
                Log.WriteLog("Total Messages Converted : " + variables.emailCount.ToString());
                variables.fileCount = variables.fileCount + 1;
            }

            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : " + variables.destination);
        }

        public static void savetoDOC()
        {
            variables.ext = ".html";

            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                if (variables.stopExport)
                {
                    variables.exportStatus = "Aborted";
                    break;
                }

                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());

                string destinationFolder = null;

                destinationFolder = variables.destination;

                variables.folder = variables.selectedFiles[i].FullPath;

                variables.exportStatus = "In Progress";

                variables.emailCount = 0;

                variables.mboxfile = variables.selectedFiles[i].FullPath;

                string[] folderPath = null;

                if ((variables.selectedFiles[i].Type == "dir"))
                {
                    folderPath = variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar);
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    folderPath = variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag),"").Split(Path.DirectorySeparatorChar);
                }

                foreach (string path in folderPath)
                {
                    if (path != null)
                    {
                        destinationFolder = Path.Combine(destinationFolder, path);
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                    }
                }

                MailMessage out_message = null;
                string destinationFileEML = null;

                if (variables.stopExport)
                {
                    variables.exportStatus = "Aborted";
                    break;
                }

                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                variables.fileCountdisp = variables.fileCountdisp + 1;

                if (variables.selectedFiles[i].Type == "dir")
                {
                    using MboxrdStorageReader mboxrdStorageReader = new MboxrdStorageReader(new FileStream(variables.selectedFiles[i].FullPath, FileMode.Open, FileAccess.Read), false);

                    if (variables.stopExport)
                    {
                        variables.exportStatus = "Aborted";
                        break;
                    }

                    try {  if (variables.stopExport) { variables.exportStatus = "Aborted"; break; } out_message = mboxrdStorageReader.ReadNextMessage(); out_message?.BodyEncoding = Encoding.UTF8; } catch { continue; }

                    while (out_message != null)
                    {
                        if (variables.stopExport || (variables.productType == "1" && variables.emailCount >= 25))
                        {
                            break;
                        }
                        try
                        {
                            HtmlSaveOptions options = new HtmlSaveOptions() { HtmlFormatOptions = HtmlFormatOptions.WriteHeader | HtmlFormatOptions.RenderCalendarEvent, CheckBodyContentEncoding = true };

                            MapiMessage orgMapiMessage = MapiMessage.FromMailMessage(out_message);
                            destinationFileEML = get_email_file_path_using_message(orgMapiMessage, variables.emailCount, destinationFolder);
                            variables.item = out_message.Subject;
                            out_message.Save(destinationFileEML, options);

                            int fileNamelengthTemp = destinationFileEML.Length;

                            string fileNewNameDoc = "";

                            try
                            {
                                fileNewNameDoc = destinationFileEML.Substring(0, fileNamelengthTemp - 4);
                                fileNewNameDoc = fileNewNameDoc + "doc";

                                if (fileNewNameDoc.Length > 250)
                                {
                                    fileNewNameDoc = destinationFileEML.Remove(250, destinationFileEML.Length - 250);
                                    fileNewNameDoc = fileNewNameDoc + ".doc";
                                }

                                int TempfileNamingCounter = 0;
                                while (File.Exists(fileNewNameDoc))
                                {
                                    fileNewNameDoc = destinationFileEML + "_" + TempfileNamingCounter.ToString() + ".doc";
                                    TempfileNamingCounter++;
                                }
                            }
                            catch
                            {
                                try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                                if (File.Exists(destinationFileEML))
                                {
                                    File.Delete(destinationFileEML);
                                }
                                continue;
                            }

                            byte[] data = File.ReadAllBytes(destinationFileEML);

                            string embedAttachmentList = string.Empty;
                            string folderPathOut = Path.Combine(destinationFolder, "Attachments");
                            try
                            {
                                foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                                {
                                    string attachmentName = string.Empty;

                                    if (attachment.LongFileName != null)
                                    {
                                        attachmentName = attachment.LongFileName;
                                    }
                                    else if (attachment.DisplayName != null)
                                    {
                                        attachmentName = attachment.DisplayName;
                                    }
                                    else if (attachment.FileName != null)
                                    {
                                        attachmentName = attachment.FileName;
                                    }

                                    if (attachmentName.Length > 0)
                                    {
                                        embedAttachmentList += attachmentName;
                                        embedAttachmentList += "; ";
                                    }

                                    attachmentName.Trim();

                                    attachmentName = attachmentName.Replace(':', '_');
                                    attachmentName = attachmentName.Replace('*', '_');
                                    attachmentName = attachmentName.Replace('?', '_');
                                    attachmentName = attachmentName.Replace('>', '_');
                                    attachmentName = attachmentName.Replace('<', '_');
                                    attachmentName = attachmentName.Replace('|', '_');
                                    attachmentName = attachmentName.Replace('"', '_');
                                    attachmentName = attachmentName.Replace('\\', '_');
                                    attachmentName = attachmentName.Replace('/', '_');
                                    attachmentName = attachmentName.Replace('\t', '_');
                                    attachmentName = attachmentName.Replace('\n', '_');

                                    var tmp_path = Path.Combine(folderPathOut, attachmentName);

                                    if (!Directory.Exists(folderPathOut))
                                    {
                                        Directory.CreateDirectory(folderPathOut);
                                    }

                                    FileInfo fileInfo = new FileInfo(tmp_path);

                                    string tempExt = fileInfo.Extension;

                                    string tempFileNameWithoutExtnsn = attachmentName;

                                    if (tempExt.Length > 0){ tempFileNameWithoutExtnsn = attachmentName.Substring(0, attachmentName.Length - tempExt.Length); } else { tempExt = ""; }

                                    int tempFileNamingCounter = 0;

                                    while (File.Exists(tmp_path)) { tmp_path = folderPathOut + "/" + tempFileNameWithoutExtnsn + "_" + tempFileNamingCounter.ToString() + tempExt; tempFileNamingCounter = tempFileNamingCounter + 1; }

                                    attachment.Save(tmp_path);
                                }
                            }
                            catch { }

                            string initText = System.Text.Encoding.UTF8.GetString(data);

                            if (variables.stopExport)
                            {
                                variables.exportStatus = "Aborted";
                                break;
                            }

                            MemoryStream memorystream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(initText));
                            StreamWriter streamwriter = new StreamWriter(memorystream);
                            streamwriter.Write(initText);
                            streamwriter.Flush();

                            Aspose.Words.LoadOptions loadOptions = new Aspose.Words.LoadOptions();
                            loadOptions.Encoding = Encoding.UTF8;
                            Aspose.Words.Document doc = new Aspose.Words.Document(memorystream, loadOptions);

                            doc.Save(fileNewNameDoc, Aspose.Words.SaveFormat.Doc);

                            if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }

                            variables.emailCount = variables.emailCount + 1;

                        }
                        catch
                        {
                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            continue;
                        }

                        if (variables.stopExport)
                        {
                            variables.exportStatus = "Aborted";
                            break;
                        }        
                        variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                        variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                        variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                        variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                        
                        if (variables.stopExport) { variables.exportStatus = "Aborted"; break; }
                        try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                    }
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    try { out_message = MailMessage.Load(variables.selectedFiles[i].FullPath); } catch { continue; }
                    if (variables.stopExport)
                    {
                        break;
                    }
                    if (variables.productType == "1")
                    {
                        if (variables.emailCount >= 25)
                        {
                            break;
                        }
                    }
                    try
                    {

                        HtmlSaveOptions options = new HtmlSaveOptions() { HtmlFormatOptions = HtmlFormatOptions.WriteHeader | HtmlFormatOptions.RenderCalendarEvent, CheckBodyContentEncoding = true };

                        MapiMessage orgMapiMessage = MapiMessage.FromMailMessage(out_message);
                        destinationFileEML = get_email_file_path_using_message(orgMapiMessage, variables.emailCount, destinationFolder);
                        variables.item = out_message.Subject;
                        out_message.Save(destinationFileEML, options);

                        int fileNamelengthTemp = destinationFileEML.Length;

                        string fileNewNameDoc = "";

                        try
                        {
                            fileNewNameDoc = destinationFileEML.Substring(0, fileNamelengthTemp - 4);
                            fileNewNameDoc = fileNewNameDoc + "doc";

                            if (fileNewNameDoc.Length > 250)
                            {
                                fileNewNameDoc = destinationFileEML.Remove(250, destinationFileEML.Length - 250);
                                fileNewNameDoc = fileNewNameDoc + ".doc";
                            }

                            int TempfileNamingCounter = 0;
                            while (File.Exists(fileNewNameDoc))
                            {
                                fileNewNameDoc = destinationFileEML + "_" + TempfileNamingCounter.ToString() + ".doc";
                                TempfileNamingCounter++;
                            }
                        }
                        catch
                        {
                            if (File.Exists(destinationFileEML))
                            {
                                File.Delete(destinationFileEML);
                            }
                            continue;
                        }

                        byte[] data = File.ReadAllBytes(destinationFileEML);

                        string embedAttachmentList = string.Empty;
                        string folderPathOut = Path.Combine(destinationFolder, "Attachments");
                        try
                        {
                            foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                            {
                                string attachmentName = string.Empty;

                                if (attachment.LongFileName != null)
                                {
                                    attachmentName = attachment.LongFileName;
                                }
                                else if (attachment.DisplayName != null)
                                {
                                    attachmentName = attachment.DisplayName;
                                }
                                else if (attachment.FileName != null)
                                {
                                    attachmentName = attachment.FileName;
                                }

                                if (attachmentName.Length > 0)
                                {
                                    embedAttachmentList += attachmentName;
                                    embedAttachmentList += "; ";
                                }

                                attachmentName.Trim();

                                attachmentName = attachmentName.Replace(':', '_');
                                attachmentName = attachmentName.Replace('*', '_');
                                attachmentName = attachmentName.Replace('?', '_');
                                attachmentName = attachmentName.Replace('>', '_');
                                attachmentName = attachmentName.Replace('<', '_');
                                attachmentName = attachmentName.Replace('|', '_');
                                attachmentName = attachmentName.Replace('"', '_');
                                attachmentName = attachmentName.Replace('\\', '_');
                                attachmentName = attachmentName.Replace('/', '_');
                                attachmentName = attachmentName.Replace('\t', '_');
                                attachmentName = attachmentName.Replace('\n', '_');

                                var tmp_path = Path.Combine(folderPathOut, attachmentName);

                                if (!Directory.Exists(folderPathOut))
                                {
                                    Directory.CreateDirectory(folderPathOut);
                                }

                                FileInfo fileInfo = new FileInfo(tmp_path);

                                string tempExt = fileInfo.Extension;

                                string tempFileNameWithoutExtnsn = attachmentName;

                                if (tempExt.Length > 0){ tempFileNameWithoutExtnsn = attachmentName.Substring(0, attachmentName.Length - tempExt.Length); } else { tempExt = ""; }

                                int tempFileNamingCounter = 0;

                                while (File.Exists(tmp_path)) { tmp_path = folderPathOut + "/" + tempFileNameWithoutExtnsn + "_" + tempFileNamingCounter.ToString() + tempExt; tempFileNamingCounter = tempFileNamingCounter + 1; }

                                attachment.Save(tmp_path);
                            }
                        }
                        catch { }

                        string initText = System.Text.Encoding.UTF8.GetString(data);

                        if (variables.stopExport)
                        {
                            variables.exportStatus = "Aborted";
                            break;
                        }

                        MemoryStream memorystream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(initText));
                        StreamWriter streamwriter = new StreamWriter(memorystream);
                        streamwriter.Write(initText);
                        streamwriter.Flush();

                        Aspose.Words.LoadOptions loadOptions = new Aspose.Words.LoadOptions();
                        loadOptions.Encoding = Encoding.UTF8;
                        Aspose.Words.Document doc = new Aspose.Words.Document(memorystream, loadOptions);

                        doc.Save(fileNewNameDoc, Aspose.Words.SaveFormat.Doc);

                        if (variables.stopExport)
                        {
                            variables.exportStatus = "Aborted";
                            break;
                        }
                        variables.emailCount = variables.emailCount + 1;
                    }
                    catch
                    {
                        continue;
                    }
                }

                if (variables.stopExport)
                {
                    variables.exportStatus = "Aborted";
                    break;
                }

                variables.exportStatus = "Completed";
                
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                
                Log.WriteLog("Total Messages Converted : " + variables.emailCount.ToString());
                variables.fileCount = variables.fileCount + 1;
            }

            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : " + variables.destination);
        }

        public static void savetoHTML()
        {
            variables.ext = ".html";

            string tempP = Path.GetTempPath();
            tempP = tempP.Substring(tempP.Length - 1, 1) == "/" ? tempP + "MBOXWizardforMac" : tempP + "/MBOXWizardforMac";

            if (!System.IO.Directory.Exists(tempP))
            {
                System.IO.Directory.CreateDirectory(tempP);
            }

            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                if (variables.stopExport)
                {
                    break;
                }
                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());

                string destinationFolder = null;

                destinationFolder = variables.destination;

                variables.folder = variables.selectedFiles[i].FullPath;

                variables.exportStatus = "In Progress";

                variables.emailCount = 0;
       
                variables.mboxfile = variables.selectedFiles[i].FullPath;

                MailMessage out_message = null;

                if (variables.stopExport)
                {
                    break;
                }

                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                variables.fileCountdisp = variables.fileCountdisp + 1;

                string destinationFileEML = null;
                 
                if (variables.selectedFiles[i].Type == "dir")
                {
                    foreach (string tempPath in variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar))
                    {
                        destinationFolder = Path.Combine(destinationFolder, tempPath);
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                    }

                    using MboxrdStorageReader mboxrdStorageReader = new MboxrdStorageReader(new FileStream(variables.selectedFiles[i].FullPath, FileMode.Open, FileAccess.Read), false);

                    if (variables.stopExport)
                    {
                        break;
                    }
                    
                    try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message?.BodyEncoding = Encoding.UTF8; } catch { continue; }

                    while (out_message != null)
                    {
                        if (variables.stopExport)
                        {
                            break;
                        }
                        if (variables.productType == "1")
                        {
                            if (variables.emailCount >= 25)
                            {
                                break;
                            }
                        }

                        try
                        {
                            HtmlSaveOptions options = new HtmlSaveOptions() { HtmlFormatOptions = HtmlFormatOptions.WriteHeader | HtmlFormatOptions.RenderCalendarEvent, CheckBodyContentEncoding = true };

                            MapiMessage orgMapiMessage = MapiMessage.FromMailMessage(out_message);
                            destinationFileEML = get_email_file_path_using_message(orgMapiMessage, variables.emailCount, destinationFolder);
                            variables.item = out_message.Subject;
                            out_message.Save(destinationFileEML, options);

                            if (variables.stopExport)
                            {
                                break;
                            }

                            string embedAttachmentList = string.Empty;
                            try
                            {
                                foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                                {
                                    string attachmentName = string.Empty;

                                    if (attachment.LongFileName != null)
                                    {
                                        attachmentName = attachment.LongFileName;
                                    }
                                    else if (attachment.DisplayName != null)
                                    {
                                        attachmentName = attachment.DisplayName;
                                    }
                                    else if (attachment.FileName != null)
                                    {
                                        attachmentName = attachment.FileName;
                                    }

                                    if (attachmentName.Length > 0)
                                    {
                                        embedAttachmentList += attachmentName;
                                        embedAttachmentList += "; ";
                                    }

                                    attachmentName.Trim();

                                    attachmentName = attachmentName.Replace(':', '_');
                                    attachmentName = attachmentName.Replace('*', '_');
                                    attachmentName = attachmentName.Replace('?', '_');
                                    attachmentName = attachmentName.Replace('>', '_');
                                    attachmentName = attachmentName.Replace('<', '_');
                                    attachmentName = attachmentName.Replace('|', '_');
                                    attachmentName = attachmentName.Replace('"', '_');
                                    attachmentName = attachmentName.Replace('\\', '_');
                                    attachmentName = attachmentName.Replace('/', '_');
                                    attachmentName = attachmentName.Replace('\t', '_');
                                    attachmentName = attachmentName.Replace('\n', '_');

                                    var tmp_path = Path.Combine(destinationFolder, "Attachments");
                                    tmp_path = Path.Combine(tmp_path, attachmentName);
                                    if (!Directory.Exists(Path.Combine(destinationFolder, "Attachments")))
                                    {
                                        Directory.CreateDirectory(Path.Combine(destinationFolder, "Attachments"));
                                    }

                                    FileInfo fileInfo = new FileInfo(tmp_path);

                                    string tempExt = fileInfo.Extension;
                                    
                                    string tempFileNameWithoutExtnsn = attachmentName;
                                    
                                    if (tempExt.Length > 0){ tempFileNameWithoutExtnsn = attachmentName.Substring(0, attachmentName.Length - tempExt.Length); } else { tempExt = ""; }
                                    
                                    int tempFileNamingCounter = 0; 
                                    
                                    while (File.Exists(tmp_path)) { tmp_path = Path.Combine(destinationFolder, "Attachments") + "/" + tempFileNameWithoutExtnsn + "_" + tempFileNamingCounter.ToString() + tempExt; tempFileNamingCounter = tempFileNamingCounter + 1; }
                                   
                                    attachment.Save(tmp_path);
                                }
                            }
                            catch (Exception)
                            {

                            }

                            if (variables.stopExport)
                            {
                                break;
                            }

                            variables.emailCount = variables.emailCount + 1;
                        }
                        catch
                        {
                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            continue;
                        }

                        if (variables.stopExport)
                        {
                            break;
                        }

                        variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                        variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                        variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                        variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);

                        try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                    }

                    if (variables.stopExport)
                    {
                        break;
                    }
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    foreach (string tempPath in variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag),"").Split(Path.DirectorySeparatorChar))
                    {
                        destinationFolder = Path.Combine(destinationFolder, tempPath);
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                    }

                    try { out_message = MailMessage.Load(variables.selectedFiles[i].FullPath); } catch { continue; }

                    MapiMessage orgMapiMessage = MapiMessage.FromMailMessage(out_message);
                    destinationFileEML = get_email_file_path_using_message(orgMapiMessage, variables.emailCount, destinationFolder);
                    variables.item = out_message.Subject;

                    HtmlSaveOptions options = new HtmlSaveOptions() { HtmlFormatOptions = HtmlFormatOptions.WriteHeader | HtmlFormatOptions.RenderCalendarEvent, CheckBodyContentEncoding = true };
                    out_message.Save(destinationFileEML, options);
                    if (variables.stopExport)
                    {
                        break;
                    }

                    string embedAttachmentList = string.Empty;
                    try
                    {
                        foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                        {
                            string attachmentName = string.Empty;

                            if (attachment.LongFileName != null)
                            {
                                attachmentName = attachment.LongFileName;
                            }
                            else if (attachment.DisplayName != null)
                            {
                                attachmentName = attachment.DisplayName;
                            }
                            else if (attachment.FileName != null)
                            {
                                attachmentName = attachment.FileName;
                            }

                            if (attachmentName.Length > 0)
                            {
                                embedAttachmentList += attachmentName;
                                embedAttachmentList += "; ";
                            }

                            attachmentName.Trim();

                            attachmentName = attachmentName.Replace(':', '_');
                            attachmentName = attachmentName.Replace('*', '_');
                            attachmentName = attachmentName.Replace('?', '_');
                            attachmentName = attachmentName.Replace('>', '_');
                            attachmentName = attachmentName.Replace('<', '_');
                            attachmentName = attachmentName.Replace('|', '_');
                            attachmentName = attachmentName.Replace('"', '_');
                            attachmentName = attachmentName.Replace('\\', '_');
                            attachmentName = attachmentName.Replace('/', '_');
                            attachmentName = attachmentName.Replace('\t', '_');
                            attachmentName = attachmentName.Replace('\n', '_');

                            var tmp_path = Path.Combine(destinationFolder, "Attachments");
                            tmp_path = Path.Combine(tmp_path, attachmentName);
                            if (!Directory.Exists(Path.Combine(destinationFolder, "Attachments")))
                            {
                                Directory.CreateDirectory(Path.Combine(destinationFolder, "Attachments"));
                            }

                            FileInfo fileInfo = new FileInfo(tmp_path);

                            string tempExt = fileInfo.Extension;
                    
                            string tempFileNameWithoutExtnsn = attachmentName;
                    
                            if (tempExt.Length > 0){ tempFileNameWithoutExtnsn = attachmentName.Substring(0, attachmentName.Length - tempExt.Length); } else { tempExt = ""; }
                    
                            int tempFileNamingCounter = 0; 
                    
                            while (File.Exists(tmp_path)) { tmp_path = Path.Combine(destinationFolder, "Attachments") + "/" + tempFileNameWithoutExtnsn + "_" + tempFileNamingCounter.ToString() + tempExt; tempFileNamingCounter = tempFileNamingCounter + 1; }
                   
                            attachment.Save(tmp_path);

                        }
                    }
                    catch (Exception)
                    {

                    }
                    if (variables.stopExport)
                    {
                        break;
                    }
                    variables.emailCount = variables.emailCount + 1;
                }

                variables.exportStatus = "Completed";
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                
                Log.WriteLog("Total Messages Converted : " + variables.emailCount.ToString());
                variables.fileCount = variables.fileCount + 1;
            }

            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : " + variables.destination);
        }

        public static void savetoMHT()
        {
            variables.ext = ".mht";

            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                if (variables.stopExport)
                {
                    break;
                }
                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());

                string destinationFolder = null;

                destinationFolder = variables.destination;

                variables.folder = variables.selectedFiles[i].FullPath;

                variables.exportStatus = "In Progress";

                variables.emailCount = 0;
       
                variables.mboxfile = variables.selectedFiles[i].FullPath;

                MailMessage out_message = null;
             
                if (variables.selectedFiles[i].Type == "dir")
                {
                    foreach (string tempPath in variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar))
                    {
                        destinationFolder = Path.Combine(destinationFolder, tempPath);
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                    }
            
                    if (variables.stopExport)
                    {
                        break;
                    }
                    if (variables.productType == "1")
                    {
                        if (variables.emailCount >= 25)
                        {
                            break;
                        }
                    }

                    variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                    variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                    variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                    variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                    variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);

                    variables.fileCountdisp = variables.fileCountdisp + 1;

                    using MboxrdStorageReader mboxrdStorageReader = new MboxrdStorageReader(new FileStream(variables.selectedFiles[i].FullPath, FileMode.Open, FileAccess.Read), false);

                    if (variables.stopExport)
                    {
                        break;
                    }
                    
                    try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message?.BodyEncoding = Encoding.UTF8; } catch { continue; }

                    while (out_message != null)
                    {
                        if (variables.stopExport)
                        {
                            break;
                        }
                        if (variables.productType == "1")
                        {
                            if (variables.emailCount >= 25)
                            {
                                break;
                            }
                        }

                        try
                        {
                            MhtSaveOptions options = new MhtSaveOptions() { MhtFormatOptions = MhtFormatOptions.WriteHeader | MhtFormatOptions.DisplayAsOutlook, CheckBodyContentEncoding = true };

                            MapiMessage orgMapiMessage = MapiMessage.FromMailMessage(out_message);
                            string destinationFileEML = get_email_file_path_using_message(orgMapiMessage, variables.emailCount, destinationFolder);
                            variables.item = out_message.Subject;
                            out_message.Save(destinationFileEML, options);

                            string embedAttachmentList = string.Empty;
                            try
                            {
                                foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                                {
                                    string attachmentName = string.Empty;

                                    if (attachment.LongFileName != null)
                                    {
                                        attachmentName = attachment.LongFileName;
                                    }
                                    else if (attachment.DisplayName != null)
                                    {
                                        attachmentName = attachment.DisplayName;
                                    }
                                    else if (attachment.FileName != null)
                                    {
                                        attachmentName = attachment.FileName;
                                    }

                                    if (attachmentName.Length > 0)
                                    {
                                        embedAttachmentList += attachmentName;
                                        embedAttachmentList += "; ";
                                    }

                                    attachmentName.Trim();

                                    attachmentName = attachmentName.Replace(':', '_');
                                    attachmentName = attachmentName.Replace('*', '_');
                                    attachmentName = attachmentName.Replace('?', '_');
                                    attachmentName = attachmentName.Replace('>', '_');
                                    attachmentName = attachmentName.Replace('<', '_');
                                    attachmentName = attachmentName.Replace('|', '_');
                                    attachmentName = attachmentName.Replace('"', '_');
                                    attachmentName = attachmentName.Replace('\\', '_');
                                    attachmentName = attachmentName.Replace('/', '_');
                                    attachmentName = attachmentName.Replace('\t', '_');
                                    attachmentName = attachmentName.Replace('\n', '_');

                                    var tmp_path = Path.Combine(destinationFolder, "Attachments");
                                    tmp_path = Path.Combine(tmp_path, attachmentName);
                                    if (!Directory.Exists(Path.Combine(destinationFolder, "Attachments")))
                                    {
                                        Directory.CreateDirectory(Path.Combine(destinationFolder, "Attachments"));
                                    }

                                    FileInfo fileInfo = new FileInfo(tmp_path);

                                    string tempExt = fileInfo.Extension;
                                    
                                    string tempFileNameWithoutExtnsn = attachmentName;
                                    
                                    if (tempExt.Length > 0){ tempFileNameWithoutExtnsn = attachmentName.Substring(0, attachmentName.Length - tempExt.Length); } else { tempExt = ""; }
                                    
                                    int tempFileNamingCounter = 0; 
                                    
                                    while (File.Exists(tmp_path)) { tmp_path = Path.Combine(destinationFolder, "Attachments") + "/" + tempFileNameWithoutExtnsn + "_" + tempFileNamingCounter.ToString() + tempExt; tempFileNamingCounter = tempFileNamingCounter + 1; }
                                   
                                    attachment.Save(tmp_path);
                                }
                            }
                            catch (Exception)
                            {

                            }

                            if (variables.stopExport)
                            {
                                break;
                            }

                            variables.emailCount = variables.emailCount + 1;
                        }
                        catch
                        {
                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            continue;
                        }

                        if (variables.stopExport)
                        {
                            break;
                        }

                        variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                        variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                        variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                        variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);

                        try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                    }
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    foreach (string tempPath in variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag),"").Split(Path.DirectorySeparatorChar))
                    {
                        destinationFolder = Path.Combine(destinationFolder, tempPath);
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                    }
                    if (variables.stopExport)
                    {
                        break;
                    }
                    if (variables.productType == "1")
                    {
                        if (variables.emailCount >= 25)
                        {
                            break;
                        }
                    }

                    variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                    variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                    variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                    variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                    variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);

                    variables.fileCountdisp = variables.fileCountdisp + 1;
           
                    try { out_message = MailMessage.Load(variables.selectedFiles[i].FullPath); } catch { continue; }
                    try
                    {
                        MhtSaveOptions options = new MhtSaveOptions() { MhtFormatOptions = MhtFormatOptions.WriteHeader | MhtFormatOptions.DisplayAsOutlook, CheckBodyContentEncoding = true };

                        MapiMessage orgMapiMessage = MapiMessage.FromMailMessage(out_message);
                        string destinationFileEML = get_email_file_path_using_message(orgMapiMessage, variables.emailCount, destinationFolder);
                        variables.item = out_message.Subject;
                        out_message.Save(destinationFileEML, options);

                        string embedAttachmentList = string.Empty;
                        try
                        {
                            foreach (Aspose.Email.Mapi.MapiAttachment attachment in orgMapiMessage.Attachments)
                            {
                                string attachmentName = string.Empty;

                                if (attachment.LongFileName != null)
                                {
                                    attachmentName = attachment.LongFileName;
                                }
                                else if (attachment.DisplayName != null)
                                {
                                    attachmentName = attachment.DisplayName;
                                }
                                else if (attachment.FileName != null)
                                {
                                    attachmentName = attachment.FileName;
                                }

                                if (attachmentName.Length > 0)
                                {
                                    embedAttachmentList += attachmentName;
                                    embedAttachmentList += "; ";
                                }

                                attachmentName.Trim();

                                attachmentName = attachmentName.Replace(':', '_');
                                attachmentName = attachmentName.Replace('*', '_');
                                attachmentName = attachmentName.Replace('?', '_');
                                attachmentName = attachmentName.Replace('>', '_');
                                attachmentName = attachmentName.Replace('<', '_');
                                attachmentName = attachmentName.Replace('|', '_');
                                attachmentName = attachmentName.Replace('"', '_');
                                attachmentName = attachmentName.Replace('\\', '_');
                                attachmentName = attachmentName.Replace('/', '_');
                                attachmentName = attachmentName.Replace('\t', '_');
                                attachmentName = attachmentName.Replace('\n', '_');

                                var tmp_path = Path.Combine(destinationFolder, "Attachments");
                                tmp_path = Path.Combine(tmp_path, attachmentName);
                                if (!Directory.Exists(Path.Combine(destinationFolder, "Attachments")))
                                {
                                    Directory.CreateDirectory(Path.Combine(destinationFolder, "Attachments"));
                                }

                                FileInfo fileInfo = new FileInfo(tmp_path);

                                string tempExt = fileInfo.Extension;
                                
                                string tempFileNameWithoutExtnsn = attachmentName;
                                
                                if (tempExt.Length > 0){ tempFileNameWithoutExtnsn = attachmentName.Substring(0, attachmentName.Length - tempExt.Length); } else { tempExt = ""; }
                                
                                int tempFileNamingCounter = 0; 
                                
                                while (File.Exists(tmp_path)) { tmp_path = Path.Combine(destinationFolder, "Attachments") + "/" + tempFileNameWithoutExtnsn + "_" + tempFileNamingCounter.ToString() + tempExt; tempFileNamingCounter = tempFileNamingCounter + 1; }
                               
                                attachment.Save(tmp_path);
                            }
                        }
                        catch (Exception)
                        {

                        }
                        if (variables.stopExport)
                        {
                            break;
                        }
                        variables.emailCount = variables.emailCount + 1;
                    }
                    catch
                    {
                        continue;
                    }

                    if (variables.stopExport)
                    {
                        break;
                    }

                    variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                    variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                    variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                    variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                }

                if (variables.stopExport)
                {
                    break;
                }

                variables.exportStatus = "Completed";
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                Log.WriteLog("Total Messages Converted : " + variables.emailCount.ToString());
                variables.fileCount = variables.fileCount + 1;
            }

            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : " + variables.destination);
        }

       
        public static void savetoMBOX()
        {
            variables.ext = ".mbox";

            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                if (variables.stopExport)
                {
                    break;
                }

                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());

                string destinationFolder = null;

                variables.folder = variables.selectedFiles[i].FullPath;

                if (variables.exportType == "MBOX")
                {
                    destinationFolder = variables.destination;

                    variables.exportStatus = "In Progress";

                    variables.emailCount = 0;

                    variables.mboxfile = variables.selectedFiles[i].FullPath;

                    if (variables.selectedFiles[i].Type == "dir")
                    {
                        string[] folderPath = variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar);

                        string folderNameTemp = Path.GetFileNameWithoutExtension(variables.selectedFiles[i].FullPath);

                        foreach (string path in folderPath)
                        {
                            if (path == folderNameTemp)
                            {
                                break;
                            }

                            destinationFolder = Path.Combine(destinationFolder, path);
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                        }

                        destinationFolder = destinationFolder + Path.DirectorySeparatorChar + folderNameTemp + variables.ext;
                    }
                    else if (variables.selectedFiles[i].Type == "file")
                    {
                        string[] folderPath = variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag),"").Split(Path.DirectorySeparatorChar);

                        string folderNameTemp = Path.GetFileNameWithoutExtension(variables.selectedFiles[i].FullPath);

                        foreach (string path in folderPath)
                        {
                            if (path == folderNameTemp)
                            {
                                break;
                            }

                            destinationFolder = Path.Combine(destinationFolder, path);
                            if (!Directory.Exists(destinationFolder))
                            {
                                Directory.CreateDirectory(destinationFolder);
                            }
                        }

                        destinationFolder = destinationFolder + Path.DirectorySeparatorChar + folderNameTemp + variables.ext;
                    }
                }
                else if (variables.exportType == "Thunderbird")
                {
                    string tempFolderNameForSubFolder = null;

                    tempFolderNameForSubFolder = Path.Combine(variables.destination, "MBOXConverter_" + Path.GetFileName(variables.destination) + ".sbd");

                    if (!System.IO.Directory.Exists(tempFolderNameForSubFolder))
                    {
                        System.IO.Directory.CreateDirectory(tempFolderNameForSubFolder);
                    }

                    variables.exportStatus = "In Progress";

                    variables.emailCount = 0;

                    variables.mboxfile = variables.selectedFiles[i].FullPath;

                    if (variables.selectedFiles[i].Type == "dir")
                    {
                        string[] folderPath = variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar);

                        string folderNameTemp = Path.GetFileNameWithoutExtension(variables.selectedFiles[i].FullPath);

                        foreach (string path in folderPath)
                        {
                            tempFolderNameForSubFolder = Path.Combine(tempFolderNameForSubFolder, path + ".sbd");
                            if (!System.IO.Directory.Exists(tempFolderNameForSubFolder))
                            {
                                System.IO.Directory.CreateDirectory(tempFolderNameForSubFolder);
                            }
                        }
                        destinationFolder = tempFolderNameForSubFolder.Replace(Path.GetFileName(tempFolderNameForSubFolder),"") + Path.DirectorySeparatorChar + folderNameTemp + variables.ext;
                    }
                    else if (variables.selectedFiles[i].Type == "file")
                    {
                        string[] folderPath = variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag),"").Split(Path.DirectorySeparatorChar);

                        string folderNameTemp = Path.GetFileNameWithoutExtension(variables.selectedFiles[i].FullPath);

                        foreach (string path in folderPath)
                        {
                            tempFolderNameForSubFolder = Path.Combine(tempFolderNameForSubFolder, path + ".sbd");
                            if (!System.IO.Directory.Exists(tempFolderNameForSubFolder))
                            {
                                System.IO.Directory.CreateDirectory(tempFolderNameForSubFolder);
                            }
                        }
                        destinationFolder = Path.GetDirectoryName(tempFolderNameForSubFolder) + Path.DirectorySeparatorChar + folderNameTemp + variables.ext;
                    }
                }

                using (Stream stream = new FileStream(destinationFolder, FileMode.Create))
                {
                    using (MboxStorageWriter mboxrdWriter = new MboxrdStorageWriter(stream, true))
                    {

                        if (variables.stopExport)
                        {
                            break;
                        }

                        variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                        variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                        variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                        variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                        variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                        variables.fileCountdisp = variables.fileCountdisp + 1;

                        if (variables.selectedFiles[i].Type == "dir")
                        {
                            using MboxrdStorageReader mboxrdStorageReader = new MboxrdStorageReader(new FileStream(variables.selectedFiles[i].FullPath, FileMode.Open, FileAccess.Read), false);

                            MailMessage srcMessage = null;
                            try { if (variables.stopExport) { break; } srcMessage = mboxrdStorageReader.ReadNextMessage(); srcMessage?.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            while (srcMessage != null)
                            {
                                if (variables.stopExport)
                                {
                                    break;
                                }
                                if (variables.productType == "1")
                                {
                                    if (variables.emailCount >= 25)
                                    {
                                        break;
                                    }
                                }

                                try
                                {
                                    variables.item = srcMessage.Subject;
                                    mboxrdWriter.WriteMessage(srcMessage);

                                    variables.emailCount = variables.emailCount + 1;
                                }
                                catch
                                {
                                    try { srcMessage = mboxrdStorageReader.ReadNextMessage(); srcMessage.BodyEncoding = Encoding.UTF8; } catch { continue; }
                                    continue;
                                }

                                if (variables.stopExport)
                                {
                                    break;
                                }
                                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);

                                try { srcMessage = mboxrdStorageReader.ReadNextMessage(); srcMessage.BodyEncoding = Encoding.UTF8; } catch { continue; }

                                if (variables.stopExport)
                                {
                                    break;
                                }
                            }
                        }
                        else if (variables.selectedFiles[i].Type == "file")
                        {
                            MailMessage srcMessage = null;

                            try { srcMessage = MailMessage.Load(variables.selectedFiles[i].FullPath); } catch { continue; }
                            {
                                try
                                {
                                    variables.item = srcMessage.Subject;
                                    mboxrdWriter.WriteMessage(srcMessage);

                                    variables.emailCount = variables.emailCount + 1;
                                }
                                catch
                                {
                                    continue;
                                }

                                if (variables.stopExport)
                                {
                                    break;
                                }

                                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                            }
                        }
                    }
                }

                if (variables.stopExport)
                {
                    break;
                }
                variables.exportStatus = "Completed";
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);

                Log.WriteLog("Total Messages Converted : " + variables.emailCount.ToString());
                variables.fileCount = variables.fileCount + 1;
            }
            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : " + variables.destination);
        }

        public static void savetoCSV()
        {
            variables.ext = ".csv";

            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                if (variables.stopExport)
                {
                    break;
                }

                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());
                variables.emailCount = 0;

                string destinationFolder = null;
                string destinationFolderFile = null;

                destinationFolder = variables.destination;

                variables.folder = variables.selectedFiles[i].FullPath;

                variables.exportStatus = "In Progress";

                variables.emailCount = 0;

                variables.mboxfile = variables.selectedFiles[i].FullPath;

                string[] folderPath = null;

                if ((variables.selectedFiles[i].Type == "dir"))
                {
                    folderPath = variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar);
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    folderPath = variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag),"").Split(Path.DirectorySeparatorChar);
                }

                string folderNameTemp = Path.GetFileNameWithoutExtension(variables.selectedFiles[i].FullPath);

                foreach (string path in folderPath)
                {
                    if (path != null)
                    {
                        if (path == folderNameTemp)
                        {
                            break;
                        }

                        destinationFolder = Path.Combine(destinationFolder, path);
                        if (!Directory.Exists(destinationFolder))
                        {
                            Directory.CreateDirectory(destinationFolder);
                        }
                    }
                }

                destinationFolderFile = destinationFolder + Path.DirectorySeparatorChar + folderNameTemp + variables.ext;

                if (variables.stopExport)
                {
                    break;
                }

                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                variables.fileCountdisp = variables.fileCountdisp + 1;

                MailMessage out_message = null;
             
                if (variables.selectedFiles[i].Type == "dir")
                {
                    using MboxrdStorageReader mboxrdStorageReader = new MboxrdStorageReader(new FileStream(variables.selectedFiles[i].FullPath, FileMode.Open, FileAccess.Read), false);

                    if (variables.stopExport)
                    {
                        break;
                    }

                    try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message?.BodyEncoding = Encoding.UTF8; } catch { continue; }

                    while (out_message != null)
                    {
                        MapiMessage outMapiMessage = null;
                        string attachPath = null;

                        if (variables.stopExport)
                        {
                            break;
                        }
                        if (variables.productType == "1")
                        {
                            if (variables.emailCount >= 25)
                            {
                                break;
                            }
                        }

                        try
                        {
                            outMapiMessage = MapiMessage.FromMailMessage(out_message, MapiConversionOptions.UnicodeFormat);

                            if (outMapiMessage.Attachments.Count > 0)
                            {
                                 attachPath = Path.Combine(destinationFolder, "Attachments");
                                if (!Directory.Exists(attachPath))
                                {
                                    Directory.CreateDirectory(attachPath);
                                }
                            }
                        }
                        catch
                        {
                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            continue;
                        }

                        try
                        {   
                            if (!File.Exists(destinationFolderFile))
                            {
                                string tempStr = "\"Date\",\"Subject\",\"Body\",\"From:\",\"To:\",\"CC:\",\"Attachments:\",\"Attachments Path:\"";
                                File.WriteAllText(destinationFolderFile, tempStr, Encoding.UTF8);
                            }
                        }
                        catch
                        {
                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            continue;
                        }

                        string tempReturnVl = string.Empty;

                        try
                        {
                            tempReturnVl = GetCSVStringFromEmail(outMapiMessage, out_message, attachPath);

                            variables.item = out_message.Subject;
                            File.AppendAllText(destinationFolderFile, "\r\n");
                            File.AppendAllText(destinationFolderFile, tempReturnVl);
                        }
                        catch
                        {
                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            continue;
                        }

                        if (variables.stopExport)
                        {
                            break;
                        }

                        variables.emailCount = variables.emailCount + 1;

                        variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                        variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                        variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                        variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);

                        try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                    }
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    try { out_message = MailMessage.Load(variables.selectedFiles[i].FullPath); } catch { continue; }
                    
                    MapiMessage outMapiMessage = null;
                    string attachPath = null;

                    if (variables.stopExport)
                    {
                        break;
                    }
                    if (variables.productType == "1")
                    {
                        if (variables.emailCount >= 25)
                        {
                            break;
                        }
                    }

                    try
                    {
                        outMapiMessage = MapiMessage.FromMailMessage(out_message, MapiConversionOptions.UnicodeFormat);

                        if (outMapiMessage.Attachments.Count > 0)
                        {
                             attachPath = Path.Combine(destinationFolder, "Attachments");
                            if (!Directory.Exists(attachPath))
                            {
                                Directory.CreateDirectory(attachPath);
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }

                    try
                    {   
                        if (!File.Exists(destinationFolderFile))
                        {
                            string tempStr = "\"Date\",\"Subject\",\"Body\",\"From:\",\"To:\",\"CC:\",\"Attachments:\",\"Attachments Path:\"";
                            File.WriteAllText(destinationFolderFile, tempStr, Encoding.UTF8);
                        }
                    }
                    catch
                    {
                        continue;
                    }

                    string tempReturnVl = string.Empty;

                    try
                    {
                        tempReturnVl = GetCSVStringFromEmail(outMapiMessage, out_message, attachPath);


                        variables.item = out_message.Subject;
                        File.AppendAllText(destinationFolderFile, "\r\n");
                        File.AppendAllText(destinationFolderFile, tempReturnVl);
                    }
                    catch
                    {
                        continue;
                    }
                    
                    if (variables.stopExport)
                    {
                        break;
                    }

                    variables.emailCount = variables.emailCount + 1;

                    variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                    variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                    variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                    variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                }

                if (variables.stopExport)
                {
                    break;
                }

                variables.exportStatus = "Completed";
                
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                
                Log.WriteLog("Total Messages Converted : " + variables.emailCount.ToString());
                variables.fileCount = variables.fileCount + 1;
            }

            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : " + variables.destination);
        }

        public static FolderInfo rootfolder = new FolderInfo();
        public static FolderInfo roottemp = new FolderInfo();
        public static FolderInfo parentfolder = new FolderInfo();
        public static string imapParent = null;
        public static string imapSubParent = null;

        public static void savetoImap()
        {
            string rootFolderName = null;

            for (int i = 0; i < variables.selectedFiles.Count; i++)
            {
                if (variables.stopExport)
                {
                    break;
                }

                Log.WriteLog("\n");
                Log.WriteLog("Path : " + variables.selectedFiles[i].FullPath.ToString());

                variables.emailCount = 0;

                variables.folder = variables.selectedFiles[i].FullPath;

                variables.exportStatus = "In Progress";

                variables.emailCount = 0;

                variables.mboxfile = variables.selectedFiles[i].FullPath;

                rootFolderName = variables.rootname;

                ImapFolderInfo tmpFolderInfo = null;

                variables.imapClient.ExistFolder(rootFolderName, out tmpFolderInfo);
                if (tmpFolderInfo == null)
                {
                    variables.imapClient.CreateFolder(rootFolderName);
                    variables.imapClient.ListFolders(rootFolderName);
                    imapParent = rootFolderName;
                }
                else
                {
                    imapParent = tmpFolderInfo.Name;
                }
     
                string[] folderPath = null;

                if ((variables.selectedFiles[i].Type == "dir"))
                {
                    folderPath = variables.selectedFiles[i].Tag.Split(Path.DirectorySeparatorChar);
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    folderPath = variables.selectedFiles[i].Tag.Replace(Path.GetFileName(variables.selectedFiles[i].Tag),"").Split(Path.DirectorySeparatorChar);
                }

                foreach (string path in folderPath)
                {
                    if (path != null)
                    {
                        string imapFolderName = null;

                        if ((path.Contains("  ")))
                        {
                            string tmpFolderName = path.Replace("  ", " ");
                            imapFolderName = imapParent + "/" + tmpFolderName;
                        }
                        else
                        {
                            imapFolderName = imapParent + "/" + path;
                        }

                        ImapFolderInfo tmpFolderInfo2 = null;

                        variables.imapClient.ExistFolder(imapFolderName, out tmpFolderInfo2);
                        if (tmpFolderInfo2 == null)
                        {
                            variables.imapClient.SelectFolder(rootFolderName);
                            variables.imapClient.CreateFolder(imapFolderName);
                            imapParent = imapFolderName;
                        }
                        else
                        {
                            imapParent = tmpFolderInfo2.Name;
                        }
                    }
                }

                if (variables.stopExport)
                {
                    break;
                }

                MailMessage out_message = null;

                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                variables.mboxfilesList.Insert(variables.fileCount, variables.selectedFiles[i].FullPath);

                variables.fileCountdisp = variables.fileCountdisp + 1;

                if (variables.selectedFiles[i].Type == "dir")
                {
                    using MboxrdStorageReader mboxrdStorageReader = new MboxrdStorageReader(new FileStream(variables.selectedFiles[i].FullPath, FileMode.Open, FileAccess.Read), false);

                    if (variables.stopExport)
                    {
                        break;
                    }

                    try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message?.BodyEncoding = Encoding.UTF8; } catch { continue; }

                    while (out_message != null)
                    {
                        if (variables.stopExport)
                        {
                            break;
                        }
                        if (variables.productType == "1")
                        {
                            if (variables.emailCount >= 25)
                            {
                                break;
                            }
                        }
                        try
                        {
                            variables.item = out_message.Subject;
                            variables.imapClient.AppendMessage(imapParent, out_message);

                            variables.emailCount = variables.emailCount + 1;
                        }
                        catch
                        {
                            try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }
                            continue;
                        }

                        if (variables.stopExport)
                        {
                            break;
                        }

                        try { out_message = mboxrdStorageReader.ReadNextMessage(); out_message.BodyEncoding = Encoding.UTF8; } catch { continue; }

                        if (variables.stopExport)
                        {
                            break;
                        }

                        variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                        variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                        variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                        variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                    }
                }
                else if (variables.selectedFiles[i].Type == "file")
                {
                    try { out_message = MailMessage.Load(variables.selectedFiles[i].FullPath); } catch { continue; }

                    if (variables.stopExport)
                    {
                        break;
                    }
                    if (variables.productType == "1")
                    {
                        if (variables.emailCount >= 25)
                        {
                            break;
                        }
                    }

                    try
                    {
                        variables.item = out_message.Subject;
                        variables.imapClient.AppendMessage(imapParent, out_message);

                        variables.emailCount = variables.emailCount + 1;
                    }
                    catch
                    {
                        continue;
                    }

                    if (variables.stopExport)
                    {
                        break;
                    }

                    variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                    variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                    variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                    variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);
                }

                if (variables.stopExport)
                {
                    break;
                }

                variables.exportStatus = "Completed";

                variables.totExportedCountlist.Insert(variables.fileCount, variables.emailCount);
                variables.totContactCountlist.Insert(variables.fileCount, variables.contactCount);
                variables.totCalendarCountlist.Insert(variables.fileCount, variables.calendarCount);
                variables.exportStatlist.Insert(variables.fileCount, variables.exportStatus);

                Log.WriteLog("Total Messages Converted : " + variables.emailCount.ToString());
                variables.fileCount = variables.fileCount + 1;
                if (variables.stopExport)
                {
                    break;
                }
            }

            variables.exportStatus = "";
            Log.WriteLog("\n");
            Log.WriteLog("Destination Path : Check your " + variables.exportType + " account");
        }
        
        public static string GetCSVStringFromEmail(MapiMessage mapiMessageObj, MailMessage mailMessageObj, string strFolderPath)
        {
            string csvFormatStr = string.Empty;
            try
            {
                char tempCSVSep1 = '"'; // Quotation sep
                char tempCSVSep2 = ','; // Comma sep

                try
                {
                    DateTime tempCSVDateTime = mapiMessageObj.DeliveryTime;
                    csvFormatStr += tempCSVSep1 + tempCSVDateTime.ToString() + tempCSVSep1 + tempCSVSep2;
                }
                catch
                {
                    csvFormatStr += tempCSVSep1.ToString() + tempCSVSep1 + tempCSVSep2;
                }

                try
                {
                    csvFormatStr += tempCSVSep1 + mapiMessageObj.Subject.Replace("\"", "\"\"") + tempCSVSep1 + tempCSVSep2;
                }
                catch
                {
                    csvFormatStr += tempCSVSep1.ToString() + tempCSVSep1 + tempCSVSep2;
                }

                try
                {
                    string tempCSVBodyStr = mapiMessageObj.Body;
                    tempCSVBodyStr = tempCSVBodyStr.Replace("\"", "");

                    if (tempCSVBodyStr.Length > 32500)
                    {
                        tempCSVBodyStr = tempCSVBodyStr.Remove(32500);
                    }

                    csvFormatStr += tempCSVSep1 + tempCSVBodyStr + tempCSVSep1 + tempCSVSep2;
                }
                catch
                {
                    csvFormatStr += tempCSVSep1.ToString() + tempCSVSep1 + tempCSVSep2;
                }

                try
                {
                    string tempCSVFromStr = mapiMessageObj.SenderEmailAddress;
                    tempCSVFromStr = tempCSVFromStr.Replace("\"", "");
                    tempCSVFromStr = tempCSVFromStr.Replace(",", ";");

                    csvFormatStr += tempCSVSep1 + tempCSVFromStr + tempCSVSep1 + tempCSVSep2;
                }
                catch
                {
                    csvFormatStr += tempCSVSep1.ToString() + tempCSVSep1 + tempCSVSep2;
                }

                try
                {
                    string tempCSVToStr = mapiMessageObj.DisplayTo;
                    tempCSVToStr = tempCSVToStr.Replace("\"", "");
                    tempCSVToStr = tempCSVToStr.Replace(",", ";"); // Replacing comma due to csv format

                    csvFormatStr += tempCSVSep1 + tempCSVToStr + tempCSVSep1 + tempCSVSep2;
                }
                catch
                {
                    csvFormatStr += tempCSVSep1.ToString() + tempCSVSep1 + tempCSVSep2;
                }

                try
                {
                    string tempCSVCCStr = mapiMessageObj.DisplayCc;
                    tempCSVCCStr = tempCSVCCStr.Replace("\"", "");
                    tempCSVCCStr = tempCSVCCStr.Replace(",", ";"); // Replacing comma due to csv format

                    csvFormatStr += tempCSVSep1 + tempCSVCCStr + tempCSVSep1 + tempCSVSep2;
                }
                catch
                {
                    csvFormatStr += tempCSVSep1.ToString() + tempCSVSep1 + tempCSVSep2;
                }

                string strAttachmentList = string.Empty;

                try
                {
                    foreach (Aspose.Email.Mapi.MapiAttachment attachment in mapiMessageObj.Attachments)
                    {
                        string strName = string.Empty;

                        if (attachment.LongFileName != null)
                        {
                            strName = attachment.LongFileName;
                        }
                        else if (attachment.DisplayName != null)
                        {
                            strName = attachment.DisplayName;
                        }
                        else if (attachment.FileName != null)
                        {
                            strName = attachment.FileName;
                        }

                        if (strName.Length > 0)
                        {
                            strAttachmentList += strName;
                            strAttachmentList += "; ";

                            strName.Trim();

                            strName = strName.Replace(':', '_');
                            strName = strName.Replace('*', '_');
                            strName = strName.Replace('?', '_');
                            strName = strName.Replace('>', '_');
                            strName = strName.Replace('<', '_');
                            strName = strName.Replace('|', '_');
                            strName = strName.Replace('"', '_');
                            strName = strName.Replace('\\', '_');
                            strName = strName.Replace('/', '_');
                            strName = strName.Replace('\t', '_');
                            strName = strName.Replace('\n', '_');

                            try
                            {
                                string tmpAttachmentPath = strFolderPath + "/" + strName;
                                int tempFileNamingCounter = 0;
                                while (File.Exists(tmpAttachmentPath)) { tmpAttachmentPath = strFolderPath + "/" + Path.GetFileNameWithoutExtension(strName) + "_" + tempFileNamingCounter.ToString() + Path.GetExtension(strName); tempFileNamingCounter = tempFileNamingCounter + 1; }
                                attachment.Save(tmpAttachmentPath);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }

                    csvFormatStr += tempCSVSep1 + strAttachmentList + tempCSVSep1 + tempCSVSep2;
                }
                catch (Exception)
                {
                    csvFormatStr += tempCSVSep1.ToString() + tempCSVSep1 + tempCSVSep2;
                }
                try
                {
                    if (strAttachmentList.Length > 0)
                    {
                        csvFormatStr += tempCSVSep1 + strFolderPath + tempCSVSep1 + tempCSVSep2;
                        return csvFormatStr;
                    }
                    else
                    {

                        return csvFormatStr;
                    }
                }
                catch (Exception)
                {
                    return csvFormatStr;
                }
            }
            catch (Exception)
            {
                return csvFormatStr;
            }
        }

        public static string get_email_file_path_using_message(MapiMessage msg,int  message_num, string folder_name)
        {
            char[] invalid_chars = Path.GetInvalidFileNameChars();
            string email_file_name = "[" + message_num.ToString() + "]" + variables.ext;

            string tmpMsgSenderStr = "";
            string tmpMsgSubjectStr = "";

            if (msg.SenderSmtpAddress != null)
            {
                tmpMsgSenderStr = msg.SenderSmtpAddress;
            }

            if (msg.Subject != null)
            {
                tmpMsgSubjectStr = msg.Subject;
            }
            
            string tmpEMLFilePath;
            int cnt = message_num;
            DateTime msgDate = msg.DeliveryTime;
            int folderpathlen = folder_name.Length;
            int tmpEmailFileNameLength = email_file_name.Length + 1;

            tmpEMLFilePath = get_email_file_name(tmpMsgSenderStr, tmpMsgSubjectStr, msgDate, folderpathlen, tmpEmailFileNameLength, cnt);

            foreach (char invalid_char in invalid_chars)
            {
                tmpEMLFilePath = tmpEMLFilePath.Replace(invalid_char.ToString(), "_");
            }
            return folder_name + Path.DirectorySeparatorChar + tmpEMLFilePath + email_file_name;
        }

        public static string get_email_file_name(string msg_from, string msg_subject, DateTime msg_date, int folder_name_len, int pad_len, int count)
        {
            string email_filename = "";
            int msg_sub_len = msg_subject.Length;
            int padd_extra = 10; int mx_file_name = 259;
          
            if (variables.nameType == 0) /* Subject-DD-MM-YYYY */
            {
                int diff_len = folder_name_len + pad_len + msg_sub_len - mx_file_name;
                string res_date = "";
                res_date = msg_date.ToString("dd-MM-yyyy");
               
                if (diff_len <= 0) { email_filename = msg_subject + "-" + res_date ; }
                else { email_filename = msg_subject.Substring(0, msg_sub_len - diff_len) + "-" + res_date ; }
            }
            else if (variables.nameType == 1) /* From-Subject-YYYY-MM-DD */
            {
                int diff_len = folder_name_len + pad_len + msg_sub_len + padd_extra + 1 - mx_file_name;
                string res_date = "";
                res_date = msg_date.ToString("yyyy-MM-dd");
               
                if (diff_len <= 0) { email_filename = msg_from + "-" + msg_subject + "-" + res_date; }
                else { email_filename = msg_from + "-" + msg_subject.Substring(0, msg_sub_len - diff_len) + "-" + res_date; }
            }
            else if (variables.nameType == 2) /* From-Subject-DD-MM-YYYY */
            {
                int diff_len = folder_name_len + pad_len + msg_from.Length + msg_sub_len + padd_extra + 2 - mx_file_name;
                string res_date = "";
                res_date = msg_date.ToString("dd-MM-yyyy");

                if (diff_len <= 0) { email_filename = msg_from + "-" + msg_subject + "-" + res_date; }
                else { email_filename = msg_from + "-" + msg_subject.Substring(0, msg_sub_len - diff_len) + "-" + res_date; }
            }
            else if (variables.nameType == 3) /* DD-MM-YYYY-From-Subject */
            {
                int diff_len = folder_name_len + pad_len + msg_from.Length + msg_sub_len + padd_extra + 2 - mx_file_name;
                string res_date = "";
                res_date = msg_date.ToString("dd-MM-yyyy");

                if (diff_len <= 0) { email_filename = res_date + "-" + msg_from + "-" + msg_subject; }
                else { email_filename = res_date + "-" + msg_from + "-" + msg_subject.Substring(0, msg_sub_len - diff_len); }
            }
            else if (variables.nameType == 4) /* YYYY-MM-DD hh:mm:ss-From-Subject */
            {
                int diff_len = folder_name_len + pad_len + msg_from.Length + msg_sub_len + padd_extra + 2 - mx_file_name;
                string res_date = "";
                res_date = msg_date.ToString("yyyy-MM-dd hh:mm:ss");

                if (diff_len <= 0) { email_filename = res_date + "-" + msg_from + "-" + msg_subject; }
                else { email_filename = res_date + "-" + msg_from + "-" + msg_subject.Substring(0, msg_sub_len - diff_len); }
            }
            else if (variables.nameType == 5)   /* YYYY-MM-DD-hhmm */
            {
                int diff_len = folder_name_len + pad_len + msg_from.Length + msg_sub_len + padd_extra + 2 - mx_file_name;
                string res_date = "";
                res_date = msg_date.ToString("yyyy-MM-dd-hhmm");

                if (diff_len > 0) { email_filename = res_date; }
                else { email_filename = res_date; }
            }
            else if (variables.nameType == 6)  /* From-YYYY-MM-DD-hhmm */
            {
                int diff_len = folder_name_len + pad_len + msg_from.Length + msg_sub_len + padd_extra + 2 - mx_file_name;
                string res_date = "";
                res_date = msg_date.ToString("yyyy-MM-dd-hhmm");

                if (diff_len > 0) { email_filename = msg_from + "-" + res_date; }
                else { email_filename = msg_from + "-" + res_date; }
            }
            else if (variables.nameType == 7)  /* MM-DD-YYYY-Subject-From */
            {
                int diff_len = folder_name_len + pad_len + msg_from.Length + msg_sub_len + padd_extra + 2 - mx_file_name;
                string res_date = "";
                res_date = msg_date.ToString("MM-dd-yyyy");

                if (diff_len <= 0) { email_filename = res_date + "-" + msg_subject + "-" + msg_from; }
                else { email_filename = res_date + "-" + msg_subject.Substring(0, msg_sub_len - diff_len) + "-" + msg_from; }
            }
            else if (variables.nameType == 8)  /* YYYY-MM-DD-From-Subject */
            {
                int diff_len = folder_name_len + pad_len + msg_from.Length + msg_sub_len + padd_extra + 2 - mx_file_name;
                string res_date = "";
                res_date = msg_date.ToString("yyyy-MM-dd");

                if (diff_len <= 0) { email_filename = res_date + "-" + msg_from + "-" + msg_subject; }
                else { email_filename = res_date + "-" + msg_from + "-" + msg_subject.Substring(0, msg_sub_len - diff_len); }
            }
            else if (variables.nameType == 9)
            {
                 email_filename = "";
            }

            return email_filename;
        }

        public static void WaterMarkPdf(string strFile)
        {
            string newPdfPath = strFile.Remove(strFile.Length - 4);
            newPdfPath = newPdfPath + "1.pdf";

          
            PdfDocument PDFDoc = new PdfDocument(new PdfReader(strFile), new PdfWriter(newPdfPath));
            PdfCanvas canvas = new PdfCanvas(PDFDoc.GetFirstPage().NewContentStreamBefore(), new PdfResources(), PDFDoc);
            PdfFont font = PdfFontFactory.CreateFont(FontProgramFactory.CreateFont(iText.IO.Font.Constants.StandardFonts.HELVETICA));

            int n = PDFDoc.GetNumberOfPages();
            for (int i = 1; i <= n; i++)
            {
                PdfCanvas canvas1 = new PdfCanvas(PDFDoc.GetPage(i));
                canvas1.SetFillColor(ColorConstants.RED);
                iText.Layout.Element.Paragraph p = new iText.Layout.Element.Paragraph("BelvoTo Demo Version").SetFont(font).SetFontSize(35);
                canvas1.SaveState();
                PdfExtGState gs1 = new PdfExtGState();
                gs1.SetFillOpacity(0.5f);
                canvas1.SetExtGState(gs1);
                new Canvas(canvas1, PDFDoc, PDFDoc.GetDefaultPageSize()).ShowTextAligned(p, 297, 450, 1, TextAlignment.CENTER, VerticalAlignment.TOP, 0);
                canvas1.RestoreState();
            }


            PDFDoc.Close();
            File.Delete(strFile);
            File.Move(newPdfPath, strFile);
            File.Delete(newPdfPath);
        }
       
        public struct structCVC
        {
            public string col0;
            public string col1;
            public string col2;
        };
    }
}
