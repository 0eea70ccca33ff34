// Stand-in for Silverlight 5's input types (System.Windows.Input): keys, mouse and keyboard event
// arguments, focus and mouse capture. The user stand-in (Headless.User) raises them.
namespace System.Windows.Input
{
    public enum Key
    {
        None = 0, Back = 1, Tab = 2, Enter = 3, Shift = 4, Ctrl = 5, Alt = 6, CapsLock = 7, Escape = 8, Space = 9,
        PageUp = 10, PageDown = 11, End = 12, Home = 13, Left = 14, Up = 15, Right = 16, Down = 17, Insert = 18, Delete = 19,
        F1 = 50, F2 = 51, F3 = 52, F4 = 53, F5 = 54
    }

    [Flags]
    public enum ModifierKeys { None = 0, Alt = 1, Control = 2, Shift = 4, Windows = 8, Apple = 8 }

    public static class Keyboard
    {
        internal static ModifierKeys held;
        /// <summary>
        /// Returns only the held field, which stays None unless set internally; Silverlight reports
        /// the modifier keys physically held down.
        /// </summary>
        public static ModifierKeys Modifiers => held;
    }

    public static class FocusManager
    {
        internal static object focused;
        public static object GetFocusedElement() => focused;
    }

    internal static class Mouse
    {
        internal static UIElement Captured;
    }

    public class MouseEventArgs : RoutedEventArgs
    {
        internal Point position;

        public Point GetPosition(UIElement relativeTo)
        {
            Point o = relativeTo?.RootOffset() ?? new Point();
            return new Point(position.X - o.X, position.Y - o.Y);
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public bool Handled { get => handled; set => handled = value; }
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; internal set; }
        public bool Handled { get => handled; set => handled = value; }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public sealed class Cursor { }

    public static class Cursors
    {
        public static Cursor Hand { get; } = new Cursor();
    }
}
