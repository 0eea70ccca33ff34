#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class MainContent : System.Windows.Controls.UserControl {
		
		internal System.Windows.Media.Animation.Storyboard StoryboardShowStorageBrowser;
		
		internal System.Windows.Media.Animation.Storyboard StoryboardHideStorage;
		
		internal System.Windows.Media.Animation.DoubleAnimation AnimHideStorage;
		
		internal System.Windows.Media.Animation.Storyboard StoryboardShowStorage;
		
		internal System.Windows.Media.Animation.DoubleAnimation AnimShowStorage;
		
		internal System.Windows.Media.Animation.Storyboard StoryboardCurtainIn;
		
		internal System.Windows.Media.Animation.Storyboard StoryboardCurtainOut;
		
		internal System.Windows.Controls.Grid LayoutRoot;
		
		internal ToolBar ToolBar;
		
		internal System.Windows.Controls.Button BtnShowStorage;
		
		internal System.Windows.Controls.Button BtnHideStorage;
		
		internal System.Windows.Controls.Grid MainControl;
		
		internal System.Windows.Controls.ColumnDefinition ColumnDefinitionStorage;
		
		internal StorageBrowser StorageBrowser;
		
		internal System.Windows.Controls.GridSplitter GridSplitter;
		
		internal System.Windows.Controls.Grid CardEditPanel;
		
		internal System.Windows.Controls.Button BtnPlay;
		
		internal System.Windows.Controls.Button BtnMoveCardUp;
		
		internal System.Windows.Controls.Button BtnMoveCardDown;
		
		internal System.Windows.Controls.Button BtnMoveCard;
		
		internal System.Windows.Controls.Button BtnAddCard;
		
		internal System.Windows.Controls.HeaderedContentControl GroupFont;
		
		internal System.Windows.Controls.ComboBox CBoxFonts;
		
		internal System.Windows.Controls.ComboBox cmbFontSizes;
		
		internal System.Windows.Controls.Primitives.ToggleButton btnBold;
		
		internal System.Windows.Controls.Primitives.ToggleButton btnItalic;
		
		internal System.Windows.Controls.Primitives.ToggleButton btnUnderline;
		
		internal BrushPickerDropDown ColorPicker;
		
		internal System.Windows.Controls.ComboBox CBoxFontColors;
		
		internal RibbonGroupInsert RibbonGroupInsert;
		
		internal RibbonGroupAsset RibbonGroupAsset;
		
		internal ThumbnailList ThumbnailList;
		
		internal System.Windows.Controls.Grid CardView;
		
		internal PaneView CardFrontPane;
		
		internal System.Windows.Media.RectangleGeometry FrontClipRect;
		
		internal CardFaceDesigner DesignerFront;
		
		internal PaneView CardBackFacePane;
		
		internal System.Windows.Media.RectangleGeometry BackClipRect;
		
		internal CardFaceDesigner DesignerBack;
		
		internal System.Windows.Controls.Border CardViewPlaceholder;
		
		internal System.Windows.Controls.Border CardSetPlaceholder;
		
		internal System.Windows.Shapes.Rectangle Curtain;
		
		internal System.Windows.Controls.Canvas ThumbnailStagingArea;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/MainContent.xaml", System.UriKind.Relative));
			this.StoryboardShowStorageBrowser = ((System.Windows.Media.Animation.Storyboard)(this.FindName("StoryboardShowStorageBrowser")));
			this.StoryboardHideStorage = ((System.Windows.Media.Animation.Storyboard)(this.FindName("StoryboardHideStorage")));
			this.AnimHideStorage = ((System.Windows.Media.Animation.DoubleAnimation)(this.FindName("AnimHideStorage")));
			this.StoryboardShowStorage = ((System.Windows.Media.Animation.Storyboard)(this.FindName("StoryboardShowStorage")));
			this.AnimShowStorage = ((System.Windows.Media.Animation.DoubleAnimation)(this.FindName("AnimShowStorage")));
			this.StoryboardCurtainIn = ((System.Windows.Media.Animation.Storyboard)(this.FindName("StoryboardCurtainIn")));
			this.StoryboardCurtainOut = ((System.Windows.Media.Animation.Storyboard)(this.FindName("StoryboardCurtainOut")));
			this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
			this.ToolBar = ((ToolBar)(this.FindName("ToolBar")));
			this.BtnShowStorage = ((System.Windows.Controls.Button)(this.FindName("BtnShowStorage")));
			this.BtnHideStorage = ((System.Windows.Controls.Button)(this.FindName("BtnHideStorage")));
			this.MainControl = ((System.Windows.Controls.Grid)(this.FindName("MainControl")));
			this.ColumnDefinitionStorage = ((System.Windows.Controls.ColumnDefinition)(this.FindName("ColumnDefinitionStorage")));
			this.StorageBrowser = ((StorageBrowser)(this.FindName("StorageBrowser")));
			this.GridSplitter = ((System.Windows.Controls.GridSplitter)(this.FindName("GridSplitter")));
			this.CardEditPanel = ((System.Windows.Controls.Grid)(this.FindName("CardEditPanel")));
			this.BtnPlay = ((System.Windows.Controls.Button)(this.FindName("BtnPlay")));
			this.BtnMoveCardUp = ((System.Windows.Controls.Button)(this.FindName("BtnMoveCardUp")));
			this.BtnMoveCardDown = ((System.Windows.Controls.Button)(this.FindName("BtnMoveCardDown")));
			this.BtnMoveCard = ((System.Windows.Controls.Button)(this.FindName("BtnMoveCard")));
			this.BtnAddCard = ((System.Windows.Controls.Button)(this.FindName("BtnAddCard")));
			this.GroupFont = ((System.Windows.Controls.HeaderedContentControl)(this.FindName("GroupFont")));
			this.CBoxFonts = ((System.Windows.Controls.ComboBox)(this.FindName("CBoxFonts")));
			this.cmbFontSizes = ((System.Windows.Controls.ComboBox)(this.FindName("cmbFontSizes")));
			this.btnBold = ((System.Windows.Controls.Primitives.ToggleButton)(this.FindName("btnBold")));
			this.btnItalic = ((System.Windows.Controls.Primitives.ToggleButton)(this.FindName("btnItalic")));
			this.btnUnderline = ((System.Windows.Controls.Primitives.ToggleButton)(this.FindName("btnUnderline")));
			this.ColorPicker = ((BrushPickerDropDown)(this.FindName("ColorPicker")));
			this.CBoxFontColors = ((System.Windows.Controls.ComboBox)(this.FindName("CBoxFontColors")));
			this.RibbonGroupInsert = ((RibbonGroupInsert)(this.FindName("RibbonGroupInsert")));
			this.RibbonGroupAsset = ((RibbonGroupAsset)(this.FindName("RibbonGroupAsset")));
			this.ThumbnailList = ((ThumbnailList)(this.FindName("ThumbnailList")));
			this.CardView = ((System.Windows.Controls.Grid)(this.FindName("CardView")));
			this.CardFrontPane = ((PaneView)(this.FindName("CardFrontPane")));
			this.FrontClipRect = ((System.Windows.Media.RectangleGeometry)(this.FindName("FrontClipRect")));
			this.DesignerFront = ((CardFaceDesigner)(this.FindName("DesignerFront")));
			this.CardBackFacePane = ((PaneView)(this.FindName("CardBackFacePane")));
			this.BackClipRect = ((System.Windows.Media.RectangleGeometry)(this.FindName("BackClipRect")));
			this.DesignerBack = ((CardFaceDesigner)(this.FindName("DesignerBack")));
			this.CardViewPlaceholder = ((System.Windows.Controls.Border)(this.FindName("CardViewPlaceholder")));
			this.CardSetPlaceholder = ((System.Windows.Controls.Border)(this.FindName("CardSetPlaceholder")));
			this.Curtain = ((System.Windows.Shapes.Rectangle)(this.FindName("Curtain")));
			this.ThumbnailStagingArea = ((System.Windows.Controls.Canvas)(this.FindName("ThumbnailStagingArea")));
		}
	}
}

#pragma warning restore 1591
