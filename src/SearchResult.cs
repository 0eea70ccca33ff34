/*
 * Plain data holders: a search hit placed by its group, set, card and face together with its text,
 * and event arguments that carry a chosen colour.
 */
namespace BelviNo
{
    /// <summary>
    /// One face of a card that matched a search.
    /// </summary>
    public class SearchResult
    {
        public CardGroup CardGroup { get; set; }
        public CardSet CardSet { get; set; }
        public Card Card { get; set; }
        public CardFace CardFace { get; set; }
        public string Text { get; set; }
    }

    public class SelectedColorEventArgs : System.EventArgs
    {
        public SelectedColorEventArgs(System.Windows.Media.Color selectedColor)
        {
            SelectedColor = selectedColor;
        }

        /// <summary>
        /// Set only by the constructor, so handlers all see the same colour.
        /// </summary>
        public System.Windows.Media.Color SelectedColor { get; private set; }
    }
}
