// Written by its issue; throws until then.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace flashcards
{
    public class PlayControl : UserControl
    {
        public Button BtnEndPlay = new Button();
        public void SetCardSets(List<BelviNo.CardSet> cardSets) { throw new NotImplementedException(); }
        public void StopTimers() { throw new NotImplementedException(); }
    }
}
