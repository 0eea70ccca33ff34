// Written by its issue; throws until then.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelviNo
{
    public class ColorPicker : UserControl
    {
        public Color SelectedColor { get; set; }
    }
}
