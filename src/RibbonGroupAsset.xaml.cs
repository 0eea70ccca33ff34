/*
 * Asset ribbon group that, when the designer reports a selection, points its delete and fit
 * commands at the selected element and its designer, and shows itself only while an element is
 * selected.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviNo
{
    public partial class RibbonGroupAsset : UserControl
    {
        public RibbonGroupAsset()
        {
            this.InitializeComponent();
        }

        public void OnDesignerSelectedElement(CardFaceDesigner designer,
            FrameworkElement element)
        {
            ((DeleteAssetCommand)this.Resources["DeleteAssetCommand"]).Element = element;
            ((FitAssetCommand)this.Resources["FitAssetCommand"]).Element = element;
            ((DeleteAssetCommand)this.Resources["DeleteAssetCommand"]).Designer = 
                designer;
            ((FitAssetCommand)this.Resources["FitAssetCommand"]).Designer = designer;
            // A null element collapses the whole group, so neither command can be reached.
            this.LayoutRoot.Visibility = element != null ? Visibility.Visible : 
                Visibility.Collapsed;
        }
    }
}
