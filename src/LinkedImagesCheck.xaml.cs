namespace BelviNo {
    public class LinkedImagesCheck : System.Windows.Controls.ChildWindow {
        internal System.Windows.Controls.Grid LayoutRoot;
        internal System.Windows.Controls.CheckBox chkCheckLinkedImages;
        internal System.Windows.Controls.Button YesButton;
        internal System.Windows.Controls.Button NoButton;
        internal System.Windows.Controls.Button CancelButton;
        /// <summary>
        /// Guards InitializeComponent so the XAML is loaded and its named elements looked up only
        /// once per instance.
        /// </summary>
        private bool contentLoaded;
        public LinkedImagesCheck() {
            InitializeComponent();
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public void InitializeComponent() {
            if (contentLoaded) {
                return;
            }
            contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/LinkedImagesCheck.xaml", System.UriKind.Relative));
            LayoutRoot = (System.Windows.Controls.Grid)base.FindName("LayoutRoot");
            chkCheckLinkedImages = (System.Windows.Controls.CheckBox)base.FindName("chkCheckLinkedImages");
            YesButton = (System.Windows.Controls.Button)base.FindName("YesButton");
            NoButton = (System.Windows.Controls.Button)base.FindName("NoButton");
            CancelButton = (System.Windows.Controls.Button)base.FindName("CancelButton");
        }
        /// <summary>
        /// Shows the prompt only when the CheckLinkedImages setting is on and at least one linked
        /// image asset is still unloaded; otherwise no window is created.
        /// </summary>
        public static void Check() {
            if (!Settings.Instance.CheckLinkedImages) return;
            if (Storage.UnloadedLinkedImageAssets.Count <= 0) return;
            // Show opens the child window without waiting; the button handlers close it by setting
            // DialogResult.
            new LinkedImagesCheck().Show();
        }
        /// <summary>
        /// Cancel closes without saving the checkbox, so the stored setting stays unchanged.
        /// </summary>
        private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            DialogResult = false;
        }
        private void YesButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            // Yes and No both store the checkbox state, so unchecking it stops Check from
            // prompting later.
            Settings.Instance.CheckLinkedImages = chkCheckLinkedImages.IsChecked.Value;
            Settings.Instance.Save();
            // Starts loading the linked images through a new LinkedImagesWindow before this prompt
            // closes.
            new LinkedImagesWindow().LoadLinkedImages();
            DialogResult = true;
        }
        private void NoButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            Settings.Instance.CheckLinkedImages = chkCheckLinkedImages.IsChecked.Value;
            Settings.Instance.Save();
            DialogResult = false;
        }
    }
}
