#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class SettingsWindow : System.Windows.Controls.ChildWindow {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal BrushPickerDropDown FrontBkgndBrushStart;
		
		internal BrushPickerDropDown FrontBkgndBrushStop;
		
		internal BrushPickerDropDown BackBkgndBrushStart;
		
		internal BrushPickerDropDown BackBkgndBrushStop;
		
		internal System.Windows.Controls.ListBox lbPoints;
		
		internal System.Windows.Controls.Button btnRestore;
		
		internal System.Windows.Controls.Button btnDelete;
		
		internal System.Windows.Controls.RadioButton optPlayNormal;
		
		internal System.Windows.Controls.RadioButton optPlaySpaced;
		
		internal System.Windows.Controls.CheckBox chkPrompt;
		
		internal System.Windows.Controls.TextBlock LinkedImagesLoaded;
		
		internal System.Windows.Controls.TextBlock LinkedImagesTotal;
		
		internal System.Windows.Controls.Button btnLoadLinkedImages;
		
		internal System.Windows.Controls.Button btnUnloadLinkedImages;
		
		internal System.Windows.Controls.CheckBox chkCheckLinkedImages;
		
		internal System.Windows.Controls.HyperlinkButton BtnResetSettings;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/SettingsWindow.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.FrontBkgndBrushStart = ((BrushPickerDropDown)(this.FindName("FrontBkgndBrushStart")));
			this.FrontBkgndBrushStop = ((BrushPickerDropDown)(this.FindName("FrontBkgndBrushStop")));
			this.BackBkgndBrushStart = ((BrushPickerDropDown)(this.FindName("BackBkgndBrushStart")));
			this.BackBkgndBrushStop = ((BrushPickerDropDown)(this.FindName("BackBkgndBrushStop")));
			this.lbPoints = ((System.Windows.Controls.ListBox)(this.FindName("lbPoints")));
			this.btnRestore = ((System.Windows.Controls.Button)(this.FindName("btnRestore")));
			this.btnDelete = ((System.Windows.Controls.Button)(this.FindName("btnDelete")));
			this.optPlayNormal = ((System.Windows.Controls.RadioButton)(this.FindName("optPlayNormal")));
			this.optPlaySpaced = ((System.Windows.Controls.RadioButton)(this.FindName("optPlaySpaced")));
			this.chkPrompt = ((System.Windows.Controls.CheckBox)(this.FindName("chkPrompt")));
			this.LinkedImagesLoaded = ((System.Windows.Controls.TextBlock)(this.FindName("LinkedImagesLoaded")));
			this.LinkedImagesTotal = ((System.Windows.Controls.TextBlock)(this.FindName("LinkedImagesTotal")));
			this.btnLoadLinkedImages = ((System.Windows.Controls.Button)(this.FindName("btnLoadLinkedImages")));
			this.btnUnloadLinkedImages = ((System.Windows.Controls.Button)(this.FindName("btnUnloadLinkedImages")));
			this.chkCheckLinkedImages = ((System.Windows.Controls.CheckBox)(this.FindName("chkCheckLinkedImages")));
			this.BtnResetSettings = ((System.Windows.Controls.HyperlinkButton)(this.FindName("BtnResetSettings")));
			this.OKButton = ((System.Windows.Controls.Button)(this.FindName("OKButton")));
			this.CancelButton = ((System.Windows.Controls.Button)(this.FindName("CancelButton")));
		}
	}
}

#pragma warning restore 1591
