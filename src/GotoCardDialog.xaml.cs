/*
 * A modal child window that asks for a card number. On load it focuses the number box and selects
 * its text. Enter or OK closes it with a true result, and Escape or Cancel closes it with false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using h;

namespace BelviNo
{
	public class GotoCardDialog : ChildWindow
	{
		/// <summary>
		/// Setting DialogResult closes the ChildWindow, so Enter and Escape act the same as the two
		/// buttons. Other keys are left alone.
		/// </summary>
		private void Dialog_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Enter)
			{
				base.DialogResult = true;
			}
			else if (e.Key == Key.Escape)
			{
				base.DialogResult = false;
			}
		}

		private void Dialog_Loaded(object sender, RoutedEventArgs e)
		{
			this.CardNumber.Focus();
			// Selecting the existing text lets the first keystroke replace it.
			this.CardNumber.SelectAll();
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			base.DialogResult = true;
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			base.DialogResult = false;
		}

		/// <summary>
		/// The _contentLoaded flag turns repeat calls into no-ops, so the markup is loaded and the
		/// named elements are looked up only once.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			System.Windows.Application.LoadComponent(this, new Uri(av.ari(8278), UriKind.Relative));
			this.LayoutRoot = (Grid)base.FindName(av.ari(8376));
			this.CardNumber = (System.Windows.Controls.TextBox)base.FindName(av.ari(8400));
			this.OKButton = (System.Windows.Controls.Button)base.FindName(av.ari(8424));
			this.CancelButton = (System.Windows.Controls.Button)base.FindName(av.ari(8444));
		}

		internal Grid LayoutRoot;

		internal System.Windows.Controls.TextBox CardNumber;

		internal System.Windows.Controls.Button OKButton;

		internal System.Windows.Controls.Button CancelButton;

		private bool _contentLoaded;
	}
}
