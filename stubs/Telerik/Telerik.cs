// Stand-in for Telerik RadControls for Silverlight: RadWindow, and RadDragAndDropManager with its
// drag and drop events. Headless: a drag is driven by the user stand-in (Headless.Drag).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls.DragDrop;

namespace Telerik.Windows.Controls
{
    public enum WindowStartupLocation { Manual, CenterOwner, CenterScreen }

    public class WindowClosedEventArgs : EventArgs
    {
        public bool? DialogResult { get; internal set; }
    }

    // A modal window: open while shown, closed by Close, which raises Closed.
    public class RadWindow : ChildWindow
    {
        /// <summary>
        /// WindowStartupLocation is only stored in this stub and nothing reads it, so it does not
        /// place the window, unlike Telerik's RadWindow, which positions itself by this value when
        /// shown.
        /// </summary>
        public WindowStartupLocation WindowStartupLocation { get; set; }
        public new bool? DialogResult { get; set; }
        public new event EventHandler<WindowClosedEventArgs> Closed;

        public RadWindow() { base.Closed += (s, e) => Closed?.Invoke(this, new WindowClosedEventArgs { DialogResult = DialogResult }); }

        public void ShowDialog() => Show();
    }

    public class DragVisualCue : ContentControl { }

    public static class RadDragAndDropManager
    {
        private static readonly Dictionary<(DependencyObject, string), List<Delegate>> handlers = new Dictionary<(DependencyObject, string), List<Delegate>>();

        public static DragVisualCue GenerateVisualCue(FrameworkElement source) => new DragVisualCue();

        public static void AddDragQueryHandler(DependencyObject target, EventHandler<DragDropQueryEventArgs> handler) => Add(target, "DragQuery", handler);
        public static void AddDragInfoHandler(DependencyObject target, EventHandler<DragDropEventArgs> handler) => Add(target, "DragInfo", handler);
        public static void AddDropQueryHandler(DependencyObject target, EventHandler<DragDropQueryEventArgs> handler) => Add(target, "DropQuery", handler);
        public static void AddDropInfoHandler(DependencyObject target, EventHandler<DragDropEventArgs> handler) => Add(target, "DropInfo", handler);

        private static void Add(DependencyObject target, string kind, Delegate handler)
        {
            if (!handlers.TryGetValue((target, kind), out var list)) handlers[(target, kind)] = list = new List<Delegate>();
            list.Add(handler);
        }

        // The events bubble from the element to its ancestors until one handles them.
        internal static void Raise(DependencyObject from, string kind, DragDropEventArgs e)
        {
            for (var el = from; el != null && !e.Handled; el = VisualTreeHelper.GetParent(el))
                if (handlers.TryGetValue((el, kind), out var list))
                    foreach (var h in list.ToArray())
                        try { h.DynamicInvoke(el, e); }
                        catch (System.Reflection.TargetInvocationException x) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(x.InnerException).Throw(); }
        }
    }
}

namespace Telerik.Windows.Controls.DragDrop
{
    public enum DragStatus
    {
        None, DragQuery, DragInProgress, DragComplete, DragCancel, DropSourceQuery, DropDestinationQuery, DropPossible, DropImpossible, DropComplete, DropCancel
    }

    public class DragDropOptions
    {
        public FrameworkElement Source { get; internal set; }
        public FrameworkElement Destination { get; internal set; }
        public DragStatus Status { get; internal set; }
        public object Payload { get; set; }
        public ContentControl DragCue { get; set; }
        public Point CurrentDragPoint { get; internal set; }
    }

    public class DragDropEventArgs : EventArgs
    {
        internal DragDropEventArgs(DragDropOptions options) { Options = options; }
        public DragDropOptions Options { get; }
        public bool Handled { get; set; }
    }

    public class DragDropQueryEventArgs : DragDropEventArgs
    {
        internal DragDropQueryEventArgs(DragDropOptions options) : base(options) { }
        public bool? QueryResult { get; set; }
    }
}

namespace Headless
{
    using Telerik.Windows.Controls;

    // The user's drag of one element onto another, at a point relative to the destination.
    public static class Drag
    {
        public static void Run(FrameworkElement source, FrameworkElement destination, Point at)
        {
            var o = new DragDropOptions { Source = source, Status = DragStatus.DragQuery };
            var query = new DragDropQueryEventArgs(o);
            RadDragAndDropManager.Raise(source, "DragQuery", query);
            if (query.QueryResult != true) return;
            o.Status = DragStatus.DragInProgress;
            RadDragAndDropManager.Raise(source, "DragInfo", new DragDropEventArgs(o));
            Point origin = destination.TransformToVisual(null).Transform(new Point());
            o.Destination = destination;
            o.CurrentDragPoint = new Point(origin.X + at.X, origin.Y + at.Y);
            o.Status = DragStatus.DropDestinationQuery;
            var drop = new DragDropQueryEventArgs(o);
            RadDragAndDropManager.Raise(destination, "DropQuery", drop);
            bool possible = drop.QueryResult == true;
            o.Status = possible ? DragStatus.DropPossible : DragStatus.DropImpossible;
            RadDragAndDropManager.Raise(destination, "DropInfo", new DragDropEventArgs(o));
            o.Status = possible ? DragStatus.DropComplete : DragStatus.DropCancel;
            RadDragAndDropManager.Raise(destination, "DropInfo", new DragDropEventArgs(o));
            o.Status = possible ? DragStatus.DragComplete : DragStatus.DragCancel;
            RadDragAndDropManager.Raise(source, "DragInfo", new DragDropEventArgs(o));
        }
    }
}
