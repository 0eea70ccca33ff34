using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Linq;
using VideoPlayer;

namespace BelviNo
{
    /// <summary>
    /// The study storage: one XML document of groups, sets and cards in the Studies folder, and a
    /// data folder for imported files. A card face is a XAML canvas element holding one element per
    /// asset (text box, image or media) with its place and size.
    /// </summary>
    public static class Storage
    {
        public const string StorageFile = "storage.xml";
        public const string DataFolder = "data";
        public const string RestoreFolder = "restore";
        public const string RestorePointFormat = "yyyyMMddHHmmss";
        public const double CardWidth = 400;
        public const double CardHeight = 307.87;

        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XName TextTag = Xaml + "RichTextBox";
        private static readonly XName ParagraphTag = Xaml + "Paragraph";
        private static readonly XName RunTag = Xaml + "Run";
        private static readonly XName ImageTag = Xaml + "Image";
        private static readonly XName MediaTag = Xaml + "Media";

        private static XDocument document = new XDocument(new XElement("Storage"));
        private static bool isDirty;

        private static StorageSystem Files
        {
            get { return StorageSystemLocal.Instance; }
        }

        /// <summary>
        /// Unsaved changes: set here, or an item that is dirty.
        /// </summary>
        public static bool IsDirty
        {
            get { return isDirty || ModifiedItemsContainer.Items.Count > 0; }
            set
            {
                isDirty = value;
                if (!value)
                    ModifiedItemsContainer.Items.Clear();
            }
        }

        public static List<CardGroup> Load()
        {
            document = new XDocument(new XElement("Storage"));
            if (Files.FileExists(StorageFile))
                using (Stream stream = Files.OpenFileForReading(StorageFile))
                    document = XDocument.Load(stream);
            return document.Root.Elements(CardGroup.GroupTag).Select(e => new CardGroup(e)).ToList();
        }

        public static void Save()
        {
            Files.CreateDirectory(string.Empty);
            using (Stream stream = Files.OpenFileForWriting(StorageFile))
                document.Save(stream);
            IsDirty = false;
        }

        public static CardGroup CreateCardGroup(string name)
        {
            var element = new XElement(CardGroup.GroupTag);
            document.Root.Add(element);
            return new CardGroup(element) { Name = name };
        }

        private static XElement Face(XElement cardElement, bool isFront)
        {
            return cardElement.Elements().ElementAt(isFront ? 0 : 1);
        }

        #region Card faces

        public static Canvas LoadCardFace(XElement cardElement, bool isFront)
        {
            var canvas = new Canvas { Width = CardWidth, Height = CardHeight };
            foreach (XElement asset in Face(cardElement, isFront).Elements())
            {
                FrameworkElement element = null;
                if (asset.Name == TextTag)
                    element = LoadTextAsset(asset);
                else if (asset.Name == ImageTag)
                {
                    string url = (string)asset.Attribute("Url");
                    string file = url != null && Files.FileExists(Path.Combine(DataFolder, LinkedFileName(url))) ? LinkedFileName(url) : (string)asset.Attribute("File");
                    element = new ImageAsset(url, file);
                }
                else if (asset.Name == MediaTag)
                {
                    string url = (string)asset.Attribute("Url");
                    element = url != null ? new MediaPlayer(new Uri(url, UriKind.RelativeOrAbsolute)) : new MediaPlayer((string)asset.Attribute("File"));
                }
                if (element == null)
                    continue;
                // An imported text box has no size: it takes that of its text.
                element.Width = (double?)asset.Attribute("Width") ?? double.NaN;
                element.Height = (double?)asset.Attribute("Height") ?? double.NaN;
                Canvas.SetLeft(element, (double?)asset.Attribute("Canvas.Left") ?? 0);
                Canvas.SetTop(element, (double?)asset.Attribute("Canvas.Top") ?? 0);
                canvas.Children.Add(element);
            }
            return canvas;
        }

        public static void SaveCardFace(XElement cardElement, Canvas canvas, bool isFront)
        {
            if (canvas == null)
                return;
            XElement face = Face(cardElement, isFront);
            face.RemoveNodes();
            foreach (FrameworkElement element in canvas.Children)
            {
                XElement asset = null;
                var rtb = element as RichTextBox;
                var image = element as ImageAsset;
                var media = element as MediaPlayer;
                if (rtb != null)
                    asset = TextAsset(rtb);
                else if (image != null)
                    asset = new XElement(ImageTag, new XAttribute("Width", image.Width), new XAttribute("Height", image.Height),
                        image.ImageUrl != null ? new XAttribute("Url", image.ImageUrl) : new XAttribute("File", image.ImageFile));
                else if (media != null)
                    asset = new XElement(MediaTag, new XAttribute("Width", media.Width), new XAttribute("Height", media.Height),
                        media.FileName != null ? new XAttribute("File", media.FileName) : new XAttribute("Url", media.Url.OriginalString));
                if (asset == null)
                    continue;
                asset.SetAttributeValue("Canvas.Left", Canvas.GetLeft(element));
                asset.SetAttributeValue("Canvas.Top", Canvas.GetTop(element));
                face.Add(asset);
            }
        }

        /// <summary>
        /// Adds the text box as a text asset of the face element.
        /// </summary>
        public static void SaveTextAsset(XElement faceElement, RichTextBox rtb)
        {
            faceElement.Add(TextAsset(rtb));
        }

