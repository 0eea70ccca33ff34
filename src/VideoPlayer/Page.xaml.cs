using System;
using System.Windows;
using System.Windows.Controls;

namespace VideoPlayer
{
    /// <summary>
    /// A media element that reports when its media opened or failed.
    /// </summary>
    public partial class Page : UserControl
    {
        public Page()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler MediaOpened;

        public event EventHandler<ExceptionRoutedEventArgs> MediaFailed;

        private void Media_MediaOpened(object sender, RoutedEventArgs e)
        {
            if (MediaOpened != null)
                MediaOpened(this, e);
        }

        private void Media_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            if (MediaFailed != null)
                MediaFailed(this, e);
        }
    }

    /// <summary>
    /// Plays a media file kept in storage, or the media at an address.
    /// </summary>
    public class MediaPlayer : Page
    {
        public MediaPlayer(string fileName)
        {
            FileName = fileName;
            Loaded += (s, e) => Media.SetSource(BelviNo.Storage.OpenDataFileForReading(FileName));
        }

        public MediaPlayer(Uri url)
        {
            Url = url;
            Media.Source = url;
        }

        public string FileName { get; private set; }

        public Uri Url { get; private set; }
    }
}
