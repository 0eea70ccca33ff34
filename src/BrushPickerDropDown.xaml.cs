/*
 * A control that lets the user pick a brush, either from a drop-down list of stock solid brushes
 * or as a custom color chosen in a child window. OnApplyTemplate must run first: it finds the
 * combo box, fills the shared brush list and wires the template's events. Choosing an item in the
 * combo box sets SelectedBrush, and that property's change callback runs UpdateBrush. UpdateBrush
 * keeps the combo box selection, a single custom-brush slot and the SelectedBrushChanged event in
 * step.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelviNo
{
    public class BrushPickerDropDown : Control
    {
        /// <summary>
        /// When SelectedBrush changes, whether set from code or by a choice in the combo box, the
        /// callback passes the new value to UpdateBrush.
        /// </summary>
        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register("SelectedBrush", typeof(Brush), typeof(BrushPickerDropDown), new PropertyMetadata(null, SelectedBrushPropertyChanged));
        /// <summary>
        /// The new value is forwarded to the combo box, which relies on OnApplyTemplate having set
        /// _dropDown. The combo box's own open and close events surface through DropDownOpened and
        /// DropDownClosed and do not write back to this property.
        /// </summary>
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(BrushPickerDropDown), new PropertyMetadata(false, DropDownOpenPropertyChanged));
        private ComboBoxEx _dropDown;
        /// <summary>
        /// Holds the one non-stock brush currently appended to brushes. UpdateBrush removes it
        /// before adding a new custom brush, so the list never grows past the stock set plus one.
        /// </summary>
        private Brush customBrush;
        private ObservableCollection<Brush> brushes;

        public delegate void SelectedBrushChangedHandler(object sender, SelectedBrushEventArgs e);

        public event SelectedBrushChangedHandler SelectedBrushChanged;

        public event EventHandler DropDownOpened;

        public event EventHandler DropDownClosed;

        public Brush SelectedBrush
        {
            get => GetValue(SelectedBrushProperty) as Brush;
            set => SetValue(SelectedBrushProperty, value);
        }

        private static void SelectedBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BrushPickerDropDown bpdd = d as BrushPickerDropDown;
            Brush newBrush = e.NewValue as Brush;
            bpdd.UpdateBrush(newBrush);
        }

        public bool IsDropDownOpen { get => (bool)GetValue(IsDropDownOpenProperty); set => SetValue(IsDropDownOpenProperty, value); }

        private static void DropDownOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BrushPickerDropDown bpdd = d as BrushPickerDropDown;
            bool newDropDownState = (bool)e.NewValue;
            bpdd._dropDown.IsDropDownOpen = newDropDownState;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _dropDown = GetTemplateChild("PART_ComboBox") as ComboBoxEx;

            // The list is rebuilt each time the template is applied.
            brushes = new ObservableCollection<Brush>();
            foreach (var b in StockSolidBrushes.Brushes)
            {
                brushes.Add(b);
            }

            _dropDown.ItemsSource = brushes;

            // A SelectedBrush set before the template existed takes effect only now, because
            // UpdateBrush skips the selection while brushes is null.
            if (SelectedBrush != null)
            {
                UpdateBrush(SelectedBrush);
            }

            // The handler is attached after the initial UpdateBrush, so that first selection does
            // not write back into SelectedBrush.
            _dropDown.SelectionChanged += DropDown_SelectionChanged;

            Button additionalColorButton = GetTemplateChild("AdditionalColorButton") as Button;

            additionalColorButton.Click += AdditionalColorSelected;

            _dropDown.DropDownOpened += DropDown_DropDownOpened;

            _dropDown.DropDownClosed += DropDown_DropDownClosed;
        }

        private void DropDown_DropDownClosed(object sender, EventArgs e)
        {
            InvokeDropDownClosed();
        }

        private void DropDown_DropDownOpened(object sender, EventArgs e)
        {
            InvokeDropDownOpened();
        }

        private void DropDown_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change that only removes items leaves SelectedBrush unchanged.
            if (e.AddedItems.Count > 0)
            {
                SelectedBrush = (Brush)e.AddedItems[0];
            }
        }

        private void InvokeDropDownOpened()
        {
            if (DropDownOpened != null)
            {
                DropDownOpened(this, new EventArgs());
            }
        }

        private void InvokeDropDownClosed()
        {
            if (DropDownClosed != null)
            {
                DropDownClosed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Seeds the picker from the current brush: gray when there is none, its color when it is a
        /// solid brush, and otherwise the picker's own default. The window is shown without
        /// waiting, and the chosen color arrives in CustomColorChildWindow_Closed.
        /// </summary>
        private void AdditionalColorSelected()
        {
            SolidColorBrush newBrush = SelectedBrush as SolidColorBrush;

            ColorPicker custColor = new ColorPicker();

            if (SelectedBrush == null)
            {
                custColor.SelectedColor = Colors.Gray;
            }
            else if (newBrush != null)
            {
                custColor.SelectedColor = newBrush.Color;
            }

            ChildWindow customColorChildWindow = new ChildWindow();
            customColorChildWindow.Content = custColor;
            customColorChildWindow.Closed += CustomColorChildWindow_Closed;
            customColorChildWindow.Show();
        }

        private void CustomColorChildWindow_Closed(object sender, EventArgs e)
        {
            // Reads whatever color the picker holds when the window closes, wraps it in a new
            // solid brush and passes it straight to UpdateBrush.
            var selectedColor = ((sender as ChildWindow).Content as ColorPicker).SelectedColor;
            UpdateBrush(new SolidColorBrush(selectedColor));
        }

        /// <summary>
        /// Solid brushes are matched to list entries by color. For example, a new SolidColorBrush
        /// with the same color as a stock entry selects that stock entry rather than adding a copy.
        /// Unmatched or non-solid brushes take the custom slot and become the selection. The event
        /// is raised even when brushes is still null.
        /// </summary>
        private void UpdateBrush(Brush newBrush)
        {
            if (brushes != null)
            {
                Brush itemToSelect = null;
                if (newBrush is SolidColorBrush)
                {
                    var scb = newBrush as SolidColorBrush;
                    itemToSelect = brushes.Where(ci => ci is SolidColorBrush && (ci as SolidColorBrush).Color == scb.Color).FirstOrDefault();
                }

                // No brush selects no item and leaves the custom slot as it is.
                if (itemToSelect == null && newBrush != null)
                {
                    if (customBrush != null)
                    {
                        brushes.Remove(customBrush);
                    }
                    brushes.Add(newBrush);
                    customBrush = newBrush;
                    itemToSelect = newBrush;
                }
                // A null brush leaves itemToSelect null, which clears the combo box selection.
                _dropDown.SelectedItem = itemToSelect;
            }
            InvokeSelectedBrushChanged(newBrush);
        }

        /// <summary>
        /// Adapts the button's Click signature to the parameterless method.
        /// </summary>
        private void AdditionalColorSelected(object sender, RoutedEventArgs e)
        {
            AdditionalColorSelected();
        }

        private void InvokeSelectedBrushChanged(Brush newBrush)
        {
            if (SelectedBrushChanged != null)
            {
                SelectedBrushChanged(this, new SelectedBrushEventArgs(newBrush));
            }
        }
    }

    public class SelectedBrushEventArgs : EventArgs
    {
        /// <summary>
        /// This is the brush passed to UpdateBrush, and it may be null.
        /// </summary>
        public readonly Brush SelectedBrush;

        public SelectedBrushEventArgs(Brush selectedBrush)
        {
            SelectedBrush = selectedBrush;
        }
    }
}
