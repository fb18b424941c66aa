// Stand-in for Aspose.Email's PersonalStorage (PST). No served package writes Outlook stores, so
// this keeps the folder tree in memory and writes each added item into the .pst file at once, as
// a line of plain text: folder path, item kind (the folder's container class where it has one),
// subject, so disposing the store has nothing left to write. Only the members that the program
// calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public class PersonalStorage : IDisposable
    {
        private readonly string fileName;

        private PersonalStorage(string fileName)
        {
            this.fileName = fileName;
            RootFolder = new FolderInfo(this, null, null);
        }

        public FolderInfo RootFolder { get; }

        public static PersonalStorage Create(string fileName, FileFormatVersion version)
        {
            File.WriteAllText(fileName, "# PersonalStorage stand-in listing, not an Outlook store: folder path, item kind, subject\n");
            return new PersonalStorage(fileName);
        }

        internal void WriteItem(string folderPath, string kind, string subject)
        {
            File.AppendAllText(fileName, folderPath + "\t" + kind + "\t" + subject + "\n");
        }

        public void Dispose()
        {
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly string path;
        private readonly string containerClass;
        private readonly List<FolderInfo> subFolders = new List<FolderInfo>();

        public FolderInfo()
        {
        }

        internal FolderInfo(PersonalStorage storage, string path, string containerClass)
        {
            this.storage = storage;
            this.path = path;
            this.containerClass = containerClass;
        }

        public FolderInfo GetSubFolder(string name)
        {
            return subFolders.FirstOrDefault(f => f.path == Combine(name));
        }

        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, null);
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            FolderInfo folder = new FolderInfo(storage, Combine(name), containerClass);
            subFolders.Add(folder);
            return folder;
        }

        public void AddMessage(MapiMessage message)
        {
            AddMapiMessageItem(message);
        }

        public void AddMapiMessageItem(IMapiMessageItem item)
        {
            storage.WriteItem(path, containerClass ?? "IPM.Note", item.Subject);
        }

        private string Combine(string name)
        {
            return path == null ? name : path + "/" + name;
        }
    }
}
