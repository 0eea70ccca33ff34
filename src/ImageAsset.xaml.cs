using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Browser;
using System.Windows.Threading;

namespace BelviNo
{
  public partial class ImageAsset : UserControl
  {
    /// <summary>
    /// Only consulted when ImageFile is null; ImageFile takes precedence when both are set.
    /// </summary>
    public String ImageUrl { get; set; }
    public String ImageFile { get; set; }

    public ImageAsset()
    {
      InitializeComponent();
    }

    public ImageAsset(String imageUrl, String imageFile) : this()
    {
      ImageUrl  = imageUrl;
      ImageFile = imageFile;
    }

    /// <summary>
    /// Raised once the image has either loaded or failed, after the loading indicator is hidden.
    /// </summary>
    public event EventHandler StateChanged;

    // Size the image appropriately to fit in the container.

    public void FitToSize(Size container)
    {
      // Apparently, we need to explicitly and manually calculate the aspect ratio here.
    
      Size s = new Size();

      BitmapImage IS = Image.Source as BitmapImage;

      // An image that could not be read has no size to fit to; it keeps the size it has.
      if (IS == null || IS.PixelWidth == 0)
        return;

      // Get aspect ratio and requested size.

      s = new Size(IS.PixelWidth, IS.PixelHeight);

      double Ha, Wa;

      // Resize the graphic so it can fit inside the target, with aspect ratio preserved.

      if (s.Width > container.Width)
        {
            // Width is scaled first; the height check then runs on the already reduced size, so
            // both limits hold. Example: 800x400 into 400x100 gives 400x200, then 200x100.
            Wa = container.Width / s.Width;
            s.Width *= Wa;
            s.Height *= Wa;
        }

      if (s.Height > container.Height)
        {
          Ha = container.Height / s.Height;
          s.Width *= Ha;
          s.Height *= Ha;
        }

      // Only ever shrinks: an image smaller than the container keeps its pixel size.
      Width  = s.Width;
      Height = s.Height;
    }

    private void UserControl_Loaded(object Sender, RoutedEventArgs E)
    {
      if (ImageFile != null)
        {
          try
            {
              BitmapImage I = new BitmapImage();

              using (var Data = Storage.OpenDataFileForReading(ImageFile))
                {
                  I.SetSource(Data);
                }
          
              Image.Source = I;

              // Deferred so subscribers to StateChanged see the control after Loaded has finished,
              // matching the asynchronous timing of the URL path.
              Dispatcher.BeginInvoke(() => ImageLoaded(this, null));
            }
          catch  // We failed to load the file, we need an alternative image!
            {
              Dispatcher.BeginInvoke(() => ImageLoadError(this, null));
            }
        }
      else if (ImageUrl != null)
        {
          // Handlers are attached before Source is set so a fast open or failure is not missed.
          Image.ImageOpened += ImageLoaded;
          Image.ImageFailed += ImageLoadError;

          Image.Source = new BitmapImage(new Uri(ImageUrl, UriKind.RelativeOrAbsolute));
        }
    }

    private void ImageLoaded(Object Sender, RoutedEventArgs E)
    {
      Loading.Visibility = Visibility.Collapsed;
      Image.Visibility   = Visibility.Visible;

      if (StateChanged != null)
        StateChanged(this, new EventArgs()); 
    }

    private void ImageLoadError(Object Sender, ExceptionRoutedEventArgs E)
    {
      // Shows whichever source was actually tried, using the same precedence as loading.
      if (ImageFile != null)  // We couldn't memory load the file, report it.
        {
          BrokenUrl.Text = ImageFile;
        }
      else  // We couldn't load the external file, report it.
        {
          BrokenUrl.Text = ImageUrl;
        }

      Loading.Visibility = Visibility.Collapsed;
      Failed.Visibility  = Visibility.Visible;

      if (StateChanged != null)
        StateChanged(this, new EventArgs()); 
    }
  }
}
