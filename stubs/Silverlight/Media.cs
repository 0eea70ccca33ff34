// Stand-in for Silverlight 5's media types (System.Windows.Media, .Imaging, .Animation, Shapes,
// Printing). Nothing is drawn: Render leaves pixels blank, and a bitmap reads only its size.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };
        public static bool operator ==(Color x, Color y) => x.A == y.A && x.R == y.R && x.G == y.G && x.B == y.B;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object o) => o is Color c && c == this;
        public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;
        public override string ToString() => "#" + A.ToString("X2") + R.ToString("X2") + G.ToString("X2") + B.ToString("X2");
    }

    public static class Colors
    {
        public static Color Black => Color.FromArgb(255, 0, 0, 0);
        public static Color Blue => Color.FromArgb(255, 0, 0, 255);
        public static Color Brown => Color.FromArgb(255, 165, 42, 42);
        public static Color Cyan => Color.FromArgb(255, 0, 255, 255);
        public static Color DarkGray => Color.FromArgb(255, 169, 169, 169);
        public static Color Gray => Color.FromArgb(255, 128, 128, 128);
        public static Color Green => Color.FromArgb(255, 0, 128, 0);
        public static Color LightGray => Color.FromArgb(255, 211, 211, 211);
        public static Color Magenta => Color.FromArgb(255, 255, 0, 255);
        public static Color Orange => Color.FromArgb(255, 255, 165, 0);
        public static Color Purple => Color.FromArgb(255, 128, 0, 128);
        public static Color Red => Color.FromArgb(255, 255, 0, 0);
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
        public static Color White => Color.FromArgb(255, 255, 255, 255);
        public static Color Yellow => Color.FromArgb(255, 255, 255, 0);
    }

    public class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class GradientStop : DependencyObject
    {
        public Color Color { get; set; }
        public double Offset { get; set; }
    }

    public class GradientStopCollection : PresentationFrameworkCollection<GradientStop> { }

    [ContentProperty("GradientStops")]
    public class LinearGradientBrush : Brush
    {
        public GradientStopCollection GradientStops { get; } = new GradientStopCollection();
    }

    public class FontFamily
    {
        public FontFamily(string familyName) { Source = familyName; }
        public string Source { get; }
        public override bool Equals(object o) => o is FontFamily f && f.Source == Source;
        public override int GetHashCode() => Source?.GetHashCode() ?? 0;
        public override string ToString() => Source;
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public class GeneralTransform : DependencyObject
    {
        public virtual Point Transform(Point point) => point;
    }

    public class Transform : GeneralTransform { }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
        public override Point Transform(Point point) => new Point(point.X + X, point.Y + Y);
    }

    public class ScaleTransform : Transform
    {
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
        public override Point Transform(Point point) => new Point(point.X * ScaleX, point.Y * ScaleY);
    }

    public class Geometry : DependencyObject { }

    public class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
    }

    public class ImageSource : DependencyObject { }

    public static class VisualTreeHelper
    {
        public static DependencyObject GetChild(DependencyObject reference, int childIndex) => ((UIElement)reference).VisualChildren.ElementAt(childIndex);
        public static int GetChildrenCount(DependencyObject reference) => (reference as UIElement)?.VisualChildren.Count() ?? 0;
        public static DependencyObject GetParent(DependencyObject reference) => (reference as UIElement)?.parent;
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }

        // Reads the size from a PNG or JPEG header; anything else is not an image.
        public void SetSource(Stream streamSource)
        {
            var data = new MemoryStream();
            streamSource.CopyTo(data);
            ReadSize(data.ToArray());
        }

        internal void ReadSize(byte[] b)
        {
            if (b.Length > 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                PixelWidth = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                PixelHeight = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                return;
            }
            if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
                for (int i = 2; i + 9 < b.Length;)
                {
                    if (b[i] != 0xFF) break;
                    int marker = b[i + 1], len = (b[i + 2] << 8) | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        PixelHeight = (b[i + 5] << 8) | b[i + 6];
                        PixelWidth = (b[i + 7] << 8) | b[i + 8];
                        return;
                    }
                    i += 2 + len;
                }
            throw new Exception("The image format is not recognised.");
        }
    }

    public class BitmapImage : BitmapSource
    {
        private Task<byte[]> download;

        public BitmapImage() { }

        public BitmapImage(Uri uriSource)
        {
            // A relative URI fails at once here with a network error; Silverlight resolves it
            // against the application package's location.
            download = uriSource.IsAbsoluteUri && uriSource.IsFile ? Task.Run(() => File.ReadAllBytesAsync(uriSource.LocalPath))
                : uriSource.IsAbsoluteUri ? new HttpClient().GetByteArrayAsync(uriSource)
                : Task.FromException<byte[]>(new Exception("AG_E_NETWORK_ERROR"));
        }

        // A URL image is fetched; once it is read, the image that shows it is told on the UI thread.
        internal void WhenLoaded(Action opened, Action failed)
        {
            if (download == null) return;
            download.ContinueWith(t => System.Windows.Threading.Dispatcher.Current.BeginInvoke(() =>
            {
                Exception error = t.Exception?.GetBaseException();
                if (error == null)
                    try { ReadSize(t.Result); } catch (Exception e) { error = e; }
                if (error == null) opened();
                else failed();
            }));
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            Pixels = new int[pixelWidth * pixelHeight];
        }

        public int[] Pixels { get; }

        // The renderer stand-in: nothing is drawn, the pixels stay blank.
        public void Render(UIElement element, Transform transform) { }

        /// <summary>
        /// Empty body, so nothing happens; in Silverlight this asks for the bitmap to be redrawn.
        /// </summary>
        public void Invalidate() { }
    }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        public event EventHandler Completed;
        internal void RaiseCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class DoubleAnimation : Timeline
    {
        public double? To { get; set; }
    }

    public class TimelineCollection : PresentationFrameworkCollection<Timeline> { }

    // Begin sets each animation's end value at once and reports completion through the dispatcher.
    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        public static readonly DependencyProperty TargetNameProperty = DependencyProperty.RegisterAttached("TargetName", typeof(string), typeof(Storyboard), null);
        public static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Storyboard), null);

        internal NameScope names;

        public TimelineCollection Children { get; } = new TimelineCollection();

        public void Begin()
        {
            foreach (var a in Children.OfType<DoubleAnimation>())
            {
                if (names == null || !(names.TryGetValue((string)a.GetValue(TargetNameProperty), out var t) && t is DependencyObject target) || a.To == null) continue;
                var dp = DependencyProperty.Find(target.GetType(), ((PropertyPath)a.GetValue(TargetPropertyProperty)).Path);
                target.SetValue(dp, a.To.Value);
            }
            Dispatcher.BeginInvoke(RaiseCompleted);
        }

        /// <summary>
        /// Empty body, so the values set by Begin stay; Silverlight's Stop returns the animated
        /// properties to their values from before the animation.
        /// </summary>
        public void Stop() { }
    }
}

namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
    }

    public class Rectangle : Shape { }

    public class Path : Shape
    {
        public Geometry Data { get; set; }
    }
}

namespace System.Windows.Printing
{
    public class PrintPageEventArgs : EventArgs
    {
        public UIElement PageVisual { get; set; }
        public bool HasMorePages { get; set; }
    }

    public class EndPrintEventArgs : EventArgs
    {
        public Exception Error { get; internal set; }
    }

    // The printer stand-in: each page's visual is kept in Headless.User.PrintedPages.
    public class PrintDocument
    {
        public event EventHandler<PrintPageEventArgs> PrintPage;
        public event EventHandler<EndPrintEventArgs> EndPrint;

        /// <summary>
        /// Runs at once with no print dialog; Silverlight shows the dialog first and allows Print
        /// only from a user-initiated action.
        /// </summary>
        public void Print(string documentName)
        {
            Exception error = null;
            try
            {
                PrintPageEventArgs page;
                do
                {
                    page = new PrintPageEventArgs();
                    PrintPage?.Invoke(this, page);
                    Headless.User.PrintedPages.Add(page.PageVisual);
                } while (page.HasMorePages);
            }
            catch (Exception e) { error = e; }
            EndPrint?.Invoke(this, new EndPrintEventArgs { Error = error });
        }
    }
}
