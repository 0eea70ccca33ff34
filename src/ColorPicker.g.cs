#pragma warning disable 1591

namespace BelviNo {
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media.Animation;
	
	
	public partial class ColorPicker : System.Windows.Controls.UserControl {
		
		internal System.Windows.Shapes.Rectangle SelectedColorRect;
		
		internal System.Windows.Controls.Slider HueSlider;
		
		internal System.Windows.Controls.Slider SaturationSlider;
		
		internal System.Windows.Controls.Slider ValueSlider;
		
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
			System.Windows.Application.LoadComponent(this, new System.Uri("/BelviNo;component/ColorPicker.xaml", System.UriKind.Relative));
			this.SelectedColorRect = ((System.Windows.Shapes.Rectangle)(this.FindName("SelectedColorRect")));
			this.HueSlider = ((System.Windows.Controls.Slider)(this.FindName("HueSlider")));
			this.SaturationSlider = ((System.Windows.Controls.Slider)(this.FindName("SaturationSlider")));
			this.ValueSlider = ((System.Windows.Controls.Slider)(this.FindName("ValueSlider")));
		}
	}
}

#pragma warning restore 1591
