/*
 * A dialog that asks whether to save before exiting. Yes saves and shuts the application down
 * through App.Instance, No shuts it down without saving, and Cancel or Escape only closes the
 * dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelviNo
{
    public partial class ExitSaveConfirmation : ChildWindow
    {
        public ExitSaveConfirmation()
        {
            InitializeComponent();
        }

        private void KeyHandler(object sender, KeyEventArgs args)
        {
            if(args.Key == Key.Escape) this.Close();
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            App.Instance.SaveAndShutdown();
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            App.Instance.Shutdown();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
