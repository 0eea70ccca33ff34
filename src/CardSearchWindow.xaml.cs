/*
 * Runs a regex search over the text of every card face in every card set of the storage browser's
 * card groups, and lists each matching face in a grid. A BackgroundWorker walks the cards and
 * hands them to the UI thread in batches through one shared SearchArgs object. The UI thread does
 * the matching in the progress handler, because it reads the scope radio buttons and the face text
 * there. The worker waits for each batch to be handled before going on. Picking a result, by
 * click, double-click, Enter or OK, asks the storage browser to select that card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;

namespace BelviNo
{
  public partial class CardSearchWindow : ChildWindow
  {
    List<SearchResult> _Result;
    BackgroundWorker _BackgroundWorker;

    public CardSearchWindow()
    {
      InitializeComponent();
      _Result = new List<SearchResult>();
      _BackgroundWorker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
      _BackgroundWorker.DoWork += _BackgroundWorker_DoWork;
      _BackgroundWorker.ProgressChanged += _BackgroundWorker_ProgressChanged;
      _BackgroundWorker.RunWorkerCompleted += _BackgroundWorker_RunWorkerCompleted;
    }

    void CardSearchWindow_KeyDown( object sender, KeyEventArgs e )
    {
      if ( e.Key == Key.Escape )
      {
        _BackgroundWorker.CancelAsync();
        DialogResult = false;
      }
    }

    /// <summary>
    /// Only shows the window and fills in the pattern; the search itself starts from the Search
    /// button or Enter.
    /// </summary>
    public void Search( string pattern )
    {
      Show();
      SearchText.Text = pattern;
      SearchProgress.Visibility = Visibility.Collapsed;
      SearchCancelled.Visibility = Visibility.Collapsed;
    }

    void doSearch()
    {
      // A second search request while one is running cancels it and does not start a new one, so
      // the same button both starts and stops a search.
      if ( _BackgroundWorker.IsBusy )
      {
        _BackgroundWorker.CancelAsync();
        return;
      }

      SearchText.SelectAll();
      _Result.Clear();
      // The grid lets go of the list, so that showing it again refreshes the rows.
      Results.ItemsSource = null;
      Results.SelectedItem = null;
      ResultCount.Text = _Result.Count.ToString();

      string pattern = SearchText.Text;
      if ( string.IsNullOrEmpty( pattern ) )
        return;
      try
      {
        // Whole-word wraps the raw pattern in \b, so "cat" becomes \bcat\b; regex symbols in the
        // text still act as regex syntax.
        if ( WholeWord.IsChecked == true )
          pattern = @"\b" + pattern + @"\b";
        // A pattern that is not a valid regex makes this constructor throw, and the catch below
        // shows its message instead of searching.
        var re = new Regex( pattern, RegexOptions.IgnoreCase );
        if ( CaseSensitive.IsChecked == true )
          re = new Regex( pattern );
        var searchArgs = new SearchArgs
        {
          Re = re,
          CardSets = new List<CardSet>(),
          TotalCards = 0
        };
        foreach ( CardGroup aCardGroup in App.Instance.MainContent.StorageBrowser.CardGroups )
          foreach ( CardSet aCardSet in aCardGroup.CardSets )
          {
            searchArgs.TotalCards += aCardSet.Cards.Count;
            searchArgs.CardSets.Add( aCardSet );
          }
        SearchProgressBar.Minimum = 0;
        SearchProgressBar.Maximum = searchArgs.TotalCards;
        SearchProgressBar.Value = 0;
        SearchProgress.Visibility = Visibility.Visible;
        SearchCancelled.Visibility = Visibility.Collapsed;

        // Cards per progress batch, so the bar gets about one update per pixel of its width: 1000
        // cards on a 200-wide bar gives 1000 / 200 + 1 = 6. The + 1 keeps the threshold at least
        // 1.
        searchArgs.ReportProgressThreshold = searchArgs.TotalCards / ( int ) SearchProgressBar.Width + 1;

        _BackgroundWorker.RunWorkerAsync( searchArgs );
      }
      catch ( Exception e )
      {
        MessageBox.Show( e.Message );
      }
    }

    void _BackgroundWorker_ProgressChanged( object sender, ProgressChangedEventArgs e )
    {
      // The worker reports a running card count rather than a percentage, which matches the bar's
      // Maximum of TotalCards.
      SearchProgressBar.Value = e.ProgressPercentage;
      var args = e.UserState as SearchArgs;
      foreach ( Card c in args.Cards )
      {
        // Stops matching the rest of the batch once cancellation is asked for, but still clears
        // ReportPending below so the waiting worker can go on and see the cancel.
        if ( _BackgroundWorker.CancellationPending )
          break;
        SearchResult result = new SearchResult();
        result.CardGroup = args.CurrentCardSet.CardGroup;
        result.CardSet = args.CurrentCardSet;
        SearchCard( c, args.Re, result );
      }
      ResultCount.Text = _Result.Count.ToString();
      // Releases the worker, which sleeps until this flag is false; without it DoWork would never
      // finish.
      args.ReportPending = false;
    }

    void _BackgroundWorker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
    {
      if ( e.Cancelled )
      {
        SearchProgress.Visibility = Visibility.Collapsed;
        SearchCancelled.Visibility = Visibility.Visible;
        // A cancelled search discards any partial matches rather than showing them.
        _Result.Clear();
        ResultCount.Text = _Result.Count.ToString();
        return;
      }

      // DoWork puts any exception it catches into Result, so errors arrive here rather than
      // through e.Error.
      Exception error = e.Result as Exception;
      if ( error != null )
        MessageBox.Show( error.Message );

      SearchProgress.Visibility = Visibility.Collapsed;
      Results.ItemsSource = _Result;
      ResultCount.Text = _Result.Count.ToString();
      if ( _Result.Count > 0 )
      {
        Results.SelectedItem =
          _Result.First();
        // The layout is updated first so the grid has built its rows before it is asked to scroll
        // to the selected one.
        Results.UpdateLayout();
        Results.ScrollIntoView( Results.SelectedItem, Results.Columns.First() );
      }
    }

    void _BackgroundWorker_DoWork( object sender, DoWorkEventArgs e )
    {
      e.Result = null;
      try
      {
        BackgroundWorker worker = sender as BackgroundWorker;
        var args = e.Argument as SearchArgs;
        int progress = 0;

        foreach ( CardSet aCardSet in args.CardSets )
        {
          if ( worker.CancellationPending )
          {
            e.Cancel = true;
            break;
          }

          args.CurrentCardSet = aCardSet;
          args.Cards = new List<Card>();

          foreach ( Card aCard in aCardSet.Cards )
          {
            if ( worker.CancellationPending )
            {
              e.Cancel = true;
              break;
            }
            ++progress;

            args.Cards.Add( aCard );
            // Sends a full batch to the UI thread, then sleeps until the progress handler has
            // processed it before starting a new list, so the two threads never use the same Cards
            // list at once.
            if ( args.Cards.Count >= args.ReportProgressThreshold )
            {
              args.ReportPending = true;
              worker.ReportProgress( progress, args );
              while ( args.ReportPending )
                System.Threading.Thread.Sleep( 1 );
              args.Cards = new List<Card>();
            }

          }
          // Sends whatever is left for the current set, even an empty list, so every card set gets
          // at least one report and the handshake.
          args.ReportPending = true;
          worker.ReportProgress( progress, args );
          while ( args.ReportPending )
          {
            System.Threading.Thread.Sleep( 1 );
          }
        }
      }
      catch ( Exception exception )
      {
        e.Result = exception;
      }
    }

    /// <summary>
    /// The same parentResult is reused for both faces; SearchFace copies it into a new SearchResult
    /// for each match, so a card that matches on both sides appears twice.
    /// </summary>
    void SearchCard( Card aCard, Regex re, SearchResult parentResult )
    {
      parentResult.Card = aCard;
      if ( ScopeFrontOnly.IsChecked == true || ScopeBothSides.IsChecked == true )
      {
        SearchFace( parentResult.Card.FrontFace, re, parentResult );
      }
      if ( ScopeBackOnly.IsChecked == true || ScopeBothSides.IsChecked == true )
      {
        SearchFace( parentResult.Card.BackFace, re, parentResult );
      }
    }

    void SearchFace( CardFace aCardFace, Regex re, SearchResult parentResult )
    {
      parentResult.CardFace = aCardFace;

      StringBuilder sb = new StringBuilder();
      // Canvas text pieces are joined with no separator, so a match can span two pieces.
      foreach ( string str in parentResult.CardFace.GetCanvasText() )
        sb.Append( str );
      parentResult.Text = sb.ToString();

      // Faces with no text are skipped and add no result.
      if ( parentResult.Text == "" )
        return;

      var matches = re.Matches( parentResult.Text );
      if ( matches.Count > 0 )
      {
        SearchResult result = new SearchResult();
        result.CardGroup = parentResult.CardGroup;
        result.CardSet = parentResult.CardSet;
        result.Card = parentResult.Card;
        result.CardFace = parentResult.CardFace;
        result.Text = parentResult.Text;
        _Result.Add( result );
      }
    }

    private void OKButton_Click( object sender, RoutedEventArgs e )
    {
      doSelect();
    }

    void doSelect()
    {
      SearchResult result = Results.SelectedItem as SearchResult;
      if ( result != null )
        App.Instance.MainContent.StorageBrowser.SelectSearchResult( result );
      _BackgroundWorker.CancelAsync();

      DialogResult = true;
    }

    private void CancelButton_Click( object sender, RoutedEventArgs e )
    {
      _BackgroundWorker.CancelAsync();
      DialogResult = false;
    }

    void Results_PopulatingRow( object sender, System.Windows.Controls.PopulatingEventArgs e )
    {
      // Cancels every populating event raised to it.
      e.Cancel = true;
    }

    private void SearchButton_Click( object sender, RoutedEventArgs e )
    {
      doSearch();
    }

    /// <summary>
    /// A single click selects the card in the storage browser but leaves the window open; doSelect
    /// also closes it.
    /// </summary>
    void Results_RowClicked( object sender, DataGridRowClickedArgs e )
    {
      SearchResult result = Results.SelectedItem as SearchResult;
      if ( result != null )
        App.Instance.MainContent.StorageBrowser.SelectSearchResult( result );
    }

    void Results_RowDoubleClick( object sender, DataGridRowClickedArgs e )
    {
      doSelect();
    }

    void SearchText_KeyUp( object sender, KeyEventArgs e )
    {
      if ( e.Key == Key.Enter )
        doSearch();
    }

    void Results_KeyUp( object sender, KeyEventArgs e )
    {
      if ( e.Key == Key.Enter )
        doSelect();
    }

    /// <summary>
    /// Shared by the worker and the UI thread: ReportPending is the handshake flag, and Cards with
    /// CurrentCardSet hold the batch being handed over.
    /// </summary>
    class SearchArgs
    {
      public Regex Re { get; set; }
      public List<CardSet> CardSets { get; set; }
      public int TotalCards { get; set; }
      public CardSet CurrentCardSet { get; set; }
      public List<Card> Cards { get; set; }
      public bool ReportPending { get; set; }
      public int ReportProgressThreshold { get; set; }
    }
  }
}
