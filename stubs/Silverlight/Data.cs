// Stand-in for Silverlight 5's data binding (System.Windows.Data): a binding follows its source
// through INotifyPropertyChanged and, two-way, writes the target's value back.
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
    public enum BindingMode { OneWay, OneTime, TwoWay }
    public enum UpdateSourceTrigger { Default, Explicit }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public class Binding
    {
        public Binding() { }
        public Binding(string path) { Path = new PropertyPath(path); }
        public PropertyPath Path { get; set; }
        public object Source { get; set; }
        public BindingMode Mode { get; set; }
        public UpdateSourceTrigger UpdateSourceTrigger { get; set; }
    }

    public class BindingExpression
    {
        private readonly DependencyObject target;
        private readonly DependencyProperty property;
        private readonly List<(INotifyPropertyChanged source, PropertyChangedEventHandler handler)> watched = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        private PropertyInfo sourceProperty;
        private bool attached = true;

        internal BindingExpression(DependencyObject target, DependencyProperty property, Binding binding)
        {
            this.target = target;
            this.property = property;
            ParentBinding = binding;
        }

        public Binding ParentBinding { get; }

        public object DataItem { get; private set; }

        internal bool UsesDataContext => ParentBinding.Source == null;

        private string[] Segments => (ParentBinding.Path?.Path ?? "").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

        internal void Detach()
        {
            attached = false;
            Unwatch();
        }

        private void Unwatch()
        {
            foreach (var w in watched) w.source.PropertyChanged -= w.handler;
            watched.Clear();
        }

        // A change of the property on the path, or of all properties (an empty name), reads again.
        private void Watch(object item, string name)
        {
            if (!(item is INotifyPropertyChanged n)) return;
            PropertyChangedEventHandler h = (s, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) Refresh(); };
            n.PropertyChanged += h;
            watched.Add((n, h));
        }

        internal void Refresh()
        {
            if (!attached) return;
            Unwatch();
            object item = ParentBinding.Source;
            if (item == null && target is FrameworkElement fe)
                item = property == FrameworkElement.DataContextProperty ? fe.Parent?.GetValue(property) : fe.DataContext;
            // The path is split only on dots, and each step reads a plain public property by name.
            // Indexer steps such as Items[0] and attached-property steps, which Silverlight
            // resolves, find no property here, so the bound value becomes null.
            string[] path = Segments;
            sourceProperty = null;
            object value = item;
            for (int i = 0; i < path.Length && item != null; i++)
            {
                Watch(item, path[i]);
                var p = item.GetType().GetProperty(path[i]);
                if (i == path.Length - 1) { DataItem = item; sourceProperty = p; }
                value = p?.GetValue(item);
                if (i < path.Length - 1) item = value;
            }
            if (path.Length == 0) DataItem = item;
            else if (item == null) value = null;
            if (value == null && property.PropertyType.IsValueType) value = property.Metadata.DefaultValue;
            if (property.PropertyType == typeof(string) && value != null && !(value is string)) value = value.ToString();
            target.SetBindingValue(property, value);
        }

        internal void TargetChanged()
        {
            if (ParentBinding.Mode == BindingMode.TwoWay && ParentBinding.UpdateSourceTrigger != UpdateSourceTrigger.Explicit)
                UpdateSource();
        }

        public void UpdateSource()
        {
            if (sourceProperty == null || DataItem == null || !sourceProperty.CanWrite) return;
            object value = target.GetValue(property);
            sourceProperty.SetValue(DataItem, Xaml.XamlLoader.Coerce(value, sourceProperty.PropertyType));
        }
    }
}
