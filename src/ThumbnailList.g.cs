#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class ThumbnailList : System.Windows.Controls.UserControl {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal ThumbnailListBox ListBoxCardThumbnails;
		
		internal SpacedCardStats SpacedCardStats;
		
		internal System.Windows.Controls.Slider SliderThumbnailSize;
		
		private bool _contentLoaded;
		
		/// <summary>
		/// InitializeComponent
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCodeAttribute()]
		public void InitializeComponent() {
			if (_contentLoaded) {
				return;
			}
			_contentLoaded = true;
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/ThumbnailList.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.ListBoxCardThumbnails = ((ThumbnailListBox)(this.FindName("ListBoxCardThumbnails")));
			this.SpacedCardStats = ((SpacedCardStats)(this.FindName("SpacedCardStats")));
			this.SliderThumbnailSize = ((System.Windows.Controls.Slider)(this.FindName("SliderThumbnailSize")));
		}
	}
}

#pragma warning restore 1591