        /// <summary>
        /// The text of each text box of the face, a line per paragraph, read from the XML alone.
        /// </summary>
        public static List<string> GetCardFaceText(XElement cardElement, bool isFront)
        {
            return Face(cardElement, isFront).Elements(TextTag)
                .Select(t => string.Join("\n", t.Elements(ParagraphTag).Select(p => string.Concat(p.Elements(RunTag).Select(r => (string)r.Attribute("Text"))))))
                .ToList();
        }

        private static XElement TextAsset(RichTextBox rtb)
        {
            var asset = new XElement(TextTag);
            if (!double.IsNaN(rtb.Width))
                asset.Add(new XAttribute("Width", rtb.Width), new XAttribute("Height", rtb.Height));
            foreach (Paragraph paragraph in rtb.Blocks.OfType<Paragraph>())
            {
                var p = new XElement(ParagraphTag);
                foreach (Run run in paragraph.Inlines.OfType<Run>())
                {
                    var r = new XElement(RunTag, new XAttribute("Text", run.Text));
                    object value;
                    if ((value = run.ReadLocalValue(TextElement.FontFamilyProperty)) is FontFamily)
                        r.Add(new XAttribute("FontFamily", ((FontFamily)value).Source));
                    if ((value = run.ReadLocalValue(TextElement.FontSizeProperty)) is double)
                        r.Add(new XAttribute("FontSize", (double)value));
                    if ((value = run.ReadLocalValue(TextElement.ForegroundProperty)) is SolidColorBrush)
                        r.Add(new XAttribute("Foreground", ((SolidColorBrush)value).Color.ToString()));
                    if ((value = run.ReadLocalValue(TextElement.FontWeightProperty)) is FontWeight)
                        r.Add(new XAttribute("FontWeight", (FontWeight)value == FontWeights.Bold ? "Bold" : "Normal"));
                    if ((value = run.ReadLocalValue(TextElement.FontStyleProperty)) is FontStyle)
                        r.Add(new XAttribute("FontStyle", (FontStyle)value == FontStyles.Italic ? "Italic" : "Normal"));
                    if (run.ReadLocalValue(Inline.TextDecorationsProperty) == TextDecorations.Underline)
                        r.Add(new XAttribute("TextDecorations", "Underline"));
                    p.Add(r);
                }
                asset.Add(p);
            }
            return asset;
        }

        private static RichTextBox LoadTextAsset(XElement asset)
        {
            var rtb = new RichTextBox { BorderThickness = new Thickness(0), Background = new SolidColorBrush(Colors.Transparent) };
            foreach (XElement p in asset.Elements(ParagraphTag))
            {
                var paragraph = new Paragraph();
                foreach (XElement r in p.Elements(RunTag))
                {
                    var run = new Run { Text = (string)r.Attribute("Text") };
                    if (r.Attribute("FontFamily") != null)
                        run.FontFamily = new FontFamily((string)r.Attribute("FontFamily"));
                    if (r.Attribute("FontSize") != null)
                        run.FontSize = (double)r.Attribute("FontSize");
                    if (r.Attribute("Foreground") != null)
                        run.Foreground = new SolidColorBrush(Settings.ToColor((string)r.Attribute("Foreground")));
                    if (r.Attribute("FontWeight") != null)
                        run.FontWeight = (string)r.Attribute("FontWeight") == "Bold" ? FontWeights.Bold : FontWeights.Normal;
                    if (r.Attribute("FontStyle") != null)
                        run.FontStyle = (string)r.Attribute("FontStyle") == "Italic" ? FontStyles.Italic : FontStyles.Normal;
                    if (r.Attribute("TextDecorations") != null)
                        run.TextDecorations = TextDecorations.Underline;
                    paragraph.Inlines.Add(run);
                }
                rtb.Blocks.Add(paragraph);
            }
            new RTBController(rtb);
            return rtb;
        }

        #endregion

        #region Data files

        /// <summary>
        /// Stores a file under the given name in the data folder.
        /// </summary>
        public static bool ImportFile(Stream stream, string fileName)
        {
            try
            {
                Files.CreateDirectory(DataFolder);
                using (Stream file = Files.OpenFileForWriting(Path.Combine(DataFolder, fileName)))
                    stream.CopyTo(file);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static Stream OpenDataFileForReading(string fileName)
        {
            return Files.OpenFileForReading(Path.Combine(DataFolder, fileName));
        }

        /// <summary>
        /// The name under which the copy of a linked image is kept in the data folder.
        /// </summary>
        public static string LinkedFileName(string url)
        {
            return "linked-" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url)));
        }

        /// <summary>
        /// The addresses of the images inserted by URL.
        /// </summary>
        public static List<string> LinkedImageAssets
        {
            get { return document.Descendants(ImageTag).Select(e => (string)e.Attribute("Url")).Where(u => u != null).Distinct().ToList(); }
        }

        public static List<string> LoadedLinkedImageAssets
        {
            get { return LinkedImageAssets.Where(u => Files.FileExists(Path.Combine(DataFolder, LinkedFileName(u)))).ToList(); }
        }

        public static List<string> UnloadedLinkedImageAssets
        {
            get { return LinkedImageAssets.Except(LoadedLinkedImageAssets).ToList(); }
        }

        #endregion

        /// <summary>
        /// The restore points, each a folder named by its time.
        /// </summary>
        public static List<DateTime> GetRestorePointList()
        {
            return Files.GetDirectoryNames(RestoreFolder)
                .Select(n => DateTime.ParseExact(n, RestorePointFormat, CultureInfo.InvariantCulture))
                .OrderBy(t => t)
                .ToList();
        }
    }
}
