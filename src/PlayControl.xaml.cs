using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using BelviNo;

namespace flashcards
{
    /// <summary>
    /// Plays cards one at a time: the front shows first, the back after a flip, and after
    /// Settings.AdvanceDelay seconds without input the card flips and then advances. Spaced play
    /// takes only the cards that are due and schedules each by its rating.
    /// </summary>
    public partial class PlayControl : UserControl
    {
        private readonly DispatcherTimer timer = new DispatcherTimer();
        private readonly CardStatistics statistics = new CardStatistics();
        private List<Card> cards = new List<Card>();
        private int index;
        private bool showingBack;

        public PlayControl()
        {
            InitializeComponent();
            timer.Interval = TimeSpan.FromSeconds(Settings.Instance.AdvanceDelay);
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Takes the cards of the sets, in their order. With nothing to play the user is told and
        /// play ends as the End play button would end it.
        /// </summary>
        public void SetCardSets(List<CardSet> cardSets)
        {
            cards = cardSets.SelectMany(s => s.Cards)
                .Where(c => Settings.Instance.PlayMode || c.LastViewed == null || c.NextView <= DateTime.Now).ToList();
            statistics.New = cards.Count(c => c.LastViewed == null);
            if (cards.Count == 0)
            {
                MessageBox.Show("There are no cards due for study now.");
                App.Instance.MainContent.StoryboardCurtainIn.Begin();
                return;
            }
            ShowCard(0, false);
        }

        public void StopTimers()
        {
            timer.Stop();
        }

        /// <summary>
        /// Shows a face of a card on the face's background; each show restarts the advance timer.
        /// </summary>
        private void ShowCard(int newIndex, bool back)
        {
            index = newIndex;
            showingBack = back;
            Card card = cards[index];
            Canvas canvas = (back ? card.BackFace : card.FrontFace).GetCanvas();
            canvas.Background = back ? Settings.Instance.CardBackBackground : Settings.Instance.CardFrontBackground;
            CardView.Child = canvas;
            ShowProgress();
            timer.Stop();
            timer.Start();
            if (back && Settings.Instance.AutoPrompt)
                Prompt();
        }

        private void ShowProgress()
        {
            TxtProgress.Text = string.Format("{0} / {1}   Correct: {2}   Missed: {3}   New: {4}",
                index + 1, cards.Count, statistics.Correct, statistics.Missed, statistics.New);
        }

        private void Flip()
        {
            if (cards.Count > 0)
                ShowCard(index, !showingBack);
        }

        private void Next()
        {
            if (index + 1 < cards.Count)
                ShowCard(index + 1, false);
        }

        private void Previous()
        {
            if (index > 0)
                ShowCard(index - 1, false);
        }

        /// <summary>
        /// Opens Answer with the buttons of the play mode; the timer waits while it is open. A
        /// rating is counted, schedules the card in spaced play, and moves on to the next card.
        /// </summary>
        private void Prompt()
        {
            if (cards.Count == 0)
                return;
            timer.Stop();
            Card card = cards[index];
            var answer = new Answer();
            answer.RightWrongButtons.Visibility = Settings.Instance.PlayMode ? Visibility.Visible : Visibility.Collapsed;
            answer.SpacedButtons.Visibility = Settings.Instance.PlayMode ? Visibility.Collapsed : Visibility.Visible;
            answer.Closed += (s, e) =>
            {
                if (answer.DialogResult != true)
                {
                    timer.Start();
                    return;
                }
                if (answer.GetAnswer == -1 || answer.GetAnswer == 1)
                    statistics.Missed++;
                else
                    statistics.Correct++;
                if (!Settings.Instance.PlayMode)
                    Schedule(card, answer.GetAnswer);
                ShowProgress();
                Next();
            };
            answer.Show();
        }

        /// <summary>
        /// The spaced rule: a fail (1) starts the card again, with no interval and due at once; OK,
        /// Good and Excellent (2 to 4) multiply the interval, one day at least, by the rating. The
        /// card is due from the start of the day the interval ends.
        /// </summary>
        private static void Schedule(Card card, int rating)
        {
            card.LastViewed = DateTime.Now;
            card.IV = rating < 2 ? 0 : Math.Max(card.IV, 1) * rating;
            card.NextView = DateTime.Today.AddDays(card.IV);
            card.SpacedStatus = rating < 2 ? "failed" : "review";
            card.IsDirty = true;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (showingBack)
                Next();
            else
                Flip();
        }

        private void PlayControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right)
                Next();
            else if (e.Key == Key.Left)
                Previous();
            else if (e.Key == Key.Space)
                Flip();
            else
                return;
            e.Handled = true;
        }

        private void BtnPrevious_Click(object sender, RoutedEventArgs e)
        {
            Previous();
        }

        private void BtnFlip_Click(object sender, RoutedEventArgs e)
        {
            Flip();
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            Next();
        }

        private void BtnAnswer_Click(object sender, RoutedEventArgs e)
        {
            Prompt();
        }
    }
}
