// Stand-in for Silverlight 5's application object, its out-of-browser main window and isolated
// storage settings; and the host's own part (Headless.Host: start and pump; Headless.User: what a
// user's mouse, keyboard and screen would do).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace System.Windows
{
    public class Application
    {
        private UIElement rootVisual;

        public Application()
        {
            Current = this;
            MainWindow = new Window();
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        public Window MainWindow { get; }
        public bool IsRunningOutOfBrowser => true;
        public bool HasElevatedPermissions => true;
        public event StartupEventHandler Startup;

        public UIElement RootVisual
        {
            get => rootVisual;
            set
            {
                if (rootVisual != null) throw new InvalidOperationException("RootVisual can be set only once.");
                rootVisual = value;
                value.GoLive();
            }
        }

        internal void RaiseStartup() => Startup?.Invoke(this, new StartupEventArgs());

        // Builds the embedded markup "/Assembly;component/Path.xaml" onto the component.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string s = resourceLocator.OriginalString.TrimStart('/');
            int i = s.IndexOf(";component/", StringComparison.Ordinal);
            if (i < 0) throw new ArgumentException("No markup at " + resourceLocator);
            var asm = Assembly.Load(s.Substring(0, i));
            using var stream = asm.GetManifestResourceStream(s.Substring(i + ";component/".Length))
                ?? throw new ArgumentException("No markup at " + resourceLocator);
            Xaml.XamlLoader.Load(component, stream);
        }
    }

    public class Window
    {
        internal bool IsClosed;
        public WindowState WindowState { get; set; }
        public event EventHandler<ClosingEventArgs> Closing;

        public void Close()
        {
            var e = new ClosingEventArgs();
            Closing?.Invoke(this, e);
            if (!e.Cancel) IsClosed = true;
        }

        // The user's drag moves or resizes the window; the headless screen has neither.
        public void DragMove() { }
        public void DragResize(WindowResizeEdge resizeEdge) { }
    }
}

namespace System.IO.IsolatedStorage
{
    // Application settings kept in a file under the user's home, saved on Save.
    public sealed class IsolatedStorageSettings : IDictionary<string, object>
    {
        private static IsolatedStorageSettings settings;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "IsolatedStorage", "ApplicationSettings.json");

        public static IsolatedStorageSettings ApplicationSettings => settings ?? (settings = Read());

        private static IsolatedStorageSettings Read()
        {
            var s = new IsolatedStorageSettings();
            if (File.Exists(FilePath))
                foreach (var e in JsonSerializer.Deserialize<List<string[]>>(File.ReadAllText(FilePath)))
                    s.values[e[0]] = Convert.ChangeType(e[2], Type.GetType(e[1]), CultureInfo.InvariantCulture);
            return s;
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var rows = values.Select(v => new[] { v.Key, v.Value.GetType().FullName, Convert.ToString(v.Value, CultureInfo.InvariantCulture) }).ToList();
            File.WriteAllText(FilePath, JsonSerializer.Serialize(rows));
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            if (values.TryGetValue(key, out var v) && v is T t) { value = t; return true; }
            value = default;
            return false;
        }

        public object this[string key] { get => values[key]; set => values[key] = value; }
        public bool Contains(string key) => values.ContainsKey(key);
        public void Add(string key, object value) => values.Add(key, value);
        public bool Remove(string key) => values.Remove(key);
        public void Clear() => values.Clear();

        ICollection<string> IDictionary<string, object>.Keys => values.Keys;
        ICollection<object> IDictionary<string, object>.Values => values.Values;
        public int Count => values.Count;
        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => false;
        bool IDictionary<string, object>.ContainsKey(string key) => values.ContainsKey(key);
        bool IDictionary<string, object>.TryGetValue(string key, out object value) => values.TryGetValue(key, out value);
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => values.Add(item.Key, item.Value);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => values.ContainsKey(item.Key);
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int i) => ((ICollection<KeyValuePair<string, object>>)values).CopyTo(array, i);
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => values.Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => values.GetEnumerator();
    }
}

namespace Headless
{
    // The browser plug-in's part: create the application, raise Startup, pump the UI thread.
    public static class Host
    {
        public static Application Start(Func<Application> create)
        {
            User.Reset();
            var app = create();
            app.RaiseStartup();
            Pump();
            return app;
        }

        // Runs the program until its main window has closed.
        public static void Run(Func<Application> create)
        {
            var app = Start(create);
            while (!app.MainWindow.IsClosed)
                if (!System.Windows.Threading.Dispatcher.Current.RunPending()) Thread.Sleep(10);
        }

        public static bool IsClosed(Window window) => window.IsClosed;

        // Runs queued work until nothing is left.
        public static void Pump()
        {
            for (int i = 0; i < 10000 && System.Windows.Threading.Dispatcher.Current.RunPending(); i++) { }
        }

