/*
 * Tests of the card face designer, each driving the running program through the Headless user.
 * Every test first opens a card: OpenCard builds one group, set and card in storage, and Reopen
 * loads and selects them. Text boxes, images, media and symbols are then inserted through the
 * ribbon and checked on the face canvases. Insert answers a ribbon menu and, when given an answer,
 * the prompt window. UploadImage and the drop tests feed files that Write and Png put into the
 * test's home folder, and Pump or PumpUntil runs before assertions that read thumbnails, loaded
 * images or selection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using Headless;
using VideoPlayer;
using Xunit;

namespace BelviNo.Tests
{
    public class CardDesignerTests : AppTest
    {
        [Fact]
        public void SelectingACardShowsItsFacesAndClickingAPaneMakesItsDesignerActive()
        {
            Card card = OpenCard();
            // Stage is the designer's PART_Canvas. It holds the face's own canvas as its only
            // child and takes its background from Settings, so the very same brush objects are
            // expected.
            Assert.Same(card.FrontFace.Canvas, Stage(Main.DesignerFront).Children.Single());
            Assert.Same(card.BackFace.Canvas, Stage(Main.DesignerBack).Children.Single());
            Assert.Same(Settings.Instance.CardFrontBackground, Stage(Main.DesignerFront).Background);
            Assert.Same(Settings.Instance.CardBackBackground, Stage(Main.DesignerBack).Background);

            // Before any pane is clicked, an inserted text box goes on the front face.
            User.Click(User.Find<Button>(Main.RibbonGroupInsert));
            Assert.IsType<RichTextBox>(card.FrontFace.Canvas.Children.Single());
            // The text box went to the front designer, which stays active until the back pane is
            // clicked; switching panes also clears the front designer's selection.
            Assert.Same(Main.DesignerFront, Main.CardFaceDesigner);
            User.Click(Main.CardBackFacePane);
            Assert.Same(Main.DesignerBack, Main.CardFaceDesigner);
            Assert.Null(Main.DesignerFront.SelectedElement);
        }

        [Fact]
        public void TypedLinesBecomeParagraphsAndEachChangeRebuildsTheThumbnail()
        {
            Card card = OpenCard();
            RichTextBox rtb = InsertTextBox();
            Assert.Same(rtb, card.FrontFace.Canvas.Children.Single());
            // Clearing both dirty flags first makes the check below prove that the typing set
            // them.
            card.FrontFace.IsDirty = card.IsDirty = false;
            // The newline makes a second paragraph, and Pump lets the thumbnail rebuild before it
            // is read.
            User.Type(rtb, "one\ntwo");
            Pump();
            Assert.Equal(new[] { "one", "two" }, rtb.Blocks.Cast<Paragraph>().Select(p => ((Run)p.Inlines.Single()).Text));
            Assert.NotNull(card.FrontFace.Thumbnail);
            Assert.True(card.FrontFace.IsDirty && card.IsDirty);

            // A break typed after the bold "w" of "two" splits that run; the runs around it stay,
            // and the new line keeps its formatting.
            rtb.Selection.Select(rtb.ContentStart.GetPositionAtOffset(5, LogicalDirection.Forward), rtb.ContentStart.GetPositionAtOffset(6, LogicalDirection.Forward));
            User.Click(Main.btnBold);
            rtb.Selection.Select(rtb.Selection.End, rtb.Selection.End);
            User.Type(rtb, "\nx");
            var lines = rtb.Blocks.Cast<Paragraph>().Select(p => p.Inlines.Cast<Run>().ToList()).ToList();
            // "tw" stays on its line, and the rest of the run, "o", moves to the new line behind
            // the typed "x". The bold runs are therefore "w" and the "x" typed after it.
            Assert.Equal(new[] { "one", "tw", "xo" }, lines.Select(l => string.Concat(l.Select(r => r.Text))));
            Assert.Equal(new[] { "w", "x" }, lines.SelectMany(l => l).Where(r => r.FontWeight == FontWeights.Bold).Select(r => r.Text));

            // The text box's right-click menu lists exactly these three style names, as plain
            // strings.
            User.RightClick(rtb);
            Assert.Equal(new[] { "Bold", "Italic", "Underline" }, Menu().ItemsSource.Cast<string>());
        }

        [Fact]
        public void FontControlsApplyToTheSelectedTextAndShowItsState()
        {
            OpenCard();
            RichTextBox rtb = InsertTextBox();
            // Inserting a text box shows the Font group.
            Assert.Equal(Visibility.Visible, Main.GroupFont.Visibility);
            User.Type(rtb, "word");
            rtb.SelectAll();
            // Items[2] of the font and colour lists are expected to be Georgia and red, and the
            // size is picked by its value 24.0.
            User.Pick(Main.CBoxFonts, Main.CBoxFonts.Items[2]);
            User.Pick(Main.cmbFontSizes, 24.0);
            User.Pick(Main.CBoxFontColors, Main.CBoxFontColors.Items[2]);
            Run run = (Run)((Paragraph)rtb.Blocks.Single()).Inlines.Single();
            Assert.Equal(("Georgia", 24.0, Colors.Red), (run.FontFamily.Source, run.FontSize, ((SolidColorBrush)run.Foreground).Color));

            // The colour picker's drop-down list of brushes. Picking one sets that very brush
            // object as the run's foreground.
            ComboBoxEx brushes = User.Find<ComboBoxEx>(Main.ColorPicker);
            User.Pick(brushes, brushes.Items[0]);
            Assert.Same(brushes.Items[0], run.Foreground);
            User.Click(User.Find<Button>(Main.ColorPicker));
            ChildWindow window = User.Window<ChildWindow>();
            ColorPicker picker = (ColorPicker)window.Content;
            var raised = new List<string>();
            picker.SelectedColorChanging += (s, e) => raised.Add("changing " + e.SelectedColor);
            picker.SelectedColorChanged += (s, e) => raised.Add("changed " + e.SelectedColor);
            // Hue 120 with saturation and value 1 is pure green in HSV, so the last two events
            // report #FF00FF00, changing before changed. The earlier slider moves may raise events
            // of their own, hence TakeLast.
            picker.HueSlider.Value = 120;
            picker.SaturationSlider.Value = 1;
            picker.ValueSlider.Value = 1;
            Assert.Equal(new[] { "changing #FF00FF00", "changed #FF00FF00" }, raised.TakeLast(2));
            // Closing the window applies the colour to the selected run and adds its brush to the
            // end of the list, where it becomes the selected brush.
            window.Close();
            Assert.Equal(Color.FromArgb(255, 0, 255, 0), ((SolidColorBrush)run.Foreground).Color);
            Assert.Same(Main.ColorPicker.SelectedBrush, brushes.Items.Last());

            // Bold is not applied yet. After Bold is picked from the context menu, reselecting the
            // text makes the toggle show the run's state.
            Assert.False(Main.btnBold.IsChecked);
            User.RightClick(rtb);
            User.Pick(Menu(), "Bold");
            rtb.SelectAll();
            Assert.True(Main.btnBold.IsChecked);

            // A fresh, empty text box has no font to show, so the font list clears its selection.
            InsertTextBox();
            Assert.Null(Main.CBoxFonts.SelectedItem);
        }

        [Fact]
        public void TheBoldItalicAndUnderlineTogglesFormatTheSelectedText()
        {
            OpenCard();
            RichTextBox rtb = InsertTextBox();
            User.Type(rtb, "word");
            rtb.SelectAll();
            // Each toggle applies to the whole selected "word", which stays one run. A second
            // Underline click removes the decoration, leaving TextDecorations null.
            User.Click(Main.btnBold);
            User.Click(Main.btnItalic);
            User.Click(Main.btnUnderline);
            Run run = (Run)((Paragraph)rtb.Blocks.Single()).Inlines.Single();
            Assert.Equal((FontWeights.Bold, FontStyles.Italic, TextDecorations.Underline), (run.FontWeight, run.FontStyle, run.TextDecorations));
            User.Click(Main.btnUnderline);
            Assert.Null(run.TextDecorations);
        }

        [Fact]
        public void PressingSelectsDraggingMovesCornersResizeAndTheAssetGroupFitsAndDeletes()
        {
            Card card = OpenCard();
            ImageAsset image = UploadImage();
            Assert.Equal(Visibility.Visible, Main.RibbonGroupAsset.LayoutRoot.Visibility);
            // A click on the bare stage clears the selection and hides the asset group that the
            // uploaded image had shown.
            User.Click(Stage(Main.DesignerFront));
            Assert.Null(Main.DesignerFront.SelectedElement);
            Assert.Equal(Visibility.Collapsed, Main.RibbonGroupAsset.LayoutRoot.Visibility);

            card.FrontFace.IsDirty = false;
            // Pressing selects the image and the move shifts it by (30, 20). Pump runs before the
            // dirty flag is read.
            User.Press(image, new Point(10, 10));
            User.Move(image, new Point(40, 30));
            User.Release(image);
            Assert.Same(image, Main.DesignerFront.SelectedElement);
            Pump();
            Assert.True(card.FrontFace.IsDirty);
            var thumbs = User.Descendants(Named<Canvas>(Main.DesignerFront, "ContentSurface")).OfType<Thumb>().ToList();
            // thumbs[0] and thumbs[3] act as the top-left and bottom-right corners. From (30, 20)
            // at 400 by 200, the first drag gives (40, 25) at 390 by 195, and the second grows
            // that to 410 by 225.
            Drag(thumbs[0], 10, 5);
            Drag(thumbs[3], 20, 30);
            Assert.Equal(new Rect(40, 25, 410, 225), new Rect(Canvas.GetLeft(image), Canvas.GetTop(image), image.Width, image.Height));
            // The bottom-right thumb follows the new corner at (450, 250), sitting 4 to the left
            // of it and 4 above it.
            Assert.Equal(new Point(446, 246), new Point(Canvas.GetLeft(thumbs[3]), Canvas.GetTop(thumbs[3])));

            // Fit returns the image to 400 by 200, its size at upload, and Delete removes it from
            // the face.
            User.Click(Main.RibbonGroupAsset.BtnFitAsset);
            Assert.Equal(new Size(400, 200), new Size(image.Width, image.Height));
            User.Click(Main.RibbonGroupAsset.BtnDeleteAsset);
            Assert.Empty(card.FrontFace.Canvas.Children);
        }

        [Fact]
        public void ImagesAreUploadedOrLinkedAndAnUnreadableOneShowsItsAddress()
        {
            OpenCard();
            // An 800 by 400 PNG header, which the upload shows at 400 by 200.
            string png = Png("a.png", 800, 400);
            ImageAsset image = UploadImage();
            Assert.Equal("Image Files|*.jpg;*.jpeg;*.png", User.LastFilter);
            // Uploading copies the file byte for byte into the storage data folder, under the name
            // kept in ImageFile.
            Assert.Equal(File.ReadAllBytes(png), File.ReadAllBytes(StudiesPath(Storage.DataFolder, image.ImageFile)));
            Assert.Equal((400.0, 200.0, Visibility.Visible), (image.Width, image.Height, image.Image.Visibility));

            // A linked image keeps its address in ImageUrl and has no ImageFile. It loads
            // asynchronously, so the test pumps until it shows.
            Insert(Main.RibbonGroupInsert.BtnInsertImage, "Use an Existing Image URL", new Uri(png).AbsoluteUri);
            var linked = (ImageAsset)Main.DesignerFront.SelectedElement;
            Host.PumpUntil(() => linked.Image.Visibility == Visibility.Visible);
            Assert.Equal((new Uri(png).AbsoluteUri, null), (linked.ImageUrl, linked.ImageFile));

            // The address of a file that does not exist ends in the Failed view, which shows that
            // address.
            string missing = new Uri(Path.Combine(Home, "missing.png")).AbsoluteUri;
            Insert(Main.RibbonGroupInsert.BtnInsertImage, "Use an Existing Image URL", missing);
            var broken = (ImageAsset)Main.DesignerFront.SelectedElement;
            Host.PumpUntil(() => broken.Failed.Visibility == Visibility.Visible);
            Assert.Equal(missing, broken.BrokenUrl.Text);

            // A blank answer inserts nothing, leaving only the uploaded, the linked and the broken
            // image.
            Insert(Main.RibbonGroupInsert.BtnInsertImage, "Use an Existing Image URL", " ");
            Assert.Equal(3, Main.DesignerFront.Canvas.Children.Count);
        }

        [Fact]
        public void MediaIsUploadedOrLinkedAndPlays()
        {
            OpenCard();
            User.Click(Main.CardFrontPane);
            // Three bytes under an .mp4 name get uploaded: the file is copied into the data folder
            // and the player starts playing.
            User.PickFile = Write("clip.mp4", new byte[] { 1, 2, 3 });
            Insert(Main.RibbonGroupInsert.BtnInsertMedia, "Upload Media");
            var player = (MediaPlayer)Main.DesignerFront.SelectedElement;
            Assert.Equal("Media Files|*.wmv;*.mp3;*.mp4", User.LastFilter);
            Assert.True(File.Exists(StudiesPath(Storage.DataFolder, player.FileName)));
            Assert.Equal(MediaElementState.Playing, player.Media.CurrentState);

            // A linked media address reaches the player's source unchanged.
            Insert(Main.RibbonGroupInsert.BtnInsertMedia, "Use an Existing Media URL", "file:///clip.wmv");
            player = (MediaPlayer)Main.DesignerFront.SelectedElement;
            Assert.Equal("file:///clip.wmv", player.Media.Source.OriginalString);
            Assert.Equal(MediaElementState.Playing, player.Media.CurrentState);
        }

        [Fact]
        public void DroppedImagesAndMediaAreImportedAndOtherFilesIgnored()
        {
            Card card = OpenCard();
            // The extension decides the kind, ignoring case. .PNG and .jpg become images, .mp3
            // becomes media and .txt is skipped. The one-byte .jpg cannot load, so it shows its
            // file name in the broken view at 200 by 120.
            User.DropFiles(Main.DesignerBack, Png("a.PNG", 10, 10), Write("b.mp3", new byte[1]), Write("c.txt", new byte[1]), Write("d.jpg", new byte[1]));
            Pump();
            var elements = card.BackFace.Canvas.Children.ToList();
            Assert.Equal(new[] { typeof(ImageAsset), typeof(MediaPlayer), typeof(ImageAsset) }, elements.Select(e => e.GetType()));
            Assert.Equal(Visibility.Visible, ((ImageAsset)elements[0]).Image.Visibility);
            var broken = (ImageAsset)elements[2];
            Assert.Equal((broken.ImageFile, 200.0, 120.0), (broken.BrokenUrl.Text, broken.Width, broken.Height));
            // Dropping files on the back designer makes it the active one.
            Assert.Same(Main.DesignerBack, Main.CardFaceDesigner);
        }

        [Fact]
        public void SymbolPopupInsertsAtTheSelectionMovesClosesAndHidesForOtherElements()
        {
            OpenCard();
            RichTextBox rtb = InsertTextBox();
            User.Type(rtb, "ab");
            // A collapsed caret between "a" and "b", where the symbol goes.
            rtb.Selection.Select(rtb.ContentStart.GetPositionAtOffset(1, LogicalDirection.Forward), rtb.ContentStart.GetPositionAtOffset(1, LogicalDirection.Forward));
            ToggleButton toggle = Main.RibbonGroupInsert.BtnInsertSymbol;
            User.Click(toggle);
            // The symbol popup is the only open popup, and it opens at (80, 80).
            Popup popup = User.OpenPopups.Single();
            var symbols = (SymbolsControl)popup.Child;
            Assert.Equal(new Point(80, 80), new Point(popup.HorizontalOffset, popup.VerticalOffset));
            User.Pick(symbols.ListBox, "π");
            Assert.Equal("aπb", ((Paragraph)rtb.Blocks.Single()).Inlines.Cast<Run>().Aggregate("", (t, r) => t + r.Text));

            // Dragging the popup by (20, 10) moves its offsets from (80, 80) to (100, 90). Its
            // button then closes it and unchecks the toggle.
            User.Press(symbols, new Point(5, 5));
            User.Move(symbols, new Point(25, 15));
            User.Release(symbols);
            Assert.Equal(new Point(100, 90), new Point(popup.HorizontalOffset, popup.VerticalOffset));
            User.Click(User.Find<Button>(symbols));
            Assert.False(popup.IsOpen || toggle.IsChecked == true);

            // With the popup reopened, a click on the stage deselects the text box: the popup
            // closes and the toggle is hidden.
            User.Click(toggle);
            User.Click(Stage(Main.DesignerFront));
            Assert.False(popup.IsOpen);
            Assert.Equal(Visibility.Collapsed, toggle.Visibility);
        }

        [Fact]
        public void SavedFacesComeBackWithTheirElementsTextsFontsPlacesAndSizes()
        {
            OpenCard();
            RichTextBox rtb = InsertTextBox();
            User.Type(rtb, "one\ntwo");
            rtb.SelectAll();
            User.Pick(Main.CBoxFonts, Main.CBoxFonts.Items[2]);
            User.RightClick(rtb);
            User.Pick(Menu(), "Bold");
            // Moves the text box by (30, 20) from the origin, which is where Reopen finds it.
            User.Press(rtb, new Point(0, 0));
            User.Move(rtb, new Point(30, 20));
            User.Release(rtb);
            // The 100 by 50 PNG goes on the back face, and Pump lets the drop finish before
            // saving.
            User.DropFiles(Main.DesignerBack, Png("a.png", 100, 50));
            Pump();
            App.Save(false);

            // Reopen reloads the groups from storage, so the card and its elements below are
            // rebuilt from the saved data, not the objects just edited.
            Card card = Reopen();
            var text = (RichTextBox)card.FrontFace.Canvas.Children.Single();
            // The text box was never resized, so 200 by 100 is the size it was inserted with.
            Assert.Equal(new Rect(30, 20, 200, 100), new Rect(Canvas.GetLeft(text), Canvas.GetTop(text), text.Width, text.Height));
            var runs = text.Blocks.Cast<Paragraph>().Select(p => (Run)p.Inlines.Single()).ToList();
            Assert.Equal(new[] { "one", "two" }, runs.Select(r => r.Text));
            // The font and Bold set on the whole selection come back on both lines.
            Assert.All(runs, r => Assert.Equal(("Georgia", FontWeights.Bold), (r.FontFamily.Source, r.FontWeight)));
            var image = (ImageAsset)card.BackFace.Canvas.Children.Single();
            // Pumping after reopening lets the image load and become visible at its 100 by 50
            // size.
            Pump();
            Assert.Equal((100.0, 50.0, Visibility.Visible), (image.Width, image.Height, image.Image.Visibility));
        }

        /// <summary>
        /// One group with one set holding one card, saved through Storage rather than the UI, then
        /// opened as a user would open it.
        /// </summary>
        private Card OpenCard()
        {
            CardGroup group = Storage.CreateCardGroup("Group");
            group.AddCardSet().AddCard();
            group.Save();
            Storage.Save();
            return Reopen();
        }

        private Card Reopen()
        {
            // Browser.Load reads the groups back, and Single fails unless there is exactly one
            // group with one set. Clicking the set's name selects it, and Pump lets its card faces
            // reach the designers.
            Browser.Load();
            CardSet set = Browser.CardGroups.Single().CardSets.Single();
            User.Click(NameText(set));
            Pump();
            return set.Cards[0];
        }

        private ImageAsset UploadImage()
        {
            // Clicking the front pane first makes the front designer receive the image. PickFile
            // is what the file dialog returns.
            User.Click(Main.CardFrontPane);
            User.PickFile = Png("a.png", 800, 400);
            Insert(Main.RibbonGroupInsert.BtnInsertImage, "Upload an Image");
            return (ImageAsset)Main.DesignerFront.SelectedElement;
        }

        /// <summary>
        /// Opens the button's menu and picks an item. A non-null answer is typed into the prompt
        /// window that the item opens and confirmed with OK.
        /// </summary>
        private void Insert(ButtonBase button, string item, string answer = null)
        {
            User.Click(button);
            User.Pick(Menu(), item);
            if (answer != null)
            {
                var prompt = User.Window<PromptWindow>();
                User.Type(prompt.AnswerText, answer);
                User.Click(prompt.OKButton);
            }
            Pump();
        }

        /// <summary>
        /// Press with no point, then Move to (x, y): the thumb moves by x and y, as the corner
        /// trace in the resize test shows.
        /// </summary>
        private static void Drag(Thumb thumb, double x, double y)
        {
            User.Press(thumb);
            User.Move(thumb, new Point(x, y));
            User.Release(thumb);
        }


        /// <summary>
        /// The canvas named PART_Canvas inside a designer, which holds the face canvas and shows
        /// its background.
        /// </summary>
        private static Canvas Stage(CardFaceDesigner designer) => Named<Canvas>(designer, "PART_Canvas");

        /// <summary>
        /// Writes only the start of a PNG: the four signature bytes, then the width and height as
        /// big-endian integers at offsets 16 and 20, with all other bytes left zero. BitConverter
        /// gives little-endian bytes on usual hardware, so Reverse makes them big-endian; for
        /// example, 800 becomes 00 00 03 20.
        /// </summary>
        private string Png(string name, int width, int height)
        {
            var data = new byte[32];
            new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(data, 0);
            BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(data, 16);
            BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(data, 20);
            return Write(name, data);
        }

        private string Write(string name, byte[] data)
        {
            // Files go in the test's home folder, which Dispose deletes.
            string path = Path.Combine(Home, name);
            File.WriteAllBytes(path, data);
            return path;
        }
    }
}
