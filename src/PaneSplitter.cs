/*
 * Adds a show-all mode to a GridSplitter that sits between two PaneView panes in rows 0 and 2 of
 * its parent Grid. OnApplyTemplate finds the named template parts and the two panes and wires
 * every handler, so it must run before any of them. The show-all box's Click handler saves row 2's
 * height and sets it to zero, or restores it. Its Checked and Unchecked handlers move the lower
 * pane into row 0 or back to row 2 and swap which radio buttons are visible. Size changes of the
 * panes switch the mode when the splitter is dragged, and the radio buttons pick which pane shows
 * while the mode is on.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace BelviNo
{
    public class PaneSplitter : GridSplitter
    {
        private CheckBox btnShowAll;
        /// <summary>
        /// Height of row 2 saved by btnShowAll_Click before it collapses the row; it is null until
        /// the box is first clicked on.
        /// </summary>
        private GridLength? height;
        private RadioButton showEnabled, showFocusMode, showNotEnabled;
        private PaneView paneView1, paneView2;
        /// <summary>
        /// While true, the next size change of the lower pane is not treated as a drag to zero, and
        /// the flag is then cleared.
        /// </summary>
        private bool ignorePreviousHeightChanged = false;

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(
                "Orientation",
                typeof(System.Windows.Controls.Orientation),
                typeof(System.Windows.Controls.GridSplitter),
                new PropertyMetadata(
                    System.Windows.Controls.Orientation.Vertical,
                    new PropertyChangedCallback(OnOrientationChanged)
                )
            );

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Static dependency-property callback that forwards the new value to the instance method.
        /// </summary>
        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PaneSplitter thisPaneSplitter = (PaneSplitter)d;
            thisPaneSplitter.OnOrientationChanged((Orientation)e.NewValue);
        }

        public void OnOrientationChanged(Orientation o) { }

        /// <summary>
        /// The template must contain the four named parts and the parent must be a Grid, or a cast
        /// or member access here throws.
        /// </summary>
        public override void OnApplyTemplate()
        {
            showNotEnabled = (RadioButton)this.GetTemplateChild("showNotEnabled");
            showEnabled = (RadioButton)this.GetTemplateChild("showEnabled");
            showNotEnabled.IsChecked = true;
            showFocusMode = (RadioButton)this.GetTemplateChild("showFocusMode");

            btnShowAll = (CheckBox)this.GetTemplateChild("showAll");
            btnShowAll.Click += new RoutedEventHandler(btnShowAll_Click);
            btnShowAll.Checked += new RoutedEventHandler(btnShowAll_Checked);
            btnShowAll.Unchecked += new RoutedEventHandler(btnShowAll_Unchecked);

            // Only a PaneView in row 0 or 2 is taken; if either row has more than one, the last
            // one found wins.
            foreach (var v in GetParentGrid().Children)
            {
                PaneView p = v as PaneView;
                if (p != null)
                {
                    int row = Grid.GetRow(p);
                    if (row == 0)
                    {
                        paneView1 = p;
                        p.SizeChanged += paneView1_SizeChanged;
                        v.MouseLeftButtonDown += showPane1_Click;
                    }
                    else if (row == 2)
                    {
                        paneView2 = p;
                        p.SizeChanged += paneView2_SizeChanged;
                        v.MouseLeftButtonDown += showPane2_Click;
                    }
                }
            }

            showFocusMode.Click += new RoutedEventHandler(showFocusMode_Click);
            showNotEnabled.Click += new RoutedEventHandler(showNotEnabled_Click);
        }

        private Grid GetParentGrid()
        {
            return Parent as Grid;
        }

        void paneView1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Resizing the upper pane by hand leaves show-all mode, which unchecks the box and
            // brings back both panes. Only a shrink counts: collapsing row 2 for show-all
            // enlarges the upper pane.
            if ((btnShowAll.IsChecked ?? false) && e.NewSize.Height < e.PreviousSize.Height) btnShowAll.IsChecked = false;
        }

        private void btnShowAll_Unchecked(object sender, RoutedEventArgs e)
        {
            showFocusMode.Visibility = Visibility.Collapsed;
            showEnabled.Visibility = Visibility.Visible;
            // Carries the focus-mode choice over to the radio button that is visible outside
            // show-all mode.
            showEnabled.IsChecked = showFocusMode.IsChecked;
            paneView1.Visibility = Visibility.Visible;
            paneView2.Visibility = Visibility.Visible;
            Grid.SetRow(paneView2, 2);
        }

        /// <summary>
        /// Placing the lower pane in row 0 takes it out of row 2, which btnShowAll_Click has
        /// collapsed to zero height.
        /// </summary>
        private void btnShowAll_Checked(object sender, RoutedEventArgs e)
        {
            Grid.SetRow(paneView2, 0);
            showNotEnabled.IsChecked = true;
            showFocusMode.Visibility = Visibility.Visible;
            showEnabled.Visibility = Visibility.Collapsed;
            paneView2.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows only the upper pane, and only while show-all mode is on.
        /// </summary>
        private void showNotEnabled_Click(object sender, RoutedEventArgs e)
        {

            if (btnShowAll.IsChecked == true)
            {
                paneView1.Visibility = Visibility.Visible;
                paneView2.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Dragging the splitter until the lower pane reaches zero height turns show-all mode on;
        /// IsChecked == false leaves out the indeterminate null state.
        /// </summary>
        void paneView2_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Height.Equals(0) && ignorePreviousHeightChanged == false)
            {
                if (e.PreviousSize.Height > 0 && btnShowAll.IsChecked == false)
                    btnShowAll.IsChecked = true;
            }
            else
            if (ignorePreviousHeightChanged == true)
            {
                ignorePreviousHeightChanged = false;
            }
        }

        private void onExpand_Checked(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Focus mode shows the lower pane in place of the upper one.
        /// </summary>
        void showFocusMode_Click(object sender, RoutedEventArgs e)
        {
            paneView1.Visibility = Visibility.Collapsed;
            paneView2.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Only a click by the user raises this; setting IsChecked in code raises Checked or
        /// Unchecked alone, so the row height is left as the drag set it.
        /// </summary>
        private void btnShowAll_Click(object sender, RoutedEventArgs e)
        {
            // The parent Grid must define at least three rows.
            RowDefinition pane2Row = GetParentGrid().RowDefinitions[2];

            if (this.btnShowAll.IsChecked == true)
            {
                height = pane2Row.Height;
                pane2Row.Height = new GridLength(0);
            }
            else
            {
                // A missing or zero saved height falls back to 100 pixels, so the lower pane never
                // comes back invisible. For example, a saved 2* is restored as 2*, while a saved 0
                // becomes 100.
                if (height == null || height.Value.Value.Equals(0))
                {
                    height = new GridLength(100);
                }

                pane2Row.Height = height.Value;
            }
        }

        private void showPane1_Click(object sender, MouseButtonEventArgs e)
        {
            // Leaving the event unhandled lets the mouse press keep routing to other handlers.
            e.Handled = false;
            showNotEnabled.IsChecked = true;
        }

        private void showPane2_Click(object sender, MouseButtonEventArgs e)
        {
            e.Handled = false;
            showEnabled.IsChecked = true;
        }

    }

}
