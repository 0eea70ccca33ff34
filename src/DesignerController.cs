// Written by its issue; throws until then.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelviNo
{
    public class DesignerController
    {
        public FrameworkElement SelectedElement { get; set; }
        public void SetCanvas(Canvas contentSurface, Viewbox viewBox) { }
        public void Add(FrameworkElement element) { }
        public void UpdateSelectedElement() { throw new NotImplementedException(); }
    }
}
