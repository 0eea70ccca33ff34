using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Windows.Controls;

namespace BelviNo
{
    /// <summary>
    /// Keeps copies of the images inserted by URL in the data folder, where LoadCardFace finds them.
    /// </summary>
    public partial class LinkedImagesWindow : ChildWindow
    {
        public LinkedImagesWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the window while each unloaded image is downloaded; one that cannot be had stays
        /// unloaded. The downloads come back on the UI thread.
        /// </summary>
        public async void LoadLinkedImages()
        {
            List<string> urls = Storage.UnloadedLinkedImageAssets;
            ProgressBar.Maximum = urls.Count;
            Show();
            using (var client = new HttpClient())
                foreach (string url in urls)
                {
                    try
                    {
                        Storage.ImportFile(new MemoryStream(await client.GetByteArrayAsync(url)), Storage.LinkedFileName(url));
                    }
                    catch (Exception)
                    {
                    }
                    ProgressBar.Value++;
                }
            Close();
        }

        public void UnloadLinkedImages()
        {
            foreach (string url in Storage.LoadedLinkedImageAssets)
                StorageSystemLocal.Instance.DeleteFile(Path.Combine(Storage.DataFolder, Storage.LinkedFileName(url)));
        }
    }
}
