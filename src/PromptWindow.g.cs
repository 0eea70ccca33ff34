#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class PromptWindow : System.Windows.Controls.ChildWindow {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.TextBlock QuestionText;
		
		internal System.Windows.Controls.TextBox AnswerText;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/PromptWindow.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.QuestionText = ((System.Windows.Controls.TextBlock)(this.FindName("QuestionText")));
			this.AnswerText = ((System.Windows.Controls.TextBox)(this.FindName("AnswerText")));
			this.OKButton = ((System.Windows.Controls.Button)(this.FindName("OKButton")));
			this.CancelButton = ((System.Windows.Controls.Button)(this.FindName("CancelButton")));
		}
	}
}

#pragma warning restore 1591
