using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DalnoVan.Common.Helpers.Win32
{
	/// <summary>
	/// Windows system metrics and the Windows restart registration.
	/// </summary>
	public static class Win32Helper
	{
		public enum SystemMetrics
		{
			SM_REMOTESESSION = 0x1000
		}

		[Flags]
		public enum RestartFlags
		{
			None = 0
		}

		/// <summary>
		/// The value of a system metric; SM_REMOTESESSION is non-zero in a remote desktop session.
		/// </summary>
		public static int GetSystemMetrics(SystemMetrics metric)
		{
			switch (metric)
			{
				case SystemMetrics.SM_REMOTESESSION:
					return SystemInformation.TerminalServerSession ? 1 : 0;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Asks Windows to restart the application with the command line after a crash or an update
		/// restart. False when not registered, or where Windows has no restart manager.
		/// </summary>
		public static bool RegisterApplicationRestart(string commandLine, RestartFlags flags)
		{
			try
			{
				return RegisterApplicationRestartNative(commandLine, (int)flags) == 0;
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

		[DllImport("kernel32.dll", EntryPoint = "RegisterApplicationRestart", CharSet = CharSet.Unicode)]
		private static extern int RegisterApplicationRestartNative(string commandLine, int flags);
	}
}
