using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace BelviNo
{
    public static class ControlExtensions
    {
        /// <summary>
        /// The nearest items control above the element.
        /// </summary>
        public static ItemsControl FindItemsControlParent(FrameworkElement element)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is ItemsControl))
                parent = VisualTreeHelper.GetParent(parent);
            return parent as ItemsControl;
        }

        /// <summary>
        /// A named part of the control's template.
        /// </summary>
        public static T GetTemplateChild<T>(Control control, string name) where T : class
        {
            var root = VisualTreeHelper.GetChildrenCount(control) > 0 ? VisualTreeHelper.GetChild(control, 0) as FrameworkElement : null;
            return root == null ? null : root.FindName(name) as T;
        }

        /// <summary>
        /// The list's item containers, in the order of its items.
        /// </summary>
        public static IEnumerable<ListBoxItem> GetContainers(this ListBox listBox)
        {
            return Enumerable.Range(0, listBox.Items.Count)
                .Select(i => listBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem)
                .Where(c => c != null)
                .ToList();
        }
    }

    public static class VisualHelper
    {
        /// <summary>
        /// The first element of the type below the given one, depth first.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    /// <summary>
    /// The number of a card in the loaded set, counted from 1.
    /// </summary>
    public class CardThumbnailItemIndexConverter : IValueConverter
    {
        public IList<Card> Cards { get; set; }

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return Cards == null ? 0 : Cards.IndexOf(value as Card) + 1;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }

    /// <summary>
    /// The card thumbnail list: its items are ItemHeight high.
    /// </summary>
    public class ThumbnailListBox : ListBox
    {
        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(ThumbnailListBox), new PropertyMetadata(127.0, OnItemHeightChanged));

        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        private static void OnItemHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            foreach (ListBoxItem item in ((ThumbnailListBox)d).GetContainers())
                item.Height = (double)e.NewValue;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ((FrameworkElement)element).Height = ItemHeight;
        }
    }

    /// <summary>
    /// The combo box of the brush picker.
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
    }
}
