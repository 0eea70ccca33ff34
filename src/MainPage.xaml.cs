/*
 * Loads the page from its XAML, then builds a MainContent and adds it to MainContainer.
 */
namespace BelviNo {
    public class MainPage : System.Windows.Controls.UserControl {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal TitleBar TitleBar;
        internal System.Windows.Controls.Grid MainContainer;
        internal System.Windows.Shapes.Path ResizeHandle;
        private bool contentLoaded;
        private MainContent mainContent;
        public MainPage() {
            // Must come first, because MainContainer stays null until InitializeComponent has
            // looked it up.
            InitializeComponent();
            CreateMainContent();
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/MainPage.xaml", System.UriKind.Relative));
            LayoutRoot = (System.Windows.Controls.Grid)base.FindName("LayoutRoot");
            this.TitleBar = (TitleBar)base.FindName("TitleBar");
            MainContainer = (System.Windows.Controls.Grid)base.FindName("MainContainer");
            ResizeHandle = (System.Windows.Shapes.Path)base.FindName("ResizeHandle");
        }
        public MainContent MainContent {
            get {
                return mainContent;
            }
            set {
                mainContent = value;
            }
        }
        private void ResizeWindowFromBottom(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Window resizing is only allowed out of browser with elevated permissions; elsewhere
            // the press does nothing.
            if (System.Windows.Application.Current.IsRunningOutOfBrowser && System.Windows.Application.Current.HasElevatedPermissions) {
                System.Windows.Application.Current.MainWindow.DragResize(System.Windows.WindowResizeEdge.BottomRight);
            }
        }
        private void CreateMainContent() {
            this.MainContent = new MainContent();
            MainContainer.Children.Add(this.MainContent);
        }
    }
}
