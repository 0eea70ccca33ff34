/*
 * Cards ribbon group whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace BelviNo
{
    public partial class RibbonGroupCards : UserControl
    {
        public RibbonGroupCards()
        {
            this.InitializeComponent();
        }
    }
}
