/*
 * Builds the licence dialog and checks the activation stored in isolated storage first. A valid
 * stored licence closes the dialog as successful; otherwise the OK and Cancel handlers are
 * attached for manual activation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Security.Cryptography;
using System.IO.IsolatedStorage;
using System.Windows.Markup;

namespace BelviNo
{
    public partial class LicenseCode : ChildWindow
    {
        private Random random;
        /// <summary>
        /// Shared by AuthorizeLicense and both network callbacks; it must exist before any
        /// activation starts.
        /// </summary>
        private RequestState state;

        public LicenseCode()
        {
            this.random = new Random();

            this.state = new RequestState();
            InitializeComponent();
            if (this.isValidLicense())
            {
                this.IsSuccess = true;
                this.DialogResult = true;
            }
            else
            {
                App.Instance.Shutdown();
                this.CancelButton.Click += new RoutedEventHandler(CancelButton_Click);
                this.OKButton.Click += new RoutedEventHandler(OKButton_Click);
            }
        }

        internal CardSet Cards { get; set; }

        public bool ContainsError = false;
        public bool IsSuccess = false;
        public bool IsStarted = false;

        /// <summary>
        /// Derives the device id as the sum of all GPU DeviceId values and verifies the stored
        /// settings against it with CheckHash.
        /// </summary>
        public bool isValidLicense()
        {
            Analytics adapter = new Analytics();
            int id = 0;
            foreach (GpuInformation info in adapter.GpuCollection)
            {
                id += info.DeviceId;
            }

            string sern = id.ToString();

            IsolatedStorageSettings saveasettings = IsolatedStorageSettings.ApplicationSettings;

            return CheckHash(saveasettings, sern);
        }
    }
}
