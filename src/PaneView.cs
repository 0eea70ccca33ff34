/*
 * Defines a content control for a pane. Its size-change handler and template override are empty,
 * and its mouse-button handler only marks the event as not handled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;

namespace BelviNo
{
    public class PaneView : ContentControl
    {
        private void Pane_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void Pane_MouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Leaving Handled false lets the routed mouse event keep travelling to parent
            // elements.
            e.Handled = false;
        }

        public override void OnApplyTemplate()
        {
        }
    }
}
