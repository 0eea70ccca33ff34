// Parts whose jobs belong to later issues; each throws until its issue writes it.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BelviNo
{
    public class BackupRestore : ChildWindow
    {
        public event EventHandler<BackupRestoreArgs> Done;
        public bool Backup() { throw new NotImplementedException(); }
        public bool Restore(DateTime? time) { throw new NotImplementedException(); }
        public bool Delete(DateTime? time) { throw new NotImplementedException(); }
        public void ImportIsolatedStorage() { throw new NotImplementedException(); }
        public void ExportIsolatedStorage() { throw new NotImplementedException(); }
    }

    public class PrintProgress : ChildWindow
    {
        public void PrintCardSets(List<CardSet> cardSets) { throw new NotImplementedException(); }
    }

    public class LinkedImagesWindow : ChildWindow
    {
        public void LoadLinkedImages() { throw new NotImplementedException(); }
        public void UnloadLinkedImages() { throw new NotImplementedException(); }
    }

    public class FormatCardsDialog : ChildWindow
    {
        public FormatCardsDialog() { throw new NotImplementedException(); }
    }

    public class ColorPicker : UserControl
    {
        public Color SelectedColor { get; set; }
    }

    public class DesignerController
    {
        public FrameworkElement SelectedElement { get; set; }
        public void SetCanvas(Canvas contentSurface, Viewbox viewBox) { }
        public void Add(FrameworkElement element) { }
        public void UpdateSelectedElement() { throw new NotImplementedException(); }
    }
}

namespace flashcards
{
    public class PlayControl : UserControl
    {
        public Button BtnEndPlay = new Button();
        public void SetCardSets(List<BelviNo.CardSet> cardSets) { throw new NotImplementedException(); }
        public void StopTimers() { throw new NotImplementedException(); }
    }
}
