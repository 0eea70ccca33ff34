/*
 * Backs a tree of card groups and their card sets, where the user can add, rename, delete, import,
 * print, play, back up and reload them. Load or Unload assigns the cardGroups collection that the
 * tree binds to, and every walk over groups reads it, so one of them must run before those walks.
 * Removing a group marks Storage dirty, and Load and Unload reset that flag. Selection reaches
 * other views through SelectedCardSetChanged, raised after removals, clicks, unloads and search
 * hits. Imports parse a text file of q: and a: lines into card elements under the chosen set and
 * then save storage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Telerik.Windows.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace BelviNo
{
	public partial class StorageBrowser
	{
		// Fields

		private ObservableCollection<CardGroup> cardGroups;

		// Properties

		public List<CardGroup> CardGroups
		{
			// Copies the groups into a new list, so adding to or removing from the result leaves
			// the bound tree unchanged.
			get
			{
				var rv = new List<CardGroup>();
				foreach (var cardGroup in cardGroups)
					rv.Add(cardGroup);
				return rv;
			}
		}

		public StorageBrowser()
		{
			InitializeComponent();
		}

		// Events

		public event EventHandler<SelectedCardSetChangedEventArgs> SelectedCardSetChanged;

		// Methods

		public void ClearDirtyCardGroups()
		{
			// Clears only each group's own flag; Storage.IsDirty is left as it is.
			foreach (var group in cardGroups)
				group.IsDirty = false;
		}

		/// <summary>
		/// Delete removes items only when the selected tree item is not being edited, so pressing
		/// Delete while renaming edits the text instead. A selection that is not an EditingBase
		/// counts as not editing.
		/// </summary>
		private void TreeViewStorage_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Delete)
			{
				var item = TreeViewStorage.SelectedItem as EditingBase;
				if (item == null || !item.IsEditing)
					DoRemove();
			}
		}

		/// <summary>
		/// Collects items by their own IsSelected flag rather than the tree's single SelectedItem,
		/// so several groups and sets can be removed at once. Each group comes before its selected
		/// sets.
		/// </summary>
		private IList GetSelectedItems()
		{
			var rv = new List<EditingBase>();
			foreach (var group in cardGroups)
			{
				if (group.IsSelected)
					rv.Add(group);
				foreach (var cardSet in group.CardSets)
				{
					if (cardSet.IsSelected)
						rv.Add(cardSet);
				}
			}
			return rv;
		}

		private void DoRemove()
		{
			var selectedItems = GetSelectedItems();

			// Items are taken from a snapshot list and counted down, so removing groups from the
			// tree does not disturb the walk. Example: 3 selected items are visited at indexes 0,
			// 1, 2 as remaining goes 3, 2, 1.
			int remaining = selectedItems.Count;
			// With nothing selected there is no prompt and no event.
			if (remaining <= 0)
				return;
			if (MessageBox.Show(Locale.Do_you_want_to_remove_all_selected_items_Q, Locale.Remove__Q, MessageBoxButton.OKCancel) == MessageBoxResult.OK)
			{
				while (remaining > 0)
				{
					object selectedItem = selectedItems[selectedItems.Count - remaining];
					var cardGroup = selectedItem as CardGroup;
					// A group is dropped from the bound collection, runs its own removal step and
					// marks storage dirty; a set is removed through its owning group instead.
					if (cardGroup != null)
					{
						cardGroups.Remove(cardGroup);
						cardGroup.OnRemove();
						Storage.IsDirty = true;
					}
					else
					{
						var cardSet = selectedItem as CardSet;
						if (cardSet != null)
							cardSet.CardGroup.RemoveCardSet(cardSet);
					}

					remaining--;
				}
			}
			// Runs after either confirm or cancel, so listeners get the tree's current selection
			// with its first card to be selected.
			TreeViewStorage.Focus();
			RaiseSelectedCardSetChanged(TreeViewStorage.SelectedItem as CardSet, true);
		}

		/// <summary>
		/// The new group comes from Storage and is selected at once so the tree shows it.
		/// </summary>
		private void DoAdd()
		{
			CardGroup cardGroup = Storage.CreateCardGroup(Locale.New_Card_Group);
			cardGroups.Add(cardGroup);
			TreeViewStorage.SelectedItem = cardGroup;
		}

		/// <summary>
		/// Adds to the selected group, or to the group of the selected set; with nothing selected
		/// nothing is added. The group's last set is then selected.
		/// </summary>
		private void DoAddChild()
		{
			CardGroup cardGroup = GetSelectedCardGroup();
			if (cardGroup == null)
				return;
			CardSet cardSet = cardGroup.AddCardSet();
			cardSet.Name = Locale.New_Card_Set;
			TreeViewStorage.SelectedItem = cardGroup.CardSets.Last();
		}

		private void UpButton_Click(object sender, RoutedEventArgs e)
		{
		}

		private void DownButton_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Resolves the selection to a group: the group itself, or the parent of a selected set,
		/// and null otherwise.
		/// </summary>
		private CardGroup GetSelectedCardGroup()
		{
			var cardGroup = TreeViewStorage.SelectedItem as CardGroup;
			if (cardGroup != null)
				return cardGroup;
			var cardSet = TreeViewStorage.SelectedItem as CardSet;
			if (cardSet == null)
				return null;
			return cardSet.CardGroup;
		}

		private void TreeViewStorage_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
		}

		public void RaiseSelectedCardSetChanged(CardSet cardSet, bool selectFirstCard)
		{
			if (SelectedCardSetChanged != null)
				SelectedCardSetChanged(this, new SelectedCardSetChangedEventArgs { CardSet = cardSet, SelectFirstCard = selectFirstCard });
		}

		private void CardSet_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			RaiseSelectedCardSetChanged((sender as FrameworkElement).DataContext as CardSet, true);
		}

		private void BtnNew_Click(object sender, RoutedEventArgs e)
		{
			string[] items;
			// The item order sets the indexes Menu_Closed reads: 0 adds a group and 1 adds a set,
			// and the second entry is offered only when a group can be resolved.
			if (GetSelectedCardGroup() != null)
				items = new string[] { Locale.Card_Group, Locale.Card_Set };
			else
			{
				items = new string[]
						{
							Locale.Card_Group
						};
			}
			var menu = new Menu
					   {
						   ItemsSource = items
					   };
			menu.Closed += Menu_Closed;
			menu.Show(new Point(6, 130));
		}

		private void Menu_Closed(object sender, EventArgs e)
		{
			var menu = sender as Menu;
			// Any other index does nothing.
			switch (menu.SelectedIndex)
			{
				case 0:
					DoAdd();
					break;
				case 1:
					DoAddChild();
					break;
			}
		}

		private void BtnRename_Click(object sender, RoutedEventArgs e)
		{
			TreeViewStorage.BeginEdit();
		}

		private void BtnDelete_Click(object sender, RoutedEventArgs e)
		{
			DoRemove();
		}

		private void BtnSave_Click(object sender, RoutedEventArgs e)
		{
			App.Instance.Save(false);
		}

		private void BtnBackup_Click(object sender, RoutedEventArgs e)
		{
			BackupRestore backupRestore = new BackupRestore();
			// The backup window is shown only when Backup returns true.
			if (backupRestore.Backup())
				backupRestore.Show();
		}

		private void BtnImport_Click(object sender, RoutedEventArgs e)
		{
			// Import needs a destination set. Storage is saved before the file dialog, and after
			// an import the main window is closed.
			var selectedCardSet = TreeViewStorage.SelectedItem as CardSet;
			if (selectedCardSet == null)
			{
				MessageBox.Show(Locale.Select_destination_card_set_first, Locale.Information, MessageBoxButton.OK);
				return;
			}
			App.Instance.Save(false);
			// With a null stream nothing is imported; the using block disposes the stream once the
			// import is done.
			using (FileStream fileStream = MainContent.BrowseForFile(Locale.Exported_Flash_Card_files__whose_name_ends_in_txt))
			{
				if (fileStream != null)
				{
					ImportFlashCards(fileStream, selectedCardSet);
					MessageBox.Show(Locale.Done__Close, Locale.Done, MessageBoxButton.OK);
					Application.Current.MainWindow.Close();
				}
			}
		}

		/// <summary>
		/// Each card is a CardTag element with an empty name, the default card type, a question
		/// asset and then an answer asset. Each asset is built by filling a borderless, transparent
		/// RichTextBox and serializing it with Storage.SaveTextAsset. Without a storage element for
		/// the set nothing is read, and storage is saved once after the last card.
		/// </summary>
		private void ImportFlashCards(FileStream fileStream, CardSet dstCardSet)
		{
			XElement xFlashCardsAssetsElement = dstCardSet.StorageElement;
			if (xFlashCardsAssetsElement == null)
				return;
			var reader = new StreamReader(fileStream);
			string line = reader.ReadLine();
			// The loop is a do-while, so the first line is checked even when the stream is already
			// at its end after that single read; it ends once no line is left, so a question on
			// the last line, read by the else branch, still makes a card.
			do
			{
				// Example: "q:  Capital of France?" becomes the question "Capital of France?" once
				// the two-character prefix and the leading spaces are dropped. Lines before the
				// first q: line fall to the else branch and are skipped.
				if (line != null && line.StartsWith("q:"))
				{
					line = line.Remove(0, 2).TrimStart(new char[] { ' ' });
					XElement eFlashCard = new XElement(CardSet.CardTag,
								  new XAttribute(CardSet.NameAttr, string.Empty),
								  new XAttribute(Card.CardTypeAttr, CardTypeConverter.Instance.Serialize(CardType.Default))
								  );

					var rtbQuestion = new RichTextBox
									  {
										  BorderThickness = new Thickness(0)
									  };
					rtbQuestion.Background = new SolidColorBrush(Colors.Transparent);
					var run = new Run
							  {
								  Text = line
							  };
					var paragraph = new Paragraph();
					paragraph.Inlines.Add(run);
					rtbQuestion.Blocks.Add(paragraph);
					var xAsset = XElement.Parse(XamlMisc.XamlRootTag);
					Storage.SaveTextAsset(xAsset, rtbQuestion);
					eFlashCard.Add(xAsset);

					var rtbAnswer = new RichTextBox
									{
										BorderThickness = new Thickness(0)
									};
					rtbAnswer.Background = new SolidColorBrush(Colors.Transparent);
					line = reader.ReadLine();
					// Only a line starting with "#LEVEL " or the end of the stream ends the
					// answer; every other line, prefixed or not, becomes one answer paragraph with
					// any a: prefix stripped. The "#LEVEL " line is then seen by the outer loop,
					// which skips it. Example: "a: Paris" followed by "more" gives the two
					// paragraphs "Paris" and "more".
					while (line != null && !line.StartsWith("#LEVEL "))
					{
						if (line.StartsWith("a:"))
							line = line.Remove(0, 2).TrimStart(new char[] { ' ' });
						run = new Run
							  {
								  Text = line
							  };
						paragraph = new Paragraph();
						paragraph.Inlines.Add(run);
						rtbAnswer.Blocks.Add(paragraph);
						try
						{
							line = reader.ReadLine();
						}
						catch
						{
							// A failed read ends the answer, and with it the import, since a
							// failing stream would only fail again.
							line = null;
						}
					}
					xAsset = XElement.Parse(XamlMisc.XamlRootTag);
					Storage.SaveTextAsset(xAsset, rtbAnswer);
					eFlashCard.Add(xAsset);
					xFlashCardsAssetsElement.Add(eFlashCard);
				}
				else
				{
					line = reader.ReadLine();
				}
			}
			while (line != null);
			Storage.Save();
		}

		private void btnPrint_Click(object sender, RoutedEventArgs e)
		{
			// Prints every set of a selected group plus each set selected on its own.
			PrintProgress printProgress = new PrintProgress();
			printProgress.Show();
			printProgress.PrintCardSets(GetSelectedCardSets());
		}

		private void CardGroup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Clicking a group tells listeners that no set is selected.
			RaiseSelectedCardSetChanged(null, false);
		}

		private void btnImportIsolatedStorage_Click(object sender, RoutedEventArgs e)
		{
			// The tree is emptied before the import and refilled from storage only when the import
			// reports success; otherwise it stays empty.
			Unload();
			var backupRestore = new BackupRestore();
			backupRestore.Done += BackupRestore_Done;
			backupRestore.ImportIsolatedStorage();
		}

		private void BackupRestore_Done(object sender, BackupRestoreArgs e)
		{
			var backupRestore = (BackupRestore)sender;
			// Unsubscribing means the finished instance no longer refers back to this browser.
			backupRestore.Done -= BackupRestore_Done;
			if (e.Success)
				Load();
		}

		private void btnExportIsolatedStorage_Click(object sender, RoutedEventArgs e)
		{
			var backupRestore = new BackupRestore();
			backupRestore.ExportIsolatedStorage();
		}

		private void btnLoadPackaged_Click(object sender, RoutedEventArgs e)
		{
			Load();
		}

		private void btnUnload_Click(object sender, RoutedEventArgs e)
		{
			Unload();
		}

		public void Load()
		{
			// Rebinds the tree to a fresh collection from storage, clears the modified-items list
			// and resets the dirty flag, so freshly loaded data counts as unmodified.
			cardGroups = new ObservableCollection<CardGroup>(Storage.Load());
			TreeViewStorage.ItemsSource = cardGroups;
			ModifiedItemsContainer.Items.Clear();
			Storage.IsDirty = false;
		}

		public void Unload()
		{
			// Listeners are told no set is selected before the tree is emptied, so they drop their
			// set before the groups go away. The tree then binds to an empty collection, which the
			// walks over the groups read as no groups.
			RaiseSelectedCardSetChanged(null, false);
			cardGroups = new ObservableCollection<CardGroup>();
			TreeViewStorage.ItemsSource = cardGroups;
			ModifiedItemsContainer.Items.Clear();
			Storage.IsDirty = false;
		}

		public void SelectSearchResult(SearchResult result)
		{
			// The set is raised with selectFirstCard false, and the result's own card is then
			// selected in the thumbnail list.
			RaiseSelectedCardSetChanged(result.CardSet, false);
			var thumbnailList = App.Instance.MainContent.ThumbnailList;
			thumbnailList.SelectedCard = result.Card;
			thumbnailList.SelectedCard = result.Card;
		}

		private void BtnPlayAll_Click(object sender, RoutedEventArgs e)
		{
			App.Instance.MainContent.StartPlay(MainContent.PlayMode.All);
		}

		private void BtnPlaySelected_Click(object sender, RoutedEventArgs e)
		{
			App.Instance.MainContent.StartPlay(MainContent.PlayMode.Selected);
		}

		public List<CardSet> GetSelectedCardSets()
		{
			var rv = new List<CardSet>();
			// A set is listed when its group or the set itself is selected, and only once either
			// way. Example: a selected group with three sets plus one selected set in an
			// unselected group gives four sets.
			foreach (var cardGroup in cardGroups)
				foreach (var cardSet in cardGroup.CardSets)
					if (cardGroup.IsSelected || cardSet.IsSelected)
						rv.Add(cardSet);
			return rv;
		}

		public List<CardSet> GetAllCardSets()
		{
			var rv = new List<CardSet>();
			foreach (var cardGroup in cardGroups)
				foreach (var cardSet in cardGroup.CardSets)
					rv.Add(cardSet);
			return rv;
		}

		public int TotalCardCount
		{
			get
			{
				// Example: sets of 4 and 5 cards in one group and a set of 1 card in another give
				// 10.
				int total = 0;
				foreach (var group in cardGroups)
					foreach (var set in group.CardSets)
						total += set.Cards.Count();
				return total;
			}
		}
	}
}
