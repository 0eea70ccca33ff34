using System.Windows;

namespace BelviNo
{
    public partial class App : Application
    {
        /// <summary>
        /// Set while Shutdown closes the main window, so that close asks nothing.
        /// </summary>
        private bool shuttingDown;

        public App()
        {
            Instance = this;
            this.Startup += this.Application_Startup;
            InitializeComponent();
        }

        public static App Instance { get; private set; }

        public MainPage MainPage { get; private set; }

        public MainContent MainContent
        {
            get { return MainPage.MainContent; }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Settings.Instance.Reload();
            MainWindow.Closing += this.MainWindow_Closing;
            MainPage = new MainPage();
            RootVisual = MainPage;
            MainContent.StorageBrowser.Load();
            LinkedImagesCheck.Check();
        }

        /// <summary>
        /// With unsaved changes the window stays open and ExitSaveConfirmation asks what to do.
        /// </summary>
        private void MainWindow_Closing(object sender, ClosingEventArgs e)
        {
            if (shuttingDown || !Storage.IsDirty)
                return;
            e.Cancel = true;
            new ExitSaveConfirmation().Show();
        }

        /// <summary>
        /// Writes every group, set and card to storage, then shuts down when asked to.
        /// </summary>
        public void Save(bool shutdown)
        {
            foreach (CardGroup cardGroup in MainContent.StorageBrowser.CardGroups)
                cardGroup.Save();
            Storage.Save();
            MainContent.StorageBrowser.ClearDirtyCardGroups();
            if (shutdown)
                Shutdown();
        }

        public void SaveAndShutdown()
        {
            Save(true);
        }

        public void Shutdown()
        {
            shuttingDown = true;
            MainWindow.Close();
            shuttingDown = false;
        }
    }
}
