/*
 * Routes the program's file and folder operations to the application's isolated store. One object
 * serves them all: Instance creates it on first use and then returns it each time. Reads open
 * existing files and writes create or truncate them. Deleting a folder empties it file by file and
 * subfolder by subfolder before removing it. Space requests check the current quota and free space
 * first, and ask for more only when those fall short.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;

namespace BelviNo
{
    /// <summary>
    /// Single shared instance over the application's isolated store; every path is taken relative
    /// to the store's root.
    /// </summary>
    public class StorageSystemIsolated : StorageSystem
    {
        private static StorageSystem instance;
        public static StorageSystem Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StorageSystemIsolated();
                }

                return instance;
            }
        }

        private readonly IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication();

        private StorageSystemIsolated()
        {

        }

        public override FileStream OpenFileForReading(string path)
        {
            return store.OpenFile(path, FileMode.Open, FileAccess.Read);
        }

        public override FileStream OpenFileForWriting(string path)
        {
            // FileMode.Create truncates an existing file, so a writer always starts from empty
            // content.
            return store.OpenFile(path, FileMode.Create, FileAccess.Write);
        }

        public override void DeleteFile(string path)
        {
            if (FileExists(path))
                store.DeleteFile(path);
        }

        public override bool FileExists(string path)
        {
            return store.FileExists(path);
        }

        public override long GetFileSize(string path)
        {
            // A missing file reports 0, the same as an empty one.
            if (!FileExists(path))
                return 0;
            using (FileStream stream = OpenFileForReading(path))
                return stream.Length;
        }

        public override void CreateDirectory(string path)
        {
            store.CreateDirectory(path);
        }

        public override void DeleteDirectory(string path)
        {
            // The store removes only empty folders, so their contents go first.
            if (!DirectoryExists(path))
                return;
            foreach (string name in GetFileNames(path))
                store.DeleteFile(Path.Combine(path, name));
            foreach (string name in GetDirectoryNames(path))
                DeleteDirectory(Path.Combine(path, name));
            store.DeleteDirectory(path);
        }

        public override bool DirectoryExists(string path)
        {
            return store.DirectoryExists(path);
        }

        public override IEnumerable<string> GetFileNames(string path)
        {
            // Lists the entries directly inside path. The names come back without the folder,
            // which is why DeleteDirectory joins them to path again.
            return store.GetFileNames(Path.Combine(path, "*"));
        }

        public override IEnumerable<string> GetDirectoryNames(string path)
        {
            return store.GetDirectoryNames(Path.Combine(path, "*"));
        }

        public override bool RequestFreeSpace(long amount)
        {
            // Asks for a quota that leaves exactly amount free: quota 100, free 30 and amount 50
            // request 100 - 30 + 50 = 120. IncreaseQuotaTo returns false if the user declines.
            return store.AvailableFreeSpace >= amount || store.IncreaseQuotaTo(store.Quota - store.AvailableFreeSpace + amount);
        }

        public override bool RequestTotalSpace(long amount)
        {
            // Measures the whole quota, not the free part.
            return store.Quota >= amount || store.IncreaseQuotaTo(amount);
        }
    }
}
