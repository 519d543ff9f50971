using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalnoVan.Utils.Text
{
	/// <summary>
	/// Message formatting and fitting text into a width in pixels.
	/// </summary>
	public static class MessageFormat
	{
		private const string Ellipsis = "...";

		public static string DoFormat(string format, params object[] arguments)
		{
			return string.Format(format, arguments);
		}

		/// <summary>
		/// The size of text drawn in the font on the window with the given handle.
		/// </summary>
		public static Size GetTextSize(string text, Font font, IntPtr handle)
		{
			using (Graphics graphics = Graphics.FromHwnd(handle))
			{
				return TextRenderer.MeasureText(graphics, text, font);
			}
		}

		public static Size GetTextSize(string text, Control control)
		{
			return GetTextSize(text, control.Font, control.Handle);
		}

		/// <summary>
		/// Text that fits the width on the control: the text itself when it fits, otherwise its
		/// longest start that fits followed by "...", or just "..." when no start fits.
		/// </summary>
		public static string CutText(string text, Control control, int width)
		{
			if (GetTextSize(text, control).Width <= width)
			{
				return text;
			}
			int low = 0, high = text.Length - 1;
			while (low < high)
			{
				int middle = (low + high + 1) / 2;
				if (GetTextSize(text.Substring(0, middle) + Ellipsis, control).Width <= width)
				{
					low = middle;
				}
				else
				{
					high = middle - 1;
				}
			}
			return text.Substring(0, low) + Ellipsis;
		}
	}
}
