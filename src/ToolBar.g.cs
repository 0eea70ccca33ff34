#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class ToolBar : System.Windows.Controls.UserControl {
		
		internal System.Windows.Controls.StackPanel LayoutRoot;
		
		internal System.Windows.Controls.Button BtnSettings;
		
		internal System.Windows.Controls.TextBox SearchBox;
		
		internal System.Windows.Controls.Button BtnSearch;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/ToolBar.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.StackPanel)(this.FindName("LayoutRoot")));
			this.BtnSettings = ((System.Windows.Controls.Button)(this.FindName("BtnSettings")));
			this.SearchBox = ((System.Windows.Controls.TextBox)(this.FindName("SearchBox")));
			this.BtnSearch = ((System.Windows.Controls.Button)(this.FindName("BtnSearch")));
		}
	}
}

#pragma warning restore 1591
