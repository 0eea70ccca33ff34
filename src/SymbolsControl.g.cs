#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class SymbolsControl : System.Windows.Controls.UserControl {
		
		internal System.Windows.Controls.ListBox ListBox;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/SymbolsControl.xaml", System.UriKind.Relative));
			this.ListBox = ((System.Windows.Controls.ListBox)(this.FindName("ListBox")));
		}
	}
}

#pragma warning restore 1591
