using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace BelviNo
{
    /// <summary>
    /// Makes, restores and deletes restore points (each a copy of the whole storage in a folder of
    /// the restore folder named by its time) and moves the storage to and from isolated storage.
    /// The work runs through the dispatcher once the caller has shown the window; Done then tells
    /// its type (1 backup, 2 restore, 3 delete, 4 import, 5 export) and outcome.
    /// </summary>
    public partial class BackupRestore : ChildWindow
    {
        public event EventHandler<BackupRestoreArgs> Done;

        public BackupRestore()
        {
            InitializeComponent();
        }

        private static StorageSystem Local
        {
            get { return StorageSystemLocal.Instance; }
        }

        public bool Backup()
        {
            return Run(1, () => Copy(Local, string.Empty, Local, PointFolder(DateTime.Now)));
        }

        public bool Restore(DateTime? time)
        {
            return time != null && Run(2, () =>
            {
                Local.DeleteFile(Storage.StorageFile);
                Local.DeleteDirectory(Storage.DataFolder);
                Copy(Local, PointFolder(time.Value), Local, string.Empty);
            });
        }

        public bool Delete(DateTime? time)
        {
            return time != null && Run(3, () => Local.DeleteDirectory(PointFolder(time.Value)));
        }

        public void ImportIsolatedStorage()
        {
            Show();
            Run(4, () => Copy(StorageSystemIsolated.Instance, string.Empty, Local, string.Empty));
        }

        public void ExportIsolatedStorage()
        {
            Show();
            Run(5, () => Copy(Local, string.Empty, StorageSystemIsolated.Instance, string.Empty));
        }

        private static string PointFolder(DateTime time)
        {
            return Path.Combine(Storage.RestoreFolder, time.ToString(Storage.RestorePointFormat, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Copies every file under from into to; a copy of the whole storage leaves the restore
        /// points out.
        /// </summary>
        private static void Copy(StorageSystem source, string from, StorageSystem destination, string to)
        {
            source.DumpDirectory(file =>
            {
                string name = file.Substring(from.Length).TrimStart(Path.DirectorySeparatorChar);
                if (from.Length == 0 && name.StartsWith(Storage.RestoreFolder + Path.DirectorySeparatorChar))
                    return;
                string target = Path.Combine(to, name);
                destination.CreateDirectory(Path.GetDirectoryName(target));
                destination.CopyFrom(source, file, target);
            }, from);
        }

        private bool Run(int type, Action work)
        {
            Dispatcher.BeginInvoke(() =>
            {
                bool success = true;
                try
                {
                    work();
                }
                catch (Exception)
                {
                    success = false;
                }
                Message.Text = success ? Locale.Done : Locale.Failed;
                OKButton.IsEnabled = true;
                if (Done != null)
                    Done(this, new BackupRestoreArgs(type, success));
            });
            return true;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
