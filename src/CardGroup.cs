/*
 * Wraps a group element whose CardSet children become the group's card sets. Adding or removing a
 * set changes both the collection and the element and marks the group dirty. Save writes the name
 * and saves every set.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace BelviNo
{
    /// <summary>
    /// A group of card sets, the top level of the storage tree.
    /// </summary>
    public class CardGroup : EditingBase, ISerialization
    {
        public static readonly XName GroupTag = "CardGroup";
        public static readonly XName CardSetTag = "CardSet";

        public CardGroup(XElement element) : base(element)
        {
            Name = (string)element.Attribute(CardSet.NameAttr) ?? string.Empty;
            CardSets = new ObservableCollection<CardSet>(element.Elements(CardSetTag).Select(e => new CardSet(e, this)));
            IsDirty = false;
        }

        public ObservableCollection<CardSet> CardSets { get; private set; }

        public CardSet AddCardSet()
        {
            var element = new XElement(CardSetTag);
            // The new element joins the group's element first, so the set is part of the tree that
            // gets written out.
            StorageElement.Add(element);
            var cardSet = new CardSet(element, this);
            CardSets.Add(cardSet);
            IsDirty = true;
            return cardSet;
        }

        public void RemoveCardSet(CardSet cardSet)
        {
            CardSets.Remove(cardSet);
            // Save writes only the name and each remaining set, so the set's element must be taken
            // out here or it would stay in storage.
            cardSet.StorageElement.Remove();
            IsDirty = true;
        }

        /// <summary>
        /// Takes the group's element out of storage once the group leaves the tree.
        /// </summary>
        public void OnRemove()
        {
            StorageElement.Remove();
        }

        public void Save()
        {
            StorageElement.SetAttributeValue(CardSet.NameAttr, Name ?? string.Empty);
            foreach (CardSet cardSet in CardSets)
                cardSet.Save();
            IsDirty = false;
        }
    }
}
