/*
 * Tests the storage browser tree: the New menu, renaming, deleting, saving, opening sets,
 * importing text files and showing or hiding the storage pane. ClickNew presses New and returns
 * the popup's list, Pick chooses an entry from it, AddGroup creates a group through that menu and
 * returns the last one, and NameBox finds the rename text box in a tree item's container. The menu
 * offers Card Set only while a group or set is selected, so every set here is created after
 * AddGroup.
 */
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Headless;
using Xunit;

namespace BelviNo.Tests
{
    public class StorageBrowserTests : AppTest
    {
        [Fact]
        public void NewOffersCardSetOnlyWithAGroupSelected()
        {
            // With nothing selected the menu holds only Card Group; clicking the popup's child
            // closes it without creating anything.
            Assert.Equal(new[] { Locale.Card_Group }, ClickNew().ItemsSource.Cast<string>());
            Close(User.OpenPopups.Single());
            Assert.Empty(Browser.CardGroups);

            Pick(ClickNew(), Locale.Card_Group);
            CardGroup group = Browser.CardGroups.Single();
            Assert.Equal(Locale.New_Card_Group, group.Name);
            // A new group becomes the tree's selected item and is flagged selected.
            Assert.Same(group, Tree.SelectedItem);
            Assert.True(group.IsSelected);

            ListBox menu = ClickNew();
            // The menu is placed on a Canvas at left 6, top 130.
            Assert.Equal(new Point(6, 130), new Point(Canvas.GetLeft(menu), Canvas.GetTop(menu)));
            Pick(menu, Locale.Card_Set);
            CardSet set = group.CardSets.Single();
            Assert.Equal(Locale.New_Card_Set, set.Name);
            Assert.Same(set, Tree.SelectedItem);

            // With the new set selected the menu still offers Card Set, adding a second set to the
            // same group.
            Pick(ClickNew(), Locale.Card_Set);
            Assert.Equal(2, group.CardSets.Count);
        }

        [Fact]
        public void RenameKeepsTheTypedNameOnEnterOrLeavingAndRevertsOnEscape()
        {
            CardGroup group = AddGroup();
            User.Click(Browser.BtnRename);
            TextBox box = NameBox(group);
            Assert.True(group.IsEditing);
            User.Type(box, "Verbs");
            // Typing only changes the box; Enter takes the name and marks the group dirty.
            Assert.Equal(Locale.New_Card_Group, group.Name);
            User.Key(box, Key.Enter);
            Assert.Equal("Verbs", group.Name);
            Assert.True(group.IsDirty);

            // F2 on the tree starts renaming again; Escape puts the box back to the current name.
            User.Key(Tree, Key.F2);
            User.Type(box, "Nouns");
            User.Key(box, Key.Escape);
            Assert.Equal("Verbs", box.Text);
            Assert.Equal("Verbs", group.Name);

            User.Key(Tree, Key.F2);
            User.Type(box, "Nouns");
            // Moving focus away also takes the typed name.
            Browser.BtnSave.Focus();
            Assert.Equal("Nouns", group.Name);
        }

        [Fact]
        public void DeleteAsksAndRemovesOnlyOnOk()
        {
            CardGroup group = AddGroup();
            // Cancel on the confirmation keeps the group; the Delete key with OK removes it and
            // leaves the storage dirty.
            User.Answer = MessageBoxResult.Cancel;
            User.Click(Browser.BtnDelete);
            Assert.Equal(Locale.Do_you_want_to_remove_all_selected_items_Q, User.Messages.Last());
            Assert.Single(Browser.CardGroups);

            User.Answer = MessageBoxResult.OK;
            User.Key(Tree, Key.Delete);
            Assert.Empty(Browser.CardGroups);
            Assert.True(Storage.IsDirty);
        }

        [Fact]
        public void DeleteKeyWhileRenamingRemovesNothing()
        {
            CardGroup group = AddGroup();
            User.Key(Tree, Key.F2);
            // The Delete key pressed in the rename box is not taken as a tree delete.
            User.Key(NameBox(group), Key.Delete);
            Assert.Single(Browser.CardGroups);
        }

        [Fact]
        public void SaveWritesTheTreeAndClearsDirty()
        {
            CardGroup group = AddGroup();
            Pick(ClickNew(), Locale.Card_Set);
            Assert.True(Storage.IsDirty);
            User.Click(Browser.BtnSave);
            Assert.False(Storage.IsDirty);
            Assert.True(File.Exists(StudiesPath(Storage.StorageFile)));

            // Reloading from the saved file rebuilds the group and set, and the set gets a tree
            // container.
            Browser.Load();
            CardGroup loaded = Browser.CardGroups.Single();
            Assert.Equal(Locale.New_Card_Group, loaded.Name);
            Assert.Equal(Locale.New_Card_Set, loaded.CardSets.Single().Name);
            Assert.NotNull(Tree.GetContainerFromItem(loaded.CardSets.Single()));
        }

