#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class LicenseCode : System.Windows.Controls.ChildWindow {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.TextBox txtSerialNumber;
		
		internal System.Windows.Controls.Button CancelButton;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/LicenseCode.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.txtSerialNumber = ((System.Windows.Controls.TextBox)(this.FindName("txtSerialNumber")));
			this.CancelButton = ((System.Windows.Controls.Button)(this.FindName("CancelButton")));
			this.OKButton = ((System.Windows.Controls.Button)(this.FindName("OKButton")));
		}
	}
}

#pragma warning restore 1591
