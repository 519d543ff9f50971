using System;

namespace DalnoVan.Diagnostics
{
	/// <summary>
	/// What Tracing writes: the messages passed to TraceMessage, and unhandled exceptions.
	/// </summary>
	[Flags]
	public enum TraceModes
	{
		ProgressMessages = 1,
		ErrorMessages = 2
	}
}
