// Written by its issue; throws until then.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelviNo
{
    public class LinkedImagesWindow : ChildWindow
    {
        public void LoadLinkedImages() { throw new NotImplementedException(); }
        public void UnloadLinkedImages() { throw new NotImplementedException(); }
    }
}
