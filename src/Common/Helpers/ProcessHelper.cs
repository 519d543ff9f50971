using System;
using System.Diagnostics;
using System.IO;
using System.Management;

namespace DalnoVan.Common.Helpers
{
	/// <summary>
	/// Process queries the framework lacks.
	/// </summary>
	public static class ProcessHelper
	{
		/// <summary>
		/// The process that started this one, or null when it has already exited.
		/// </summary>
		public static Process GetParentProcess()
		{
			int pid = Process.GetCurrentProcess().Id;
			string stat = "/proc/" + pid + "/stat";
			int parentId;
			if (File.Exists(stat))
			{
				// "pid (comm) state ppid ...": comm may hold spaces, so fields are read after the last ')'.
				string text = File.ReadAllText(stat);
				parentId = int.Parse(text.Substring(text.LastIndexOf(')') + 2).Split(' ')[1]);
			}
			else
			{
				using (ManagementObject process = new ManagementObject("win32_process.handle='" + pid + "'"))
				{
					process.Get();
					parentId = Convert.ToInt32(process["ParentProcessId"]);
				}
			}

			try
			{
				return Process.GetProcessById(parentId);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}
	}
}
