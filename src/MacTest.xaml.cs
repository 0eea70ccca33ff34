/*
 * A plain dialog whose OK and Cancel buttons set DialogResult to true or false, which reports the
 * user's choice to whoever opened it.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviNo
{
    public partial class MacTest : ChildWindow
    {
        public MacTest()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
