#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class CardSearchWindow : System.Windows.Controls.ChildWindow {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.TextBox SearchText;
		
		internal System.Windows.Controls.CheckBox CaseSensitive;
		
		internal System.Windows.Controls.CheckBox WholeWord;
		
		internal System.Windows.Controls.RadioButton ScopeBothSides;
		
		internal System.Windows.Controls.RadioButton ScopeFrontOnly;
		
		internal System.Windows.Controls.RadioButton ScopeBackOnly;
		
		internal System.Windows.Controls.TextBlock ResultCount;
		
		internal DoubleClickDataGrid Results;
		
		internal System.Windows.Controls.StackPanel SearchProgress;
		
		internal System.Windows.Controls.ProgressBar SearchProgressBar;
		
		internal System.Windows.Controls.TextBlock SearchCancelled;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/CardSearchWindow.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.SearchText = ((System.Windows.Controls.TextBox)(this.FindName("SearchText")));
			this.CaseSensitive = ((System.Windows.Controls.CheckBox)(this.FindName("CaseSensitive")));
			this.WholeWord = ((System.Windows.Controls.CheckBox)(this.FindName("WholeWord")));
			this.ScopeBothSides = ((System.Windows.Controls.RadioButton)(this.FindName("ScopeBothSides")));
			this.ScopeFrontOnly = ((System.Windows.Controls.RadioButton)(this.FindName("ScopeFrontOnly")));
			this.ScopeBackOnly = ((System.Windows.Controls.RadioButton)(this.FindName("ScopeBackOnly")));
			this.ResultCount = ((System.Windows.Controls.TextBlock)(this.FindName("ResultCount")));
			this.Results = ((DoubleClickDataGrid)(this.FindName("Results")));
			this.SearchProgress = ((System.Windows.Controls.StackPanel)(this.FindName("SearchProgress")));
			this.SearchProgressBar = ((System.Windows.Controls.ProgressBar)(this.FindName("SearchProgressBar")));
			this.SearchCancelled = ((System.Windows.Controls.TextBlock)(this.FindName("SearchCancelled")));
			this.OKButton = ((System.Windows.Controls.Button)(this.FindName("OKButton")));
			this.CancelButton = ((System.Windows.Controls.Button)(this.FindName("CancelButton")));
		}
	}
}

#pragma warning restore 1591
