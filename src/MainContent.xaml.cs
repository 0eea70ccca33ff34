/*
 * Runs the card-set editor: it shows one card set as thumbnails, edits the front and back faces of
 * the selected card, and switches in and out of play mode. Choosing a set in the storage browser
 * copies its cards into an ObservableCollection that backs the thumbnail list.
 * Cards_CollectionChanged passes each add and remove in that collection on to the card set, so
 * reordering and drag-and-drop also update the set. Methods that change the set themselves detach
 * that handler for their own collection edits. The selected card supplies the canvases of the two
 * face designers. The designer last clicked or selected in is the active one, and the font, colour
 * and insert commands act on it. Play mode starts and ends when the curtain storyboard completes,
 * and IsPlaying decides which of the two it does.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DragDrop;
using VideoPlayer;
using flashcards;

namespace BelviNo
{
    public partial class MainContent : UserControl
    {
        /// <summary>
        /// Where a dragged card goes relative to the item it is dropped on. Only Before and After
        /// are assigned in this class.
        /// </summary>
        public enum DropPosition { After, Before, Inside };
        /// <summary>
        /// Which card sets are played once the curtain closes: Single plays the loaded set,
        /// Selected plays the sets selected in the storage browser, and All plays every set the
        /// browser returns.
        /// </summary>
        public enum PlayMode { Single, Selected, All };

        /// <summary>
        /// Index of the card last selected, recorded by UpdateCardSelection while a selection
        /// exists. When the selection becomes empty, it picks the card to reselect. DisplayCardSet
        /// resets it to null.
        /// </summary>
        private int? m_prevSelectedCardIndex;
        /// <summary>
        /// The active face designer, either DesignerFront or DesignerBack. It is null until a face
        /// pane is clicked or an element is selected in a designer. Font and colour commands go to
        /// the rich text box selected in it.
        /// </summary>
        private CardFaceDesigner m_prevSelectedCardFaceDesigner;
        /// <summary>
        /// The card set being edited. It is null when no set is open, and its IsLoaded flag is true
        /// while it is held here.
        /// </summary>
        private CardSet m_cardSet;
        /// <summary>
        /// Width of the storage column when it was last hidden. It stays null until the first hide,
        /// so showing the browser before that changes nothing.
        /// </summary>
        private double? darchiveWidth = null;
        /// <summary>
        /// True only while DisplayCardSet swaps the list's ItemsSource. Meanwhile
        /// UpdateCardSelection shows the empty placeholder and does not reselect a card from the
        /// previous set.
        /// </summary>
        private bool dupdatingSelectionIndex;
        /// <summary>
        /// The rich text box whose SelectionChanged event is subscribed. UpdateSelectedRichTextBox
        /// keeps at most one box subscribed at a time.
        /// </summary>
        private RichTextBox mrtbSelectedRichTextBox;
        /// <summary>
        /// The play-mode control. It is non-null exactly while playing and is what IsPlaying tests.
        /// </summary>
        private PlayControl mctlPlayControl;
        private List<SolidColorBrush> mlstanscolors;
        /// <summary>
        /// ObservableCollection of cards used as the ItemsSource for the ListBox
        /// in a card set.
        /// </summary>
        ObservableCollection<Card> mocards;
        LicenseCode mtLicenseCode = new LicenseCode();
        /// <summary>
        /// Set by StartPlay and read only when the curtain-in storyboard completes.
        /// </summary>
        PlayMode mPlayMode;

        public MainContent()
        {
            InitializeComponent();
            StorageBrowser.SelectedCardSetChanged += this.StorageBrowser_SelectedCardSetChanged;
            DesignerFront.ThumbnailChanged += this.OnFrontThumbnailChanged;
            DesignerBack.ThumbnailChanged += this.OnBackThumbnailChanged;
            DesignerFront.SelectedElementChanged += this.OnFrontSelectedElementChanged;
            DesignerBack.SelectedElementChanged += this.OnBackSelectedElementChanged;
            ColorPicker.SelectedBrushChanged += this.ColorPicker_SelectedBrushChanged;
            // DeleteCards detaches this handler and attaches it again with newly built delegates.
            // That works because delegates with the same target and method compare equal.
            ThumbnailList.ListBoxCardThumbnails.SelectionChanged += new SelectionChangedEventHandler(this.ThumbnailList.ListBoxCardThumbnails_SelectionChanged);
            // All four drag-drop handlers sit on the same ListBox, which is both drag source and
            // drop target, so a drag can only reorder cards within the list.
            RadDragAndDropManager.AddDragQueryHandler(ThumbnailList.ListBoxCardThumbnails, this.ListBox_LeftDragSource_DragQuery);
            RadDragAndDropManager.AddDragInfoHandler(ThumbnailList.ListBoxCardThumbnails, this.ListBox_LeftDragSource_DragEnded);
            RadDragAndDropManager.AddDropQueryHandler(ThumbnailList.ListBoxCardThumbnails, this.ListBox_RightDragTarget_DragQuery);
            RadDragAndDropManager.AddDropInfoHandler(ThumbnailList.ListBoxCardThumbnails, this.ListBox_RightDragTarget_Drop);
        }

        /// <summary>
        /// The active face designer, or null before any face has been activated.
        /// </summary>
        public CardFaceDesigner CardFaceDesigner
        {
            get { return m_prevSelectedCardFaceDesigner; }
        }

        private void ShowStorage_Click(object sender, RoutedEventArgs e)
        {
            ShowStorageBrowser(true);
        }

        private void HideStorage_Click(object sender, RoutedEventArgs e)
        {
            ShowStorageBrowser(false);
        }

        private void UserControl_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete typed in a text box edits its text and leaves the cards alone.
            if (e.Key == Key.Delete && !(e.OriginalSource is TextBox || e.OriginalSource is RichTextBox))
            {
                (Resources["CommandDeleteCard"] as DeleteCardCommand).Execute(ThumbnailList.ListBoxCardThumbnails.SelectedItems);
            }
        }

        /// <summary>
        /// Appends a card that already exists to the displayed list only. m_cardSet is not touched
        /// here, so the card is in the set only if the caller put it there. A set must be loaded,
        /// because mocards is dereferenced.
        /// </summary>
        public void AddCard(Card card)
        {
            // Unhook the notification event handler for the card collection.
            mocards.CollectionChanged -= this.Cards_CollectionChanged;
            // The handler is detached around this call. Otherwise Cards_CollectionChanged would
            // also pass the card to m_cardSet.InsertCard.
            mocards.Add(card);

            // Reattach the notification event handler for the card collection.
            mocards.CollectionChanged += this.Cards_CollectionChanged;
        }

        /// <summary>
        /// Adds a new card to the set
        /// </summary>
        public void AddCard()
        {
            // In trial mode no more than 40 cards can be created in total
            if (StorageBrowser.TotalCardCount >= 40)
            {
                // TotalCardCount comes from the storage browser, so the limit counts cards in all
                // sets, not only this one. At a total of 40 the trial message appears and no card
                // is added.
                TrialMode tMessageBox = new TrialMode();
                tMessageBox.Show();
                return;
            }

            // Create the new card.
            var card = m_cardSet.AddCard();

            // Unhook the notification event handler for the card collection.
            mocards.CollectionChanged -= this.Cards_CollectionChanged;
            mocards.Add(card);

            // Reattach the notification event handler for the card collection.
            mocards.CollectionChanged += this.Cards_CollectionChanged;

            // We need to delay the selection of the new card, otherwise the SelectedIndex will remain at -1
            this.Dispatcher.BeginInvoke(() =>
                {
                    // Selecting the card also makes the designers show its faces, and
                    // ScrollIntoView brings the new last item into view.
                    this.ThumbnailList.ListBoxCardThumbnails.SelectedItem = card;
                    this.ThumbnailList.ListBoxCardThumbnails.ScrollIntoView(card);
                });
        }

        /// <summary>
        /// Removes the specified cards
        /// </summary>
        /// <param name="cards">List of cards that are selected</param>
        public void DeleteCards(IList cards)
        {
            // Confirm deletion if more than one card is selected
            if (cards.Count > 1)
            {
                // Only a selection of two or more cards asks for confirmation. A single card is
                // deleted at once, and Cancel leaves everything unchanged.
                if (MessageBox.Show(string.Format("Are you sure you want to delete {0} selected cards?", cards.Count),
                    "Confirm Card Deletion",
                    MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                    return;
            }

            // In the shown callers the argument is the ListBox's SelectedItems, which shrinks as
            // cards leave the list. The loop therefore runs over this copy.
            List<Card> listCards = new List<Card>(cards.Cast<Card>());

            // Detaching the selection handler stops each removal from raising its own selection
            // update. The selection is refreshed once, after the loop.
            ThumbnailList.ListBoxCardThumbnails.SelectionChanged -= new SelectionChangedEventHandler(this.ThumbnailList.ListBoxCardThumbnails_SelectionChanged);

            foreach (Card card in listCards)
            {
                // Unhook the notification event handler for the card collection.
                mocards.CollectionChanged -= this.Cards_CollectionChanged;

                // Remove the card.
                mocards.Remove(card);
                // Since the collection handler is detached, the card is removed from the set here
                // explicitly.
                m_cardSet.RemoveCard(card);

                // Reattach the notification event handler for the card collection.
                mocards.CollectionChanged += this.Cards_CollectionChanged;
            }

            ThumbnailList.ListBoxCardThumbnails.SelectionChanged += new SelectionChangedEventHandler(this.ThumbnailList.ListBoxCardThumbnails_SelectionChanged);

            // With the deleted cards gone, the selection is usually empty, so UpdateCardSelection
            // reselects the card at the old index or the last card.
            UpdateCardSelection();
            // Cards after the deleted ones have shifted, so their displayed numbers are
            // recomputed.
            UpdateCardIndices();
        }

        /// <summary>
        /// Moves the selected card down one spot
        /// </summary>
        private void MoveCardDown()
        {
            // Make sure there is at least one selected card
            if (ThumbnailList.SelectedCard != null)
            {
                // make a clone of the selected array (otherwise it won't work)
                var selectedcards = new Card[ThumbnailList.SelectedCards.Count];
                // The copy is needed because removing and reinserting cards below changes
                // ThumbnailList.SelectedCards while the loop runs.
                ThumbnailList.SelectedCards.CopyTo(selectedcards, 0);

                // the lowest card in the list comes first
                SortSelectedCards(selectedcards, true);

                // nothing to do when the lowest card is already at the end of the list
                int sourceindex = mocards.IndexOf(selectedcards[0]);
                // If the bottom selected card is already last, the whole block stays where it is,
                // and no card moves.
                if (sourceindex == mocards.Count - 1)
                    return;

                // find its index in the master cards list
                Card selectedcard;
                for (int j = 0; j < selectedcards.Length; j++)
                {
                    selectedcard = selectedcards[j];
                    sourceindex = mocards.IndexOf(selectedcard);
                    // The collection handler stays attached here. The Remove and the following
                    // Insert or Add reach Cards_CollectionChanged, which removes the card from
                    // m_cardSet and reinserts it at its new index.
                    mocards.Remove(selectedcard);

                    // make sure it is not at the end of the list
                    if (sourceindex + 1 == mocards.Count)
                    {
                        mocards.Add(selectedcard);
                    }
                    else
                    {
                        mocards.Insert(sourceindex + 1, selectedcard);
                    }
                }

                // restore the card selection
                ThumbnailList.SelectedCards = selectedcards;
            }
        }

        /// <summary>
        /// Moves the selected cards up one spot
        /// </summary>
        private void MoveCardUp()
        {
            // Make sure there is at least one card selected
            if (ThumbnailList.SelectedCard != null)
            {
                var selectedcards = new Card[ThumbnailList.SelectedCards.Count];
                ThumbnailList.SelectedCards.CopyTo(selectedcards, 0);

                // the topmost card in the list comes first
                SortSelectedCards(selectedcards, false);

                // nothing to do when the topmost card is already at the start of the list
                int sourceindex = mocards.IndexOf(selectedcards[0]);
                // If the top selected card is already first, nothing moves. Because of this check,
                // each later card has index 1 or more when its turn comes.
                if (sourceindex == 0)
                    return;

                Card selectedcard;
                for (int j = 0; j < selectedcards.Length; j++)
                {
                    selectedcard = selectedcards[j];
                    sourceindex = mocards.IndexOf(selectedcard);
                    mocards.Remove(selectedcard);
                    // As in MoveCardDown, the Remove and the Insert go through
                    // Cards_CollectionChanged and keep m_cardSet in the same order.
                    mocards.Insert(sourceindex - 1, selectedcard);
                }

                ThumbnailList.SelectedCards = selectedcards;
            }
        }

        /// <summary>
        /// Re-orders the selected cards in the master card list so they will be
        /// consecutive.
        /// </summary>
        /// <param name="cards">Selected Card objects</param>
        /// <param name="movedown">True if selection is moved down, false if moved up</param>
        private void SortSelectedCards(Card[] cards, bool movedown)
        {
            // Sorts in place by Card.Index, ascending, and reverses the result for a move down.
            // For example, indices 5, 2, 7 become 2, 5, 7, or 7, 5, 2 when movedown is true. The
            // result is only correct while each Index matches the card's position in the list.
            bool swapped;
            // Do a bubble sort
            do
            {
                swapped = false;
                for (int x = 0; x < cards.Count() - 1; x++)
                {
                    if (cards[x].Index > cards[x + 1].Index)
                    {
                        Card temp = cards[x];
                        cards[x] = cards[x + 1];
                        cards[x + 1] = temp;
                        swapped = true;
                    }
                }
            }
            while (swapped);
            if (movedown)
                Array.Reverse(cards);
        }

        /// <summary>
        /// Asks each card shown in a list container to recompute its Index. The work is deferred to
        /// the dispatcher so the containers for cards just added already exist.
        /// </summary>
        private void UpdateCardIndices()
        {
            this.Dispatcher.BeginInvoke(() =>
            {
                foreach (ListBoxItem container in ThumbnailList.ListBoxCardThumbnails.GetContainers())
                {
                    (container.Content as Card).UpdateIndex();
                }
            });
        }

        /// <summary>
        /// Compares the extension, dot included, without regard to case. Designer_Drop sends
        /// matching files to ImportMedia.
        /// </summary>
        private bool IsMediaExtension(string extension)
        {
            return extension.Equals(".wmv", StringComparison.OrdinalIgnoreCase)
                || extension.Equals(".mp3", StringComparison.OrdinalIgnoreCase)
                || extension.Equals(".mp4", StringComparison.OrdinalIgnoreCase);
        }

        private void ShowStorageBrowser(bool show)
        {
            if (show)
            {
                // The width saved when the browser was hidden is put back; before any hiding there
                // is nothing to restore.
                if (StorageBrowser != null && darchiveWidth.HasValue)
                {
                    // The pixel width saved at the last hide is restored, and the splitter is
                    // shown again so the column can be resized.
                    ColumnDefinitionStorage.Width = new GridLength(darchiveWidth.Value, GridUnitType.Pixel);
                    GridSplitter.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // The column width is saved before collapsing it to 0, so that showing the browser
                // again restores the width the user left it at; hiding it again keeps that width.
                if (ColumnDefinitionStorage.Width.Value > 0)
                    darchiveWidth = ColumnDefinitionStorage.Width.Value;
                // The splitter is collapsed together with the column, so the zero-width column
                // cannot be dragged open.
                ColumnDefinitionStorage.Width = new GridLength(0, GridUnitType.Pixel);
                GridSplitter.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Makes the specified card set the one being edited.
        /// </summary>
        private void LoadCardSet(CardSet cardSet, bool selectFirstCard)
        {
            if (m_cardSet != null)
                m_cardSet.IsLoaded = false;

            m_cardSet = cardSet;

            if (m_cardSet != null)
                m_cardSet.IsLoaded = true;

            DisplayCardSet(selectFirstCard);
        }

        /// <summary>
        /// Fills the thumbnail list with the cards of the loaded card set.
        /// </summary>
        private void DisplayCardSet(bool selectFirstCard)
        {
            // Null when no set is loaded, and then the thumbnail list is emptied.
            IList<Card> cards = m_cardSet != null ? m_cardSet.Cards : null;
            // The old index refers to the previous set, so it is dropped.
            m_prevSelectedCardIndex = null;
            dupdatingSelectionIndex = true;

            if (mocards != null)
            {
                // Detached so that edits to the old list no longer write into the previous set.
                mocards.CollectionChanged -= this.Cards_CollectionChanged;
                mocards = null;
            }

            if (cards != null)
            {
                // The collection is a copy of the set's list. Changes reach the set only through
                // Cards_CollectionChanged.
                mocards = new ObservableCollection<Card>(cards);
                mocards.CollectionChanged += this.Cards_CollectionChanged;
            }

            ThumbnailList.ListBoxCardThumbnails.ItemsSource = mocards;
            dupdatingSelectionIndex = false;

            // Deferred so the list has created its items before the selection is set. Without
            // selectFirstCard, only ScrollIntoView runs, on whatever is selected.
            ThumbnailList.ListBoxCardThumbnails.Dispatcher.BeginInvoke(() =>
            {
                if (selectFirstCard)
                    ThumbnailList.ListBoxCardThumbnails.SelectedItem = (cards != null && cards.Count > 0) ? cards.First() : null;
                ThumbnailList.ListBoxCardThumbnails.ScrollIntoView(ThumbnailList.ListBoxCardThumbnails.SelectedItem);
            });

            (Resources["CardThumbnailItemIndexConverter"] as CardThumbnailItemIndexConverter).Cards = cards;

            // With no set loaded, the placeholder replaces the whole edit panel.
            CardSetPlaceholder.Visibility = m_cardSet != null ? Visibility.Collapsed : Visibility.Visible;
            CardEditPanel.Visibility = m_cardSet != null ? Visibility.Visible : Visibility.Collapsed;
            // An open set without cards shows the placeholder, since no selection change will.
            if (mocards != null && mocards.Count == 0)
                UpdateCardSelection();
            UpdateLoadedCardSetPath(m_cardSet);
        }

        /// <summary>
        /// Passes list changes on to the loaded set. Only Add and Remove are handled, and only
        /// their first item, which matches the single-item events ObservableCollection raises.
        /// Moves in this class are done as a Remove followed by an Insert. For example, Insert(3,
        /// card) arrives as Add with NewStartingIndex 3 and becomes InsertCard(card, 3, false).
        /// </summary>
        private void Cards_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    m_cardSet.InsertCard(e.NewItems[0] as Card, e.NewStartingIndex, false);
                    // An insert shifts the cards after it, so the displayed indices are refreshed.
                    // A remove does not refresh them here.
                    UpdateCardIndices();
                    break;

                case NotifyCollectionChangedAction.Remove:
                    m_cardSet.RemoveCard(e.OldItems[0] as Card);
                    break;
            }
        }

        private void StorageBrowser_SelectedCardSetChanged(object sender, SelectedCardSetChangedEventArgs e)
        {
            LoadCardSet(e.CardSet, e.SelectFirstCard);
        }

        /// <summary>
        /// Makes the specified card face designer the active one.
        /// </summary>
        private void OnCardFacePaneClicked(CardFaceDesigner designer)
        {
            if (m_prevSelectedCardFaceDesigner == designer)
                return;

            if (m_prevSelectedCardFaceDesigner != null)
                m_prevSelectedCardFaceDesigner.SelectedElement = null;

            m_prevSelectedCardFaceDesigner = designer;
        }

        /// <summary>
        /// Imports the image and media files dropped on a card face designer.
        /// </summary>
        private void Designer_Drop(CardFaceDesigner designer, DragEventArgs e)
        {
            // The dropped files are read as FileInfo objects. Each image or media file is imported
            // into the designer it was dropped on, and files with other extensions are skipped.
            FileInfo[] files = (FileInfo[])e.Data.GetData(DataFormats.FileDrop);

            foreach (FileInfo file in files)
            {
                // Each stream is disposed as soon as its import call returns.
                if (IsImageExtension(file.Extension))
                    using (Stream stream = file.OpenRead())
                        ImportImage(stream, designer);
                else if (IsMediaExtension(file.Extension))
                    using (Stream stream = file.OpenRead())
                        ImportMedia(stream, designer);
            }
        }

        private bool IsImageExtension(string extension)
        {
            // Like IsMediaExtension, the check ignores case and includes the dot. Matching files
            // go to ImportImage.
            return extension.Equals(".jpg", StringComparison.OrdinalIgnoreCase)
                || extension.Equals(".jpeg", StringComparison.OrdinalIgnoreCase)
                || extension.Equals(".png", StringComparison.OrdinalIgnoreCase);
        }

        private void OnFrontThumbnailChanged(ImageSource thumbnail)
        {
            SetCardFaceThumbnail(thumbnail, true);
        }

        private void OnBackThumbnailChanged(ImageSource thumbnail)
        {
            SetCardFaceThumbnail(thumbnail, false);
        }

        /// <summary>
        /// Stores a designer's new thumbnail on the matching face of the selected card and marks
        /// the face and the card dirty. When no card is selected, the thumbnail is dropped.
        /// </summary>
        private void SetCardFaceThumbnail(ImageSource thumbnail, bool front)
        {
            if (ThumbnailList.ListBoxCardThumbnails.SelectedItem != null)
            {
                CardFace face = front ? ThumbnailList.SelectedCard.FrontFace : ThumbnailList.SelectedCard.BackFace;
                face.Thumbnail = thumbnail;
                face.IsDirty = true;
                ThumbnailList.SelectedCard.IsDirty = true;
            }
        }

        private void OnFrontSelectedElementChanged(FrameworkElement element)
        {
            OnDesignerSelectedElementChanged(DesignerFront, element);
        }

        private void OnBackSelectedElementChanged(FrameworkElement element)
        {
            OnDesignerSelectedElementChanged(DesignerBack, element);
        }

        /// <summary>
        /// The designer is activated first because UpdateSelectedRichTextBox reads the selected
        /// element of the active designer. The ribbon groups are then updated for the new element.
        /// </summary>
        private void OnDesignerSelectedElementChanged(CardFaceDesigner designer, FrameworkElement element)
        {
            OnCardFacePaneClicked(designer);
            UpdateSelectedRichTextBox();
            RibbonGroupInsert.OnSelectedElementChanged(element);
            RibbonGroupAsset.OnDesignerSelectedElement(designer, element);
        }

        private void RichTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            UpdateFontControls();
        }

        /// <summary>
        /// Tracks the rich text box selected in the active designer and shows the font group for it.
        /// </summary>
        private void UpdateSelectedRichTextBox()
        {
            if (mrtbSelectedRichTextBox != null)
                mrtbSelectedRichTextBox.SelectionChanged -= this.RichTextBox_SelectionChanged;

            mrtbSelectedRichTextBox = m_prevSelectedCardFaceDesigner.SelectedElement as RichTextBox;

            if (mrtbSelectedRichTextBox != null)
            {
                mrtbSelectedRichTextBox.SelectionChanged += this.RichTextBox_SelectionChanged;
                GroupFont.Visibility = Visibility.Visible;
            }
            else
            {
                GroupFont.Visibility = Visibility.Collapsed;
            }

            UpdateFontControls();
        }

        /// <summary>
        /// Reflects the formatting of the selected text in the font controls.
        /// </summary>
        private void UpdateFontControls()
        {
            if (mrtbSelectedRichTextBox == null)
            {
                btnBold.IsChecked = false;
                btnItalic.IsChecked = false;
                btnUnderline.IsChecked = false;
                return;
            }

            TextSelection selection = mrtbSelectedRichTextBox.Selection;

            object fontWeight = selection.GetPropertyValue(Inline.FontWeightProperty);
            btnBold.IsChecked = fontWeight is FontWeight && (FontWeight)fontWeight == FontWeights.Bold;

            object fontStyle = selection.GetPropertyValue(Inline.FontStyleProperty);
            btnItalic.IsChecked = fontStyle is FontStyle && (FontStyle)fontStyle == FontStyles.Italic;

            object decorations = selection.GetPropertyValue(Inline.TextDecorationsProperty);
            btnUnderline.IsChecked = decorations is TextDecorationCollection && decorations == TextDecorations.Underline;

            FontFamily font = selection.GetPropertyValue(Inline.FontFamilyProperty) as FontFamily;
            if (font != null)
            {
                // A family that matches none of the ComboBoxItem tags leaves no font selected.
                CBoxFonts.SelectedItem = CBoxFonts.Items.Cast<ComboBoxItem>().Where(item => (string)item.Tag == font.Source).FirstOrDefault();
            }

            // Assigning a size raises cmbFontSizes_SelectionChanged, which applies that same size
            // back to the selection.
            double? fontSize = selection.GetPropertyValue(Inline.FontSizeProperty) as double?;
            if (fontSize.HasValue)
                cmbFontSizes.SelectedItem = fontSize.Value;

            SolidColorBrush brush = selection.GetPropertyValue(Inline.ForegroundProperty) as SolidColorBrush;
            if (brush != null)
            {
                // Detaching the handler stops the assignment from counting as a user pick, which
                // would apply the colour to the selection again and move focus.
                ColorPicker.SelectedBrushChanged -= ColorPicker_SelectedBrushChanged;
                ColorPicker.SelectedBrush = brush;
                ColorPicker.SelectedBrushChanged += ColorPicker_SelectedBrushChanged;
            }
        }

        /// <summary>
        /// Adds an element to the given designer, or the active one, and selects it.
        /// </summary>
        private void AddElementToDesigner(FrameworkElement element, CardFaceDesigner designer = null)
        {
            // Without an explicit designer the active one is used, or the front one before any
            // face has been activated; selecting the element then makes it the active one. That
            // requires a card to be selected.
            if (designer == null)
                designer = m_prevSelectedCardFaceDesigner ?? DesignerFront;

            // Selecting the new element raises the designer's SelectedElementChanged, which makes
            // this designer active and updates the ribbon.
            designer.Add(element);
            designer.SelectedElement = element;
            // A card must be selected here, since ThumbnailList.SelectedCard is dereferenced.
            ThumbnailList.SelectedCard.IsDirty = true;
        }

        public void OnInsertTextBox()
        {
            // Adds a 200 by 100 transparent rich text box with an RTBController attached to it.
            // The controller instance is not kept by this method.
            RichTextBox rtb = new RichTextBox();
            rtb.Width = 200;
            rtb.Height = 100;
            rtb.Background = new SolidColorBrush(Colors.Transparent);
            rtb.BorderBrush = new SolidColorBrush(Colors.LightGray);
            rtb.BorderThickness = new Thickness(0);
            new RTBController(rtb);
            AddElementToDesigner(rtb);
        }

        /// <summary>
        /// Stores the stream under a new GUID file name through Storage.ImportFile. An image
        /// element that refers to that name is added only when the import succeeds.
        /// ImportImageAsset uses the URL argument instead of a file name.
        /// </summary>
        public void ImportImage(Stream s, CardFaceDesigner designer = null)
        {
            string fileName = Guid.NewGuid().ToString();
            if (Storage.ImportFile(s, fileName))
            {
                ImageAsset image = new ImageAsset(null, fileName);
                image.Width = 200;
                image.Height = 120;
                AddElementToDesigner(image, designer);
            }
        }

        /// <summary>
        /// Builds an image from a URL rather than stored data, at the same 200 by 120 size as
        /// ImportImage.
        /// </summary>
        public void ImportImageAsset(string url, CardFaceDesigner designer = null)
        {
            ImageAsset image = new ImageAsset(url, null);
            image.Width = 200;
            image.Height = 120;
            AddElementToDesigner(image, designer);
        }

        /// <summary>
        /// The player is built with the GUID name before the file is stored. If ImportFile fails,
        /// the player is dropped and never added.
        /// </summary>
        private void ImportMedia(Stream stream, CardFaceDesigner designer = null)
        {
            string fileName = Guid.NewGuid().ToString();
            MediaPlayer player = new MediaPlayer(fileName);
            player.Width = 256;
            player.Height = 192;
            if (Storage.ImportFile(stream, fileName))
            {
                AddElementToDesigner(player, designer);
            }
        }

        /// <summary>
        /// BrowseForFile returns null when the dialog is cancelled, and then nothing is imported.
        /// The using statement disposes the stream after the import.
        /// </summary>
        public void OnInsertMediaFromFile()
        {
            using (FileStream stream = BrowseForFile("Media Files|*.wmv;*.mp3;*.mp4"))
            {
                if (stream != null)
                    ImportMedia(stream);
            }
        }

        /// <summary>
        /// The prompt does not block this method. The answer is handled in MediaUrlPrompt_Closed
        /// when the window closes.
        /// </summary>
        public void OnInsertMediaFromUrl()
        {
            PromptWindow prompt = new PromptWindow();
            prompt.Title = "Insert Media";
            prompt.Question = "Enter the URL of the media file:";
            prompt.Closed += this.MediaUrlPrompt_Closed;
            prompt.Show();
        }

        public void OnInsertImageFromFile()
        {
            // The stream is disposed after the import, as on the media path.
            using (FileStream stream = BrowseForFile("Image Files|*.jpg;*.jpeg;*.png"))
            {
                if (stream != null)
                    ImportImage(stream);
            }
        }

        public void OnInsertImageFromUrl()
        {
            PromptWindow prompt = new PromptWindow();
            prompt.Title = "Insert Image";
            prompt.Question = "Enter the URL of the image:";
            prompt.Closed += this.ImageUrlPrompt_Closed;
            prompt.Show();
        }

        private void MediaUrlPrompt_Closed(object sender, EventArgs e)
        {
            // A null, empty or whitespace answer adds nothing. Any other text becomes a Uri that
            // may be relative or absolute.
            string url = (sender as PromptWindow).Answer;
            if (!string.IsNullOrWhiteSpace(url))
            {
                AddElementToDesigner(new MediaPlayer(new Uri(url, UriKind.RelativeOrAbsolute)) { Width = 256, Height = 192 });
            }
        }

        private void ImageUrlPrompt_Closed(object sender, EventArgs e)
        {
            string url = (sender as PromptWindow).Answer;
            if (!string.IsNullOrWhiteSpace(url))
            {
                ImportImageAsset(url);
            }
        }

        /// <summary>
        /// Applies the size to the selection of the active designer's rich text box. Focus goes
        /// back to the box so the user can keep typing with the new format.
        /// </summary>
        private void ApplyFontSize(double size)
        {
            if (m_prevSelectedCardFaceDesigner != null)
            {
                RichTextBox rtb = m_prevSelectedCardFaceDesigner.SelectedElement as RichTextBox;
                if (rtb != null)
                {
                    rtb.Selection.ApplyPropertyValue(Inline.FontSizeProperty, size);
                    rtb.Focus();
                }
            }
        }

        /// <summary>
        /// Works like ApplyFontSize but applies the font family. Nothing happens without an active
        /// designer or a selected rich text box.
        /// </summary>
        private void ApplyFontFamily(FontFamily font)
        {
            if (m_prevSelectedCardFaceDesigner != null)
            {
                RichTextBox rtb = m_prevSelectedCardFaceDesigner.SelectedElement as RichTextBox;
                if (rtb != null)
                {
                    rtb.Selection.ApplyPropertyValue(Inline.FontFamilyProperty, font);
                    rtb.Focus();
                }
            }
        }

        /// <summary>
        /// Lets the user pick a single file and opens it for reading.
        /// </summary>
        /// <returns>The opened file, or null if no file was picked</returns>
        public static FileStream BrowseForFile(string extension)
        {
            // Returns an open read stream, which the caller must dispose, or null when the dialog
            // is cancelled. The filter string uses the dialog's "description|patterns" format.
            FileStream stream = null;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = extension;
            if (dialog.ShowDialog() == true)
            {
                stream = dialog.File.OpenRead();
            }
            return stream;
        }

        /// <summary>
        /// The clip matches the pane's current size, so designer content outside the card face is
        /// not drawn.
        /// </summary>
        private void UpdateCardFrontClipRect(Size size)
        {
            FrontClipRect.Rect = new Rect(0, 0, size.Width, size.Height);
        }

        private void UpdateCardBackClipRect(Size size)
        {
            BackClipRect.Rect = new Rect(0, 0, size.Width, size.Height);
        }

        private void cmbFonts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The font name is read from the item's Tag, which matches the tags compared in
            // UpdateFontControls. Clearing the selection applies nothing.
            if (e.AddedItems.Count > 0)
                ApplyFontFamily(new FontFamily((string)(e.AddedItems[0] as ComboBoxItem).Tag));
        }

        private void cmbFontSizes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected value is cast to double, so the size combo box items are doubles. An
            // event with no added item, such as clearing the selection, applies nothing.
            if (e.AddedItems.Count > 0)
            {
                ApplyFontSize((double)cmbFontSizes.SelectedValue);
            }
        }

        private void FontStyleButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_prevSelectedCardFaceDesigner != null)
            {
                RichTextBox rtb = m_prevSelectedCardFaceDesigner.SelectedElement as RichTextBox;
                if (rtb != null)
                {
                    // The format code is 0 for bold, 1 for italic and 2 for any other sender,
                    // which is the underline button.
                    RTBContextMenu.ToggleFormat(rtb, sender == btnBold ? 0 : sender == btnItalic ? 1 : 2);
                    rtb.Focus();
                }
            }
        }

        private void CBoxFontColors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_prevSelectedCardFaceDesigner != null)
            {
                RichTextBox rtb = m_prevSelectedCardFaceDesigner.SelectedElement as RichTextBox;
                if (rtb != null)
                {
                    // The newly selected item is used as the foreground brush for the selected
                    // text.
                    rtb.Selection.ApplyPropertyValue(Inline.ForegroundProperty, (Brush)e.AddedItems[0]);
                    rtb.Focus();
                }
            }
        }

        private void MediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
        }

        private void MediaElement_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as MediaElement).Source = new Uri("http://media.example/sample.wmv");
            (sender as MediaElement).Play();
        }

        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
        }

        private void CardBackFacePane_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OnCardFacePaneClicked(DesignerBack);
        }

        private void CardFrontPane_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateCardFrontClipRect(e.NewSize);
        }

        private void CardBackFacePane_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateCardBackClipRect(e.NewSize);
        }

        /// <summary>
        /// Updates the UI as necessary to reflect the currently selected card.
        /// </summary>
        public void UpdateCardSelection()
        {
            var card = ThumbnailList.ListBoxCardThumbnails.SelectedItem as Card;
            int selectedcardscount = ThumbnailList.ListBoxCardThumbnails.SelectedItems.Count;

            (Resources["CommandDeleteCard"] as DeleteCardCommand).SelectedCards = ThumbnailList.ListBoxCardThumbnails.SelectedItems;

            if (selectedcardscount > 0)
            {
                m_prevSelectedCardIndex = ThumbnailList.ListBoxCardThumbnails.SelectedIndex;

                CardViewPlaceholder.Visibility = Visibility.Collapsed;
                CardView.Visibility = Visibility.Visible;

                // When several cards are selected, SelectedItem is the first of them, and only its
                // faces are shown.
                DesignerFront.Canvas = card.FrontFace.Canvas;
                DesignerBack.Canvas = card.BackFace.Canvas;
            }
            else
            {
                DesignerFront.Canvas = null;
                DesignerBack.Canvas = null;

                IList<Card> cards;

                if (m_cardSet != null)
                    cards = m_cardSet.Cards;
                else
                    cards = null;

                if (!dupdatingSelectionIndex && cards != null && cards.Count > 0)
                {
                    // Reselect the card at the previously selected index, or the last card
                    // when that index is beyond the number of cards (e.g. after deleting the last card).
                    Card prevSelectedCard = m_prevSelectedCardIndex.HasValue ? cards.ElementAtOrDefault(m_prevSelectedCardIndex.Value) : null;

                    if (prevSelectedCard != null)
                        ThumbnailList.ListBoxCardThumbnails.SelectedItem = prevSelectedCard;
                    else
                        ThumbnailList.ListBoxCardThumbnails.SelectedItem = cards.Last();
                    // Selecting a card raises a new selection change, which shows that card. This
                    // call returns early so the placeholder is not shown.
                    return;
                }

                CardViewPlaceholder.Visibility = Visibility.Visible;
                CardView.Visibility = Visibility.Collapsed;
            }
        }

        private void TextBlockCardViewPlaceholder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddCard();
        }

        private void CardFrontPane_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OnCardFacePaneClicked(DesignerFront);
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            var file = BrowseForFile("Comma-Separated Value File *.csv | *.csv");
        }

        /// <summary>
        /// Updates the UI to reflect the loaded card set name.
        /// </summary>
        /// <param name="cardSet"></param>
        public void UpdateLoadedCardSetPath(CardSet cardSet)
        {
            // The title bar shows the set's name through data binding on the DataContext. The
            // panel is collapsed when no set is loaded.
            App.Instance.MainPage.TitleBar.PanelLoadedCardSetPath.Visibility = cardSet != null ? Visibility.Visible : Visibility.Collapsed;
            App.Instance.MainPage.TitleBar.TxtBlockTitlebarLabel.DataContext = cardSet;
        }

        private void StoryboardHideStorage_Completed(object sender, EventArgs e)
        {

        }

        private void StoryboardShowStorage_Completed(object sender, EventArgs e)
        {

        }

        private void GridSplitter_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        private void DesignerBack_Drop(object sender, DragEventArgs e)
        {
            Designer_Drop(sender as CardFaceDesigner, e);
        }

        private void DesignerFront_Drop(object sender, DragEventArgs e)
        {
            Designer_Drop(sender as CardFaceDesigner, e);
        }

        /// <summary>
        /// Applies the picked brush to the text selected in the rich text box of the active designer
        /// </summary>
        private void ColorPicker_SelectedBrushChanged(object sender, SelectedBrushEventArgs e)
        {
            if (m_prevSelectedCardFaceDesigner != null)
            {
                RichTextBox rtb = m_prevSelectedCardFaceDesigner.SelectedElement as RichTextBox;
                if (rtb != null)
                {
                    rtb.Selection.ApplyPropertyValue(Inline.ForegroundProperty, e.SelectedBrush);
                    // Focus is deferred to the dispatcher so it runs after the picker finishes
                    // handling its own event.
                    this.Dispatcher.BeginInvoke(() =>
                        {
                            rtb.Focus();
                        });
                }
            }
        }

        // Handles when the dropdown closes, and reselects the rich text box
        private void ColorPicker_DropDownClosed(object sender, EventArgs e)
        {
            if (m_prevSelectedCardFaceDesigner != null)
            {
                RichTextBox rtb = m_prevSelectedCardFaceDesigner.SelectedElement as RichTextBox;
                if (rtb != null)
                {
                    Dispatcher.BeginInvoke(() =>
                        {
                            rtb.Focus();
                        });
                }
            }
        }

        /// <summary>
        /// Starts a drag from a thumbnail. The cue uses the item's template with its card as
        /// content. The card is wrapped in a DragDropOperation so the target handlers can record
        /// the drop position on it. QueryResult is set to true for every query.
        /// </summary>
        private void ListBox_LeftDragSource_DragQuery(object sender, DragDropQueryEventArgs e)
        {
            ContentControl source = e.Options.Source as ContentControl;
            if (e.Options.Status == DragStatus.DragQuery && source != null)
            {
                DragVisualCue visualElement = RadDragAndDropManager.GenerateVisualCue(source);
                visualElement.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                visualElement.Content = source.DataContext;
                visualElement.ContentTemplate = source.ContentTemplate;
                e.Options.DragCue = visualElement;

                DragDropOperation operation = new DragDropOperation();
                operation.Payload = source.DataContext;
                e.Options.Payload = operation;
            }

            e.QueryResult = true;
            e.Handled = true;
        }

        private void ListBox_LeftDragSource_DragEnded(object sender, DragDropEventArgs e)
        {
            if (e.Options.Status == DragStatus.DragComplete)
            {
                // The card is removed from the list that owns the dragged container, which is the
                // thumbnail list.
                ItemsControl owner = ControlExtensions.FindItemsControlParent(e.Options.Source);
                IList sourceCollection = owner.ItemsSource as IList;

                DragDropOperation operation = e.Options.Payload as DragDropOperation;

                // After a drop on the list's empty end the card is there twice and the first, the
                // old one, goes. A drop on an item has moved the card and cleared the payload.
                sourceCollection.Remove(operation.Payload);
            }
        }

        /// <summary>
        /// Decides whether a drop is allowed. Over a thumbnail item it is always allowed, and the
        /// pointer's place relative to the item's middle chooses Before or After. For example, an
        /// item with top 100 and height 40 and the pointer at 115 gives 15 &lt; 20, so Before; at
        /// 125 it gives After. Over the list's empty area, the drop is refused only when the
        /// dragged card is already the last one.
        /// </summary>
        private void ListBox_RightDragTarget_DragQuery(object sender, DragDropQueryEventArgs e)
        {
            ListBoxItem itemTarget = e.Options.Destination as ListBoxItem;
            if (e.Options.Status == DragStatus.DropDestinationQuery && itemTarget != null)
            {
                e.QueryResult = true;
                e.Handled = true;
            }

            FrameworkElement destination = e.Options.Destination;
            DragDropOperation operation = e.Options.Payload as DragDropOperation;

            if (e.Options.Status == DragStatus.DropDestinationQuery && destination is ListBoxItem && operation != null)
            {
                // Hovering over the dragged item itself keeps the drop position that was last
                // computed.
                if (e.Options.Source == e.Options.Destination)
                    return;

                Point itemPosition = destination.TransformToVisual(null).Transform(new Point());
                bool before = e.Options.CurrentDragPoint.Y - itemPosition.Y < (destination.ActualHeight / 2);

                operation.DropPosition = before ? DropPosition.Before : DropPosition.After;
                e.QueryResult = true;
                e.Handled = true;
            }

            if (e.Options.Status == DragStatus.DropDestinationQuery && destination is ListBox && operation != null)
            {
                ListBox listBoxTarget = destination as ListBox;
                if (listBoxTarget.ItemsSource != null)
                {
                    // targetItems holds the list's items in display order, so Last() is the card
                    // shown at the bottom.
                    List<object> targetItems = listBoxTarget.ItemsSource.Cast<object>().ToList();

                    // Dropping is pointless when the dragged item already is the last one in the list
                    if (!targetItems.Any() || targetItems.Last() != operation.Payload)
                    {
                        e.QueryResult = true;
                        e.Handled = true;
                        return;
                    }
                }

                e.QueryResult = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Gives drop feedback and carries out the drop. While a drop is possible, the named
        /// "visual" indicator is moved above or below the hovered item, or below the last item.
        /// When the drag ends, the list's visual state returns to Normal. A completed drop on an
        /// item reorders the card, and a completed drop on the empty area appends it.
        /// </summary>
        private void ListBox_RightDragTarget_Drop(object sender, DragDropEventArgs e)
        {
            FrameworkElement destination = e.Options.Destination;

            if (e.Options.Status == DragStatus.DropPossible && destination is ListBoxItem)
            {
                ListBox listBoxTarget = ControlExtensions.FindItemsControlParent(destination) as ListBox;
                VisualStateManager.GoToState(listBoxTarget, "MouseOverIndicator", false);

                // The indicator is found by the name "visual" in the root of the ListBox template,
                // so that template must contain it.
                FrameworkElement dropIndicator = (VisualTreeHelper.GetChild(listBoxTarget, 0) as FrameworkElement).FindName("visual") as FrameworkElement;

                DragDropOperation operation = e.Options.Payload as DragDropOperation;
                if (operation != null)
                {
                    UIElement parent = VisualTreeHelper.GetParent(destination) as UIElement;
                    Point itemPosition = destination.TransformToVisual(parent).Transform(new Point());

                    // Show the indicator above or below the hovered item
                    double newY = operation.DropPosition == DropPosition.Before ? itemPosition.Y : itemPosition.Y + destination.ActualHeight;
                    dropIndicator.RenderTransform = new TranslateTransform { Y = newY };
                }

                e.Handled = true;
            }

            if (e.Options.Status == DragStatus.DropPossible && destination is ListBox)
            {
                ListBox listBoxTarget = destination as ListBox;
                VisualStateManager.GoToState(listBoxTarget, "MouseOverIndicator", false);

                FrameworkElement dropIndicator = (VisualTreeHelper.GetChild(listBoxTarget, 0) as FrameworkElement).FindName("visual") as FrameworkElement;
                // The panel inside the DropIndicator template part gives the height of all items,
                // which puts the indicator just below the last one.
                FrameworkElement owner = ControlExtensions.GetTemplateChild<FrameworkElement>(listBoxTarget, "DropIndicator");
                Panel itemsPanel = VisualTreeHelper.GetChild(owner, 0) as Panel;

                // Show the indicator below the last item
                if (itemsPanel != null)
                    dropIndicator.RenderTransform = new TranslateTransform { Y = itemsPanel.ActualHeight };
            }

            if (e.Options.Status == DragStatus.DropImpossible
                || e.Options.Status == DragStatus.DropCancel
                || e.Options.Status == DragStatus.DropComplete)
            {
                ListBox listBoxTarget = destination as ListBox;
                if (listBoxTarget == null)
                    listBoxTarget = ControlExtensions.FindItemsControlParent(e.Options.Destination) as ListBox;

                VisualStateManager.GoToState(listBoxTarget, "Normal", false);
            }

            if (e.Options.Status == DragStatus.DropComplete && destination is ListBoxItem)
            {
                var listBoxDestination = ControlExtensions.FindItemsControlParent(e.Options.Destination) as ListBox;
                var itemsSource = listBoxDestination.ItemsSource as IList;
                var index = itemsSource.IndexOf(e.Options.Destination.DataContext);
                var draggedItem = e.Options.Payload as DragDropOperation;
                // For example, with items A B C D and A dropped After C, the index is 3. A is at
                // 0, which is below 3, so the index becomes 2. Removing A leaves B C D, and
                // inserting at 2 gives B C A D. With D dropped Before B the index is 1 and gives A
                // D B C.
                var insertIndex = draggedItem.DropPosition == DropPosition.Before ? index : index + 1;
                // The card is moved here, so that the drag source, told afterwards, has nothing
                // left to remove; coming from above, it frees a place before the insert index.
                if (itemsSource.IndexOf(draggedItem.Payload) < insertIndex)
                    insertIndex--;
                // Both calls go through Cards_CollectionChanged, so m_cardSet follows the new
                // order.
                itemsSource.Remove(draggedItem.Payload);
                itemsSource.Insert(insertIndex, draggedItem.Payload);
                draggedItem.Payload = null;

                // The selection is set after the list has updated its items, which puts it on the
                // moved card.
                listBoxDestination.Dispatcher.BeginInvoke(() => { listBoxDestination.SelectedIndex = insertIndex; });
            }

            if (e.Options.Status == DragStatus.DropComplete && destination is ListBox)
            {
                var lst = destination as ListBox;
                var itemsSource = lst.ItemsSource as IList;
                var newItem = e.Options.Payload as DragDropOperation;
                itemsSource.Add(newItem.Payload);

                // Count is read when the deferred call runs, not at the moment the card is
                // appended.
                lst.Dispatcher.BeginInvoke(() => { lst.SelectedIndex = itemsSource.Count - 1; });
            }
        }

        /// <summary>
        /// Opens a window with a tree that shares the storage browser's items. The button stores
        /// the selected tree item in the window's Tag and closes it. Closing the window any other
        /// way leaves Tag null, so MoveCardsWindow_Closed moves nothing.
        /// </summary>
        private void BtnMoveCard_Click(object sender, RoutedEventArgs e)
        {
            RadWindow radWnd = new RadWindow() { Width = 400, Height = 600 };
            radWnd.Closed += this.MoveCardsWindow_Closed;
            radWnd.WindowStartupLocation = Telerik.Windows.Controls.WindowStartupLocation.CenterOwner;

            // Create Storage Browser Look Alike
            Grid grid = new Grid();
            radWnd.Content = grid;
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            var tv = new TreeView();
            tv.ItemsSource = StorageBrowser.TreeViewStorage.ItemsSource;
            tv.ItemContainerStyle = (Style)Application.Current.Resources["StorageTreeViewItemStyle"];
            tv.ItemTemplate = (DataTemplate)Application.Current.Resources["Tree"];
            grid.Children.Add(tv);

            Button btn = new Button();
            btn.Content = "Move To Selected Destination";
            btn.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            btn.Click += new RoutedEventHandler(delegate (object s1, RoutedEventArgs e1)
            {
                radWnd.DialogResult = true;
                radWnd.Tag = tv.SelectedItem;
                radWnd.Close();
            });
            Grid.SetRow(btn, 1);
            grid.Children.Add(btn);

            radWnd.ShowDialog();
        }

        /// <summary>
        /// Moves the selected cards to the card set picked in the move window.
        /// </summary>
        private void MoveCardsWindow_Closed(object sender, WindowClosedEventArgs e)
        {
            FrameworkElement sndr = sender as FrameworkElement;
            CardSet destinationCardSet = sndr.Tag as CardSet;
            if (destinationCardSet != null)
            {
                // The selection is copied because removing cards from the list changes
                // ThumbnailList.SelectedCards.
                var selectedcards = new Card[ThumbnailList.SelectedCards.Count];
                ThumbnailList.SelectedCards.CopyTo(selectedcards, 0);

                foreach (var card in selectedcards)
                {
                    m_cardSet.RemoveCard(card);

                    mocards.CollectionChanged -= this.Cards_CollectionChanged;
                    mocards.Remove(card);

                    // Append the card to the destination card set
                    destinationCardSet.InsertCard(card, destinationCardSet.Cards.Count(), true);
                    card.CardSet = destinationCardSet;
                    card.UpdateIndex();

                    mocards.CollectionChanged += this.Cards_CollectionChanged;
                    UpdateCardIndices();
                }
            }
        }

        private void BtnAddCard_Click(object sender, RoutedEventArgs e)
        {
            AddCard();
        }

        private void BtnMoveCardDown_Click(object sender, RoutedEventArgs e)
        {
            MoveCardDown();
        }

        private void BtnMoveCardUp_Click(object sender, RoutedEventArgs e)
        {
            MoveCardUp();
        }

        private void BtnPlay_Click(object sender, RoutedEventArgs e)
        {
            StartPlay(PlayMode.Single);
        }

        private void BtnEndPlay_Click(object sender, RoutedEventArgs e)
        {
            // Ending play runs the same curtain. Its Completed handler sees IsPlaying as true and
            // tears play mode down.
            StoryboardCurtainIn.Begin();
        }

        /// <summary>
        /// Initializes and switches to play mode. The currently displayed card set
        /// is automatically save before entering play mode.
        /// </summary>
        /// <param name="mode"></param>
        public void StartPlay(PlayMode mode)
        {
            App.Instance.Save(false);

            mPlayMode = mode;

            StoryboardCurtainIn.Begin();
        }

        /// <summary>
        /// Whether we're in play mode.
        /// </summary>
        public bool IsPlaying
        {
            get { return (mctlPlayControl != null); }
        }

        /// <summary>
        /// Runs whenever the curtain closes. If not playing, it builds the list of sets for
        /// mPlayMode, adds a PlayControl as the second child of the main page's container, and
        /// opens the curtain. If playing, it stops and removes that control, saves, and opens the
        /// curtain on the editor.
        /// </summary>
        void StoryboardCurtainIn_Completed(object sender, EventArgs e)
        {
            if (IsPlaying == false)
            {
                List<CardSet> lstcardsets;
                switch (mPlayMode)
                {
                    case PlayMode.Single:
                        lstcardsets = new List<CardSet>();
                        // Single mode plays the loaded set as it is, even when m_cardSet is null.
                        lstcardsets.Add(m_cardSet);
                        break;

                    case PlayMode.Selected:
                        lstcardsets = StorageBrowser.GetSelectedCardSets();
                        break;

                    case PlayMode.All:
                        lstcardsets = StorageBrowser.GetAllCardSets();
                        break;

                    default:
                        lstcardsets = new List<CardSet>();
                        break;
                }

                mctlPlayControl = new PlayControl();

                // Display the PlayControl object
                App.Instance.MainPage.MainContainer.Children.Insert(1, mctlPlayControl);

                // Hook up the End Play button
                mctlPlayControl.BtnEndPlay.Click += this.BtnEndPlay_Click;

                mctlPlayControl.SetCardSets(lstcardsets);
                // Set the keyboard focus to this control
                mctlPlayControl.Focus();

                this.StoryboardCurtainOut.Begin();
            }
            else
            {
                // Shutdown reverses setup: timers stop and settings are saved. The end-play
                // handler is detached and the control removed. Clearing the field makes IsPlaying
                // false. Card statistics are then refreshed and the set saved.
                mctlPlayControl.StopTimers();
                Settings.Instance.Save();

                mctlPlayControl.BtnEndPlay.Click -= this.BtnEndPlay_Click;

                App.Instance.MainPage.MainContainer.Children.Remove(mctlPlayControl);
                mctlPlayControl = null;

                ThumbnailList.UpdateSpacedCardStats();
                App.Instance.Save(false);

                this.StoryboardCurtainOut.Begin();
            }
        }

        /// <summary>
        /// The drag payload: the dragged card and the drop position computed while hovering. The
        /// drop handler sets Payload to null after moving the card within the list.
        /// </summary>
        public class DragDropOperation
        {
            public DropPosition DropPosition { get; set; }

            public object Payload { get; set; }
        }
    }
}
#pragma warning restore 1591
