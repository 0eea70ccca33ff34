/*
 * Shows cards in a list box and, beside it, a panel of spaced-review stats for the single selected
 * card. The panel is refreshed whenever the selection changes or any property of the shared
 * Settings instance changes. Selection changes also tell the main content to update. A slider
 * scales the list's item height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Collections;
using System.ComponentModel;

namespace BelviNo
{
  public partial class ThumbnailList : UserControl
  {
    public ThumbnailList()
    {
      InitializeComponent();
      // Any settings change re-runs the stats update, so switching play mode hides or shows the
      // panel at once.
      Settings.Instance.PropertyChanged += Settings_PropertyChanged;
    }

    private void Settings_PropertyChanged(object o, PropertyChangedEventArgs pce)
    {
      UpdateSpacedCardStats();
    }

    public Card SelectedCard
    {
      get { return ListBoxCardThumbnails.SelectedItem as Card; }
      set
        {
          if (value != ListBoxCardThumbnails.SelectedItem as Card)
            ListBoxCardThumbnails.SelectedItem = value;
        }
    }

    public IList SelectedCards
    {
      get { return ListBoxCardThumbnails.SelectedItems; }
      set
        {
          // The first item becomes SelectedItem and the rest are added to SelectedItems, so value
          // needs at least one item.
          ListBoxCardThumbnails.SelectedItem = value[0];

          for (int i=1; i<value.Count; ++i)
            ListBoxCardThumbnails.SelectedItems.Add(value[i]);
        }
    }

    public void ListBoxCardThumbnails_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      App.Instance.MainContent.UpdateCardSelection();
      UpdateSpacedCardStats();
    }

    public void UpdateSpacedCardStats()
    {
      // Only the primary SelectedItem is shown, even when several cards are selected.
      Card C = ListBoxCardThumbnails.SelectedItem as Card;

      if (C == null)
        {
            SpacedCardStats.Visibility = Visibility.Collapsed;
          return;
        }

      if (Settings.Instance.PlayMode)
        {
          SpacedCardStats.Visibility = Visibility.Collapsed;
          return;
        }

      SpacedCardStats.Visibility = Visibility.Visible;

      DateTime? Last = C.LastViewed;

      if (Last != null)
        SpacedCardStats.StatLast.Text = Last.Value.ToShortDateString();

      else
        SpacedCardStats.StatLast.Text = "never";

      DateTime? Next = C.NextView;

      if (Next != null)
        SpacedCardStats.StatNext.Text = Next.Value.ToShortDateString();

      else
        SpacedCardStats.StatNext.Text = "now";

      SpacedCardStats.StatInterval.Text = C.IV + " day(s)";

      SpacedCardStats.StatStatus.Text = C.SpacedStatus;
    }

    private void SliderThumbnailSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
    {
      // A larger slider value gives smaller items: 0 gives 127, 0.5 gives 63.5, 1 gives 0.
      ListBoxCardThumbnails.ItemHeight = 127 * (1 - e.NewValue);
    }
  }
}
