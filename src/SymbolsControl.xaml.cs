/*
 * A symbol picker shown inside a Popup. It lists each character of a fixed string as its own item,
 * moves the popup while the left button is held, closes it through a button, and hands the clicked
 * symbol to a command set from outside.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BelviNo
{
    public partial class SymbolsControl : UserControl
    {
        private const string Symbols = "αβγδεζηθλμξπρστφχψωΓΔΘΛΞΠΣΦΨΩ±×÷≠≈≤≥∞√∑∏∫∂°‰→←↑↓↔⇒⇔∀∃∈∉∩∪⊂⊃∅¬∧∨€£¥¢©®™§¶†•…";

        /// <summary>
        /// Last pointer position during a drag, or null when not dragging, so mouse moves do
        /// nothing.
        /// </summary>
        private Point? _mousePoint;
        private ICommand _command;

        public SymbolsControl()
        {
            this.InitializeComponent();
            this.ListBox.ItemsSource = Symbols.Select(c => c.ToString()).ToList();
        }

        public ICommand Command
        {
            get { return this._command; }
            set { this._command = value; }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Popup popup = this.Parent as Popup;
            popup.IsOpen = false;
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this._mousePoint != null)
            {
                Popup popup = this.Parent as Popup;
                Point point = e.GetPosition(null);
                // Press at X=100 and move to X=110, and the popup shifts right by 10. Storing the
                // new point makes each later shift count from there.
                popup.HorizontalOffset += point.X - this._mousePoint.Value.X;
                popup.VerticalOffset += point.Y - this._mousePoint.Value.Y;

                this._mousePoint = point;
            }
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            this._mousePoint = e.GetPosition(null);
            // Capture keeps move events coming when the pointer leaves the control mid-drag.
            this.CaptureMouse();
        }

        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            this._mousePoint = null;
        }

        private void ListBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListBox senderCasted = sender as ListBox;
            if (senderCasted != null)
            {
                if (senderCasted.SelectedItem != null)
                {
                    // The symbol string is the command parameter. Command must be set before a
                    // click.
                    this.Command.Execute(senderCasted.SelectedItem);
                }
            }
        }
    }
}
