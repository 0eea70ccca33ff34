/*
 * Statistics user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace BelviNo
{
    public partial class SpacedCardStats : UserControl
    {
        public SpacedCardStats()
        {
            this.InitializeComponent();
        }
    }
}
