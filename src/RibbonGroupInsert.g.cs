#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class RibbonGroupInsert : System.Windows.Controls.UserControl {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.Button BtnInsertImage;
		
		internal System.Windows.Controls.Button BtnInsertMedia;
		
		internal System.Windows.Controls.Primitives.ToggleButton BtnInsertSymbol;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/RibbonGroupInsert.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.BtnInsertImage = ((System.Windows.Controls.Button)(this.FindName("BtnInsertImage")));
			this.BtnInsertMedia = ((System.Windows.Controls.Button)(this.FindName("BtnInsertMedia")));
			this.BtnInsertSymbol = ((System.Windows.Controls.Primitives.ToggleButton)(this.FindName("BtnInsertSymbol")));
		}
	}
}

#pragma warning restore 1591
