using System.Windows;
using System.Windows.Controls;

namespace BelviNo
{
    /// <summary>
    /// Tells the user that the trial's card limit is reached.
    /// </summary>
    public partial class TrialMode : ChildWindow
    {
        public TrialMode()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
