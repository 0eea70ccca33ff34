// Stand-in for Silverlight 5's property system (System.Windows.DependencyObject/DependencyProperty),
// its value types and event arguments, and the UI-thread dispatcher (System.Windows.Threading).
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) { DefaultValue = defaultValue; }
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { PropertyChangedCallback = propertyChangedCallback; }
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback) { DefaultValue = defaultValue; PropertyChangedCallback = propertyChangedCallback; }
        public object DefaultValue { get; set; }
        public PropertyChangedCallback PropertyChangedCallback { get; set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty p, object o, object n) { Property = p; OldValue = o; NewValue = n; }
        public DependencyProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class DependencyProperty
    {
        public static readonly object UnsetValue = new object();
        internal string Name;
        internal Type PropertyType, OwnerType;
        internal PropertyMetadata Metadata;
        internal bool Inherits;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            var p = new DependencyProperty { Name = name, PropertyType = propertyType, OwnerType = ownerType, Metadata = typeMetadata };
            object d = typeMetadata?.DefaultValue;
            if (d == null && propertyType.IsValueType && Nullable.GetUnderlyingType(propertyType) == null)
                d = Activator.CreateInstance(propertyType);
            p.Metadata = new PropertyMetadata(d, typeMetadata?.PropertyChangedCallback);
            return p;
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return Register(name, propertyType, ownerType, defaultMetadata);
        }

        // Finds "<name>Property" on the type or its bases, as the XAML parser does.
        internal static DependencyProperty Find(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (f != null && f.GetValue(null) is DependencyProperty p) return p;
            }
            return null;
        }

        public override string ToString() => Name;
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> local = new Dictionary<DependencyProperty, object>();
        internal readonly Dictionary<DependencyProperty, object> styled = new Dictionary<DependencyProperty, object>();
        internal readonly Dictionary<DependencyProperty, BindingExpression> bindings = new Dictionary<DependencyProperty, BindingExpression>();

        public Dispatcher Dispatcher => Dispatcher.Current;

        internal virtual DependencyObject InheritanceParent => null;

        public object GetValue(DependencyProperty dp)
        {
            if (local.TryGetValue(dp, out var v)) return v;
            if (styled.TryGetValue(dp, out v)) return v;
            if (dp.Inherits && InheritanceParent != null) return InheritanceParent.GetValue(dp);
            return dp.Metadata.DefaultValue;
        }

        public object ReadLocalValue(DependencyProperty dp) => local.TryGetValue(dp, out var v) ? v : DependencyProperty.UnsetValue;

        public void SetValue(DependencyProperty dp, object value)
        {
            if (bindings.TryGetValue(dp, out var b) && b.ParentBinding.Mode != BindingMode.TwoWay) ClearBinding(dp);
            SetValueCore(dp, value, local, b);
        }

        internal void SetStyleValue(DependencyProperty dp, object value) => SetValueCore(dp, value, styled, null);

        internal void SetBindingValue(DependencyProperty dp, object value) => SetValueCore(dp, value, local, null);

        private void SetValueCore(DependencyProperty dp, object value, Dictionary<DependencyProperty, object> store, BindingExpression push)
        {
            value = Xaml.XamlLoader.Coerce(value, dp.PropertyType);
            object old = GetValue(dp);
            store[dp] = value;
            Changed(dp, old);
            push?.TargetChanged();
        }

        internal void ClearStyleValue(DependencyProperty dp)
        {
            object old = GetValue(dp);
            styled.Remove(dp);
            Changed(dp, old);
        }

        private void Changed(DependencyProperty dp, object old)
        {
            object now = GetValue(dp);
            if (Equals(old, now)) return;
            var e = new DependencyPropertyChangedEventArgs(dp, old, now);
            OnPropertyChanged(e);
            dp.Metadata.PropertyChangedCallback?.Invoke(this, e);
        }

        // The stand-in controls react to their own properties here.
        internal virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e) { }

        internal void ClearBinding(DependencyProperty dp)
        {
            if (bindings.TryGetValue(dp, out var b)) { b.Detach(); bindings.Remove(dp); }
        }

        internal BindingExpression SetBindingCore(DependencyProperty dp, Binding binding)
        {
            ClearBinding(dp);
            var e = new BindingExpression(this, dp, binding);
            bindings[dp] = e;
            e.Refresh();
            return e;
        }

        // Bindings that take their source from DataContext look again after the context changed.
        internal void RefreshContextBindings()
        {
            foreach (var b in bindings.Values.ToList())
                if (b.UsesDataContext) b.Refresh();
        }
    }

    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
        /// <summary>
        /// The stub always uses the invariant culture and puts a comma between X and Y, whereas
        /// Silverlight's Point.ToString formats with the current culture.
        /// </summary>
        public override string ToString() => X.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture);
    }

    public struct Size
    {
        /// <summary>
        /// The stub stores a negative width or height as given, unlike Silverlight, whose Size
        /// constructor throws an ArgumentException for either.
        /// </summary>
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        /// <summary>
        /// The stub stores a negative width or height as given, unlike Silverlight, whose Rect
        /// constructor throws an ArgumentException for either.
        /// </summary>
        public Rect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Thickness
    {
        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public enum GridUnitType { Auto, Pixel, Star }

    public struct GridLength
    {
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel) { }
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public double Value { get; }
        public GridUnitType GridUnitType { get; }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; }
    }

    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum WindowState { Normal, Minimized, Maximized }
    public enum WindowResizeEdge { Left, Right, Top, TopLeft, TopRight, Bottom, BottomLeft, BottomRight }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public struct FontWeight
    {
        internal int Weight;
        public static bool operator ==(FontWeight a, FontWeight b) => a.Weight == b.Weight;
        public static bool operator !=(FontWeight a, FontWeight b) => a.Weight != b.Weight;
        public override bool Equals(object o) => o is FontWeight w && w.Weight == Weight;
        public override int GetHashCode() => Weight;
    }

    public static class FontWeights
    {
        public static FontWeight Normal => new FontWeight { Weight = 400 };
        public static FontWeight Bold => new FontWeight { Weight = 700 };
    }

    public struct FontStyle
    {
        internal int Style;
        public static bool operator ==(FontStyle a, FontStyle b) => a.Style == b.Style;
        public static bool operator !=(FontStyle a, FontStyle b) => a.Style != b.Style;
        public override bool Equals(object o) => o is FontStyle s && s.Style == Style;
        public override int GetHashCode() => Style;
    }

    public static class FontStyles
    {
        public static FontStyle Normal => new FontStyle { Style = 0 };
        public static FontStyle Italic => new FontStyle { Style = 1 };
    }

    public sealed class TextDecorationCollection { }

    public static class TextDecorations
    {
        public static TextDecorationCollection Underline { get; } = new TextDecorationCollection();
    }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
        internal bool handled;
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue) { OldValue = oldValue; NewValue = newValue; }
        public T OldValue { get; }
        public T NewValue { get; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public class ExceptionRoutedEventArgs : RoutedEventArgs { }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; internal set; }
        public Size PreviousSize { get; internal set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public interface IDataObject
    {
        object GetData(string format);
    }

    public static class DataFormats
    {
        public static readonly string FileDrop = "FileDrop";
    }

    public class DragEventArgs : RoutedEventArgs
    {
        internal DragEventArgs(IDataObject data) { Data = data; }
        public IDataObject Data { get; }
        public bool Handled { get => handled; set => handled = value; }
    }

    public delegate void DragEventHandler(object sender, DragEventArgs e);

    public class StartupEventArgs : EventArgs { }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class ClosingEventArgs : CancelEventArgs
    {
    }

    // Silverlight's DirectX adapter list; this machine has no graphics device, so the list is empty.
    public class Analytics
    {
        public System.Collections.ObjectModel.ReadOnlyCollection<GpuInformation> GpuCollection { get; } = new List<GpuInformation>().AsReadOnly();
    }

    public class GpuInformation
    {
        public int DeviceId { get; internal set; }
    }
}

