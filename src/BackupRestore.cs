// Written by its issue; throws until then.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelviNo
{
    public class BackupRestore : ChildWindow
    {
        public event EventHandler<BackupRestoreArgs> Done;
        public bool Backup() { throw new NotImplementedException(); }
        public bool Restore(DateTime? time) { throw new NotImplementedException(); }
        public bool Delete(DateTime? time) { throw new NotImplementedException(); }
        public void ImportIsolatedStorage() { throw new NotImplementedException(); }
        public void ExportIsolatedStorage() { throw new NotImplementedException(); }
    }
}
