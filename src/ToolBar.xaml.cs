/*
 * The settings button opens a new settings window. The search button, or releasing Enter in the
 * search box, sends the box's text to a new search window, so each search builds a fresh window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelviNo
{
    /// <summary>
    /// Opens the settings and the card search.
    /// </summary>
    public partial class ToolBar : UserControl
    {
        public ToolBar()
        {
            InitializeComponent();
        }

        private void BtnSettings_Click(object sender, RoutedEventArgs e)
        {
            new SettingsWindow().Show();
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            new CardSearchWindow().Search(SearchBox.Text);
        }

        private void SearchBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                new CardSearchWindow().Search(SearchBox.Text);
        }
    }
}
