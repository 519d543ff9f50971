using System;
using System.IO;
using DalnoVan.Utils.System;

namespace DalnoVan.Diagnostics
{
	/// <summary>
	/// Opens the client's log files for appending in Win32.GetClientApplicationData(), or in a temp
	/// folder when that folder cannot be created or written.
	/// </summary>
	internal static class LogFile
	{
		internal static StreamWriter Open(string folder, string fileName)
		{
			try
			{
				return Create(folder ?? Win32.GetClientApplicationData(), fileName);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				return Create(Path.Combine(Path.GetTempPath(), "OnlineBackupClient"), fileName);
			}
		}

		private static StreamWriter Create(string folder, string fileName)
		{
			Directory.CreateDirectory(folder);
			FileStream stream = new FileStream(Path.Combine(folder, fileName), FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
			return new StreamWriter(stream) { AutoFlush = true };
		}

		internal static string Entry(string text)
		{
			return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + text;
		}
	}
}
