/*
 * Event data holding an integer kind and a success flag, both fixed when constructed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace BelviNo
{
    public class BackupRestoreArgs : System.EventArgs
    {
        public readonly int Type;
        public readonly bool Success;

        /// <summary>
        /// Stores both values as given, with no range check on type.
        /// </summary>
        public BackupRestoreArgs(int type, bool success)
        {
            Type = type;
            Success = success;
        }
    }
}
