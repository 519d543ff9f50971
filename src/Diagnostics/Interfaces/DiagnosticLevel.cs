namespace DalnoVan.Diagnostics.Interfaces
{
	/// <summary>
	/// Levels of diagnostic entries, from the most important to the most detailed. A service with
	/// threshold T writes the entries of T and of every level above it in this list.
	/// </summary>
	public enum DiagnosticLevel
	{
		ApplicationError,
		Error,
		SystemInfo,
		Minimal,
		Notice,
		Low,
		Medium,
		LogicFlow,
		Source,
		Verbose,
		HARDCORE
	}
}
