/*
 * Prints every card of the given sets through PrintDocument, four cards to a Print4 page, and
 * shows progress in the bar. PrintCardSets flattens the sets in their order and starts the print.
 * The print raises PrintPage once per page, and each call fills up to four slots from the shared
 * printed counter until HasMorePages is false. EndPrint then closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Printing;

namespace BelviNo
{
    /// <summary>
    /// Prints the cards of the given sets four to a page, each with its front and back, on Print4
    /// pages; the bar counts the cards printed and the window closes when the print ends.
    /// </summary>
    public partial class PrintProgress : ChildWindow
    {
        private List<Card> cards;
        private int printed;

        public PrintProgress()
        {
            InitializeComponent();
        }

        public void PrintCardSets(List<CardSet> cardSets)
        {
            cards = cardSets.SelectMany(cardSet => cardSet.Cards).ToList();
            if (cards.Count == 0)
            {
                // With no cards nothing is printed and the window closes at once.
                Close();
                return;
            }
            // printed is the index of the next card to place, and it carries over from one page
            // callback to the next, so it must be reset before Print starts.
            printed = 0;
            ProgressBar.Maximum = cards.Count;
            var document = new PrintDocument();
            document.PrintPage += Document_PrintPage;
            document.EndPrint += Document_EndPrint;
            document.Print("BelviNo");
        }

        private void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            var page = new Print4();
            page.InitializeComponent();
            ContentControl[] fronts = { page.card1front, page.card2front, page.card3front, page.card4front };
            ContentControl[] backs = { page.card1back, page.card2back, page.card3back, page.card4back };
            // Stops at four slots or when the cards run out; 10 cards give pages of 4, 4 and 2,
            // and the last page leaves two slots empty.
            for (int i = 0; i < fronts.Length && printed < cards.Count; i++, printed++)
            {
                fronts[i].Content = cards[printed].FrontFace.GetCanvas();
                backs[i].Content = cards[printed].BackFace.GetCanvas();
            }
            ProgressBar.Value = printed;
            e.PageVisual = page;
            // Asks for another page while cards remain; in the 10-card example the third page sets
            // this to false.
            e.HasMorePages = printed < cards.Count;
        }

        private void Document_EndPrint(object sender, EndPrintEventArgs e)
        {
            Close();
        }
    }
}
