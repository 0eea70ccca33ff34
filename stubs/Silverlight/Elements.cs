// Stand-in for Silverlight 5's element tree: UIElement, FrameworkElement, routed input events, name
// scopes, resources, styles and templates. Headless: there is no layout pass and nothing is drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml.Linq;

namespace System.Windows
{
    public class UIElement : DependencyObject
    {
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement), null);
        public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(double), typeof(UIElement), new PropertyMetadata(1.0));
        public static readonly DependencyProperty IsHitTestVisibleProperty = DependencyProperty.Register("IsHitTestVisible", typeof(bool), typeof(UIElement), new PropertyMetadata(true));
        public static readonly DependencyProperty RenderTransformProperty = DependencyProperty.Register("RenderTransform", typeof(Transform), typeof(UIElement), null);
        public static readonly DependencyProperty ClipProperty = DependencyProperty.Register("Clip", typeof(Geometry), typeof(UIElement), null);
        public static readonly DependencyProperty AllowDropProperty = DependencyProperty.Register("AllowDrop", typeof(bool), typeof(UIElement), null);

        internal UIElement parent;
        internal bool IsLive;
        private int liveCount;
        private readonly Dictionary<string, List<Delegate>> handlers = new Dictionary<string, List<Delegate>>();

        public Visibility Visibility { get => (Visibility)GetValue(VisibilityProperty); set => SetValue(VisibilityProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public bool IsHitTestVisible { get => (bool)GetValue(IsHitTestVisibleProperty); set => SetValue(IsHitTestVisibleProperty, value); }
        public Transform RenderTransform { get => (Transform)GetValue(RenderTransformProperty); set => SetValue(RenderTransformProperty, value); }
        public Geometry Clip { get => (Geometry)GetValue(ClipProperty); set => SetValue(ClipProperty, value); }
        public bool AllowDrop { get => (bool)GetValue(AllowDropProperty); set => SetValue(AllowDropProperty, value); }

        internal override DependencyObject InheritanceParent => parent;

        internal virtual IEnumerable<UIElement> VisualChildren => Enumerable.Empty<UIElement>();

        #region events
        internal void AddH(string name, Delegate d)
        {
            if (d == null) return;
            if (!handlers.TryGetValue(name, out var l)) handlers[name] = l = new List<Delegate>();
            l.Add(d);
        }

        internal void RemoveH(string name, Delegate d)
        {
            if (d != null && handlers.TryGetValue(name, out var l))
            {
                int i = l.FindLastIndex(x => x.Equals(d));
                if (i >= 0) l.RemoveAt(i);
            }
        }

        internal void InvokeH(string name, object sender, EventArgs e)
        {
            if (handlers.TryGetValue(name, out var l))
                foreach (var d in l.ToArray())
                {
                    if (e is RoutedEventArgs r && r.handled) break;
                    Headless.Host.Invoke(d, sender, e);
                }
        }

        // Bubbles a routed event from source to the root: the class handler first, then the handlers.
        internal static void Raise(UIElement source, string name, RoutedEventArgs e)
        {
            e.OriginalSource = source;
            for (var el = source; el != null && !e.handled; el = el.parent)
            {
                el.CallClassHandler(name, e);
                if (!e.handled) el.InvokeH(name, el, e);
            }
        }

        public event MouseButtonEventHandler MouseLeftButtonDown { add => AddH("MouseLeftButtonDown", value); remove => RemoveH("MouseLeftButtonDown", value); }
        public event MouseButtonEventHandler MouseLeftButtonUp { add => AddH("MouseLeftButtonUp", value); remove => RemoveH("MouseLeftButtonUp", value); }
        public event MouseButtonEventHandler MouseRightButtonDown { add => AddH("MouseRightButtonDown", value); remove => RemoveH("MouseRightButtonDown", value); }
        public event MouseEventHandler MouseMove { add => AddH("MouseMove", value); remove => RemoveH("MouseMove", value); }
        public event KeyEventHandler KeyDown { add => AddH("KeyDown", value); remove => RemoveH("KeyDown", value); }
        public event KeyEventHandler KeyUp { add => AddH("KeyUp", value); remove => RemoveH("KeyUp", value); }
        public event RoutedEventHandler LostFocus { add => AddH("LostFocus", value); remove => RemoveH("LostFocus", value); }
        public event DragEventHandler Drop { add => AddH("Drop", value); remove => RemoveH("Drop", value); }
        #endregion

        #region tree
        internal void AttachChild(UIElement child)
        {
            if (child == null) return;
            if (child.parent != null && child.parent != this)
                throw new InvalidOperationException("Element is already the child of another element.");
            child.parent = this;
            child.InheritedContextChanged();
            if (IsLive && !child.IsLive) child.GoLive();
        }

        internal void DetachChild(UIElement child)
        {
            if (child == null || child.parent != this) return;
            child.parent = null;
            if (child.IsLive) child.GoDead();
            child.InheritedContextChanged();
        }

        internal void InheritedContextChanged()
        {
            if (this is FrameworkElement fe && fe.ReadLocalValue(FrameworkElement.DataContextProperty) != DependencyProperty.UnsetValue) return;
            RefreshContextBindings();
            foreach (var c in VisualChildren.ToList()) c.InheritedContextChanged();
        }

        // The element joins a tree that is shown: styles and templates apply and Loaded follows.
        internal void GoLive()
        {
            IsLive = true;
            int n = ++liveCount;
            OnGoingLive();
            foreach (var c in VisualChildren.ToList()) if (!c.IsLive) c.GoLive();
            Dispatcher.BeginInvoke(() => { if (IsLive && liveCount == n) InvokeH("Loaded", this, new RoutedEventArgs { OriginalSource = this }); });
        }

        internal void GoDead()
        {
            IsLive = false;
            liveCount++;
            foreach (var c in VisualChildren.ToList()) if (c.IsLive) c.GoDead();
            InvokeH("Unloaded", this, new RoutedEventArgs { OriginalSource = this });
        }

        internal virtual void OnGoingLive() { }
        #endregion

        /// <summary>
        /// Does nothing here. In Silverlight this runs a layout pass that updates ActualWidth,
        /// ActualHeight and element positions.
        /// </summary>
        public void UpdateLayout() { }

        /// <summary>
        /// Always succeeds here and silently takes the capture from any element that holds it.
        /// Silverlight can refuse the capture and return false.
        /// </summary>
        public bool CaptureMouse() { Mouse.Captured = this; return true; }

        public void ReleaseMouseCapture() { if (Mouse.Captured == this) Mouse.Captured = null; }

        // Offset of the element in root coordinates: Canvas.Left/Top and popup offsets, since there
        // is no layout pass.
        internal Point RootOffset()
        {
            double x = 0, y = 0;
            for (UIElement e = this; e != null; e = e.parent)
            {
                if (e.parent is Canvas) { x += Canvas.GetLeft(e); y += Canvas.GetTop(e); }
                if (e.parent is Popup p) { x += p.HorizontalOffset; y += p.VerticalOffset; }
            }
            return new Point(x, y);
        }

        /// <summary>
        /// Only a translation is ever returned here, even when either element has a
        /// RenderTransform, unlike Silverlight. For example, an element at Canvas.Left 30 measured
        /// against one at Canvas.Left 10 gives X = 20. A null visual counts as the origin.
        /// </summary>
        public GeneralTransform TransformToVisual(UIElement visual)
        {
            Point a = RootOffset(), b = visual?.RootOffset() ?? new Point();
            return new TranslateTransform { X = a.X - b.X, Y = a.Y - b.Y };
        }

        protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e) { }
        protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e) { }
        protected virtual void OnMouseMove(MouseEventArgs e) { }
        protected virtual void OnKeyUp(KeyEventArgs e) { }
        protected virtual void OnDrop(DragEventArgs e) { }

        internal void CallClassHandler(string name, RoutedEventArgs e)
        {
            switch (name)
            {
                case "MouseLeftButtonDown": OnMouseLeftButtonDown((MouseButtonEventArgs)e); break;
                case "MouseLeftButtonUp": OnMouseLeftButtonUp((MouseButtonEventArgs)e); break;
                case "MouseMove": OnMouseMove((MouseEventArgs)e); break;
                case "KeyUp": OnKeyUp((KeyEventArgs)e); break;
                case "Drop": OnDrop((DragEventArgs)e); break;
            }
        }
    }

    internal class NameScope : Dictionary<string, object> { }

    public class FrameworkElement : UIElement
    {
        public static readonly DependencyProperty DataContextProperty = DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double), typeof(FrameworkElement), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MarginProperty = DependencyProperty.Register("Margin", typeof(Thickness), typeof(FrameworkElement), null);
        public static readonly DependencyProperty HorizontalAlignmentProperty = DependencyProperty.Register("HorizontalAlignment", typeof(HorizontalAlignment), typeof(FrameworkElement), new PropertyMetadata(HorizontalAlignment.Stretch));
        public static readonly DependencyProperty VerticalAlignmentProperty = DependencyProperty.Register("VerticalAlignment", typeof(VerticalAlignment), typeof(FrameworkElement), new PropertyMetadata(VerticalAlignment.Stretch));
        public static readonly DependencyProperty StyleProperty = DependencyProperty.Register("Style", typeof(Style), typeof(FrameworkElement), null);
        public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(object), typeof(FrameworkElement), null);
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(FrameworkElement), new PropertyMetadata(""));
        public static readonly DependencyProperty CursorProperty = DependencyProperty.Register("Cursor", typeof(Cursor), typeof(FrameworkElement), null);

        static FrameworkElement() { DataContextProperty.Inherits = true; }

        internal NameScope nameScope;
        internal FrameworkElement templatedParent;
        private ResourceDictionary resources;
        private Style appliedStyle;

        public object DataContext { get => GetValue(DataContextProperty); set => SetValue(DataContextProperty, value); }
        public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public double Height { get => (double)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
        /// <summary>
        /// With no layout pass, ActualWidth is Width, or 0 when Width is unset (NaN). In
        /// Silverlight it is the measured size, whatever Width holds.
        /// </summary>
        public double ActualWidth => double.IsNaN(Width) ? 0 : Width;
        public double ActualHeight => double.IsNaN(Height) ? 0 : Height;
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public HorizontalAlignment HorizontalAlignment { get => (HorizontalAlignment)GetValue(HorizontalAlignmentProperty); set => SetValue(HorizontalAlignmentProperty, value); }
        public VerticalAlignment VerticalAlignment { get => (VerticalAlignment)GetValue(VerticalAlignmentProperty); set => SetValue(VerticalAlignmentProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public object Tag { get => GetValue(TagProperty); set => SetValue(TagProperty, value); }
        public string Name { get => (string)GetValue(NameProperty); set => SetValue(NameProperty, value); }
        public Cursor Cursor { get => (Cursor)GetValue(CursorProperty); set => SetValue(CursorProperty, value); }
        public DependencyObject Parent => parent;

        public ResourceDictionary Resources
        {
            get => resources ?? (resources = new ResourceDictionary());
            set => resources = value;
        }

        internal bool HasResources => resources != null;

        public event RoutedEventHandler Loaded { add => AddH("Loaded", value); remove => RemoveH("Loaded", value); }
        public event RoutedEventHandler Unloaded { add => AddH("Unloaded", value); remove => RemoveH("Unloaded", value); }
        /// <summary>
        /// SizeChanged fires here only when Width or Height is set on a live element, not after
        /// layout as in Silverlight. A NaN old value is reported as 0.
        /// </summary>
        public event SizeChangedEventHandler SizeChanged { add => AddH("SizeChanged", value); remove => RemoveH("SizeChanged", value); }

        public object FindName(string name)
        {
            for (UIElement e = this; e != null; e = e.parent)
                if (e is FrameworkElement fe && fe.nameScope != null)
                    return fe.nameScope.TryGetValue(name, out var v) ? v : null;
            return null;
        }

        public BindingExpression SetBinding(DependencyProperty dp, Binding binding) => SetBindingCore(dp, binding);

        public BindingExpression GetBindingExpression(DependencyProperty dp) => bindings.TryGetValue(dp, out var b) ? b : null;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == DataContextProperty)
            {
                RefreshContextBindings();
                foreach (var c in VisualChildren.ToList()) c.InheritedContextChanged();
            }
            else if (e.Property == StyleProperty) ApplyStyle((Style)e.NewValue);
            else if ((e.Property == WidthProperty || e.Property == HeightProperty) && IsLive)
            {
                var old = e.Property == WidthProperty ? new Size(Num(e.OldValue), ActualHeight) : new Size(ActualWidth, Num(e.OldValue));
                InvokeH("SizeChanged", this, new SizeChangedEventArgs { OriginalSource = this, NewSize = new Size(ActualWidth, ActualHeight), PreviousSize = old });
            }
        }

        private static double Num(object v) => v is double d && !double.IsNaN(d) ? d : 0;

        private void ApplyStyle(Style style)
        {
            if (appliedStyle != null)
                foreach (var s in appliedStyle.AllSetters()) { ClearBinding(s.Property); ClearStyleValue(s.Property); }
            appliedStyle = style;
            if (style == null) return;
            foreach (var s in style.AllSetters())
            {
                if (s.Value is Binding b) SetBindingCore(s.Property, b);
                else SetStyleValue(s.Property, s.Value);
            }
        }

        // Implicit styles: the nearest dictionary holding a style keyed by this exact type.
        internal override void OnGoingLive()
        {
            if (ReadLocalValue(StyleProperty) == DependencyProperty.UnsetValue && appliedStyle == null
                && FindResource(GetType()) is Style s)
                ApplyStyle(s);
        }

        internal object FindResource(object key)
        {
            for (UIElement e = this; e != null; e = e.parent)
                if (e is FrameworkElement fe && fe.HasResources && fe.Resources.Contains(key)) return fe.Resources[key];
            var app = Application.Current?.Resources;
            return app != null && app.Contains(key) ? app[key] : null;
        }
    }

    [ContentProperty("Setters")]
    public class Style : DependencyObject
    {
        public Style() { }
        public Style(Type targetType) { TargetType = targetType; }
        public Type TargetType { get; set; }
        public SetterBaseCollection Setters { get; } = new SetterBaseCollection();

        internal IEnumerable<Setter> AllSetters() => Setters.OfType<Setter>();
    }

    public class SetterBase : DependencyObject { }

    public class SetterBaseCollection : PresentationFrameworkCollection<SetterBase> { }

    public class Setter : SetterBase
    {
        public DependencyProperty Property { get; set; }
        public object Value { get; set; }
    }

    public class ResourceDictionary : DependencyObject, IDictionary<object, object>
    {
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();
        public object this[object key] { get => items.TryGetValue(key, out var v) ? v : null; set => items[key] = value; }
        public ICollection<object> Keys => items.Keys;
        public ICollection<object> Values => items.Values;
        public int Count => items.Count;
        public bool IsReadOnly => false;
        public void Add(object key, object value) => items.Add(key, value);
        public void Add(KeyValuePair<object, object> item) => items.Add(item.Key, item.Value);
        public void Clear() => items.Clear();
        public bool Contains(object key) => items.ContainsKey(key);
        public bool Contains(KeyValuePair<object, object> item) => items.ContainsKey(item.Key);
        public bool ContainsKey(object key) => items.ContainsKey(key);
        public void CopyTo(KeyValuePair<object, object>[] array, int i) => ((ICollection<KeyValuePair<object, object>>)items).CopyTo(array, i);
        public IEnumerator<KeyValuePair<object, object>> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
        public bool Remove(object key) => items.Remove(key);
        public bool Remove(KeyValuePair<object, object> item) => items.Remove(item.Key);
        public bool TryGetValue(object key, out object value) => items.TryGetValue(key, out value);
    }

    // A template keeps its markup and builds a new tree each time it is used.
    public abstract class FrameworkTemplate : DependencyObject
    {
        internal Xaml.TemplateSource source;

        internal UIElement Build(FrameworkElement templatedParent) => source?.Build(templatedParent) as UIElement;
    }

    public class DataTemplate : FrameworkTemplate { }

    public class HierarchicalDataTemplate : DataTemplate
    {
        public Binding ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public Style ItemContainerStyle { get; set; }
    }

    public class PropertyPath
    {
        public PropertyPath(string path, params object[] pathParameters) { Path = path; }
        public string Path { get; }
    }

    public abstract class PresentationFrameworkCollection<T> : Collection<T>
    {
        internal virtual void Added(T item) { }
        internal virtual void Removed(T item) { }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Added(item); }
        protected override void RemoveItem(int index) { T item = this[index]; base.RemoveItem(index); Removed(item); }
        protected override void SetItem(int index, T item) { T old = this[index]; base.SetItem(index, item); Removed(old); Added(item); }
        protected override void ClearItems() { var old = this.ToList(); base.ClearItems(); foreach (var i in old) Removed(i); }
    }

    public static class VisualStateManager
    {
        /// <summary>
        /// Returns true for any non-null control and changes nothing. Silverlight returns false
        /// when the control's template defines no state of that name, and otherwise runs the
        /// state's storyboards.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions) => control != null;
    }

    // Silverlight's message box: the text goes to standard output and the user stand-in answers.
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText) => Show(messageBoxText, "", MessageBoxButton.OK);

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine("[MessageBox] " + caption + ": " + messageBoxText);
            Headless.User.Messages.Add(messageBoxText);
            return button == MessageBoxButton.OK ? MessageBoxResult.OK : Headless.User.Answer;
        }
    }
}
