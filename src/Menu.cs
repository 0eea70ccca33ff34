using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace BelviNo
{
    /// <summary>
    /// A popup list of choices. Picking one, or pressing anywhere outside the list, closes it;
    /// SelectedIndex then holds the choice, or null when none was picked.
    /// </summary>
    public class Menu
    {
        private readonly Popup popup = new Popup();
        private readonly ListBox list = new ListBox();

        public Menu()
        {
            var surface = new Canvas { Background = new SolidColorBrush(Colors.Transparent) };
            surface.MouseLeftButtonDown += (s, e) => Close(null);
            surface.Children.Add(list);
            list.SelectionChanged += (s, e) => Close(list.SelectedIndex);
            popup.Child = surface;
        }

        public IEnumerable ItemsSource
        {
            get { return list.ItemsSource; }
            set { list.ItemsSource = value; }
        }

        public int? SelectedIndex { get; private set; }

        public event EventHandler Closed;

        public void Show(Point position)
        {
            Canvas.SetLeft(list, position.X);
            Canvas.SetTop(list, position.Y);
            popup.IsOpen = true;
        }

        private void Close(int? index)
        {
            if (!popup.IsOpen)
                return;
            SelectedIndex = index;
            popup.IsOpen = false;
            if (Closed != null)
                Closed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The text box's own menu: bold, italic and underline for the selected text.
    /// </summary>
    public class RTBContextMenu : Menu
    {
        public RTBContextMenu(RichTextBox rtb)
        {
            ItemsSource = new[] { "Bold", "Italic", "Underline" };
            Closed += delegate { ToggleFormat(rtb, SelectedIndex ?? -1); };
        }

        /// <summary>
        /// Turns bold (0), italic (1) or underline (2) on for the selected text, or off where it is
        /// already on. The font group's B, I and U buttons use it too.
        /// </summary>
        public static void ToggleFormat(RichTextBox rtb, int format)
        {
            var selection = rtb.Selection;
            switch (format)
            {
                case 0:
                    bool bold = FontWeights.Bold.Equals(selection.GetPropertyValue(System.Windows.Documents.Inline.FontWeightProperty));
                    selection.ApplyPropertyValue(System.Windows.Documents.Inline.FontWeightProperty, bold ? FontWeights.Normal : FontWeights.Bold);
                    break;
                case 1:
                    bool italic = FontStyles.Italic.Equals(selection.GetPropertyValue(System.Windows.Documents.Inline.FontStyleProperty));
                    selection.ApplyPropertyValue(System.Windows.Documents.Inline.FontStyleProperty, italic ? FontStyles.Normal : FontStyles.Italic);
                    break;
                case 2:
                    bool underline = selection.GetPropertyValue(System.Windows.Documents.Inline.TextDecorationsProperty) == TextDecorations.Underline;
                    selection.ApplyPropertyValue(System.Windows.Documents.Inline.TextDecorationsProperty, underline ? null : TextDecorations.Underline);
                    break;
            }
        }
    }
}
