#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class StorageBrowser : System.Windows.Controls.UserControl {
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal System.Windows.Controls.Button BtnNew;
		
		internal System.Windows.Controls.Button BtnSave;
		
		internal System.Windows.Controls.Button BtnRename;
		
		internal System.Windows.Controls.Button BtnDelete;
		
		internal System.Windows.Controls.Button BtnImport;
		
		internal System.Windows.Controls.Button BtnBackup;
		
		internal System.Windows.Controls.Button btnExportIsolatedStorage;
		
		internal System.Windows.Controls.Button btnImportIsolatedStorage;
		
		internal System.Windows.Controls.Button btnUnload;
		
		internal System.Windows.Controls.Button btnLoadPackaged;
		
		internal System.Windows.Controls.Button btnPrint;
		
		internal System.Windows.Controls.Button BtnPlayAll;
		
		internal System.Windows.Controls.Button BtnPlaySelected;
		
		internal TreeViewEx TreeViewStorage;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/StorageBrowser.xaml", System.UriKind.Relative));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.BtnNew = ((System.Windows.Controls.Button)(this.FindName("BtnNew")));
			this.BtnSave = ((System.Windows.Controls.Button)(this.FindName("BtnSave")));
			this.BtnRename = ((System.Windows.Controls.Button)(this.FindName("BtnRename")));
			this.BtnDelete = ((System.Windows.Controls.Button)(this.FindName("BtnDelete")));
			this.BtnImport = ((System.Windows.Controls.Button)(this.FindName("BtnImport")));
			this.BtnBackup = ((System.Windows.Controls.Button)(this.FindName("BtnBackup")));
			this.btnExportIsolatedStorage = ((System.Windows.Controls.Button)(this.FindName("btnExportIsolatedStorage")));
			this.btnImportIsolatedStorage = ((System.Windows.Controls.Button)(this.FindName("btnImportIsolatedStorage")));
			this.btnUnload = ((System.Windows.Controls.Button)(this.FindName("btnUnload")));
			this.btnLoadPackaged = ((System.Windows.Controls.Button)(this.FindName("btnLoadPackaged")));
			this.btnPrint = ((System.Windows.Controls.Button)(this.FindName("btnPrint")));
			this.BtnPlayAll = ((System.Windows.Controls.Button)(this.FindName("BtnPlayAll")));
			this.BtnPlaySelected = ((System.Windows.Controls.Button)(this.FindName("BtnPlaySelected")));
			this.TreeViewStorage = ((TreeViewEx)(this.FindName("TreeViewStorage")));
		}
	}
}

#pragma warning restore 1591
