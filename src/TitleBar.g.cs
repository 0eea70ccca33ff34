#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class TitleBar : System.Windows.Controls.UserControl {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.StackPanel PanelLoadedCardSetPath;
		
		internal System.Windows.Controls.TextBlock TxtBlockTitlebarLabel;
		
		internal System.Windows.Controls.Button BtnMinimizeApp;
		
		internal System.Windows.Controls.Button BtnMaxRestore;
		
		internal System.Windows.Controls.Button BtnCloseApp;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/TitleBar.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.PanelLoadedCardSetPath = ((System.Windows.Controls.StackPanel)(this.FindName("PanelLoadedCardSetPath")));
			this.TxtBlockTitlebarLabel = ((System.Windows.Controls.TextBlock)(this.FindName("TxtBlockTitlebarLabel")));
			this.BtnMinimizeApp = ((System.Windows.Controls.Button)(this.FindName("BtnMinimizeApp")));
			this.BtnMaxRestore = ((System.Windows.Controls.Button)(this.FindName("BtnMaxRestore")));
			this.BtnCloseApp = ((System.Windows.Controls.Button)(this.FindName("BtnCloseApp")));
		}
	}
}

#pragma warning restore 1591
