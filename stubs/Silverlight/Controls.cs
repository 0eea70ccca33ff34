// Stand-in for Silverlight 5's controls and panels (System.Windows.Controls, .Primitives), with
// the SDK and Toolkit controls the program uses. Headless: no layout, no drawing.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Windows.Controls
{
    /// <summary>
    /// Imitates Silverlight's controls without layout or drawing. Content, children and templates
    /// join the element tree through AttachChild and DetachChild, and templates are built when a
    /// control goes live. Windows, popups, focus and the file dialog report to Headless.User
    /// instead of a screen.
    /// </summary>
    public enum Orientation { Vertical, Horizontal }
    public enum SelectionMode { Single, Multiple, Extended }

    public class Control : FrameworkElement
    {
        public static readonly DependencyProperty TemplateProperty = DependencyProperty.Register("Template", typeof(ControlTemplate), typeof(Control), null);
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register("IsEnabled", typeof(bool), typeof(Control), new PropertyMetadata(true));
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush", typeof(Brush), typeof(Control), null);
        public static readonly DependencyProperty BorderThicknessProperty = DependencyProperty.Register("BorderThickness", typeof(Thickness), typeof(Control), null);
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(Control), new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register("FontStyle", typeof(FontStyle), typeof(Control), new PropertyMetadata(FontStyles.Normal));
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(Control), new PropertyMetadata(11.0));
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(Control), new PropertyMetadata(new FontFamily("Portable User Interface")));

        internal UIElement templateRoot;

        public ControlTemplate Template { get => (ControlTemplate)GetValue(TemplateProperty); set => SetValue(TemplateProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public Brush Foreground { get => (Brush)GetValue(ForegroundProperty); set => SetValue(ForegroundProperty, value); }
        public Brush BorderBrush { get => (Brush)GetValue(BorderBrushProperty); set => SetValue(BorderBrushProperty, value); }
        public Thickness BorderThickness { get => (Thickness)GetValue(BorderThicknessProperty); set => SetValue(BorderThicknessProperty, value); }
        public FontWeight FontWeight { get => (FontWeight)GetValue(FontWeightProperty); set => SetValue(FontWeightProperty, value); }
        public FontStyle FontStyle { get => (FontStyle)GetValue(FontStyleProperty); set => SetValue(FontStyleProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontFamily FontFamily { get => (FontFamily)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }

        internal override IEnumerable<UIElement> VisualChildren => templateRoot != null ? new[] { templateRoot } : Enumerable.Empty<UIElement>();

        public bool ApplyTemplate()
        {
            if (templateRoot != null || Template == null) return false;
            templateRoot = Template.Build(this);
            AttachChild(templateRoot);
            OnTemplateBuilt();
            OnApplyTemplate();
            return true;
        }

        internal virtual void OnTemplateBuilt() { }

        public virtual void OnApplyTemplate() { }

        protected DependencyObject GetTemplateChild(string childName) => (templateRoot as FrameworkElement)?.FindName(childName) as DependencyObject;

        internal override void OnGoingLive()
        {
            base.OnGoingLive();
            ApplyTemplate();
        }

        /// <summary>
        /// Raises LostFocus on the element losing focus but never GotFocus on this one, unlike
        /// Silverlight, which raises both.
        /// </summary>
        public bool Focus()
        {
            if (!IsEnabled) return false;
            var old = FocusManager.focused;
            if (old == this) return true;
            FocusManager.focused = this;
            if (old is UIElement o) Raise(o, "LostFocus", new RoutedEventArgs());
            return true;
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), null);
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ContentControl), null);

        private UIElement contentVisual;

        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }

        internal override IEnumerable<UIElement> VisualChildren =>
            templateRoot != null ? new[] { templateRoot } : contentVisual != null ? new[] { contentVisual } : Enumerable.Empty<UIElement>();

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ContentProperty || e.Property == ContentTemplateProperty) UpdateContentVisual();
        }

        private void UpdateContentVisual()
        {
            if (contentVisual != null) { var old = contentVisual; contentVisual = null; DetachChild(old); }
            if (Content is UIElement u) contentVisual = u;
            else if (Content != null && ContentTemplate != null)
            {
                contentVisual = ContentTemplate.Build(null);
                if (contentVisual is FrameworkElement fe) fe.DataContext = Content;
            }
            AttachChild(contentVisual);
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(UIElement), typeof(UserControl), null);

        public UIElement Content { get => (UIElement)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        internal override IEnumerable<UIElement> VisualChildren => Content != null ? new[] { Content } : Enumerable.Empty<UIElement>();

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ContentProperty) { DetachChild(e.OldValue as UIElement); AttachChild(e.NewValue as UIElement); }
        }
    }

    public class Page : UserControl
    {
        protected virtual void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e) { }
    }

    public class HeaderedContentControl : ContentControl
    {
        public object Header { get; set; }
    }

    public class GridSplitter : Control { }

    public class ControlTemplate : FrameworkTemplate
    {
        public Type TargetType { get; set; }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Panel), null);

        public Panel() { Children = new UIElementCollection(this); }

        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public UIElementCollection Children { get; }

        internal override IEnumerable<UIElement> VisualChildren => Children;
    }

    public class UIElementCollection : PresentationFrameworkCollection<UIElement>
    {
        private readonly UIElement owner;
        internal UIElementCollection(UIElement owner) { this.owner = owner; }
        internal override void Added(UIElement item) => owner.AttachChild(item);
        internal override void Removed(UIElement item) => owner.DetachChild(item);
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), null);

        public static double GetLeft(UIElement element) => (double)element.GetValue(LeftProperty);
        public static void SetLeft(UIElement element, double length) => element.SetValue(LeftProperty, length);
        public static double GetTop(UIElement element) => (double)element.GetValue(TopProperty);
        public static void SetTop(UIElement element, double length) => element.SetValue(TopProperty, length);
    }

    public class Grid : Panel
    {
        public static readonly DependencyProperty RowProperty = DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), null);
        public static readonly DependencyProperty RowSpanProperty = DependencyProperty.RegisterAttached("RowSpan", typeof(int), typeof(Grid), new PropertyMetadata(1));

        public RowDefinitionCollection RowDefinitions { get; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; } = new ColumnDefinitionCollection();

        public static int GetRow(FrameworkElement element) => (int)element.GetValue(RowProperty);
        public static void SetRow(FrameworkElement element, int value) => element.SetValue(RowProperty, value);
    }

    public class RowDefinition : DependencyObject
    {
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(GridLength), typeof(RowDefinition), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
    }

    public class ColumnDefinition : DependencyObject
    {
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(GridLength), typeof(ColumnDefinition), new PropertyMetadata(new GridLength(1, GridUnitType.Star)));
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }

    public class RowDefinitionCollection : PresentationFrameworkCollection<RowDefinition> { }
    public class ColumnDefinitionCollection : PresentationFrameworkCollection<ColumnDefinition> { }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        public static readonly DependencyProperty BackgroundProperty = DependencyProperty.Register("Background", typeof(Brush), typeof(Border), null);
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Border), null);

        public Brush Background { get => (Brush)GetValue(BackgroundProperty); set => SetValue(BackgroundProperty, value); }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public UIElement Child { get => (UIElement)GetValue(ChildProperty); set => SetValue(ChildProperty, value); }

        internal override IEnumerable<UIElement> VisualChildren => Child != null ? new[] { Child } : Enumerable.Empty<UIElement>();

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ChildProperty) { DetachChild(e.OldValue as UIElement); AttachChild(e.NewValue as UIElement); }
        }
    }

    [ContentProperty("Child")]
    public class Viewbox : Border { }

    public class TextBlock : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBlock), new PropertyMetadata(""));
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
        public FontWeight FontWeight { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public enum TextWrapping { NoWrap, Wrap }

    public class TextChangedEventArgs : RoutedEventArgs { }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(""));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public int SelectionStart { get; set; }
        public int SelectionLength { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public event TextChangedEventHandler TextChanged;

        public void SelectAll() { SelectionStart = 0; SelectionLength = Text.Length; }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TextProperty) TextChanged?.Invoke(this, new TextChangedEventArgs { OriginalSource = this });
        }
    }

    public class Image : FrameworkElement
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(ImageSource), typeof(Image), null);

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Stretch Stretch { get; set; }
        public event EventHandler<RoutedEventArgs> ImageOpened;
        public event EventHandler<ExceptionRoutedEventArgs> ImageFailed;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == SourceProperty && e.NewValue is BitmapImage b)
                b.WhenLoaded(() => ImageOpened?.Invoke(this, new RoutedEventArgs { OriginalSource = this }),
                    () => ImageFailed?.Invoke(this, new ExceptionRoutedEventArgs { OriginalSource = this }));
        }
    }

    // Plays nothing: once it has a source it reports the media as opened.
    public class MediaElement : FrameworkElement
    {
        private Uri source;
        public Uri Source { get => source; set { source = value; Opened(); } }
        public MediaElementState CurrentState { get; private set; }
        public event RoutedEventHandler MediaOpened;
        public event EventHandler<ExceptionRoutedEventArgs> MediaFailed;

        /// <summary>
        /// The stream is ignored and any source counts as opened. MediaFailed is never raised here,
        /// whereas Silverlight raises it for media it cannot open.
        /// </summary>
        public void SetSource(Stream stream) => Opened();

        private void Opened()
        {
            CurrentState = MediaElementState.Playing;
            Dispatcher.BeginInvoke(() => MediaOpened?.Invoke(this, new RoutedEventArgs { OriginalSource = this }));
        }

        public void Play() => CurrentState = MediaElementState.Playing;
    }

    public enum MediaElementState { Closed, Playing }

    public class ProgressBar : RangeBase
    {
    }

    public class Slider : RangeBase
    {
        public Orientation Orientation { get; set; }
    }

    public class Button : ButtonBase { }

    public class HyperlinkButton : ButtonBase { }

    public class CheckBox : ToggleButton { }

    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }

        internal override void OnToggle() => IsChecked = true;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsCheckedProperty && IsChecked == true)
            {
                UIElement root = this;
                while (root.parent != null) root = root.parent;
                // Buttons without a GroupName form one group across the whole tree here, while
                // Silverlight groups those by their shared parent.
                foreach (var r in Headless.User.Descendants(root).OfType<RadioButton>())
                    if (r != this && r.GroupName == GroupName) r.IsChecked = false;
            }
        }
    }

    public class PopulatingEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class OpenFileDialog
    {
        public string Filter { get; set; }
        public bool Multiselect { get; set; }
        public FileInfo File { get; private set; }

        // The user stand-in holds the file the user picks (null: the dialog is cancelled).
        public bool? ShowDialog()
        {
            // Filter is only recorded and Multiselect is ignored, so at most one file comes back.
            Headless.User.LastFilter = Filter;
            File = Headless.User.PickFile != null ? new FileInfo(Headless.User.PickFile) : null;
            return File != null;
        }
    }

    public class ChildWindow : ContentControl
    {
        private bool? dialogResult;

        public string Title { get; set; }
        public bool? DialogResult { get => dialogResult; set { dialogResult = value; Close(); } }
        public event EventHandler Closed;
        public event EventHandler<System.ComponentModel.CancelEventArgs> Closing;

        public void Show()
        {
            if (IsLive) return;
            Headless.User.OpenWindows.Add(this);
            GoLive();
        }

        public void Close()
        {
            var c = new System.ComponentModel.CancelEventArgs();
            Closing?.Invoke(this, c);
            if (c.Cancel) return;
            bool wasOpen = Headless.User.OpenWindows.Remove(this);
            if (IsLive) GoDead();
            if (wasOpen) Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ButtonBase), null);

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public event RoutedEventHandler Click;

        protected virtual void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            // Command always gets null, as this stub has no CommandParameter, which Silverlight
            // passes.
            if (Command != null && Command.CanExecute(null)) Command.Execute(null);
        }

        internal void PerformClick() => OnClick();

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) => e.Handled = true;

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            e.Handled = true;
            // Any left-button release on an enabled button clicks, even if the press began
            // elsewhere. Silverlight's default click mode needs both press and release on the
            // button.
            if (IsEnabled) OnClick();
        }
    }

    public class ToggleButton : ButtonBase
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false));

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public event RoutedEventHandler Checked;
        public event RoutedEventHandler Unchecked;

        internal virtual void OnToggle() => IsChecked = IsChecked != true;

        protected override void OnClick()
        {
            OnToggle();
            base.OnClick();
        }

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // A null IsChecked raises Unchecked here, where Silverlight raises Indeterminate.
            if (e.Property == IsCheckedProperty)
                (IsChecked == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class RangeBase : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(RangeBase), null);

        public double Minimum { get; set; }
        public double Maximum { get; set; } = 1;
        /// <summary>
        /// Value is stored as set, without Silverlight's coercion into the Minimum to Maximum
        /// range. Maximum starts at 1 for Slider and ProgressBar alike, where Silverlight gives
        /// them 10 and 100.
        /// </summary>
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public event RoutedPropertyChangedEventHandler<double> ValueChanged;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ValueProperty)
                ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>((double)e.OldValue, (double)e.NewValue) { OriginalSource = this });
        }
    }

    public class DragDeltaEventArgs : RoutedEventArgs
    {
        internal DragDeltaEventArgs(double h, double v) { HorizontalChange = h; VerticalChange = v; }
        public double HorizontalChange { get; }
        public double VerticalChange { get; }
    }

    public class DragCompletedEventArgs : RoutedEventArgs { }

    // Turns a press, moves and a release into drag events, as Silverlight's Thumb does.
    public class Thumb : Control
    {
        private Point? start;
        public event EventHandler<DragDeltaEventArgs> DragDelta;
        public event EventHandler<DragCompletedEventArgs> DragCompleted;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            start = e.GetPosition(null);
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (start == null) return;
            Point p = e.GetPosition(null);
            DragDelta?.Invoke(this, new DragDeltaEventArgs(p.X - start.Value.X, p.Y - start.Value.Y) { OriginalSource = this });
            start = p;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (start == null) return;
            e.Handled = true;
            start = null;
            ReleaseMouseCapture();
            DragCompleted?.Invoke(this, new DragCompletedEventArgs { OriginalSource = this });
        }
    }

    [ContentProperty("Child")]
    public class Popup : FrameworkElement
    {
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(UIElement), typeof(Popup), null);
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Popup), null);

        public UIElement Child { get => (UIElement)GetValue(ChildProperty); set => SetValue(ChildProperty, value); }
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
        public event EventHandler Closed;

        internal override IEnumerable<UIElement> VisualChildren => Enumerable.Empty<UIElement>();

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ChildProperty)
            {
                if (e.OldValue is UIElement o) { o.parent = null; if (o.IsLive) o.GoDead(); }
                if (e.NewValue is UIElement n) { n.parent = null; AttachChild(n); if (!IsOpen && n.IsLive) n.GoDead(); }
            }
            else if (e.Property == IsOpenProperty)
            {
                if (IsOpen)
                {
                    Headless.User.OpenPopups.Add(this);
                    if (Child != null && !Child.IsLive) Child.GoLive();
                }
                else
                {
                    Headless.User.OpenPopups.Remove(this);
                    if (Child != null && Child.IsLive) Child.GoDead();
                    Closed?.Invoke(this, EventArgs.Empty);
                }
            }
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs { }
}
