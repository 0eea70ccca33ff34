/*
 * Holds one process-wide list of items with unsaved changes, created once by the static
 * constructor. EditingBase adds itself to this list and removes itself from it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using VideoPlayer;

namespace BelviNo
{
    public static class ModifiedItemsContainer
    {
        public static List<object> Items;
        static ModifiedItemsContainer()
        {
            Items = new List<object>();
        }
    }
}
