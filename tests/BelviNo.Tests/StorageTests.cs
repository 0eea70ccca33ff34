/*
 * Checks that a card group survives a save and reload, keeping its name, its one named set, and
 * the words on each card's front face, in the order the cards were added.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using Xunit;

namespace BelviNo.Tests
{
    public class StorageTests : AppTest
    {
        [Fact]
        public void GroupWithASetOfTwoCardsComesBackFromSaveAndLoad()
        {
            CardGroup group = Storage.CreateCardGroup("Languages");
            CardSet set = group.AddCardSet();
            set.Name = "French";
            foreach (string word in new[] { "chat", "chien" })
            {
                var rtb = new RichTextBox();
                var paragraph = new Paragraph();
                paragraph.Inlines.Add(new Run { Text = word });
                rtb.Blocks.Add(paragraph);
                // Each word is written into the first child element of the new card's storage
                // element, which the final assertion reads back through FrontFace.
                Storage.SaveTextAsset(set.AddCard().StorageElement.Elements().First(), rtb);
            }
            group.Save();
            Storage.Save();

            // Single() also fails the test unless exactly one group comes back from Load.
            CardGroup loaded = Storage.Load().Single();
            Assert.Equal("Languages", loaded.Name);
            CardSet loadedSet = loaded.CardSets.Single();
            Assert.Equal("French", loadedSet.Name);
            // Card order must be preserved, and each front face must yield exactly one canvas
            // text.
            Assert.Equal(new[] { "chat", "chien" }, loadedSet.Cards.Select(c => c.FrontFace.GetCanvasText().Single()));
        }
    }
}
