/*
 * Resizes a content control to the largest card-shaped box that fits in its enclosing PaneView. On
 * load it walks up the visual tree to the first PaneView ancestor, subscribes to that pane's
 * SizeChanged event and applies the scale at once. Later resizes apply it again. The result keeps
 * the ratio of Storage.CardWidth to Storage.CardHeight, and 32 is taken off the pane height before
 * fitting.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelviNo
{
    /// <summary>
    /// Scales the content of it's container to the size of that container.
    /// </summary>
    public class ScaleControl : ContentControl
    {
        public ScaleControl()
        {
            Loaded += PaneViewLoaded;
        }

        private void PaneViewLoaded(object sender, RoutedEventArgs e)
        {
            // The loop stops only at a PaneView ancestor, so the control must be placed inside
            // one.
            DependencyObject parent = this;
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
            } while (!(parent is PaneView));

            PaneView panel = parent as PaneView;
            panel.SizeChanged += new SizeChangedEventHandler(PaneViewSizeChanged);
            SetScale(panel.ActualWidth, panel.ActualHeight - 32);
        }

        private void PaneViewSizeChanged(object sender, SizeChangedEventArgs e)
        {
            PaneView panel = sender as PaneView;
            SetScale(panel.ActualWidth, panel.ActualHeight - 32);
        }

        /// <summary>
        /// Sets the scale.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        private void SetScale(double width, double height)
        {


            // Takes the smaller of the two axis factors so the card fits both ways. For example, a
            // 600x300 area with a 300x200 card gives factors 2 and 1.5, so the scale is 1.5 and
            // the size is 450x300.
            double ScaleFactorWidth = width / Storage.CardWidth;
            double ScaleFactorHeight = height / Storage.CardHeight;
            double scale = ScaleFactorWidth;
            if (ScaleFactorHeight < ScaleFactorWidth)
                scale = ScaleFactorHeight;
            Width = scale * Storage.CardWidth;
            Height = scale * Storage.CardHeight;
        }

        private void PaneSizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
