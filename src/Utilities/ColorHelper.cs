/*
 * Converts colors to and from numeric forms. A position along a six-segment spectrum becomes an
 * opaque color, and a color becomes a formatted string. Colors also convert both ways with hue,
 * saturation and value triples carried in HsvColor. The methods keep no state and share only the
 * two component bounds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BelviNo.Utilities
{
	internal class ColorHelper
	{
		/// <summary>
		/// Scaling by 6 turns 0..255 into segments of 255 units, each of which sweeps one channel
		/// up or down. For example, 50 becomes 300, giving segment 1, rising 45 and falling 210, so
		/// the color is (210, 255, 0). An input of 255 reaches segment 6, which is red again, and
		/// segments above 6 fall through to black.
		/// </summary>
		public Color GetSpectrumColor(double value)
		{
			value *= 6;
			byte rising = (byte)(value % 255.0);
			byte falling = (byte)(255 - rising);
			int segment = (int)(value / 255.0);
			switch (segment)
			{
			case 0:
				return Color.FromArgb(MaxComponent, MaxComponent, rising, MinComponent);
			case 1:
				return Color.FromArgb(MaxComponent, falling, MaxComponent, MinComponent);
			case 2:
				return Color.FromArgb(MaxComponent, MinComponent, MaxComponent, rising);
			case 3:
				return Color.FromArgb(MaxComponent, MinComponent, falling, MaxComponent);
			case 4:
				return Color.FromArgb(MaxComponent, rising, MinComponent, MaxComponent);
			case 5:
				return Color.FromArgb(MaxComponent, MaxComponent, MinComponent, falling);
			case 6:
				return Color.FromArgb(MaxComponent, MaxComponent, rising, MinComponent);
			}
			return Colors.Black;
		}

		/// <summary>
		/// Only R, G and B are formatted, each with its own format string, and alpha is dropped.
		/// </summary>
		public string ToHexString(Color color)
		{
			return string.Format(h.av.ari(8230), new object[]
			{
				color.R.ToString(h.av.ari(8254)),
				color.G.ToString(h.av.ari(8262)),
				color.B.ToString(h.av.ari(8270))
			});
		}

		public Color HsvToColor(double hue, double saturation, double value)
		{
			hue /= 360.0;
			// The negated test also catches negative and NaN saturation. Each of these gives a
			// gray with brightness value.
			if (!(saturation > 0.0))
			{
				byte gray = (byte)(value * 255.0);
				return Color.FromArgb(MaxComponent, gray, gray, gray);
			}
			// Any hue of 360 degrees or more is treated as 0 rather than reaching sector 6.
			if (hue >= 1.0)
			{
				hue = 0.0;
			}
			// Worked example: hue 90 with saturation 1 and value 1 becomes 1.5, which is sector 1.
			// That gives low 0, falling and rising 128 (Math.Round takes 127.5 to even) and high
			// 255, so the color is (128, 255, 0).
			hue = 6.0 * hue;
			int sector = (int)Math.Floor(hue);
			byte low = (byte)Math.Round(255.0 * value * (1.0 - saturation));
			byte falling = (byte)Math.Round(255.0 * value * (1.0 - saturation * (hue - sector)));
			byte rising = (byte)Math.Round(255.0 * value * (1.0 - saturation * (1.0 - (hue - sector))));
			byte high = (byte)Math.Round(255.0 * value);
			switch (sector)
			{
			case 0:
				return Color.FromArgb(MaxComponent, high, rising, low);
			case 1:
				return Color.FromArgb(MaxComponent, falling, high, low);
			case 2:
				return Color.FromArgb(MaxComponent, low, high, rising);
			case 3:
				return Color.FromArgb(MaxComponent, low, falling, high);
			case 4:
				return Color.FromArgb(MaxComponent, rising, low, high);
			case 5:
				return Color.FromArgb(MaxComponent, high, low, falling);
			// Negative hues give a negative sector and end here as transparent black.
			default:
				return Color.FromArgb(MinComponent, MinComponent, MinComponent, MinComponent);
			}
		}

		/// <summary>
		/// Returns hue in degrees from 0 up to 360, saturation as 1 - min/max, and value as the
		/// largest channel. For grays max equals min, so the hue division yields NaN, which is
		/// later reset to 0.
		/// </summary>
		public HsvColor ColorToHsv(Color color)
		{
			double red = color.R / 255.0;
			double green = color.G / 255.0;
			double blue = color.B / 255.0;
			double max = Math.Max(red, Math.Max(green, blue));
			double min = Math.Min(red, Math.Min(green, blue));
			double hue = 0.0;
			if (max == red && green >= blue)
			{
				hue = 60.0 * (green - blue) / (max - min);
			}
			else if (max == red && green < blue)
			{
				// Adding 360 keeps red hues that lean toward blue positive. For example, (255, 0,
				// 128) gives about 330 instead of -30.
				hue = 60.0 * (green - blue) / (max - min) + 360.0;
			}
			else if (max == green)
			{
				hue = 60.0 * (blue - red) / (max - min) + 120.0;
			}
			else if (max == blue)
			{
				hue = 60.0 * (red - green) / (max - min) + 240.0;
			}
			double saturation;
			// Black has max 0, so saturation is set directly to avoid dividing by zero.
			if (max == 0.0)
			{
				saturation = 0.0;
			}
			else
			{
				saturation = 1.0 - min / max;
			}
			if (double.IsNaN(hue))
			{
				hue = 0.0;
			}
			return new HsvColor(hue, saturation, max);
		}

		public ColorHelper()
		{
			j.ay.asa();
		}

		private const byte MinComponent = 0;

		private const byte MaxComponent = byte.MaxValue;
	}

	/// <summary>
	/// Hue (degrees), saturation and value (0..1), as ColorHelper.ColorToHsv returns them.
	/// </summary>
	public struct HsvColor
	{
		public HsvColor(double hue, double saturation, double value)
		{
			Hue = hue;
			Saturation = saturation;
			Value = value;
		}

		public double Hue;
		public double Saturation;
		public double Value;
	}
}