namespace System.Windows.Threading
{
    // The one UI thread: work queued with BeginInvoke runs when the host (or a test) pumps.
    public class Dispatcher
    {
        internal static readonly Dispatcher Current = new Dispatcher();
        private readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        internal readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();

        public DispatcherOperation BeginInvoke(Action a) { queue.Enqueue(a); return new DispatcherOperation(); }

        public DispatcherOperation BeginInvoke(Delegate d, params object[] args)
        {
            queue.Enqueue(() => Headless.Host.Invoke(d, null, args));
            return new DispatcherOperation();
        }

        // Runs what is queued and the timers that are due; true when anything ran.
        internal bool RunPending()
        {
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
            bool ran = false;
            int n = queue.Count;
            while (n-- > 0 && queue.TryDequeue(out var a)) { a(); ran = true; }
            foreach (var t in timers.ToList())
                if (t.IsEnabled && DateTime.UtcNow >= t.due) { t.due = DateTime.UtcNow + t.Interval; t.Fire(); ran = true; }
            return ran;
        }
    }

    public class DispatcherOperation { }

    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => Dispatcher.Current.BeginInvoke(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }

    public class DispatcherTimer
    {
        internal DateTime due;
        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            due = DateTime.UtcNow + Interval;
            IsEnabled = true;
            if (!Dispatcher.Current.timers.Contains(this)) Dispatcher.Current.timers.Add(this);
        }

        public void Stop()
        {
            IsEnabled = false;
            Dispatcher.Current.timers.Remove(this);
        }

        internal void Fire() => Tick?.Invoke(this, EventArgs.Empty);
    }
}

// The program names these namespaces in using directives and calls nothing in them.
namespace System.Windows.Ink { internal static class NamespaceMarker { } }
namespace System.Windows.Browser { internal static class NamespaceMarker { } }
