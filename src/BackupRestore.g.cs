#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class BackupRestore : System.Windows.Controls.ChildWindow {
		
		internal System.Windows.Controls.StackPanel LayoutRoot;
		
		internal System.Windows.Controls.TextBlock Message;
		
		internal System.Windows.Controls.Button OKButton;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/BackupRestore.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.StackPanel)(this.FindName("LayoutRoot")));
			this.Message = ((System.Windows.Controls.TextBlock)(this.FindName("Message")));
			this.OKButton = ((System.Windows.Controls.Button)(this.FindName("OKButton")));
		}
	}
}

#pragma warning restore 1591
