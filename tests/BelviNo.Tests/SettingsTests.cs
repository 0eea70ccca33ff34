/*
 * Tests the settings window and the storage tools reached from the browser and settings: colour
 * pickers that recolour card backgrounds at once, OK, Cancel and reset, backup and restore points,
 * export to and import from isolated storage, linked images fetched over HTTP, and bulk card
 * formatting. OpenSettings opens the window from the toolbar, PickColour chooses a solid brush by
 * colour in a picker's combo box, and SaveGroup adds a saved group and reloads the browser.
 * Several steps finish in the background and are checked only after Pump.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Headless;
using Xunit;

namespace BelviNo.Tests
{
    public class SettingsTests : AppTest
    {
        [Fact]
        public void SettingsShowRecolourAtOnceAndAreTakenOnOkUndoneOnCancelAndReset()
        {
            SettingsWindow settings = OpenSettings();
            var front = (LinearGradientBrush)Settings.Instance.CardFrontBackground;
            // The end-stop picker starts with the colour of the front background's second gradient
            // stop.
            Assert.Equal(front.GradientStops[1].Color, ((SolidColorBrush)settings.FrontBkgndBrushStop.SelectedBrush).Color);
            Assert.True(settings.optPlayNormal.IsChecked);
            // Picks change the live brushes before OK: the same front brush object now starts red
            // and the back brush ends blue.
            PickColour(settings.FrontBkgndBrushStart, Colors.Red);
            PickColour(settings.BackBkgndBrushStop, Colors.Blue);
            Assert.Same(front, Settings.Instance.CardFrontBackground);
            Assert.Equal(Colors.Red, front.GradientStops[0].Color);
            Assert.Equal(Colors.Blue, ((LinearGradientBrush)Settings.Instance.CardBackBackground).GradientStops[1].Color);
            // Cancel puts back the white start colour.
            User.Click(settings.CancelButton);
            Assert.Equal(Colors.White, ((LinearGradientBrush)Settings.Instance.CardFrontBackground).GradientStops[0].Color);

            settings = OpenSettings();
            User.Click(settings.chkPrompt);
            User.Click(settings.optPlaySpaced);
            User.Click(settings.chkCheckLinkedImages);
            User.Click(settings.OKButton);
            Assert.True(Settings.Instance.AutoPrompt);
            Assert.False(Settings.Instance.PlayMode);
            Assert.False(Settings.Instance.CheckLinkedImages);
            string saved = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IsolatedStorage", "ApplicationSettings.json");
            // OK writes the settings to ApplicationSettings.json, where a true Boolean appears as
            // a type-and-value pair.
            Assert.Contains("\"System.Boolean\",\"True\"", File.ReadAllText(saved));

            settings = OpenSettings();
            PickColour(settings.FrontBkgndBrushStart, Colors.Red);
            // Reset asks first: Cancel keeps the red pick, while OK shows msg.this_action and
            // restores white both in the settings and in the open picker.
            User.Answer = MessageBoxResult.Cancel;
            User.Click(settings.BtnResetSettings);
            Assert.Equal(Colors.Red, ((LinearGradientBrush)Settings.Instance.CardFrontBackground).GradientStops[0].Color);
            User.Answer = MessageBoxResult.OK;
            User.Click(settings.BtnResetSettings);
            Assert.Equal(msg.this_action, User.Messages.Last());
            Assert.Equal(Colors.White, ((LinearGradientBrush)Settings.Instance.CardFrontBackground).GradientStops[0].Color);
            Assert.Equal(Colors.White, ((SolidColorBrush)settings.FrontBkgndBrushStart.SelectedBrush).Color);
        }

        [Fact]
        public void BackupMakesAPointOfTheWholeStorageThatRestorePutsBackAndDeleteRemoves()
        {
            SaveGroup("Kept");
            // a.png goes into the backup; b.png is added after it and must be gone after the
            // restore.
            Storage.ImportFile(new MemoryStream(new byte[] { 1 }), "a.png");
            User.Click(Browser.BtnBackup);
            BackupRestore window = User.Window<BackupRestore>();
            Pump();
            // The backup leaves exactly one restore point.
            DateTime point = Storage.GetRestorePointList().Single();
            Assert.Equal(Locale.Done, window.Message.Text);
            User.Click(window.OKButton);
            SaveGroup("Later");
            Storage.ImportFile(new MemoryStream(new byte[] { 2 }), "b.png");

            SettingsWindow settings = OpenSettings();
            // Restore and Delete with no point picked open no BackupRestore window.
            User.Click(settings.btnRestore);
            User.Click(settings.btnDelete);
            Assert.Null(User.Window<BackupRestore>());
            User.Pick(settings.lbPoints, point);
            User.Click(settings.btnRestore);
            // Restoring empties the tree at once; after Pump it holds only the group saved before
            // the backup.
            Assert.Empty(Tree.Items);
            Pump();
            Assert.Equal(new[] { "Kept" }, Browser.CardGroups.Select(g => g.Name));
            Assert.True(File.Exists(StudiesPath(Storage.DataFolder, "a.png")));
            Assert.False(File.Exists(StudiesPath(Storage.DataFolder, "b.png")));

            settings = OpenSettings();
            User.Pick(settings.lbPoints, point);
            // Deleting the picked point empties both the list and the storage's restore points.
            User.Click(settings.btnDelete);
            Pump();
            Assert.Empty(settings.lbPoints.Items);
            Assert.Empty(Storage.GetRestorePointList());
        }

        [Fact]
        public void ExportToIsolatedStorageAndImportBringTheStorageBackAndUnloadEmptiesTheBrowser()
        {
            SaveGroup("Moved");
            User.Click(Browser.btnExportIsolatedStorage);
            Pump();
            // With the storage file deleted and the browser unloaded, delete and print do nothing
            // and loading the packaged storage brings no groups.
            File.Delete(StudiesPath(Storage.StorageFile));
            User.Click(Browser.btnUnload);
            Assert.Empty(Tree.Items);
            User.Click(Browser.BtnDelete);
            User.Click(Browser.btnPrint);
            Assert.Null(User.Window<PrintProgress>());
            User.Click(Browser.btnLoadPackaged);
            Assert.Empty(Browser.CardGroups);

            // Import from isolated storage brings back the exported group.
            User.Click(Browser.btnImportIsolatedStorage);
            Pump();
            Assert.Equal("Moved", Browser.CardGroups.Single().Name);
            Assert.True(User.Window<BackupRestore>().OKButton.IsEnabled);
        }

        [Fact]
        public void LinkedImagesAreAskedForAtStartLoadedIntoStorageAndUnloaded()
        {
            // Binding port 0 gets a free loopback port, which is released again for the
            // HttpListener.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/a.png";
            port.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(url.Replace("a.png", ""));
            server.Start();
            // Answers a single request with four bytes and closes the response; later requests go
            // unanswered.
            Task.Run(() =>
            {
                HttpListenerContext request = server.GetContext();
                request.Response.OutputStream.Write(new byte[] { 137, 80, 78, 71 });
                request.Response.Close();
            });
            CardSet set = Storage.CreateCardGroup("Linked").AddCardSet();
            Card card = set.AddCard();
            // An ImageAsset built from a URL with no local file puts a linked image on the card's
            // front.
            card.FrontFace.Canvas.Children.Add(new ImageAsset(url, null) { Width = 8, Height = 8 });
            card.FrontFace.IsDirty = true;
            set.CardGroup.Save();
            Storage.Save();

            // Each restart asks about linked images: No leaves one unloaded, while Yes downloads
            // it and the image then names the file Storage.LinkedFileName gives for the URL.
            App = (App)Host.Start(() => new App());
            User.Click(User.Window<LinkedImagesCheck>().NoButton);
            Assert.Single(Storage.UnloadedLinkedImageAssets);
            App = (App)Host.Start(() => new App());
            User.Click(User.Window<LinkedImagesCheck>().YesButton);
            Host.PumpUntil(() => User.Window<LinkedImagesWindow>() == null);
            var image = (ImageAsset)Browser.GetAllCardSets().Single().Cards.Single().FrontFace.Canvas.Children.Single();
            Assert.Equal(Storage.LinkedFileName(url), image.ImageFile);

            // Settings shows one linked image loaded out of one; unloading it lists it as unloaded
            // again.
            SettingsWindow settings = OpenSettings();
            Assert.Equal("1", settings.LinkedImagesLoaded.Text);
            Assert.Equal("1", settings.LinkedImagesTotal.Text);
            User.Click(settings.btnUnloadLinkedImages);
            Assert.Single(Storage.UnloadedLinkedImageAssets);
        }

        [Fact]
        public void FormatCardsGivesEveryTextTheChosenFontAndSaves()
        {
            CardSet set = Storage.CreateCardGroup("Words").AddCardSet();
            var rtb = new RichTextBox();
            rtb.Blocks.Add(new Paragraph { Inlines = { new Run { Text = "chat", FontSize = 10 } } });
            // Last() picks the card element's last child, so the text lands on the back face; it
            // starts at size 10 so the change to 20 shows.
            Storage.SaveTextAsset(set.AddCard().StorageElement.Elements().Last(), rtb);
            set.CardGroup.Save();
            Storage.Save();
            Browser.Load();

            SettingsWindow settings = OpenSettings();
            // The format button is found by its caption.
            User.Click(User.Find<Button>(settings, b => (string)b.Content == "Format cards"));
            var dialog = User.Window<FormatCardsDialog>();
            User.Pick(dialog.CBoxFonts, "Georgia");
            User.Pick(dialog.cmbFontSizes, 20.0);
            User.Click(dialog.OKButton);
            // OK opens FormatCardsProgress, which is gone after Pump; the run is read back through
            // Storage.Load, so the new font and size are checked as saved.
            Assert.NotNull(User.Window<FormatCardsProgress>());
            Pump();
            Assert.Null(User.Window<FormatCardsProgress>());
            Run run = Storage.Load().Single().CardSets.Single().Cards.Single().BackFace.Canvas.Children.OfType<RichTextBox>()
                .Single().Blocks.OfType<Paragraph>().Single().Inlines.OfType<Run>().Single();
            Assert.Equal("Georgia", run.FontFamily.Source);
            Assert.Equal(20, run.FontSize);
        }

        private SettingsWindow OpenSettings()
        {
            User.Click(Main.ToolBar.BtnSettings);
            return User.Window<SettingsWindow>();
        }

        private static void PickColour(BrushPickerDropDown picker, Color colour)
        {
            // The picker's ComboBoxEx holds SolidColorBrush items; the first with exactly this
            // colour is chosen, and First throws if none matches.
            var list = User.Find<ComboBoxEx>(picker);
            User.Pick(list, list.Items.Cast<SolidColorBrush>().First(b => b.Color == colour));
        }

        private void SaveGroup(string name)
        {
            Storage.CreateCardGroup(name).Save();
            Storage.Save();
            Browser.Load();
        }
    }
}
