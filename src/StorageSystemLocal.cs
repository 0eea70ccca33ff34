/*
 * Implements StorageSystem on the local file system, resolving every relative path under a Studies
 * folder in the user's Documents directory. One lazily created instance is shared through
 * Instance. Existence checks come before deletes, size queries, directory creation and listings,
 * so a missing target gives no action, zero or an empty list. Both space requests return true for
 * any amount.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BelviNo
{
    public class StorageSystemLocal : StorageSystem
    {
        /// <summary>
        /// Created on the first read of Instance and reused on every read after that.
        /// </summary>
        private static StorageSystem instance;
        public static StorageSystem Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new StorageSystemLocal();
                }

                return instance;
            }
        }

        /// <summary>
        /// Private, so the only instance comes from Instance.
        /// </summary>
        private StorageSystemLocal()
        {

        }

        /// <summary>
        /// FileMode.Open throws if the file does not exist.
        /// </summary>
        public override FileStream OpenFileForReading(string path)
        {
            return new FileStream(GetPath(path), FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// FileMode.Create replaces an existing file or makes a new one. The containing folder must
        /// already exist.
        /// </summary>
        public override FileStream OpenFileForWriting(string path)
        {
            return new FileStream(GetPath(path), FileMode.Create, FileAccess.Write);
        }

        /// <summary>
        /// For example, "deck1\cards.xml" becomes Documents\Studies\deck1\cards.xml. Every public
        /// member passes its argument through here.
        /// </summary>
        private string GetPath(string path)
        {
            string fullPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            fullPath = Path.Combine(fullPath, "Studies");
            fullPath = Path.Combine(fullPath, path);
            return fullPath;
        }

        public override void DeleteFile(string path)
        {
            if (FileExists(path))
            {
                File.Delete(GetPath(path));
            }
        }

        public override bool FileExists(string path)
        {
            return File.Exists(GetPath(path));
        }

        /// <summary>
        /// Returns 0 for both a missing file and an empty one, so callers cannot tell the two apart
        /// by size.
        /// </summary>
        public override long GetFileSize(string path)
        {
            if (FileExists(path))
            {
                FileInfo info = new FileInfo(GetPath(path));
                return info.Length;
            }
            return 0;
        }

        public override void CreateDirectory(string path)
        {
            if (!DirectoryExists(path))
                Directory.CreateDirectory(GetPath(path));
        }

        /// <summary>
        /// The true argument deletes recursively, removing all files and subfolders.
        /// </summary>
        public override void DeleteDirectory(string path)
        {
            if (DirectoryExists(path))
                Directory.Delete(GetPath(path), true);
        }

        public override bool DirectoryExists(string path)
        {
            return Directory.Exists(GetPath(path));
        }

        /// <summary>
        /// Returns bare file names, not full paths. A missing directory gives an empty list instead
        /// of an exception.
        /// </summary>
        public override IEnumerable<string> GetFileNames(string path)
        {
            List<string> names = new List<string>();
            if (DirectoryExists(path))
                foreach (string filePath in Directory.EnumerateFiles(GetPath(path)))
                    names.Add(Path.GetFileName(filePath));

            return names;
        }

        /// <summary>
        /// Path.GetFileName on a directory path yields its last segment, so these are also bare
        /// names.
        /// </summary>
        public override IEnumerable<string> GetDirectoryNames(string path)
        {
            List<string> names = new List<string>();
            if (DirectoryExists(path))
                foreach (string directoryPath in Directory.EnumerateDirectories(GetPath(path)))
                    names.Add(Path.GetFileName(directoryPath));

            return names;
        }

        /// <summary>
        /// No limit is checked, so every amount is granted.
        /// </summary>
        public override bool RequestFreeSpace(long amount)
        {
            return true;
        }

        public override bool RequestTotalSpace(long amount)
        {
            return true;
        }
    }
}
