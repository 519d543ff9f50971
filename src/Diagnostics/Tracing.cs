using System;
using System.IO;

namespace DalnoVan.Diagnostics
{
	/// <summary>
	/// The client's trace (ClientTrace.log), written between Start and Stop in the started modes.
	/// </summary>
	public class Tracing
	{
		private const string FileName = "ClientTrace.log";
		private static readonly Tracing instance = new Tracing();

		private readonly object sync = new object();
		private StreamWriter writer;
		private TraceModes modes;

		private Tracing()
		{
		}

		public static Tracing Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Starts tracing in the given modes; a second Start only changes the modes.
		/// </summary>
		public void Start(TraceModes traceModes)
		{
			lock (sync)
			{
				if (writer == null)
				{
					writer = LogFile.Open(null, FileName);
				}
				if ((traceModes & TraceModes.ErrorMessages) != 0 && (modes & TraceModes.ErrorMessages) == 0)
				{
					AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
				}
				else if ((traceModes & TraceModes.ErrorMessages) == 0 && (modes & TraceModes.ErrorMessages) != 0)
				{
					AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
				}
				modes = traceModes;
			}
		}

		public void Stop()
		{
			lock (sync)
			{
				if ((modes & TraceModes.ErrorMessages) != 0)
				{
					AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
				}
				modes = 0;
				if (writer != null)
				{
					writer.Dispose();
					writer = null;
				}
			}
		}

		/// <summary>
		/// Writes a progress message while tracing runs in ProgressMessages mode.
		/// </summary>
		public void TraceMessage(string message)
		{
			Write(TraceModes.ProgressMessages, message);
		}

		private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			Write(TraceModes.ErrorMessages, "Unhandled exception: " + e.ExceptionObject);
		}

		private void Write(TraceModes mode, string text)
		{
			lock (sync)
			{
				if ((modes & mode) != 0)
				{
					writer.WriteLine(LogFile.Entry(text));
				}
			}
		}
	}
}
