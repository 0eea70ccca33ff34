#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class FormatCardsDialog : System.Windows.Controls.ChildWindow {
		
		internal System.Windows.Controls.StackPanel LayoutRoot;
		
		internal System.Windows.Controls.ComboBox CBoxFonts;
		
		internal System.Windows.Controls.ComboBox cmbFontSizes;
		
		internal System.Windows.Controls.Button OKButton;
		
		internal System.Windows.Controls.Button CancelButton;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/FormatCardsDialog.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.StackPanel)(this.FindName("LayoutRoot")));
			this.CBoxFonts = ((System.Windows.Controls.ComboBox)(this.FindName("CBoxFonts")));
			this.cmbFontSizes = ((System.Windows.Controls.ComboBox)(this.FindName("cmbFontSizes")));
			this.OKButton = ((System.Windows.Controls.Button)(this.FindName("OKButton")));
			this.CancelButton = ((System.Windows.Controls.Button)(this.FindName("CancelButton")));
		}
	}
}

#pragma warning restore 1591
