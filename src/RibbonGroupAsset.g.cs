#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class RibbonGroupAsset : System.Windows.Controls.UserControl {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.Button BtnDeleteAsset;
		
		internal System.Windows.Controls.Button BtnFitAsset;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/RibbonGroupAsset.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.BtnDeleteAsset = ((System.Windows.Controls.Button)(this.FindName("BtnDeleteAsset")));
			this.BtnFitAsset = ((System.Windows.Controls.Button)(this.FindName("BtnFitAsset")));
		}
	}
}

#pragma warning restore 1591
