/*
 * Covers card search: opening CardSearchWindow from the toolbar, matching by case, whole word and
 * scope, selecting results, and stopping a search. OpenWithCards imports two sets on first use, an
 * Animals set with two cards and a Birds set with one, then opens the window with a pattern.
 * Results runs the search with Enter, or relies on an earlier button click, and waits until the
 * progress indicator collapses before reading the result texts.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Headless;
using Xunit;

namespace BelviNo.Tests
{
    public class SearchTests : AppTest
    {
        [Fact]
        public void ToolBarOpensTheWindowHoldingTheText()
        {
            User.Type(Main.ToolBar.SearchBox, "cat");
            User.Click(Main.ToolBar.BtnSearch);
            Assert.Equal("cat", User.Window<CardSearchWindow>().SearchText.Text);
            User.Type(Main.ToolBar.SearchBox, "dog");
            User.Key(Main.ToolBar.SearchBox, Key.Enter);
            Assert.Equal("dog", User.Window<CardSearchWindow>().SearchText.Text);
            Assert.Equal(2, User.OpenWindows.Count);
        }

        [Fact]
        public void SearchMatchesOnEachScopeByCaseAndWholeWord()
        {
            CardSearchWindow window = OpenWithCards("cat");
            User.Click(Named<Button>(window, "SearchButton"));
            // With no options "cat" hits four texts across both sets; case-sensitive drops "Cat"
            // and "CAT", whole word drops "category", front-only leaves the first card's front and
            // back-only the two backs.
            Assert.Equal("the Cat sat|category|cat food|CAT", Results(window, true));
            Assert.Equal("4", window.ResultCount.Text);
            // The first result is selected as soon as results arrive.
            Assert.Same(window.Results.Items[0], window.Results.SelectedItem);
            window.CaseSensitive.IsChecked = true;
            Assert.Equal("category|cat food", Results(window));
            window.CaseSensitive.IsChecked = false;
            window.WholeWord.IsChecked = true;
            Assert.Equal("the Cat sat|cat food|CAT", Results(window));
            window.ScopeFrontOnly.IsChecked = true;
            Assert.Equal("the Cat sat", Results(window));
            window.ScopeBackOnly.IsChecked = true;
            Assert.Equal("cat food|CAT", Results(window));
            // Items[1] here is "CAT" on the Birds card; each result carries its set and that set's
            // group.
            var result = (SearchResult)window.Results.Items[1];
            Assert.Equal("Birds", result.CardSet.Name);
            Assert.Same(result.CardSet.CardGroup, result.CardGroup);
        }

        [Fact]
        public void PickingAResultOpensItsCardAndDoubleClickEnterOrOkClose()
        {
            CardSearchWindow window = OpenWithCards("cat");
            Results(window);
            var results = window.Results.Items.Cast<SearchResult>().ToList();
            // Picking a result loads its set and selects its card but keeps the window open;
            // double-click, Enter and OK also close it.
            User.Pick(window.Results, results[3]);
            Assert.True(results[3].CardSet.IsLoaded);
            Assert.Same(results[3].Card, Main.ThumbnailList.SelectedCard);
            Assert.Contains(window, User.OpenWindows);

            User.DoubleClick(window.Results.ItemContainerGenerator.ContainerFromItem(results[1]) as UIElement);
            Assert.Same(results[1].Card, Main.ThumbnailList.SelectedCard);
            Assert.DoesNotContain(window, User.OpenWindows);

            window = OpenWithCards("sat");
            Results(window);
            User.Key(window.Results, Key.Enter);
            // Enter opens the selected first result.
            Assert.Equal("the Cat sat", Main.ThumbnailList.SelectedCard.FrontFace.GetCanvasText().Single());
            Assert.Empty(User.OpenWindows);
            window = OpenWithCards("bird");
            Results(window);
            User.Click(window.OKButton);
            Assert.Equal("Birds", Main.ThumbnailList.SelectedCard.CardSet.Name);
            Assert.Empty(User.OpenWindows);
        }

        [Fact]
        public void EmptyOrInvalidPatternsStartNothingAndSearchCancelOrEscapeStop()
        {
            // An empty pattern lists nothing, and an unparsable one shows the regular expression
            // parser's own message.
            CardSearchWindow window = OpenWithCards("");
            Assert.Equal("", Results(window));
            Assert.Equal("0", window.ResultCount.Text);
            User.Type(window.SearchText, "(");
            Assert.Equal("", Results(window));
            Assert.Equal(Assert.ThrowsAny<System.ArgumentException>(() => new Regex("(")).Message, User.Messages.Last());

            User.Type(window.SearchText, "cat");
            Results(window);
            // Starting with Enter and pressing the search button while it runs cancels the search,
            // leaving zero results and SearchCancelled visible.
            User.Key(window.SearchText, Key.Enter);
            User.Click(Named<Button>(window, "SearchButton"));
            Host.PumpUntil(() => window.SearchCancelled.Visibility == Visibility.Visible);
            Assert.Equal("0", window.ResultCount.Text);
            Assert.Empty(window.Results.Items);

            // Cancel and Escape close the window and still stop a search that is running.
            User.Key(window.SearchText, Key.Enter);
            User.Click(window.CancelButton);
            Assert.Empty(User.OpenWindows);
            Host.PumpUntil(() => window.SearchCancelled.Visibility == Visibility.Visible);
            window = OpenWithCards("cat");
            User.Key(window.SearchText, Key.Enter);
            User.Key(window, Key.Escape);
            Assert.Empty(User.OpenWindows);
            Host.PumpUntil(() => window.SearchCancelled.Visibility == Visibility.Visible);
        }

        /// <summary>
        /// button true means a click already started the search, so Enter is not pressed again.
        /// </summary>
        private static string Results(CardSearchWindow window, bool button = false)
        {
            if (!button)
                User.Key(window.SearchText, Key.Enter);
            Host.PumpUntil(() => window.SearchProgress.Visibility == Visibility.Collapsed);
            return string.Join("|", window.Results.Items.Cast<SearchResult>().Select(r => r.Text));
        }

        private CardSearchWindow OpenWithCards(string pattern)
        {
            if (!Browser.CardGroups.Any())
            {
                Import("Animals", "q: the Cat sat", "a: a dog", "#LEVEL 1", "q: category", "a: cat food", "#LEVEL 1");
                Import("Birds", "q: bird", "a: CAT", "#LEVEL 1");
            }
            User.Type(Main.ToolBar.SearchBox, pattern);
            User.Click(Main.ToolBar.BtnSearch);
            return User.Window<CardSearchWindow>();
        }

        /// <summary>
        /// Adds a set with NewSet, names it, writes the lines plus a trailing empty line to a file
        /// and imports that file into the set.
        /// </summary>
        private void Import(string name, params string[] lines)
        {
            NewSet().Name = name;
            string file = Path.Combine(Home, "cards.txt");
            File.WriteAllLines(file, lines.Append(""));
            User.PickFile = file;
            User.Click(Browser.BtnImport);
        }
    }
}
