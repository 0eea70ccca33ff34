#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class SpacedCardStats : System.Windows.Controls.UserControl {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.TextBlock StatStatus;
		
		internal System.Windows.Controls.TextBlock StatInterval;
		
		internal System.Windows.Controls.TextBlock StatLast;
		
		internal System.Windows.Controls.TextBlock StatNext;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/SpacedCardStats.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.StatStatus = ((System.Windows.Controls.TextBlock)(this.FindName("StatStatus")));
			this.StatInterval = ((System.Windows.Controls.TextBlock)(this.FindName("StatInterval")));
			this.StatLast = ((System.Windows.Controls.TextBlock)(this.FindName("StatLast")));
			this.StatNext = ((System.Windows.Controls.TextBlock)(this.FindName("StatNext")));
		}
	}
}

#pragma warning restore 1591
