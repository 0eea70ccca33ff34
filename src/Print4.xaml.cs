/*
 * A page with four card slots, each split into front and back content controls.
 * InitializeComponent binds the slots from the page's markup.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using h;

namespace BelviNo
{
	public class Print4 : Page
	{
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (this._contentLoaded)
			{
				return;
			}
			this._contentLoaded = true;
			System.Windows.Application.LoadComponent(this, new Uri(av.ari(8472), UriKind.Relative));
			this.LayoutRoot = (Grid)base.FindName(av.ari(8554));
			this.card1front = (ContentControl)base.FindName(av.ari(8578));
			this.card1back = (ContentControl)base.FindName(av.ari(8602));
			this.card2front = (ContentControl)base.FindName(av.ari(8624));
			this.card2back = (ContentControl)base.FindName(av.ari(8648));
			this.card3front = (ContentControl)base.FindName(av.ari(8670));
			this.card3back = (ContentControl)base.FindName(av.ari(8694));
			this.card4front = (ContentControl)base.FindName(av.ari(8716));
			this.card4back = (ContentControl)base.FindName(av.ari(8740));
		}

		/// <summary>
		/// The override is empty, so arriving on the page changes none of the card slots.
		/// </summary>
		protected override void OnNavigatedTo(NavigationEventArgs e)
		{
		}

		internal Grid LayoutRoot;

		internal ContentControl card1front;

		internal ContentControl card1back;

		internal ContentControl card2front;

		internal ContentControl card2back;

		internal ContentControl card3front;

		internal ContentControl card3back;

		internal ContentControl card4front;

		internal ContentControl card4back;

		private bool _contentLoaded;
	}
}
