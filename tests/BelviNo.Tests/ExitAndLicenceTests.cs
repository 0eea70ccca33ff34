/*
 * Drives the main window's close path and the licence dialog through the User and Host helpers.
 * The constructor hooks the main window's Closing event, so each test can count close attempts in
 * closes and read in closed whether the last attempt went through. The first test checks that
 * closing asks for confirmation only once a change is pending, and that the title-bar buttons
 * change the window state. The second test points the licence check at a local LicenseServer
 * through an environment variable.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Headless;
using Xunit;

namespace BelviNo.Tests
{
    public class ExitAndLicenceTests : AppTest
    {
        /// <summary>
        /// Number of Closing events raised on the main window; a test resets it before a step whose
        /// closes it counts.
        /// </summary>
        private int closes;
        /// <summary>
        /// Null until the first Closing event, then true when that close was not cancelled.
        /// </summary>
        private bool? closed;

        public ExitAndLicenceTests() =>
            Application.Current.MainWindow.Closing += (sender, e) => { closes++; closed = !e.Cancel; };

        [Fact]
        public void CloseAsksOnlyWithUnsavedChangesAndTheTitleBarActsOnTheWindow()
        {
            TitleBar bar = App.MainPage.TitleBar;
            User.Click(bar.BtnCloseApp);
            Assert.True(closed);
            Assert.Empty(User.OpenWindows);

            // Creating a group leaves a change pending, so from here a close is held by
            // ExitSaveConfirmation.
            PickNew(Locale.Card_Group);
            User.Click(bar.BtnCloseApp);
            Assert.False(closed);
            User.Click(User.Window<ExitSaveConfirmation>().CancelButton);
            // Closing from code goes through the same prompt as the button, and Escape then
            // dismisses it without closing.
            Application.Current.MainWindow.Close();
            Assert.False(closed);
            User.Key(User.Window<ExitSaveConfirmation>(), Key.Escape);
            Assert.Empty(User.OpenWindows);

            User.Click(bar.BtnCloseApp);
            // No closes without writing the storage file; Yes closes after saving, which clears
            // the dirty flag and puts the new group's name in the file.
            User.Click(User.Window<ExitSaveConfirmation>().NoButton);
            Assert.True(closed);
            Assert.False(File.Exists(StudiesPath(Storage.StorageFile)));
            User.Click(bar.BtnCloseApp);
            User.Click(User.Window<ExitSaveConfirmation>().YesButton);
            Assert.True(closed);
            Assert.False(Storage.IsDirty);
            Assert.Contains("Name=\"" + Locale.New_Card_Group, File.ReadAllText(StudiesPath(Storage.StorageFile)));

            Window window = Application.Current.MainWindow;
            User.Click(bar.BtnMaxRestore);
            Assert.Equal(WindowState.Maximized, window.WindowState);
            User.Click(bar.BtnMaxRestore);
            Assert.Equal(WindowState.Normal, window.WindowState);
            User.Click(bar.BtnMinimizeApp);
            Assert.Equal(WindowState.Minimized, window.WindowState);
            // Double-clicking the title bar's layout root toggles from Minimized straight to
            // Maximized.
            User.DoubleClick(bar.LayoutRoot);
            Assert.Equal(WindowState.Maximized, window.WindowState);
        }

        [Fact]
        public void ALongSerialEnablesOkAndTheServersRefusalClosesTheWindow()
        {
            using var server = new LicenseServer();
            Environment.SetEnvironmentVariable("BELVINO_LICENSE_SERVER", server.Address.ToString());
            var licence = new LicenseCode();
            // 35 characters keep OK disabled and 36 enable it.
            User.Type(licence.txtSerialNumber, new string('7', 35));
            Assert.False(licence.OKButton.IsEnabled);
            User.Type(licence.txtSerialNumber, new string('7', 36));
            closes = 0;
            User.Click(licence.OKButton);
            // The server's refusal closes the window, seen here as the first counted close.
            Host.PumpUntil(() => closes == 1);
            Assert.Equal("Unable to activate the licence key.", User.Messages.Single());

            User.Click(licence.CancelButton);
            Assert.Equal(2, closes);
            Assert.True(closed);
        }
    }
}