        [Fact]
        public void ClickingASetOpensItAndClickingAGroupClosesIt()
        {
            CardGroup group = AddGroup();
            Pick(ClickNew(), Locale.Card_Set);
            CardSet set = group.CardSets.Single();
            // The two cards added while the set is open are what reopening it must list, with the
            // first selected and the set's name in the title bar.
            User.Click(NameText(set));
            User.Click(Main.BtnAddCard);
            User.Click(Main.BtnAddCard);
            User.Click(NameText(group));

            User.Click(NameText(set));
            Pump();
            Assert.True(set.IsLoaded);
            Assert.Equal(set.Cards, Main.ThumbnailList.ListBoxCardThumbnails.ItemsSource.Cast<Card>());
            Assert.Same(set.Cards[0], Main.ThumbnailList.SelectedCard);
            Assert.Equal(Visibility.Visible, Main.CardEditPanel.Visibility);
            Assert.Equal(set.Name, App.MainPage.TitleBar.TxtBlockTitlebarLabel.Text);

            // A fresh empty set shows the card view placeholder instead.
            Pick(ClickNew(), Locale.Card_Set);
            User.Click(NameText(group.CardSets.Last()));
            Pump();
            Assert.Equal(Visibility.Visible, Main.CardViewPlaceholder.Visibility);

            // Clicking the group unloads the set, shows the card set placeholder and hides the
            // loaded path in the title bar.
            User.Click(NameText(group));
            Pump();
            Assert.False(group.CardSets.Last().IsLoaded);
            Assert.Equal(Visibility.Visible, Main.CardSetPlaceholder.Visibility);
            Assert.Equal(Visibility.Collapsed, App.MainPage.TitleBar.PanelLoadedCardSetPath.Visibility);
        }

        [Fact]
        public void ImportMakesACardPerQuestionThenSavesAndCloses()
        {
            CardGroup group = AddGroup();
            Pick(ClickNew(), Locale.Card_Set);
            CardSet set = group.CardSets.Single();
            string file = Path.Combine(Home, "cards.txt");
            // "q:" starts a card's front, every following line up to "#LEVEL", marked "a:" or not,
            // goes to the back joined by newlines, and "#LEVEL" ends the card: "4" and "four" give
            // "4\nfour", and "Paris" lands on the second card's back.
            File.WriteAllLines(file, new[] { "q: 2+2", "a: 4", "four", "#LEVEL 1", "q: capital of France", "Paris", "#LEVEL 2", "" });
            User.PickFile = file;
            int closes = 0;
            // Import ends by closing the main window once, counted here.
            Application.Current.MainWindow.Closing += (s, e) => closes++;
            User.Click(Browser.BtnImport);

            Assert.Equal(Locale.Exported_Flash_Card_files__whose_name_ends_in_txt, User.LastFilter);
            Assert.Equal(Locale.Done__Close, User.Messages.Last());
            Assert.Equal(1, closes);
            var cards = set.StorageElement.Elements(CardSet.CardTag).ToList();
            Assert.Equal(2, cards.Count);
            Assert.Equal("2+2", Storage.GetCardFaceText(cards[0], true).Single());
            Assert.Equal("4\nfour", Storage.GetCardFaceText(cards[0], false).Single());
            Assert.Equal("Paris", Storage.GetCardFaceText(cards[1], false).Single());
            Assert.Contains("2+2", File.ReadAllText(StudiesPath(Storage.StorageFile)));
        }

        [Fact]
        public void ImportWithoutASetSelectedReadsNothing()
        {
            CardGroup group = AddGroup();
            // The file does not exist; the missing destination set is reported first, so no file
            // dialog opens and LastFilter stays null.
            User.PickFile = Path.Combine(Home, "missing.txt");
            User.Click(Browser.BtnImport);
            Assert.Equal(Locale.Select_destination_card_set_first, User.Messages.Last());
            Assert.Null(User.LastFilter);
            Assert.Empty(group.CardSets);
        }

        [Fact]
        public void HidingAndShowingTheStoragePaneInAnyOrder()
        {
            // Show sets the column to 250 and Hide sets it to 0; pressing Hide twice still leaves
            // 0, and Show then restores 250 with the splitter visible.
            User.Click(Main.BtnShowStorage);
            Assert.Equal(250, Main.ColumnDefinitionStorage.Width.Value);
            User.Click(Main.BtnHideStorage);
            User.Click(Main.BtnHideStorage);
            Assert.Equal(0, Main.ColumnDefinitionStorage.Width.Value);
            User.Click(Main.BtnShowStorage);
            Assert.Equal(250, Main.ColumnDefinitionStorage.Width.Value);
            Assert.Equal(Visibility.Visible, Main.GridSplitter.Visibility);
        }

        private ListBox ClickNew()
        {
            User.Click(Browser.BtnNew);
            return Menu();
        }

        private static void Pick(ListBox menu, string item) => User.Pick(menu, item);

        private static void Close(Popup popup) => User.Click(popup.Child);

        private CardGroup AddGroup()
        {
            Pick(ClickNew(), Locale.Card_Group);
            return Browser.CardGroups.Last();
        }

        private TextBox NameBox(object item) => User.Find<TextBox>(Tree.GetContainerFromItem(item));
    }
}
