// Stand-in for Silverlight 5's item controls (ItemsControl, ListBox, ComboBox) and the SDK's TreeView
// and DataGrid: containers are made from the items, their template and container style.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

namespace System.Windows.Controls
{
    public class ItemCollection : ObservableCollection<object> { }

    public class ItemsPresenter : FrameworkElement
    {
        internal Panel host;
        internal override IEnumerable<UIElement> VisualChildren => host != null ? new[] { host } : Enumerable.Empty<UIElement>();
    }

    public class ItemContainerGenerator
    {
        private readonly ItemsControl owner;
        internal ItemContainerGenerator(ItemsControl owner) { this.owner = owner; }
        public DependencyObject ContainerFromItem(object item) { int i = owner.Items.IndexOf(item); return i < 0 ? null : ContainerFromIndex(i); }
        public DependencyObject ContainerFromIndex(int index) => index >= 0 && index < owner.containers.Count ? owner.containers[index] : null;
    }

    [ContentProperty("Items")]
    public class ItemsControl : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ItemsControl), null);
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl), null);
        public static readonly DependencyProperty ItemContainerStyleProperty = DependencyProperty.Register("ItemContainerStyle", typeof(Style), typeof(ItemsControl), null);

        internal readonly List<DependencyObject> containers = new List<DependencyObject>();
        /// <summary>
        /// The items panel is always a StackPanel; there is no ItemsPanel property here to swap it,
        /// as Silverlight has.
        /// </summary>
        internal readonly Panel host = new StackPanel();
        private bool syncing;

        public ItemsControl()
        {
            Items.CollectionChanged += ItemsChanged;
            AttachChild(host);
            ItemContainerGenerator = new ItemContainerGenerator(this);
        }

        public ItemCollection Items { get; } = new ItemCollection();
        public ItemContainerGenerator ItemContainerGenerator { get; }
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public Style ItemContainerStyle { get => (Style)GetValue(ItemContainerStyleProperty); set => SetValue(ItemContainerStyleProperty, value); }

        internal override IEnumerable<UIElement> VisualChildren => templateRoot != null ? new[] { templateRoot } : new UIElement[] { host };

        internal override void OnTemplateBuilt()
        {
            var presenter = Headless.User.Descendants(templateRoot).OfType<ItemsPresenter>().FirstOrDefault();
            if (presenter == null) return;
            DetachChild(host);
            presenter.host = host;
            presenter.AttachChild(host);
        }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ItemsSourceProperty)
            {
                if (e.OldValue is INotifyCollectionChanged o) o.CollectionChanged -= SourceChanged;
                if (e.NewValue is INotifyCollectionChanged n) n.CollectionChanged += SourceChanged;
                SourceChanged(null, null);
            }
            else if (e.Property == ItemTemplateProperty || e.Property == ItemContainerStyleProperty)
                Regenerate();
        }

        private void SourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            syncing = true;
            try
            {
                switch (e?.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        for (int i = 0; i < e.NewItems.Count; i++) Items.Insert(e.NewStartingIndex + i, e.NewItems[i]);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var _ in e.OldItems) Items.RemoveAt(e.OldStartingIndex);
                        break;
                    default:
                        Items.Clear();
                        if (ItemsSource != null) foreach (var i in ItemsSource) Items.Add(i);
                        break;
                }
            }
            finally { syncing = false; }
        }

        private void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!syncing && ItemsSource != null) throw new InvalidOperationException("Operation not supported while ItemsSource is set.");
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < e.NewItems.Count; i++) InsertContainer(e.NewStartingIndex + i, e.NewItems[i]);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveContainer(e.OldStartingIndex);
                    break;
                default:
                    Regenerate();
                    break;
            }
            OnItemsChanged(e);
        }

        internal virtual void OnItemsChanged(NotifyCollectionChangedEventArgs e) { }

        private void Regenerate()
        {
            while (containers.Count > 0) RemoveContainer(0);
            for (int i = 0; i < Items.Count; i++) InsertContainer(i, Items[i]);
        }

        private void InsertContainer(int index, object item)
        {
            DependencyObject c = IsItemItsOwnContainerOverride(item) ? (DependencyObject)item : GetContainerForItemOverride();
            containers.Insert(index, c);
            if (c != item && c is FrameworkElement fe)
            {
                fe.DataContext = item;
                if (ItemContainerStyle != null) fe.Style = ItemContainerStyle;
            }
            PrepareContainerForItemOverride(c, item);
            if (c is UIElement u) host.Children.Insert(index, u);
        }

        private void RemoveContainer(int index)
        {
            var c = containers[index];
            containers.RemoveAt(index);
            if (c is UIElement u) host.Children.Remove(u);
        }

        protected virtual DependencyObject GetContainerForItemOverride() => new ContentPresenter();
        protected virtual bool IsItemItsOwnContainerOverride(object item) => item is UIElement;

        protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            if (element is ContentControl cc && element != item) { cc.ContentTemplate = ItemTemplate; cc.Content = item; }
            else if (element is ContentPresenter cp) { cp.ContentTemplate = ItemTemplate; cp.Content = item; }
        }
    }

    // Holds an item that is not an element: the item's template makes its visual.
    public class ContentPresenter : ContentControl { }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Carries only the added items; Silverlight's class also has RemovedItems, and its
        /// constructor takes the removed list before the added one.
        /// </summary>
        public SelectionChangedEventArgs(IList addedItems) { AddedItems = addedItems; }
        public IList AddedItems { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ListBoxItem : ContentControl
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(ListBoxItem), null);
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (ItemsControlFromContainer() is Selector s) { e.Handled = true; s.ContainerClicked(this); }
        }

        internal ItemsControl ItemsControlFromContainer()
        {
            for (var p = parent; p != null; p = p.parent) if (p is ItemsControl ic) return ic;
            return null;
        }
    }

    public class ComboBoxItem : ListBoxItem { }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector), null);

        internal readonly ObservableCollection<object> selection = new ObservableCollection<object>();
        private bool updating;

        public Selector() { selection.CollectionChanged += SelectionListChanged; }

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => Items.IndexOf(SelectedItem); set => SelectedItem = value >= 0 && value < Items.Count ? Items[value] : null; }
        /// <summary>
        /// Always equals SelectedItem, as there is no SelectedValuePath here; in Silverlight the
        /// value is read from the selected item through that path.
        /// </summary>
        public object SelectedValue => SelectedItem;
        public event SelectionChangedEventHandler SelectionChanged;

        internal virtual bool MultiSelect => false;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != SelectedItemProperty || updating) return;
            object item = e.NewValue != null && Items.Contains(e.NewValue) ? e.NewValue : null;
            if (item != e.NewValue) { Set(() => SelectedItem = null); }
            var removed = selection.Where(x => x != item).ToList();
            Set(() =>
            {
                foreach (var r in removed) selection.Remove(r);
                if (item != null && !selection.Contains(item)) selection.Add(item);
            });
            Raise(removed, item != null && !removed.Contains(item) && e.OldValue != item ? new List<object> { item } : new List<object>());
        }

        private void Set(Action a) { bool u = updating; updating = true; try { a(); } finally { updating = u; } }

        // Items added to or removed from the selection list itself (ListBox.SelectedItems).
        private void SelectionListChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            for (int i = 0; i < containers.Count; i++)
                if (containers[i] is ListBoxItem c) c.IsSelected = selection.Contains(Items[i]);
            if (updating) return;
            Set(() => SelectedItem = selection.FirstOrDefault());
            Raise(e.OldItems?.Cast<object>().ToList() ?? new List<object>(), e.NewItems?.Cast<object>().ToList() ?? new List<object>());
        }

        private void Raise(List<object> removed, List<object> added)
        {
            if (removed.Count == 0 && added.Count == 0) return;
            OnSelectionChanged(new SelectionChangedEventArgs(added) { OriginalSource = this });
        }

        internal virtual void OnSelectionChanged(SelectionChangedEventArgs e) => SelectionChanged?.Invoke(this, e);

        internal override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            var gone = selection.Where(s => !Items.Contains(s)).ToList();
            if (gone.Count == 0) return;
            Set(() => { foreach (var g in gone) selection.Remove(g); SelectedItem = selection.FirstOrDefault(); });
            Raise(gone, new List<object>());
        }

        internal void ContainerClicked(ListBoxItem c)
        {
            object item = ItemContainerGenerator.ContainerFromItem(c.DataContext) == c ? c.DataContext : c;
            // Any mode but Single toggles only while Ctrl is held; in Silverlight, Multiple
            // toggles on a plain click and Extended also selects a range with Shift.
            if (MultiSelect && (Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                if (selection.Contains(item)) selection.Remove(item); else selection.Add(item);
            }
            else SelectedItem = item;
        }
    }
}

