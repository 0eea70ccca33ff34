/*
 * Keeps a colour in step with three HSV sliders. Moving a slider rebuilds the colour from all
 * three, and setting SelectedColor moves the sliders to match. Both paths end in SetColor, which
 * raises Changing, stores the colour and fills the preview, then raises Changed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BelviNo.Utilities;

namespace BelviNo
{
    /// <summary>
    /// Picks a colour by hue, saturation and value; each change raises SelectedColorChanging, then
    /// SelectedColorChanged.
    /// </summary>
    public partial class ColorPicker : UserControl
    {
        private readonly ColorHelper colorHelper = new ColorHelper();
        private Color selectedColor;
        private bool updatingSliders;

        public ColorPicker()
        {
            InitializeComponent();
        }

        public event SelectedColorChangingHandler SelectedColorChanging;

        public event SelectedColorChangedHandler SelectedColorChanged;

        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                HsvColor hsv = colorHelper.ColorToHsv(value);
                // The flag stops the slider handler while the sliders are moved here, so the
                // setter stores the exact colour given rather than one rebuilt from the slider
                // values.
                updatingSliders = true;
                HueSlider.Value = hsv.Hue;
                SaturationSlider.Value = hsv.Saturation;
                ValueSlider.Value = hsv.Value;
                updatingSliders = false;
                SetColor(value);
            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!updatingSliders)
                SetColor(colorHelper.HsvToColor(HueSlider.Value, SaturationSlider.Value, ValueSlider.Value));
        }

        private void SetColor(Color color)
        {
            // Changing handlers still read the previous SelectedColor, because it is assigned only
            // afterwards.
            if (SelectedColorChanging != null)
                SelectedColorChanging(this, new SelectedColorEventArgs(color));
            selectedColor = color;
            SelectedColorRect.Fill = new SolidColorBrush(color);
            if (SelectedColorChanged != null)
                SelectedColorChanged(this, new SelectedColorEventArgs(color));
        }
    }
}
