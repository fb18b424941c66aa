// Replacement for Aspose.Email's IMAP client (a paid library, not used here), handing on to
// MailKit. Folder names use "/" as the program does; a name that ends with it names the same
// folder, as IMAP has it. Only the members that the program calls.
using System;
using System.Collections.Generic;
using System.Linq;
using MailKit;
using MailKit.Security;

namespace Aspose.Email.Clients
{
    public enum SecurityOptions
    {
        Auto
    }
}

namespace Aspose.Email.Clients.Imap
{
    public class ImapFolderInfo
    {
        internal ImapFolderInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class ImapFolderInfoCollection : List<ImapFolderInfo>
    {
    }

    public class ImapClient : IDisposable
    {
        private readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();

        /// <summary>
        /// The securityOptions argument is ignored, and MailKit's automatic TLS choice with a fixed
        /// 60-second timeout is always used; Aspose's client applies the SecurityOptions value
        /// passed to it.
        /// </summary>
        public ImapClient(string host, int port, string username, string password, SecurityOptions securityOptions)
        {
            client.Timeout = 60000;
            client.Connect(host, port, SecureSocketOptions.Auto);
            client.Authenticate(username, password);
        }

        public bool ExistFolder(string folderName, out ImapFolderInfo folderInfo)
        {
            try
            {
                folderInfo = new ImapFolderInfo(client.GetFolder(folderName.TrimEnd('/')).FullName);
                return true;
            }
            catch (FolderNotFoundException)
            {
                folderInfo = null;
                return false;
            }
        }

        public void CreateFolder(string folderName)
        {
            folderName = folderName.TrimEnd('/');
            int separator = folderName.LastIndexOf('/');
            IMailFolder parent = separator < 0 ? client.GetFolder(client.PersonalNamespaces[0]) : client.GetFolder(folderName.Substring(0, separator));
            parent.Create(folderName.Substring(separator + 1), true);
        }

        public ImapFolderInfoCollection ListFolders(string folderName)
        {
            ImapFolderInfoCollection folders = new ImapFolderInfoCollection();
            folders.AddRange(client.GetFolder(folderName).GetSubfolders().Select(f => new ImapFolderInfo(f.FullName)));
            return folders;
        }

        public void SelectFolder(string folderName)
        {
            client.GetFolder(folderName).Open(FolderAccess.ReadWrite);
        }

        public string AppendMessage(string folderName, MailMessage message)
        {
            UniqueId? uid = client.GetFolder(folderName).Append(message.Message);
            return uid?.ToString();
        }

        public void Dispose()
        {
            if (client.IsConnected)
            {
                client.Disconnect(true);
            }
            client.Dispose();
        }
    }
}