namespace System.Windows.Controls
{
    public class ListBox : Selector
    {
        public SelectionMode SelectionMode { get; set; }
        public IList SelectedItems => selection;
        internal override bool MultiSelect => SelectionMode != SelectionMode.Single;

        protected override DependencyObject GetContainerForItemOverride() => new ListBoxItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is ListBoxItem;

        /// <summary>
        /// Empty body, so nothing scrolls; Silverlight scrolls the list until the item is visible.
        /// </summary>
        public void ScrollIntoView(object item) { }
    }

    public class ComboBox : Selector
    {
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(ComboBox), null);

        public bool IsDropDownOpen { get => (bool)GetValue(IsDropDownOpenProperty); set => SetValue(IsDropDownOpenProperty, value); }
        public event EventHandler DropDownOpened;
        public event EventHandler DropDownClosed;

        protected override DependencyObject GetContainerForItemOverride() => new ComboBoxItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is ComboBoxItem;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Only the events fire and no popup is shown, whereas Silverlight opens a drop-down
            // that holds the items.
            if (e.Property == IsDropDownOpenProperty) (IsDropDownOpen ? DropDownOpened : DropDownClosed)?.Invoke(this, EventArgs.Empty);
        }
    }

    public class HeaderedItemsControl : ItemsControl
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(HeaderedItemsControl), null);
        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(HeaderedItemsControl), null);

        private UIElement headerVisual;

        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }

        internal override IEnumerable<UIElement> VisualChildren => (headerVisual != null ? new[] { headerVisual } : new UIElement[0]).Concat(base.VisualChildren);

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property != HeaderProperty && e.Property != HeaderTemplateProperty) return;
            if (headerVisual != null) { var old = headerVisual; headerVisual = null; DetachChild(old); }
            headerVisual = Header as UIElement ?? HeaderTemplate?.Build(null);
            if (headerVisual is FrameworkElement fe && headerVisual != Header) fe.DataContext = Header;
            AttachChild(headerVisual);
        }

        // Nested items take the hierarchical template's children and the parent's container style.
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) => Prepare(this, element, item);

        internal static void Prepare(ItemsControl owner, DependencyObject element, object item)
        {
            if (element is HeaderedItemsControl h && element != item)
            {
                h.ItemContainerStyle = h.ItemContainerStyle ?? owner.ItemContainerStyle;
                var hdt = owner.ItemTemplate as HierarchicalDataTemplate;
                h.ItemTemplate = hdt?.ItemTemplate ?? hdt;
                if (hdt?.ItemContainerStyle != null) h.ItemContainerStyle = hdt.ItemContainerStyle;
                h.HeaderTemplate = owner.ItemTemplate;
                h.Header = item;
                if (hdt?.ItemsSource != null) h.SetBinding(ItemsSourceProperty, hdt.ItemsSource);
            }
        }
    }

    public class TreeViewItem : HeaderedItemsControl
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(TreeViewItem), null);
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(TreeViewItem), null);

        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
        /// <summary>
        /// Only stored: child containers are made and kept whatever its value, whereas Silverlight
        /// shows a node's children only while it is expanded.
        /// </summary>
        public bool IsExpanded { get => (bool)GetValue(IsExpandedProperty); set => SetValue(IsExpandedProperty, value); }

        protected override DependencyObject GetContainerForItemOverride() => new TreeViewItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is TreeViewItem;

        internal TreeView Tree
        {
            get { for (var p = parent; p != null; p = p.parent) if (p is TreeView t) return t; return null; }
        }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsSelectedProperty) Tree?.ItemSelectionChanged(this, IsSelected);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            IsSelected = true;
            Focus();
        }
    }

    public class TreeView : ItemsControl
    {
        private TreeViewItem selectedContainer;

        public object SelectedItem { get; private set; }
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;

        protected override DependencyObject GetContainerForItemOverride() => new TreeViewItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is TreeViewItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) => HeaderedItemsControl.Prepare(this, element, item);

        internal void ItemSelectionChanged(TreeViewItem item, bool selected)
        {
            object old = SelectedItem;
            if (selected)
            {
                if (selectedContainer == item) return;
                var previous = selectedContainer;
                selectedContainer = item;
                SelectedItem = item.DataContext;
                if (previous != null) previous.IsSelected = false;
            }
            else if (selectedContainer == item) { selectedContainer = null; SelectedItem = null; }
            else return;
            OnSelectedItemChanged(new RoutedPropertyChangedEventArgs<object>(old, SelectedItem) { OriginalSource = this });
        }

        internal override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (selectedContainer != null && selectedContainer.Tree != this) ItemSelectionChanged(selectedContainer, false);
        }

        protected virtual void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e) => SelectedItemChanged?.Invoke(this, e);
    }

    // The Toolkit's extension: finds the container of an item at any depth of the tree.
    public static class TreeViewExtensions
    {
        public static TreeViewItem GetContainerFromItem(this TreeView view, object item) => Find(view, item);

        private static TreeViewItem Find(ItemsControl owner, object item)
        {
            if (item == null) return null;
            foreach (var c in owner.containers.OfType<TreeViewItem>())
            {
                if (c.DataContext == item || c == item) return c;
                var inner = Find(c, item);
                if (inner != null) return inner;
            }
            return null;
        }
    }

    public class DataGridColumn : DependencyObject
    {
        public object Header { get; set; }
    }

    public class DataGridTextColumn : DataGridColumn
    {
        public Binding Binding { get; set; }
    }

    public class DataGridRow : ListBoxItem { }

    public class DataGridRowEventArgs : EventArgs
    {
        internal DataGridRowEventArgs(DataGridRow row) { Row = row; }
        public DataGridRow Row { get; }
    }

    public class DataGrid : Selector
    {
        public ObservableCollection<DataGridColumn> Columns { get; } = new ObservableCollection<DataGridColumn>();
        public event EventHandler<DataGridRowEventArgs> LoadingRow;

        protected override DependencyObject GetContainerForItemOverride() => new DataGridRow();

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // Only LoadingRow fires; no cells are built from Columns as in Silverlight's DataGrid,
            // and the row gets its item only as DataContext.
            LoadingRow?.Invoke(this, new DataGridRowEventArgs((DataGridRow)element));
        }

        /// <summary>
        /// Empty body, so nothing scrolls; Silverlight brings the item's row and the column into
        /// view.
        /// </summary>
        public void ScrollIntoView(object item, DataGridColumn column) { }
    }
}

