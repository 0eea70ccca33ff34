/*
 * Progress child window whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace BelviNo
{
    public partial class FormatCardsProgress : ChildWindow
    {
        public FormatCardsProgress()
        {
            this.InitializeComponent();
        }
    }
}
