/*
 * Exposes a sequence of solid brushes, one for each public static Color property of Colors except
 * Transparent, built by reflection in the static constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace BelviNo
{
    public class StockSolidBrushes
    {
        public static IEnumerable<SolidColorBrush> Brushes { get; private set; }
        static StockSolidBrushes()
        {
            // The LINQ query is deferred, so each enumeration of Brushes reruns the reflection and
            // creates new brush objects.
            Brushes = from b in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static)
                          .Where(b => b.PropertyType == typeof(Color) && b.Name != "Transparent")
                          .Select(b => (Color)b.GetValue(null, null))
                          select new SolidColorBrush(b);
        }
    }
}
