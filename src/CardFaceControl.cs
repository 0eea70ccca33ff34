/*
 * Receives files dropped on the control and checks each file's extension, skipping any file that
 * is not .jpg, .gif or .png.
 */
using System;
using System.IO;
using System.Windows.Controls;
using System.Windows;

namespace BelviNo
{
    public class CardFaceControl : Control
    {
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);

            // The cast expects the drop data to be a FileInfo array, which is what a file drop
            // supplies.
            var files = (FileInfo[])e.Data.GetData(DataFormats.FileDrop);

            foreach (FileInfo file in files)
            {
                if (!AcceptFile(file.Extension))
                    continue;

                file.OpenRead().Dispose();
            }
        }

        /// <summary>
        /// The comparison ignores case, so ".PNG" matches. The extension includes its leading dot,
        /// as FileInfo.Extension gives it.
        /// </summary>
        private Boolean AcceptFile(String extension)
        {
            return extension.Equals(".jpg", StringComparison.OrdinalIgnoreCase) ||
                    extension.Equals(".gif", StringComparison.OrdinalIgnoreCase) ||
                    extension.Equals(".png", StringComparison.OrdinalIgnoreCase);
        }
        void StartDrawingSequence()
        {

        }
        void ContinueDrawingSequence()
        {

        }
    }
}
