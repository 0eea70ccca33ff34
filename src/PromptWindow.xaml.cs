/*
 * A modal question window: Question reads and writes the text block directly, and each button
 * records Answer before setting DialogResult, which closes the ChildWindow.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelviNo
{
    /// <summary>
    /// Asks one question; Answer holds the text entered, or null when cancelled.
    /// </summary>
    public partial class PromptWindow : ChildWindow
    {
        public PromptWindow()
        {
            InitializeComponent();
        }

        public string Question
        {
            get { return QuestionText.Text; }
            set { QuestionText.Text = value; }
        }

        public string Answer { get; private set; }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Answer = AnswerText.Text;
            DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Null rather than empty text lets callers tell a cancel from an OK with nothing
            // typed.
            Answer = null;
            DialogResult = false;
        }
    }
}
