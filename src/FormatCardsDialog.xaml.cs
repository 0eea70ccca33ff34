/*
 * Offers the main editor's font families and sizes, and on OK sets the chosen pair on each Run in
 * the paragraphs of every rich text box on both faces of every card, then saves. The work is
 * queued on the dispatcher one card per item, so the progress window can redraw between cards, and
 * a final item saves and closes it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace BelviNo
{
    /// <summary>
    /// Gives every text of every card one font family and size, chosen from the editor's font group.
    /// </summary>
    public partial class FormatCardsDialog : ChildWindow
    {
        public FormatCardsDialog()
        {
            InitializeComponent();
            MainContent main = App.Instance.MainContent;
            // The main combo's items must be ComboBoxItems whose Tag holds the family name, and
            // the sizes below must be doubles, or the casts throw.
            CBoxFonts.ItemsSource = main.CBoxFonts.Items.Cast<ComboBoxItem>().Select(item => (string)item.Tag).ToList();
            cmbFontSizes.ItemsSource = main.cmbFontSizes.Items.Cast<double>().ToList();
            // Selecting the first entries keeps SelectedItem from being null when OK is clicked.
            CBoxFonts.SelectedIndex = 0;
            cmbFontSizes.SelectedIndex = 0;
        }

        /// <summary>
        /// Formats a card at a time through the dispatcher while FormatCardsProgress counts them,
        /// then saves and closes the progress.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            var family = new FontFamily((string)CBoxFonts.SelectedItem);
            var size = (double)cmbFontSizes.SelectedItem;
            var cards = App.Instance.MainContent.StorageBrowser.GetAllCardSets().SelectMany(set => set.Cards).ToList();
            var progress = new FormatCardsProgress();
            progress.ProgressBar.Maximum = cards.Count;
            progress.Show();
            DialogResult = true;
            foreach (Card card in cards)
                Dispatcher.BeginInvoke(() =>
                {
                    Format(card.FrontFace, family, size);
                    Format(card.BackFace, family, size);
                    progress.ProgressBar.Value++;
                });
            // Queued after every card item, so with 3 cards the bar reaches 3 before the save
            // runs.
            Dispatcher.BeginInvoke(() =>
            {
                App.Instance.Save(false);
                progress.Close();
            });
        }

        private static void Format(CardFace face, FontFamily family, double size)
        {
            foreach (RichTextBox rtb in face.Canvas.Children.OfType<RichTextBox>())
                foreach (Run run in rtb.Blocks.OfType<Paragraph>().SelectMany(paragraph => paragraph.Inlines.OfType<Run>()))
                {
                    run.FontFamily = family;
                    run.FontSize = size;
                }
            face.IsDirty = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
