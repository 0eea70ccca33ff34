#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class Answer : System.Windows.Controls.ChildWindow {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.StackPanel RightWrongButtons;
		
		internal System.Windows.Controls.Button WrongButton;
		
		internal System.Windows.Controls.Button CorrectButton;
		
		internal System.Windows.Controls.StackPanel SpacedButtons;
		
		internal System.Windows.Controls.Button FailButton;
		
		internal System.Windows.Controls.Button OKButton;
		
		internal System.Windows.Controls.Button GoodButton;
		
		internal System.Windows.Controls.Button ExcellentButton;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/Answer.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.RightWrongButtons = ((System.Windows.Controls.StackPanel)(this.FindName("RightWrongButtons")));
			this.WrongButton = ((System.Windows.Controls.Button)(this.FindName("WrongButton")));
			this.CorrectButton = ((System.Windows.Controls.Button)(this.FindName("CorrectButton")));
			this.SpacedButtons = ((System.Windows.Controls.StackPanel)(this.FindName("SpacedButtons")));
			this.FailButton = ((System.Windows.Controls.Button)(this.FindName("FailButton")));
			this.OKButton = ((System.Windows.Controls.Button)(this.FindName("OKButton")));
			this.GoodButton = ((System.Windows.Controls.Button)(this.FindName("GoodButton")));
			this.ExcellentButton = ((System.Windows.Controls.Button)(this.FindName("ExcellentButton")));
		}
	}
}

#pragma warning restore 1591
