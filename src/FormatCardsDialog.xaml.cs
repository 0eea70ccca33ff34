// Written by its issue; throws until then.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelviNo
{
    public class FormatCardsDialog : ChildWindow
    {
        public FormatCardsDialog() { throw new NotImplementedException(); }
    }
}
