/*
 * Tests of a card set's card list and thumbnails: adding, deleting, reordering, moving cards to
 * another set, dragging in the thumbnail list, and the study figures for a selected card. OpenSet
 * makes a new set through the New menu, selects it and adds cards named c0, c1 and so on. Names
 * reads the order in memory, while Stored saves the program and reads the order back from storage,
 * so a test can check both. Drags go through Headless Drag.Run, applied to the list's item
 * containers.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Headless;
using Xunit;

namespace BelviNo.Tests
{
    public class CardTests : AppTest
    {
        private ThumbnailList Thumbnails => Main.ThumbnailList;
        private ThumbnailListBox List => Thumbnails.ListBoxCardThumbnails;

        [Fact]
        public void PlaceholderMakesTheFirstCardAndAddCardTheNextOnesInOrder()
        {
            CardSet set = NewSet();
            User.Click(NameText(set));
            Pump();
            // With no card yet, the placeholder's text makes the first card. Each Add Card then
            // appends and selects the new card, so the third card ends up selected.
            User.Click(User.Find<TextBlock>(Main.CardViewPlaceholder));
            User.Click(Main.BtnAddCard);
            User.Click(Main.BtnAddCard);
            Pump();
            Assert.Same(set.Cards[2], Thumbnails.SelectedCard);
            Assert.Equal(Visibility.Visible, Main.CardView.Visibility);
            for (int i = 0; i < 3; i++)
            {
                User.Pick(List, set.Cards[i]);
                User.Type(InsertTextBox(), "text " + i);
            }
            User.Click(Browser.BtnSave);
            string stored = File.ReadAllText(StudiesPath(Storage.StorageFile));
            // The saved file keeps the cards' texts in card order.
            Assert.True(stored.IndexOf("text 0") < stored.IndexOf("text 1") && stored.IndexOf("text 1") < stored.IndexOf("text 2"));
            Assert.Equal(3, Storage.Load().Single().CardSets.Single().Cards.Count);
        }

        [Fact]
        public void AddCardPastTheTrialLimitOfFortyOpensTheTrialWindow()
        {
            CardSet set = NewSet();
            string file = Path.Combine(Home, "cards.txt");
            // Imports 39 cards of three lines each, plus a trailing empty line, into the new set.
            // The app is then started again so the browser reloads with them.
            File.WriteAllLines(file, Enumerable.Range(0, 39).SelectMany(i => new[] { "q: " + i, "a", "#LEVEL 1" }).Append(""));
            User.PickFile = file;
            User.Click(Browser.BtnImport);
            App = (App)Host.Start(() => new App());
            User.Click(NameText(Browser.CardGroups[0].CardSets[0]));
            // The first Add Card makes the 40th card and is allowed. The second would make a 41st,
            // so it opens the TrialMode window instead and the count stays at 40.
            User.Click(Main.BtnAddCard);
            Assert.Null(User.Window<TrialMode>());
            User.Click(Main.BtnAddCard);
            Assert.NotNull(User.Window<TrialMode>());
            Assert.Equal(40, Browser.TotalCardCount);
        }

        [Fact]
        public void DeleteInATextBoxEditsTextAndOnTheCardListDeletesTheCard()
        {
            CardSet set = OpenSet(2);
            // Delete inside the text box edits text and leaves both cards. On the list it deletes
            // the selected card, the last one added, so only c0 remains.
            User.Key(InsertTextBox(), Key.Delete);
            Assert.Equal(2, set.Cards.Count);
            User.Key(List, Key.Delete);
            Assert.Equal("c0", Names(set));
        }

        [Fact]
        public void DeleteKeyAsksForMoreThanOneAndSelectsTheNextCard()
        {
            CardSet set = OpenSet(5);
            User.Pick(List, set.Cards[1]);
            User.Pick(List, set.Cards[2], ModifierKeys.Control);
            // Deleting two cards asks first, and Cancel keeps all five.
            User.Answer = MessageBoxResult.Cancel;
            User.Key(List, Key.Delete);
            Assert.Equal("Are you sure you want to delete 2 selected cards?", User.Messages.Last());
            Assert.Equal(5, set.Cards.Count);

            User.Answer = MessageBoxResult.OK;
            User.Key(List, Key.Delete);
            Pump();
            // c1 and c2 are gone, the card after them (c3) is selected, and Index is renumbered
            // from 1.
            Assert.Equal("c0 c3 c4", Names(set));
            Assert.Equal("c3", Thumbnails.SelectedCard.Name);
            Assert.Equal("1 2 3", string.Join(" ", set.Cards.Select(c => c.Index)));
            // Deleting the last card, c4, leaves the selection on c3.
            User.Pick(List, set.Cards[2]);
            User.Key(List, Key.Delete);
            Pump();
            Assert.Equal("c3", Thumbnails.SelectedCard.Name);
            // The command resource works on the list's own SelectedItems collection and cannot run
            // for an empty array.
            var command = (DeleteCardCommand)Main.Resources["CommandDeleteCard"];
            Assert.Same(List.SelectedItems, command.SelectedCards);
            Assert.False(command.CanExecute(new Card[0]));
        }

        [Fact]
        public void MoveUpAndDownShiftTheSelectedBlockAndTheStoredOrder()
        {
            CardSet set = OpenSet(4);
            User.Pick(List, set.Cards[1]);
            User.Pick(List, set.Cards[2], ModifierKeys.Control);
            // Starting from c0 c1 c2 c3 with c1 and c2 selected, Up moves the block above c0, and
            // at the top a second Up does nothing. The three Downs then give c0 c1 c2 c3, then c0
            // c3 c1 c2, then no change at the bottom.
            User.Click(Main.BtnMoveCardUp);
            Assert.Equal("c1 c2 c0 c3", Names(set));
            User.Click(Main.BtnMoveCardUp);
            Assert.Equal("c1 c2 c0 c3", Names(set));
            User.Click(Main.BtnMoveCardDown);
            User.Click(Main.BtnMoveCardDown);
            User.Click(Main.BtnMoveCardDown);
            Pump();
            Assert.Equal("c0 c3 c1 c2", Stored());
            Assert.Equal(2, List.SelectedItems.Count);
        }

        [Fact]
        public void MoveToAppendsTheSelectedCardsToThePickedSet()
        {
            // The target set (c0) is made first, so it comes first in the group and in Stored.
            CardSet target = OpenSet(1);
            CardSet set = OpenSet(3);
            User.Pick(List, set.Cards[0]);
            User.Pick(List, set.Cards[2], ModifierKeys.Control);
            User.Click(Main.BtnMoveCard);
            var window = User.OpenWindows.OfType<Telerik.Windows.Controls.RadWindow>().Single();
            TreeView tree = User.Find<TreeView>(window);
            // Picking the group rather than a set moves nothing, so all three cards stay.
            User.Click(User.Find<TextBlock>(tree.GetContainerFromItem(set.CardGroup)));
            User.Click(User.Find<Button>(window, b => b.Content as string == "Move To Selected Destination"));
            Assert.Equal(3, set.Cards.Count);

            User.Click(Main.BtnMoveCard);
            window = User.OpenWindows.OfType<Telerik.Windows.Controls.RadWindow>().Single();
            // Picking the target set appends c0 and c2 after the target's own c0. The moved c0
            // gets Index 2 and the target as its CardSet, while the source set stays selected,
            // showing only c1.
            User.Click(User.Find<TextBlock>(User.Find<TreeView>(window).GetContainerFromItem(target)));
            User.Click(User.Find<Button>(window, b => b.Content as string == "Move To Selected Destination"));
            Pump();
            Assert.Equal("c1", string.Join(" ", List.ItemsSource.Cast<Card>().Select(c => c.Name)));
            Assert.Equal("c0 c0 c2|c1", Stored());
            Assert.Same(target, target.Cards[1].CardSet);
            Assert.Equal(2, target.Cards[1].Index);
            Assert.Same(set, Tree.SelectedItem);
        }

        [Fact]
        public void DragPutsTheCardBeforeOrAfterTheOneDroppedOnOrLast()
        {
            CardSet set = OpenSet(4);
            // y 10 is near the top of the c1 item, so c3 goes before it. The low point y 100 on c1
            // (now Cards[2]) puts c0 after it, giving c3 c1 c0 c2, and the moved card is selected.
            Drag.Run(Container(set.Cards[3]), Container(set.Cards[1]), new Point(5, 10));
            Assert.Equal("c0 c3 c1 c2", Names(set));
            Drag.Run(Container(set.Cards[0]), Container(set.Cards[2]), new Point(5, 100));
            Pump();
            Assert.Equal("c0", Thumbnails.SelectedCard.Name);
            // Dropping c1 on itself changes nothing. Dropping it on the list outside any item
            // moves it last, giving c3 c0 c2 c1, renumbered 1 to 4 and stored in that order.
            Drag.Run(Container(set.Cards[1]), Container(set.Cards[1]), new Point(5, 10));
            Drag.Run(Container(set.Cards[1]), List, new Point(5, 10));
            Pump();
            Assert.Equal("c3 c0 c2 c1", string.Join(" ", List.ItemsSource.Cast<Card>().Select(c => c.Name)));
            Assert.Equal("1 2 3 4", string.Join(" ", set.Cards.Select(c => c.Index)));
            Assert.Equal("c3 c0 c2 c1", Stored());
        }

        [Fact]
        public void ThumbnailsShowBothFacesOnTheSettingsBackgroundWithTheNumber()
        {
            CardSet set = OpenSet(2);
            // Each item holds two CardThumbnail controls, front then back, on the Settings
            // brushes. It also holds a TextBlock with the card's 1-based number, as the converter
            // gives it.
            var thumbnails = User.Descendants(Container(set.Cards[1])).OfType<CardThumbnail>().ToList();
            Assert.Same(set.Cards[1].BackFace, thumbnails[1].CardFace);
            Assert.Same(Settings.Instance.CardFrontBackground, ((Border)thumbnails[0].Content).Background);
            Assert.Same(Settings.Instance.CardBackBackground, ((Border)thumbnails[1].Content).Background);
            Assert.Equal("2", User.Find<TextBlock>(Container(set.Cards[1])).Text);
            var converter = (CardThumbnailItemIndexConverter)Main.Resources["CardThumbnailItemIndexConverter"];
            Assert.Equal(2, converter.Convert(set.Cards[1], typeof(int), null, null));
            // Halving the size slider makes the items 63.5 high.
            Thumbnails.SliderThumbnailSize.Value = 0.5;
            Assert.Equal(63.5, Container(set.Cards[0]).Height);
        }

        [Fact]
        public void StudyFiguresShowForTheSelectedCardOutsideNormalPlay()
        {
            CardSet set = OpenSet(2);
            // A card with interval 3 and a next view date but no last view shows "never" and the
            // status "new". The figures appear only for a selected card while PlayMode is off, and
            // hide again when PlayMode turns on.
            set.Cards[1].IV = 3;
            set.Cards[1].NextView = new System.DateTime(2030, 1, 2);
            Assert.Equal(Visibility.Collapsed, Thumbnails.SpacedCardStats.Visibility);
            Settings.Instance.PlayMode = false;
            User.Pick(List, set.Cards[1]);
            Assert.Equal(Visibility.Visible, Thumbnails.SpacedCardStats.Visibility);
            Assert.Equal("never", Thumbnails.SpacedCardStats.StatLast.Text);
            Assert.Equal(new System.DateTime(2030, 1, 2).ToShortDateString(), Thumbnails.SpacedCardStats.StatNext.Text);
            Assert.Equal("3 day(s)", Thumbnails.SpacedCardStats.StatInterval.Text);
            Assert.Equal("new", Thumbnails.SpacedCardStats.StatStatus.Text);
            Settings.Instance.PlayMode = true;
            Assert.Equal(Visibility.Collapsed, Thumbnails.SpacedCardStats.Visibility);
        }

        private static string Names(CardSet set) => string.Join(" ", set.Cards.Select(c => c.Name));

        /// <summary>
        /// Saves first so storage holds the current order, then loads it back fresh: one name list
        /// per set, with sets joined by "|".
        /// </summary>
        private string Stored()
        {
            App.Save(false);
            return string.Join("|", Storage.Load().SelectMany(g => g.CardSets).Select(Names));
        }

        /// <summary>
        /// The list item for a card, the element that Drag.Run and Descendants work on.
        /// </summary>
        private ListBoxItem Container(Card card) => (ListBoxItem)List.ItemContainerGenerator.ContainerFromItem(card);

        /// <summary>
        /// Each card is renamed right after its Add Card, while it is still the last card in the
        /// set.
        /// </summary>
        private CardSet OpenSet(int cards)
        {
            CardSet set = NewSet();
            User.Click(NameText(set));
            Pump();
            for (int i = 0; i < cards; i++)
            {
                User.Click(Main.BtnAddCard);
                set.Cards.Last().Name = "c" + i;
            }
            Pump();
            return set;
        }
    }
}
