using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;

namespace BelviNo
{
    /// <summary>
    /// Hosts stacked views; the size and template handlers take no action.
    /// </summary>
    public class PaneView : ContentControl
    {
        private void Pane_SizeChanged(object b, SizeChangedEventArgs c)
        {
        }

        private void Pane_MouseButtonDown(object b, MouseButtonEventArgs c)
        {
            // Leaves the press unhandled so it keeps bubbling to parent elements.
            c.Handled = false;
        }

        public override void OnApplyTemplate()
        {
        }
    }
}
