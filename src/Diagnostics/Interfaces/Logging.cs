using System;

namespace DalnoVan.Diagnostics.Interfaces
{
	/// <summary>
	/// Writes errors to the backup service's log (DalnoVan.Logging.Instance).
	/// </summary>
	public class Logging
	{
		private static readonly Logging instance = new Logging();

		public static Logging Instance
		{
			get { return instance; }
		}

		public void LogError(Exception exception)
		{
			LogError(exception.Message, exception);
		}

		public void LogError(string message, Exception exception)
		{
			DalnoVan.Logging.Instance.LogError(message, exception);
		}
	}
}
