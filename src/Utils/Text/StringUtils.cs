using System;

namespace DalnoVan.Utils.Text
{
	/// <summary>
	/// Formatting of sizes and times, and splitting of strings at a separator.
	/// </summary>
	public static class StringUtils
	{
		private static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

		/// <summary>
		/// A size in the largest unit (steps of 1024, up to TB) that keeps the value at 1 or more,
		/// e.g. 1023 gives "1023 B" and 1536 gives "1.5 KB".
		/// </summary>
		public static string DisplaySizeFromBytes(double bytes)
		{
			int unit = 0;
			while (unit < Units.Length - 1 && Math.Abs(bytes) >= 1024)
			{
				bytes /= 1024;
				unit++;
			}
			return bytes.ToString("0.##") + " " + Units[unit];
		}

		/// <summary>
		/// A byte count in MB for the progress tables; a negative count (not yet known) gives "-".
		/// </summary>
		public static string BytesToStr(long bytes)
		{
			return bytes < 0 ? "-" : (bytes / 1048576.0).ToString("#,##0.##");
		}

		/// <summary>
		/// Seconds as hh:mm:ss; the hours are not wrapped at a day.
		/// </summary>
		public static string FormatTime(long seconds)
		{
			return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
		}

		/// <summary>
		/// The part of text after the first separator, or an empty string when there is none.
		/// </summary>
		public static string CopyAfter(string separator, string text)
		{
			int index = text.IndexOf(separator, StringComparison.Ordinal);
			return index < 0 ? string.Empty : text.Substring(index + separator.Length);
		}

		/// <summary>
		/// Splits text at the first separator; without one, both parts are empty.
		/// </summary>
		public static void CopyBeforeAndAfter(string separator, string text, ref string before, ref string after)
		{
			int index = text.IndexOf(separator, StringComparison.Ordinal);
			before = index < 0 ? string.Empty : text.Substring(0, index);
			after = index < 0 ? string.Empty : text.Substring(index + separator.Length);
		}
	}
}
