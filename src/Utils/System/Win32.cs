using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DalnoVan.Utils.System
{
	/// <summary>
	/// Operating system helpers: folders, OS version, shell, dialogs, privileges and the Run key.
	/// </summary>
	public static class Win32
	{
		private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

		/// <summary>
		/// Thrown when settings files are missing; SettingFiles names them.
		/// </summary>
		public class SettingsNotFoundException : ApplicationException
		{
			public SettingsNotFoundException(List<string> settingFiles)
				: base("Settings files not found: " + string.Join(", ", settingFiles.ToArray()))
			{
				SettingFiles = settingFiles;
			}

			public List<string> SettingFiles { get; private set; }

			public bool IsFileNamesProvided
			{
				get { return SettingFiles != null && SettingFiles.Count > 0; }
			}
		}

		/// <summary>
		/// The folder that holds the client's settings and logs: CommonApplicationData\OnlineBackupClient.
		/// </summary>
		public static string GetClientApplicationData()
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "OnlineBackupClient");
		}

		public static OSVersion GetOSVersion()
		{
			OperatingSystem os = Environment.OSVersion;
			Version v = os.Version;
			if (os.Platform == PlatformID.Win32Windows)
			{
				return v.Minor == 0 ? OSVersion.Win95 : v.Minor == 10 ? OSVersion.Win98 : v.Minor == 90 ? OSVersion.WinMilenium : OSVersion.Unknown;
			}
			if (os.Platform != PlatformID.Win32NT)
			{
				return OSVersion.Unknown;
			}
			if (v.Major == 4)
			{
				return OSVersion.WinNT;
			}
			if (v.Major == 5)
			{
				return v.Minor == 0 ? OSVersion.Win2K : OSVersion.WinXP;
			}
			if (v.Major == 6 && v.Minor == 0)
			{
				return IsServer() ? OSVersion.WINDOWS_SERVER_2008 : OSVersion.WinVista;
			}
			return OSVersion.Unknown;
		}

		private static bool IsServer()
		{
			using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\ProductOptions"))
			{
				object type = key == null ? null : key.GetValue("ProductType");
				return type != null && !string.Equals(type.ToString(), "WinNT", StringComparison.OrdinalIgnoreCase);
			}
		}

		public static string GetOsName()
		{
			return Environment.OSVersion.VersionString;
		}

		public static bool IsWinNTFamily()
		{
			return Environment.OSVersion.Platform == PlatformID.Win32NT;
		}

		/// <summary>
		/// True when the user is logged on with a domain account rather than a local one.
		/// </summary>
		public static bool IsInDomain()
		{
			return !string.Equals(Environment.UserDomainName, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Joins a folder and a name with one directory separator; an empty folder gives the name.
		/// </summary>
		public static string MapPath(string folder, string name)
		{
			if (string.IsNullOrEmpty(folder))
			{
				return name;
			}
			return folder.TrimEnd('\\', '/') + Path.DirectorySeparatorChar + name.TrimStart('\\', '/');
		}

		/// <summary>
		/// The text of the file; a file that is not there (no task saved yet) reads as empty.
		/// </summary>
		public static string LoadStringFromFile(string path)
		{
			return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
		}

		/// <summary>
		/// Shows the folder dialog; returns the chosen folder, or an empty string when cancelled.
		/// </summary>
		public static string BrowseForFolder(string description, string selectedPath = "")
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.Description = description;
				dialog.SelectedPath = selectedPath ?? string.Empty;
				return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : string.Empty;
			}
		}

		/// <summary>
		/// Shows the open-file dialog; returns the chosen file, or an empty string when cancelled.
		/// </summary>
		public static string BrowseForFile(string initialFolder, string filter, string fileName)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.InitialDirectory = initialFolder ?? string.Empty;
				dialog.Filter = filter;
				dialog.FileName = fileName ?? string.Empty;
				return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : string.Empty;
			}
		}

		/// <summary>
		/// Opens a URL (or mailto:) with the shell; a missing handler is ignored, as with ShellExecute.
		/// </summary>
		public static void Navigate(string url)
		{
			try
			{
				Process.Start(url);
			}
			catch (Win32Exception)
			{
			}
		}

		public static string GetDesktop()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
		}

		public static string GetMyDocuments()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}

		public static string GetMyFavorites()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
		}

		public static string GetCookies()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
		}

		/// <summary>
		/// Outlook's data folder (LocalApplicationData\Microsoft\Outlook); it may not exist.
		/// </summary>
		public static string GetMSOutlookFolder()
		{
			return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Microsoft"), "Outlook");
		}

		/// <summary>
		/// True when this user may shut the computer down (holds SeShutdownPrivilege; without
		/// Windows, is the superuser).
		/// </summary>
		public static bool CanShutDownComputer
		{
			get
			{
				if (Environment.OSVersion.Platform == PlatformID.Unix)
				{
					return Environment.UserName == "root";
				}
				bool can = SetPrivilege("SeShutdownPrivilege", true);
				if (can)
				{
					SetPrivilege("SeShutdownPrivilege", false);
				}
				return can;
			}
		}

		/// <summary>
		/// Enables or disables a privilege of this process's token. False when it is not held,
		/// or where Windows tokens do not exist.
		/// </summary>
		public static bool SetPrivilege(string privilege, bool enable)
		{
			try
			{
				IntPtr token;
				if (!OpenProcessToken(GetCurrentProcess(), TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, out token))
				{
					return false;
				}
				try
				{
					TokenPrivileges tp = new TokenPrivileges { Count = 1, Attributes = enable ? SE_PRIVILEGE_ENABLED : 0 };
					if (!LookupPrivilegeValue(null, privilege, out tp.Luid)
						|| !AdjustTokenPrivileges(token, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero))
					{
						return false;
					}
					return Marshal.GetLastWin32Error() != ERROR_NOT_ALL_ASSIGNED;
				}
				finally
				{
					CloseHandle(token);
				}
			}
			catch (DllNotFoundException)
			{
				return false;
			}
			catch (EntryPointNotFoundException)
			{
				return false;
			}
		}

		/// <summary>
		/// Adds the application to the Run key of the current user or of the machine.
		/// </summary>
		public static void AddApplicationToStartUp(string applicationPath, bool allUsers)
		{
			using (RegistryKey key = (allUsers ? Microsoft.Win32.Registry.LocalMachine : Microsoft.Win32.Registry.CurrentUser).CreateSubKey(RunKey))
			{
				key.SetValue(Path.GetFileNameWithoutExtension(applicationPath), "\"" + applicationPath + "\"");
			}
		}

		/// <summary>
		/// Removes every Run key value that starts the given application path.
		/// </summary>
		public static void RemoveApplicationPathFromStartUp(string applicationPath, bool allUsers)
		{
			using (RegistryKey key = (allUsers ? Microsoft.Win32.Registry.LocalMachine : Microsoft.Win32.Registry.CurrentUser).OpenSubKey(RunKey, true))
			{
				if (key == null)
				{
					return;
				}
				foreach (string name in key.GetValueNames())
				{
					object value = key.GetValue(name);
					if (value != null && string.Equals(value.ToString().Trim().Trim('"'), applicationPath, StringComparison.OrdinalIgnoreCase))
					{
						key.DeleteValue(name);
					}
				}
			}
		}

		#region advapi32
		private const int TOKEN_ADJUST_PRIVILEGES = 0x20;
		private const int TOKEN_QUERY = 0x8;
		private const int SE_PRIVILEGE_ENABLED = 0x2;
		private const int ERROR_NOT_ALL_ASSIGNED = 1300;

		[StructLayout(LayoutKind.Sequential, Pack = 4)]
		private struct TokenPrivileges
		{
			public int Count;
			public long Luid;
			public int Attributes;
		}

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool OpenProcessToken(IntPtr process, int access, out IntPtr token);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern bool LookupPrivilegeValue(string system, string name, out long luid);

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool AdjustTokenPrivileges(IntPtr token, bool disableAll, ref TokenPrivileges newState, int length, IntPtr previous, IntPtr returnLength);

		[DllImport("kernel32.dll")]
		private static extern IntPtr GetCurrentProcess();

		[DllImport("kernel32.dll")]
		private static extern bool CloseHandle(IntPtr handle);
		#endregion
	}
}
