#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class ExitSaveConfirmation : System.Windows.Controls.ChildWindow {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.Button YesButton;
		
		internal System.Windows.Controls.Button NoButton;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/ExitSaveConfirmation.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.YesButton = ((System.Windows.Controls.Button)(this.FindName("YesButton")));
			this.NoButton = ((System.Windows.Controls.Button)(this.FindName("NoButton")));
			this.CancelButton = ((System.Windows.Controls.Button)(this.FindName("CancelButton")));
		}
	}
}

#pragma warning restore 1591
