namespace BelviNo
{
    /// <summary>
    /// The kind of a card, kept in its CardTypeAttr attribute.
    /// </summary>
    public enum CardType
    {
        Default
    }

    public class CardTypeConverter
    {
        public static readonly CardTypeConverter Instance = new CardTypeConverter();

        public string Serialize(CardType type)
        {
            return type.ToString();
        }

        /// <summary>
        /// A missing or unknown value reads as Default.
        /// </summary>
        public CardType Deserialize(string value)
        {
            CardType type;
            return System.Enum.TryParse(value, out type) ? type : CardType.Default;
        }
    }

    public static class XamlMisc
    {
        /// <summary>
        /// The root of a card face: a XAML canvas holding one element per asset.
        /// </summary>
        public const string XamlRootTag = "<Canvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" />";
    }
}
