#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class ImageAsset : System.Windows.Controls.UserControl {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.Image Image;
		
		internal System.Windows.Controls.TextBlock Loading;
		
		internal System.Windows.Controls.StackPanel Failed;
		
		internal System.Windows.Controls.TextBlock BrokenUrl;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/ImageAsset.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.Image = ((System.Windows.Controls.Image)(this.FindName("Image")));
			this.Loading = ((System.Windows.Controls.TextBlock)(this.FindName("Loading")));
			this.Failed = ((System.Windows.Controls.StackPanel)(this.FindName("Failed")));
			this.BrokenUrl = ((System.Windows.Controls.TextBlock)(this.FindName("BrokenUrl")));
		}
	}
}

#pragma warning restore 1591
