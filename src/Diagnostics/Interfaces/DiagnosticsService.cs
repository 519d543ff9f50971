using System;
using System.IO;

namespace DalnoVan.Diagnostics.Interfaces
{
	/// <summary>
	/// The client's diagnostics log (ClientDiagnostics.log): writes the entries at or above its
	/// threshold level and drops the more detailed ones.
	/// </summary>
	public class DiagnosticsService
	{
		private const string FileName = "ClientDiagnostics.log";
		private static readonly object creation = new object();
		private static DiagnosticsService instance;

		private readonly object sync = new object();
		private readonly string folder;
		private StreamWriter writer;

		/// <param name="folder">Folder of the log; null for the client's application data folder.</param>
		internal DiagnosticsService(DiagnosticLevel level, string folder)
		{
			Level = level;
			this.folder = folder;
		}

		/// <summary>
		/// The threshold: the most detailed level written.
		/// </summary>
		public DiagnosticLevel Level { get; }

		/// <summary>
		/// The current service; until ForceCreateDiagnosticsService runs, one that writes errors only.
		/// </summary>
		public static DiagnosticsService Instance
		{
			get
			{
				lock (creation)
				{
					if (instance == null)
					{
						instance = new DiagnosticsService(DiagnosticLevel.Error, null);
					}
					return instance;
				}
			}
		}

		public static DiagnosticsService GetDiagnosticsService()
		{
			return Instance;
		}

		/// <summary>
		/// Replaces the current service: with diagnostics on (the Diagnostics setting) every level is
		/// written, otherwise errors only.
		/// </summary>
		public static void ForceCreateDiagnosticsService(bool diagnostics)
		{
			DiagnosticsService created = new DiagnosticsService(diagnostics ? DiagnosticLevel.HARDCORE : DiagnosticLevel.Error, null);
			lock (creation)
			{
				if (instance != null)
				{
					instance.Exit();
				}
				instance = created;
			}
		}

		public void ReportDiaganostigInformation(DiagnosticLevel level, object[] arguments, params string[] texts)
		{
			Write(level, string.Join(" ", texts), arguments);
		}

		public void ReportDiaganostigInformation(DiagnosticLevel level, object[] arguments, Exception exception)
		{
			Write(level, exception.ToString(), arguments);
		}

		public void ReportDiaganostigInformation(DiagnosticLevel level, params object[] arguments)
		{
			Write(level, string.Empty, arguments);
		}

		public void Log(DiagnosticLevel level, string text)
		{
			Write(level, text, null);
		}

		/// <summary>
		/// Closes the log file; a later entry opens it again.
		/// </summary>
		public void Exit()
		{
			lock (sync)
			{
				if (writer != null)
				{
					writer.Dispose();
					writer = null;
				}
			}
		}

		private void Write(DiagnosticLevel level, string text, object[] arguments)
		{
			if (level > Level)
			{
				return;
			}
			string line = "[" + level + "] " + text;
			if (arguments != null && arguments.Length > 0)
			{
				line += " (" + string.Join(", ", arguments) + ")";
			}
			lock (sync)
			{
				if (writer == null)
				{
					writer = LogFile.Open(folder, FileName);
				}
				writer.WriteLine(LogFile.Entry(line));
			}
		}
	}
}
