/*
 * Wraps a card element. The constructor reads the card's type, both faces, its review schedule and
 * its name from the element, and Save writes the faces and attributes back into that same element.
 * The card keeps a link to its set, and UpdateIndex works out the card's number from that set's
 * Cards list.
 */
using System;
using System.Xml.Linq;

namespace BelviNo
{
    /// <summary>
    /// A flash card: its element holds one child element per face, front first.
    /// </summary>
    public class Card : EditingBase, ISerialization
    {
        public static readonly XName CardTypeAttr = "Type";
        private static readonly XName LastViewedAttr = "LastViewed";
        private static readonly XName NextViewAttr = "NextView";
        private static readonly XName IVAttr = "IV";
        private static readonly XName SpacedStatusAttr = "SpacedStatus";

        private int index;

        public Card(XElement element, CardSet cardSet) : base(element)
        {
            CardSet = cardSet;
            CardType = CardTypeConverter.Instance.Deserialize((string)element.Attribute(CardTypeAttr));
            FrontFace = new CardFace(element, true);
            BackFace = new CardFace(element, false);
            LastViewed = (DateTime?)element.Attribute(LastViewedAttr);
            NextView = (DateTime?)element.Attribute(NextViewAttr);
            // A card without review data reads as interval 0 with status "new".
            IV = (int?)element.Attribute(IVAttr) ?? 0;
            SpacedStatus = (string)element.Attribute(SpacedStatusAttr) ?? "new";
            Name = (string)element.Attribute(CardSet.NameAttr) ?? string.Empty;
            // Reading the element is not an edit, so the card starts clean.
            IsDirty = false;
        }

        public CardSet CardSet { get; set; }

        public CardType CardType { get; private set; }

        public CardFace FrontFace { get; private set; }

        public CardFace BackFace { get; private set; }

        /// <summary>
        /// The card's number in its set, counted from 1, as of the last UpdateIndex.
        /// </summary>
        public int Index
        {
            get { return index; }
        }

        public DateTime? LastViewed { get; set; }

        public DateTime? NextView { get; set; }

        /// <summary>
        /// The spaced-repetition interval in days.
        /// </summary>
        public int IV { get; set; }

        public string SpacedStatus { get; set; }

        public void UpdateIndex()
        {
            // IndexOf gives the zero-based place, so the third card in the set gets 3, and a card
            // not in the list gets 0. Inserting or removing other cards does not update this value
            // on its own.
            index = CardSet.Cards.IndexOf(this) + 1;
            NotifyPropertyChanged("Index");
        }

        public void Save()
        {
            FrontFace.Save();
            BackFace.Save();
            FrontFace.IsDirty = false;
            BackFace.IsDirty = false;
            StorageElement.SetAttributeValue(CardSet.NameAttr, Name ?? string.Empty);
            // SetAttributeValue removes an attribute when given null, so a card with no LastViewed
            // or NextView loses those attributes instead of keeping old ones.
            StorageElement.SetAttributeValue(LastViewedAttr, LastViewed);
            StorageElement.SetAttributeValue(NextViewAttr, NextView);
            StorageElement.SetAttributeValue(IVAttr, IV);
            StorageElement.SetAttributeValue(SpacedStatusAttr, SpacedStatus);
            IsDirty = false;
        }
    }
}
