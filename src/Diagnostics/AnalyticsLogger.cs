using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace DalnoVan.Diagnostics
{
	/// <summary>
	/// Usage tracking: tracked events are kept until SendDataAsync records them in Analytics.log.
	/// </summary>
	public class AnalyticsLogger
	{
		private const string FileName = "Analytics.log";
		private static readonly object fileLock = new object();

		private readonly List<string> pending = new List<string>();

		public enum AnalyticsEvents
		{
			BandwithOption,
			DataUsageLoad
		}

		/// <summary>
		/// Opens a tracking session; its start is sent with the events.
		/// </summary>
		public void Start()
		{
			Add("Start");
		}

		public void TrackEvent(AnalyticsEvents analyticsEvent, string value)
		{
			Add(analyticsEvent + ": " + value);
		}

		/// <summary>
		/// Records the events tracked since the last send, on a background thread.
		/// </summary>
		public Task SendDataAsync()
		{
			string[] entries;
			lock (pending)
			{
				entries = pending.ToArray();
				pending.Clear();
			}
			return Task.Run(() =>
			{
				if (entries.Length == 0)
				{
					return;
				}
				lock (fileLock)
				{
					using (StreamWriter writer = LogFile.Open(null, FileName))
					{
						foreach (string entry in entries)
						{
							writer.WriteLine(entry);
						}
					}
				}
			});
		}

		private void Add(string text)
		{
			lock (pending)
			{
				pending.Add(LogFile.Entry(text));
			}
		}
	}
}
