/*
 * Insert ribbon group whose buttons route to the main content's insert actions. Text boxes are
 * inserted directly, while images and media go through two-item drop-down menus placed under their
 * buttons. Symbols go through a popup that follows a toggle button. Selection changes pass the
 * current element to the symbol command, show the symbol button only for rich text boxes and close
 * the popup otherwise.
 */
namespace BelviNo
{
    using System;
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public partial class RibbonGroupInsert : UserControl
    {
        /// <summary>
        /// Created once in the constructor and reused; its child is the symbol picker bound to the
        /// insert-symbol command resource.
        /// </summary>
        private Popup mSymbolPopup;

        public RibbonGroupInsert()
        {
            this.InitializeComponent();
            this.mSymbolPopup = new Popup();
            // The picker gets the same command instance that OnSelectedElementChanged later
            // updates, so picked symbols go to the current selection.
            this.mSymbolPopup.Child = new SymbolsControl { Command = (InsertSymbolCommand)this.Resources["InsertSymbolCommand"] };
            // Unchecks the toggle whenever the popup closes, including the forced close on
            // selection change, keeping button and popup state matched.
            this.mSymbolPopup.Closed += delegate { this.BtnInsertSymbol.IsChecked = false; };
        }

        public void OnSelectedElementChanged(FrameworkElement element)
        {
            ((InsertSymbolCommand)this.Resources["InsertSymbolCommand"]).Element = element;
            RichTextBox richText = element as RichTextBox;
            // Any element that is not a rich text box hides the symbol button and closes an open
            // popup.
            if (richText == null)
            {
                this.BtnInsertSymbol.Visibility = Visibility.Collapsed;
                this.mSymbolPopup.IsOpen = false;
                return;
            }
            this.BtnInsertSymbol.Visibility = Visibility.Visible;
        }

        private void BtnInsertTextBox_Click(object sender, RoutedEventArgs e)
        {
            App.Instance.MainContent.OnInsertTextBox();
        }

        private void BtnInsertImage_Click(object sender, RoutedEventArgs e)
        {
            this.ShowInsertImageMenu();
        }

        private void BtnInsertMedia_Click(object sender, RoutedEventArgs e)
        {
            this.ShowInsertMediaMenu();
        }

        private void BtnInsertSymbol_Click(object sender, RoutedEventArgs e)
        {
            this.OnInsertSymbol();
        }

        private void ShowInsertImageMenu()
        {
            Menu menu = new Menu();
            menu.ItemsSource = new string[] { "Upload an Image", "Use an Existing Image URL" };
            
            UIElement relativeTo = App.Instance.MainContent;
            // The button's top-left corner in main content coordinates; the menu opens one button
            // height below it.
            Point pos = this.BtnInsertImage.TransformToVisual(relativeTo).Transform(new Point());

            menu.Closed += delegate(object m, EventArgs mClosedArgs)
            {
                Menu me = m as Menu;
                // Closing with no selection gives null, mapped to -1 so no case matches and
                // nothing is inserted; 0 uploads a file, 1 uses a URL.
                switch (me.SelectedIndex ?? -1)
                {
                    case 0:
                        App.Instance.MainContent.OnInsertImageFromFile();
                        break;
                    case 1:
                        App.Instance.MainContent.OnInsertImageFromUrl();
                        break;
                }
            };
            menu.Show(new Point(pos.X, pos.Y + BtnInsertImage.ActualHeight));
        }

        private void ShowInsertMediaMenu()
        {
            Menu menu = new Menu();
            menu.ItemsSource = new string[] { "Upload Media", "Use an Existing Media URL" };
            
            UIElement relativeTo = App.Instance.MainContent;
            // Same placement and index mapping as the image menu, calling the media actions
            // instead.
            Point pos = this.BtnInsertMedia.TransformToVisual(relativeTo).Transform(new Point());

            menu.Closed += delegate(object m, EventArgs mClosedArgs)
            {
                Menu me = m as Menu;
                switch (me.SelectedIndex ?? -1)
                {
                    case 0:
                        App.Instance.MainContent.OnInsertMediaFromFile();
                        break;
                    case 1:
                        App.Instance.MainContent.OnInsertMediaFromUrl();
                        break;
                }
            };
            menu.Show(new Point(pos.X, pos.Y + BtnInsertMedia.ActualHeight));
        }

        /// <summary>
        /// Places the symbol popup 80 pixels right of and below the card face designer's top-left
        /// corner, e.g. a designer at (200, 100) gives (280, 180), and opens it while the toggle is
        /// checked.
        /// </summary>
        public void OnInsertSymbol()
        {
            UIElement relativeTo = App.Instance.MainContent.CardFaceDesigner;
            Point pos = relativeTo.TransformToVisual(App.Instance.MainContent).Transform(new Point());
            pos.X += 80;
            pos.Y += 80;
            this.mSymbolPopup.HorizontalOffset = pos.X;
            this.mSymbolPopup.VerticalOffset = pos.Y;
            // The popup follows the toggle, so clicking an already checked button closes it again.
            this.mSymbolPopup.IsOpen = this.BtnInsertSymbol.IsChecked == true;
        }
    }
}
