/*
 * Static helper offering an Attach entry point for WPF Popup controls.
 */
using System.Windows.Controls.Primitives;

namespace BelviNo
{
    public static class PopupMenuService
    {
        public static void Attach(Popup popup)
        {
        }
    }
}
