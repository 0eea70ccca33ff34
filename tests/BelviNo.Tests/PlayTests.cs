/*
 * Exercises study play: starting it for the open set, a selected group or all sets; normal mode's
 * flipping, moving and answering; and spaced mode's scheduling by rating. Store builds groups from
 * short strings and saves them, PlayAll starts play over everything and returns the PlayControl,
 * Rate answers through the Answer window, and End stops play. Shown reads the plain text of the
 * card view's rich text box, so assertions compare strings such as "a1 back". The curtain is
 * checked right after a click, and the resulting control only after Pump.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using flashcards;
using Headless;
using Xunit;

namespace BelviNo.Tests
{
    public class PlayTests : AppTest
    {
        [Fact]
        public void PlayStartsBehindTheCurtainWithTheOpenSetTheSelectedGroupOrAllSets()
        {
            // One group holding set a1,a2 and one group holding sets b1 and c1: four cards in all,
            // which is why play-all shows 1 / 4.
            Store("a1,a2", "b1;c1");
            User.Click(NameText(Browser.CardGroups[0].CardSets[0]));
            Pump();
            // Deleting the storage file shows that pressing Play saves first.
            File.Delete(StudiesPath(Storage.StorageFile));
            User.Click(Main.BtnPlay);
            Assert.True(File.Exists(StudiesPath(Storage.StorageFile)));
            Assert.Equal(1, Main.Curtain.Opacity);
            Pump();
            PlayControl play = Play;
            // The play control takes the second slot of the main container and gets keyboard
            // focus.
            Assert.Same(play, App.MainPage.MainContainer.Children[1]);
            Assert.Same(play, FocusManager.GetFocusedElement());
            Assert.Equal("a1", Shown(play));
            Assert.StartsWith("1 / 2 ", play.TxtProgress.Text);

            End(play);
            User.Click(NameText(Browser.CardGroups[1]));
            User.Click(Browser.BtnPlaySelected);
            Pump();
            Assert.Equal("b1", Shown(Play));
            Assert.StartsWith("1 / 2 ", Play.TxtProgress.Text);

            End(Play);
            User.Click(Browser.BtnPlayAll);
            Pump();
            Assert.StartsWith("1 / 4 ", Play.TxtProgress.Text);
        }

        [Fact]
        public void NormalPlayFlipsMovesCountsAnswersAdvancesByItselfAndPrompts()
        {
            // A one-second delay, checked below as more than 0.9 s between stepping back and the
            // card flipping by itself.
            Settings.Instance.AdvanceDelay = 1;
            PlayControl play = PlayAll("a1,a2,a3");
            User.Click(play.BtnFlip);
            Assert.Equal("a1 back", Shown(play));
            // Right moves to a2; Previous then Space return to a1 and flip it; Left and Next land
            // on a2 again.
            User.Key(play, Key.Right);
            Assert.Equal("a2", Shown(play));
            User.Click(play.BtnPrevious);
            User.Key(play, Key.Space);
            Assert.Equal("a1 back", Shown(play));
            User.Key(play, Key.Left);
            User.Click(play.BtnNext);
            Assert.Equal("a2", Shown(play));

            User.Click(play.BtnAnswer);
            // In normal mode the Answer window hides the spaced rating buttons.
            Assert.Equal(Visibility.Collapsed, User.Window<Answer>().SpacedButtons.Visibility);
            // Wrong counts a miss and advances to a3; Correct there gives "Correct: 1   Missed:
            // 1".
            User.Click(User.Window<Answer>().WrongButton);
            Assert.Equal("a3", Shown(play));
            User.Click(play.BtnAnswer);
            User.Click(User.Window<Answer>().CorrectButton);
            Assert.Contains("Correct: 1   Missed: 1", play.TxtProgress.Text);

            // Stepping back to a2 starts the advance timer: after the delay the card flips to its
            // back, then moves on to a3.
            User.Click(play.BtnPrevious);
            DateTime input = DateTime.UtcNow;
            Host.PumpUntil(() => Shown(play) == "a2 back");
            Assert.True(DateTime.UtcNow - input > TimeSpan.FromSeconds(0.9));
            Host.PumpUntil(() => Shown(play) == "a3");

            // With AutoPrompt on, flipping opens the Answer window by itself.
            Settings.Instance.AutoPrompt = true;
            User.Key(play, Key.Space);
            Assert.NotNull(User.Window<Answer>());
        }

        [Fact]
        public void SpacedPlayTakesDueCardsAndSchedulesThemByRating()
        {
            // PlayMode false selects spaced play.
            Settings.Instance.PlayMode = false;
            Store("fail,ok,good,excellent,due,later");
            // Card 4 was due yesterday and card 5 is due in three days, so five of the six cards
            // are due, giving 1 / 5.
            var cards = Browser.CardGroups[0].CardSets[0].Cards;
            (cards[4].IV, cards[4].LastViewed, cards[4].NextView) = (3, DateTime.Today.AddDays(-4), DateTime.Today.AddDays(-1));
            (cards[5].IV, cards[5].LastViewed, cards[5].NextView) = (3, DateTime.Today, DateTime.Today.AddDays(3));
            DateTime before = DateTime.Now;
            PlayControl play = PlayAll();
            Assert.StartsWith("1 / 5 ", play.TxtProgress.Text);
            // Ratings 1 to 4 go to fail, ok, good and excellent in turn; the card named due, with
            // IV 3, gets rating 3.
            foreach (int rating in new[] { 1, 2, 3, 4, 3 })
                Rate(play, rating);
            End(play);

            Browser.Load();
            cards = Browser.CardGroups[0].CardSets[0].Cards;
            // Expected values: fail resets IV to 0, ok gives 2, good 3, excellent 4, and due with
            // old IV 3 rated 3 becomes 9; later keeps 3 since it was not played. Each NextView is
            // today plus IV.
            Assert.Equal(new[] { 0, 2, 3, 4, 9, 3 }, cards.Select(c => c.IV));
            Assert.Equal(cards.Select(c => (DateTime?)DateTime.Today.AddDays(c.IV)), cards.Select(c => c.NextView));
            Assert.All(cards.Take(5), c => Assert.InRange(c.LastViewed.Value, before, DateTime.Now));
            Assert.Equal(DateTime.Today, cards[5].LastViewed);
            // The card rated 1 is marked failed.
            Assert.Equal("failed", cards[0].SpacedStatus);

            // Only the failed card, due again today with IV 0, comes back; rating it 2 sets IV 2
            // and NextView two days out.
            play = PlayAll();
            Assert.Equal("fail", Shown(play));
            Assert.StartsWith("1 / 1 ", play.TxtProgress.Text);
            Rate(play, 2);
            Assert.Equal(2, cards[0].IV);
            Assert.Equal(DateTime.Today.AddDays(2), cards[0].NextView);
            End(play);

            // With nothing due, play-all shows a message and no PlayControl is added.
            User.Click(Browser.BtnPlayAll);
            Pump();
            Assert.Equal("There are no cards due for study now.", User.Messages.Last());
            Assert.Null(Play);
        }

        [Fact]
        public void EndPlayStopsTheTimerSavesAndRefreshesTheSelectedCardsFigures()
        {
            Settings.Instance.PlayMode = false;
            Settings.Instance.AdvanceDelay = 1;
            Store("a1,a2");
            User.Click(NameText(Browser.CardGroups[0].CardSets[0]));
            Pump();
            User.Click(Main.BtnPlay);
            Pump();
            PlayControl play = Play;
            // Rating 3 gives a three-day interval, shown as "3 day(s)" for the selected card once
            // play ends.
            Rate(play, 3);
            User.Click(play.BtnEndPlay);
            Assert.Equal(1, Main.Curtain.Opacity);
            Pump();
            Assert.Null(Play);
            Assert.Equal("3 day(s)", Main.ThumbnailList.SpacedCardStats.StatInterval.Text);
            Assert.False(Storage.IsDirty);
            Assert.Contains("IV=\"3\"", File.ReadAllText(StudiesPath(Storage.StorageFile)));
            // Ending play also writes the application settings file under LocalApplicationData.
            string settings = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            Assert.True(File.Exists(Path.Combine(settings, "IsolatedStorage", "ApplicationSettings.json")));
            // The card is still a2 after the delay has passed, so the timer stopped together with
            // play.
            Thread.Sleep(1100);
            Pump();
            Assert.Equal("a2", Shown(play));
        }

        /// <summary>
        /// The PlayControl in the main container, or null when play is not running.
        /// </summary>
        private PlayControl Play => App.MainPage.MainContainer.Children.OfType<PlayControl>().SingleOrDefault();

        /// <summary>
        /// Each argument is one group; ';' separates its sets and ',' the card fronts in a set.
        /// Every card's back is its front plus " back". The whole storage is saved and the browser
        /// reloaded.
        /// </summary>
        private void Store(params string[] groups)
        {
            foreach (string sets in groups)
            {
                CardGroup group = Storage.CreateCardGroup("G");
                foreach (string fronts in sets.Split(';'))
                {
                    CardSet set = group.AddCardSet();
                    foreach (string front in fronts.Split(','))
                    {
                        Card card = set.AddCard();
                        Write(card, 0, front);
                        Write(card, 1, front + " back");
                    }
                }
                group.Save();
            }
            Storage.Save();
            Browser.Load();
        }

        /// <summary>
        /// Face 0 is the card element's first child and face 1 its second; the text is saved
        /// through a sized rich text box holding a single run.
        /// </summary>
        private static void Write(Card card, int face, string text)
        {
            var box = new RichTextBox { Width = 100, Height = 20 };
            box.Blocks.Add(new Paragraph { Inlines = { new Run { Text = text } } });
            Storage.SaveTextAsset(card.StorageElement.Elements().ElementAt(face), box);
        }

        /// <summary>
        /// With no groups given it plays what is already stored.
        /// </summary>
        private PlayControl PlayAll(params string[] groups)
        {
            if (groups.Length > 0)
                Store(groups);
            User.Click(Browser.BtnPlayAll);
            Pump();
            return Play;
        }

        /// <summary>
        /// Rating 1 to 4 picks Fail, OK, Good or Excellent; the assertion on the visible spaced
        /// buttons means it only works in spaced mode.
        /// </summary>
        private static void Rate(PlayControl play, int rating)
        {
            User.Click(play.BtnAnswer);
            Answer answer = User.Window<Answer>();
            Assert.Equal(Visibility.Visible, answer.SpacedButtons.Visibility);
            User.Click(new[] { answer.FailButton, answer.OKButton, answer.GoodButton, answer.ExcellentButton }[rating - 1]);
        }

        private void End(PlayControl play)
        {
            User.Click(play.BtnEndPlay);
            Pump();
        }

        /// <summary>
        /// Joins every run of every paragraph in the card view's rich text box, with no separators.
        /// </summary>
        private static string Shown(PlayControl play) =>
            string.Concat(User.Find<RichTextBox>(play.CardView).Blocks.OfType<Paragraph>().SelectMany(p => p.Inlines.OfType<Run>()).Select(r => r.Text));
    }
}
