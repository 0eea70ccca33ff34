/*
 * Dialog that records the rating a user picks by button. Each click handler stores a fixed integer
 * and then sets DialogResult to true, which closes the child window so the caller can read
 * GetAnswer afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace BelviNo
{
    public partial class Answer : ChildWindow
    {
        private int Qanswer { get; set; }
        /// <summary>
        /// Public wrapper over Qanswer. After a click it holds -1 (Wrong), 0 (Correct), 1 (Fail), 2
        /// (OK), 3 (Good) or 4 (Excellent). If the window closes any other way it stays at the int
        /// default of 0, the same as Correct.
        /// </summary>
        public int GetAnswer
        {
            get { return Qanswer; }
            set { Qanswer = value; }
        }
        public Answer()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        private void WrongButton_Click(object sender, RoutedEventArgs e)
        {
            GetAnswer = -1;
            DialogResult = true;
        }

        private void CorrectButton_Click(object sender, RoutedEventArgs e)
        {
            GetAnswer = 0;
            DialogResult = true;
        }

        private void FailButton_Click(object sender, RoutedEventArgs e)
        {
            GetAnswer = 1;
            DialogResult = true;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            GetAnswer = 2;
            DialogResult = true;
        }

        private void GoodButton_Click(object sender, RoutedEventArgs e)
        {
            GetAnswer = 3;
            DialogResult = true;
        }

        private void ExcellentButton_Click(object sender, RoutedEventArgs e)
        {
            GetAnswer = 4;
            DialogResult = true;
        }
    }
}
