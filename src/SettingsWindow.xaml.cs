/*
 * Code-behind for the settings dialog. The constructor copies values from Settings.Instance into
 * the controls, along with the linked-image counts and the restore-point list. The gradient
 * pickers write straight into the shared Settings.Instance brushes as the user picks colours, so
 * OK saves those edits and Cancel calls Reload. Restore and delete each open a BackupRestore
 * window, and its Done event either refreshes the point list or reloads the storage browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BelviNo
{
    public partial class SettingsWindow
    {
        public SettingsWindow()
        {
            InitializeComponent();
            // Controls exist only after InitializeComponent, so loading must come second.
            loadParameters();
        }

        private void loadParameters()
        {
            chkPrompt.IsChecked = Settings.Instance.AutoPrompt;

            // PlayMode true maps to the normal option and false to the spaced option; OK maps them
            // back the same way.
            if (Settings.Instance.PlayMode)
                optPlayNormal.IsChecked = true;
            else
                optPlaySpaced.IsChecked = true;

            // Sets the pickers before their change handlers can act, so the pickers show the
            // stored gradient's current colours.
            setBackground(FrontBkgndBrushStart, FrontBkgndBrushStop, Settings.Instance.CardFrontBackground);
            setBackground(BackBkgndBrushStart, BackBkgndBrushStop, Settings.Instance.CardBackBackground);
            loadLinkedImageInfo();
            populatePointList();
        }

        private void loadLinkedImageInfo()
        {
            var total = Storage.LinkedImageAssets.Count;
            var loaded = Storage.LoadedLinkedImageAssets.Count;

            LinkedImagesTotal.Text = total.ToString();
            LinkedImagesLoaded.Text = loaded.ToString();
            // Each button is enabled only when it has work to do: with 5 total and 2 loaded both
            // are enabled, with 0 loaded only Load is, and with 5 loaded only Unload is.
            btnLoadLinkedImages.IsEnabled = loaded < total;
            btnUnloadLinkedImages.IsEnabled = loaded > 0;
            chkCheckLinkedImages.IsChecked = Settings.Instance.CheckLinkedImages;
        }

        private void populatePointList()
        {
            // Cleared first so that repeated calls, from reset or after a delete, don't duplicate
            // entries.
            lbPoints.Items.Clear();
            foreach (var time in Storage.GetRestorePointList())
                lbPoints.Items.Add(time);
        }

        /// <summary>
        /// Edits the live brush held by Settings, so the change takes effect before OK; stop 0 is
        /// the gradient's start colour and stop 1 is its end colour.
        /// </summary>
        private void BackBkgndBrushStart_SelectedBrushChanged(object sender, SelectedBrushEventArgs e)
        {
            var gbrush = (LinearGradientBrush) Settings.Instance.CardBackBackground;
            gbrush.GradientStops[0].Color = ((SolidColorBrush) e.SelectedBrush).Color;
        }

        private void BackBkgndBrushStop_SelectedBrushChanged(object sender, SelectedBrushEventArgs e)
        {
            var gbrush = (LinearGradientBrush) Settings.Instance.CardBackBackground;
            gbrush.GradientStops[1].Color = ((SolidColorBrush) e.SelectedBrush).Color;
        }

        private void FrontBkgndBrushStart_SelectedBrushChanged(object sender, SelectedBrushEventArgs e)
        {
            var gbrush = (LinearGradientBrush) Settings.Instance.CardFrontBackground;
            gbrush.GradientStops[0].Color = ((SolidColorBrush) e.SelectedBrush).Color;
        }

        private void FrontBkgndBrushStop_SelectedBrushChanged(object sender, SelectedBrushEventArgs e)
        {
            var gbrush = (LinearGradientBrush) Settings.Instance.CardFrontBackground;
            gbrush.GradientStops[1].Color = ((SolidColorBrush) e.SelectedBrush).Color;
        }

        /// <summary>
        /// Expects a LinearGradientBrush with at least two stops; any other brush makes gbrush null
        /// and the stop access throws.
        /// </summary>
        private void setBackground(BrushPickerDropDown dropStart, BrushPickerDropDown dropStop, Brush background)
        {
            var gbrush = background as LinearGradientBrush;
            dropStart.SelectedBrush = new SolidColorBrush(gbrush.GradientStops[0].Color);
            dropStop.SelectedBrush = new SolidColorBrush(gbrush.GradientStops[1].Color);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Settings.Instance.AutoPrompt = chkPrompt.IsChecked.Value;
            Settings.Instance.CheckLinkedImages = chkCheckLinkedImages.IsChecked.Value;

            if (optPlayNormal.IsChecked.Value)
                Settings.Instance.PlayMode = true;
            else
                Settings.Instance.PlayMode = false;

            // Saving persists the option values along with the gradient colours that the picker
            // handlers already changed.
            Settings.Instance.Save();
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Reload reverts Settings, including brush edits made live by the picker handlers.
            Settings.Instance.Reload();
            DialogResult = false;
        }

        private void BtnResetSettings_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(msg.this_action, msg.are_you_sure, MessageBoxButton.OKCancel) ==
                MessageBoxResult.OK)
            {
                Settings.Instance.Reset();
                // Re-runs loading so that the controls show the reset values.
                loadParameters();
            }
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (lbPoints.SelectedItem == null)
                return;

            var date = (DateTime) lbPoints.SelectedItem;
            var rst = new BackupRestore();
            // The handler is attached and the browser unloaded only when Restore returns true; the
            // browser is loaded again when Done reports type 2.
            if (rst.Restore(date))
            {
                rst.Done += restoreOrDeleteDone;
                App.Instance.MainContent.StorageBrowser.Unload();
                rst.Show();
                Close();
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if (lbPoints.SelectedItem == null)
                return;

            var date = (DateTime) lbPoints.SelectedItem;
            var rst = new BackupRestore();
            if (rst.Delete(date))
            {
                rst.Done += restoreOrDeleteDone;
                rst.Show();
            }
        }

        private void restoreOrDeleteDone(object sender, EventArgs e)
        {
            // Done is expected to carry BackupRestoreArgs; type 3 refreshes this window's list,
            // type 2 reloads the browser, and other types are ignored.
            var evt = (BackupRestoreArgs) e;
            switch (evt.Type)
            {
                case 3:
                    populatePointList();
                    break;
                case 2:
                    App.Instance.MainContent.StorageBrowser.Load();
                    break;
            }
        }

        private void btnLoadLinkedImages_Click(object sender, RoutedEventArgs e)
        {
            var win = new LinkedImagesWindow();
            win.LoadLinkedImages();
            Close();
        }

        private void btnUnloadLinkedImages_Click(object sender, RoutedEventArgs e)
        {
            var win = new LinkedImagesWindow();
            win.UnloadLinkedImages();
            Close();
        }

        private void FormatButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult ends the modal settings dialog without saving before the format
            // dialog opens modelessly.
            DialogResult = true;
            var dialog = new FormatCardsDialog();
            dialog.Show();
        }
    }
}