        // Pumps until the condition holds, or fails after the timeout.
        public static void PumpUntil(Func<bool> condition, int timeoutMs = 15000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > end) throw new TimeoutException("The condition did not come true.");
                if (!System.Windows.Threading.Dispatcher.Current.RunPending()) Thread.Sleep(5);
            }
        }

        internal static object Invoke(Delegate d, object sender, params object[] args)
        {
            try { return sender == null ? d.DynamicInvoke(args) : d.DynamicInvoke(new[] { sender }.Concat(args).ToArray()); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }
    }

    // What a user's mouse, keyboard and screen would do, and what the user answers.
    public static class User
    {
        public static MessageBoxResult Answer = MessageBoxResult.OK;
        public static string PickFile;
        public static string LastFilter;
        public static readonly List<string> Messages = new List<string>();
        public static readonly List<ChildWindow> OpenWindows = new List<ChildWindow>();
        public static readonly List<Popup> OpenPopups = new List<Popup>();
        public static readonly List<UIElement> PrintedPages = new List<UIElement>();

        internal static void Reset()
        {
            Answer = MessageBoxResult.OK;
            PickFile = LastFilter = null;
            Messages.Clear(); OpenWindows.Clear(); OpenPopups.Clear(); PrintedPages.Clear();
            FocusManager.focused = null;
            Mouse.Captured = null;
            Keyboard.held = ModifierKeys.None;
        }

        public static T Window<T>() where T : ChildWindow => OpenWindows.OfType<T>().LastOrDefault();

        public static IEnumerable<UIElement> Descendants(UIElement root)
        {
            if (root == null) yield break;
            yield return root;
            foreach (var c in root.VisualChildren.ToList())
                foreach (var d in Descendants(c)) yield return d;
        }

        public static T Find<T>(UIElement root, Func<T, bool> match = null) where T : UIElement =>
            Descendants(root).OfType<T>().FirstOrDefault(e => match == null || match(e));

        private static MouseButtonEventArgs At(UIElement e, Point p) =>
            new MouseButtonEventArgs { position = new Point(e.RootOffset().X + p.X, e.RootOffset().Y + p.Y) };

        // No user can click what the screen does not show: an element collapsed itself or through
        // an ancestor is refused.
        private static void Shown(UIElement element)
        {
            for (UIElement e = element; e != null; e = e.parent)
                if (e.Visibility == Visibility.Collapsed)
                    throw new InvalidOperationException("The element is not visible, so it cannot be clicked.");
        }

        public static void Press(UIElement element, Point at = default)
        {
            Shown(element);
            UIElement.Raise(element, "MouseLeftButtonDown", At(element, at));
        }

        public static void Move(UIElement element, Point at)
        {
            var e = At(element, at);
            UIElement.Raise(System.Windows.Input.Mouse.Captured ?? element, "MouseMove", e);
        }

        public static void Release(UIElement element, Point at = default)
        {
            var e = At(element, at);
            UIElement.Raise(System.Windows.Input.Mouse.Captured ?? element, "MouseLeftButtonUp", e);
            System.Windows.Input.Mouse.Captured = null;
        }

        // A click: press and release, with the modifier keys held meanwhile. Buttons also take a
        // click from the keyboard's point of view, so a button without a visual tree is clickable.
        public static void Click(UIElement element, ModifierKeys modifiers = ModifierKeys.None)
        {
            Shown(element);
            Keyboard.held = modifiers;
            try
            {
                if (element is ButtonBase b) { if (b.IsEnabled) b.PerformClick(); }
                else { Press(element); Release(element); }
            }
            finally { Keyboard.held = ModifierKeys.None; }
        }

        public static void DoubleClick(UIElement element)
        {
            Click(element);
            Click(element);
        }

        public static void RightClick(UIElement element, Point at = default) => UIElement.Raise(element, "MouseRightButtonDown", At(element, at));

        public static void Key(UIElement element, Key key)
        {
            UIElement.Raise(element, "KeyDown", new KeyEventArgs { Key = key });
            UIElement.Raise(element, "KeyUp", new KeyEventArgs { Key = key });
        }

        // Typing replaces the box's text, as selecting all and typing would.
        public static void Type(TextBox box, string text)
        {
            box.Focus();
            box.Text = text;
        }

        // Typing into a rich text box replaces its selection, as typing or pasting there would.
        public static void Type(RichTextBox box, string text)
        {
            box.Focus();
            box.Selection.Text = text;
        }

        // Picks an item of a list, combo box or grid by clicking its container.
        public static void Pick(Selector list, object item, ModifierKeys modifiers = ModifierKeys.None)
        {
            var c = list.ItemContainerGenerator.ContainerFromItem(item) as UIElement ?? throw new ArgumentException("The item is not in the list.");
            Click(c, modifiers);
        }

        public static void DropFiles(UIElement target, params string[] paths) =>
            UIElement.Raise(target, "Drop", new DragEventArgs(new FileDrop(paths.Select(p => new FileInfo(p)).ToArray())));

        private class FileDrop : IDataObject
        {
            private readonly FileInfo[] files;
            public FileDrop(FileInfo[] files) { this.files = files; }
            public object GetData(string format) => format == DataFormats.FileDrop ? files : null;
        }
    }
}
