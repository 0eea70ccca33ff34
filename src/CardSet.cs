/*
 * Wraps a set element whose Card children are read into cards only when first needed. A card made
 * by AddCard or taken away by RemoveCard changes only the list. The element catches up on Save,
 * which drops every Card child and adds the card elements again in list order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BelviNo
{
    /// <summary>
    /// A set of cards in a group. Its cards are read from its element when first asked for, and
    /// written back in their order on Save.
    /// </summary>
    public class CardSet : EditingBase, ISerialization
    {
        public static readonly XName CardTag = "Card";
        public static readonly XName NameAttr = "Name";

        private List<Card> cards;
        private bool isLoaded;

        public CardSet(XElement element, CardGroup cardGroup) : base(element)
        {
            CardGroup = cardGroup;
            Name = (string)element.Attribute(NameAttr) ?? string.Empty;
            IsDirty = false;
        }

        public CardGroup CardGroup { get; private set; }

        public IList<Card> Cards
        {
            get
            {
                // The list stays null until first read. Save tests the field, so a set that was
                // never opened keeps its Card elements untouched.
                if (cards == null)
                {
                    cards = StorageElement.Elements(CardTag).Select(e => new Card(e, this)).ToList();
                    // Numbers are set only once the whole list is assigned, because UpdateIndex
                    // looks the card up through this same property.
                    foreach (Card card in cards)
                        card.UpdateIndex();
                }
                return cards;
            }
        }

        /// <summary>
        /// Whether the set is the one open in the card editor.
        /// </summary>
        public bool IsLoaded
        {
            get { return isLoaded; }
            set
            {
                if (isLoaded != value)
                {
                    isLoaded = value;
                    NotifyPropertyChanged("IsLoaded");
                }
            }
        }

        /// <summary>
        /// Appends a new card with an empty front and back.
        /// </summary>
        public Card AddCard()
        {
            var element = new XElement(CardTag,
                new XAttribute(NameAttr, string.Empty),
                new XAttribute(Card.CardTypeAttr, CardTypeConverter.Instance.Serialize(CardType.Default)),
                XElement.Parse(XamlMisc.XamlRootTag),
                XElement.Parse(XamlMisc.XamlRootTag));
            var card = new Card(element, this);
            // Appending at Count and then numbering gives the new card in a set of 4 cards an
            // Index of 5.
            InsertCard(card, Cards.Count, true);
            card.UpdateIndex();
            return card;
        }

        public void InsertCard(Card card, int index, bool markDirty)
        {
            // List.Insert throws when index is below 0 or above Count. The other cards' Index
            // values are not renumbered here.
            Cards.Insert(index, card);
            if (markDirty)
                IsDirty = true;
        }

        public void RemoveCard(Card card)
        {
            Cards.Remove(card);
            IsDirty = true;
        }

        public void Save()
        {
            StorageElement.SetAttributeValue(NameAttr, Name ?? string.Empty);
            if (cards != null)
            {
                StorageElement.Elements(CardTag).Remove();
                foreach (Card card in cards)
                {
                    card.Save();
                    // Add would clone an element that still has a parent, so the element is
                    // detached first and the card keeps the very element that sits in the tree.
                    if (card.StorageElement.Parent != null)
                        card.StorageElement.Remove();
                    StorageElement.Add(card.StorageElement);
                }
            }
            IsDirty = false;
        }
    }
}
