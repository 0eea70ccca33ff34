/*
 * Carries event data for a card-set selection change, and wires mouse handling onto a rich text
 * box: left-button releases are swallowed, while right-button presses open a fresh context menu
 * for that box at the pointer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace BelviNo
{
    public class SelectedCardSetChangedEventArgs : EventArgs
    {
        public CardSet CardSet { get; set; }
        public bool SelectFirstCard { get; set; }
    }

    public class RTBController
    {
        private RichTextBox richTextBox;

        public RTBController(RichTextBox rtb)
        {
            this.richTextBox = rtb;
            rtb.MouseLeftButtonUp += this.rtb_MouseLeftButtonUp;
            rtb.MouseRightButtonDown += this.richTextBox_MouseRightButtonDown;
        }

        private void rtb_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marking the release handled stops it from bubbling further up the element tree.
            e.Handled = true;
        }

        private void richTextBox_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            RTBContextMenu contextMenu = new RTBContextMenu(this.richTextBox);
            // The position is measured relative to the application's root visual, so the menu
            // opens in root coordinates.
            contextMenu.Show(e.GetPosition(Application.Current.RootVisual));
        }
    }

}
