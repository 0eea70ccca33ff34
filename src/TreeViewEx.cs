using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelviNo
{
	/// <summary>
	/// Adds extra functionality to the <see cref="TreeView"/> class.
	/// </summary>
	public class TreeViewEx : TreeView
	{
		#region Fields
		/// <summary>
		/// Stores the contents of a TextBox so it can be reverted.
		/// </summary>
		private string textBoxContent = string.Empty;

		/// <summary>
		/// Storage for the SelectedItems property.
		/// </summary>
		private List<EditingBase> selectedItems;

		#endregion

		#region Methods

		/// <summary>
		/// Checks if control key is currently being pressed.
		/// </summary>
		private bool IsControlPressed()
		{
			return KeyboardTools.IsKeyDown(ModifierKeys.Control);
		}

		/// <summary>
		/// Gets or sets the selected item.
		/// </summary>
		public new object SelectedItem
		{
			get { return base.SelectedItem; }
			set
			{
				// If no container exists for the item, the selection is left unchanged.
				if (base.SelectedItem != value)
				{
					// Manually select a TreeViewItem, since it can't be set directly.
					TreeViewItem item = this.GetContainerFromItem(value);
					if (item != null)
					{
						item.IsSelected = true;
					}
				}
			}
		}

		/// <summary>
		/// Gets the list of all selected items.
		/// </summary>
		public IList SelectedItems
		{
			get { return this.selectedItems; }
		}

		/// <summary>
		/// OnSelectedItemChanged event.
		/// </summary>
		protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
		{
			base.OnSelectedItemChanged(e);
		}

		/// <summary>
		/// OnKeyUp event.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			// The base handling runs first; only F2 starts editing the selected entry.
			if (e.Key == Key.F2)
			{
				this.BeginEdit();
			}
		}

		/// <summary>
		/// Begins editing an item.
		/// </summary>
		public void BeginEdit()
		{
			// Entries that are not EditingBase items still get their text box wired up if one is
			// found.
			EditingBase item = this.SelectedItem as EditingBase;
			if (item != null)
			{
				item.IsEditing = true;
			}

			if (this.SelectedItem != null)
			{
				TreeViewItem container = this.GetContainerFromItem(this.SelectedItem);
				TextBox textBox = VisualHelper.FindVisualChild<TextBox>(container);
				if (textBox != null)
				{
					// The original text is kept so that Escape can restore it, and the caret is
					// placed after the last character.
					this.textBoxContent = textBox.Text;
					textBox.SelectionStart = textBox.Text.Length;

					// These handlers stay attached only while editing; EndEdit removes them, so
					// the box reacts to Enter, Escape and focus loss during an edit alone.
					textBox.KeyUp += OnKeyUp;
					textBox.LostFocus += OnLostFocus;
					textBox.Focus();
				}
			}
		}

		/// <summary>
		/// Ends an edit.
		/// </summary>
		/// <param name="textEditor">
		/// The <see cref="TextBox"/> that was being edited.
		/// </param>
		/// <param name="acceptChanges">
		/// Whether or not the changes should be accepted.
		/// </param>
		private void EndEdit(TextBox textEditor, bool acceptChanges = true)
		{
			// Entries that are not EditingBase items have no editing state to clear, as in BeginEdit.
			EditingBase item = textEditor.GetBindingExpression(TextBox.TextProperty).DataItem as EditingBase;
			if (item != null)
				item.IsEditing = false;
			// Accepting pushes the box's text to the bound item. Cancelling puts the saved text
			// back into the box without updating the source.
			if (acceptChanges)
			{
				textEditor.GetBindingExpression(TextBox.TextProperty).UpdateSource();
			}
			else
			{
				textEditor.Text = this.textBoxContent;
			}
			// Unhooking LostFocus stops a later loss of focus from ending the same edit a second
			// time.
			textEditor.LostFocus -= OnLostFocus;
			textEditor.KeyUp -= OnKeyUp;
		}

		/// <summary>
		/// OnKeyUp event for the NodeTextBox.
		/// </summary>
		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			// Keys other than Escape and Enter are ignored, so typing continues the edit.
			if (e.Key == Key.Escape)
			{
				this.EndEdit(sender as TextBox, false);
			}
			else if (e.Key == Key.Enter)
			{
				this.EndEdit(sender as TextBox, true);
			}
		}

		/// <summary>
		/// LostFocus event for the NodeTextBox.
		/// </summary>
		private void OnLostFocus(object sender, RoutedEventArgs e)
		{
			// Leaving the box counts as accepting the edit.
			this.EndEdit(sender as TextBox, true);
		}
		#endregion
	}
}
