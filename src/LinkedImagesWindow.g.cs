#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class LinkedImagesWindow : System.Windows.Controls.ChildWindow {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.ProgressBar ProgressBar;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/LinkedImagesWindow.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.ProgressBar = ((System.Windows.Controls.ProgressBar)(this.FindName("ProgressBar")));
		}
	}
}

#pragma warning restore 1591
