#pragma warning disable 1591

namespace flashcards {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class PlayControl : System.Windows.Controls.UserControl {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.TextBlock TxtProgress;
		
		internal System.Windows.Controls.Viewbox CardView;
		
		internal System.Windows.Controls.Button BtnPrevious;
		
		internal System.Windows.Controls.Button BtnFlip;
		
		internal System.Windows.Controls.Button BtnNext;
		
		internal System.Windows.Controls.Button BtnAnswer;
		
		internal System.Windows.Controls.Button BtnEndPlay;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/PlayControl.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.TxtProgress = ((System.Windows.Controls.TextBlock)(this.FindName("TxtProgress")));
			this.CardView = ((System.Windows.Controls.Viewbox)(this.FindName("CardView")));
			this.BtnPrevious = ((System.Windows.Controls.Button)(this.FindName("BtnPrevious")));
			this.BtnFlip = ((System.Windows.Controls.Button)(this.FindName("BtnFlip")));
			this.BtnNext = ((System.Windows.Controls.Button)(this.FindName("BtnNext")));
			this.BtnAnswer = ((System.Windows.Controls.Button)(this.FindName("BtnAnswer")));
			this.BtnEndPlay = ((System.Windows.Controls.Button)(this.FindName("BtnEndPlay")));
		}
	}
}

#pragma warning restore 1591
