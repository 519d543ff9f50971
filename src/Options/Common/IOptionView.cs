namespace DalnoVan.Options.Common
{
	/// <summary>
	/// A view holding options pages whose edits are applied or undone together.
	/// </summary>
	public interface IOptionView
	{
		/// <summary>Stores the edited settings and carries out what they change.</summary>
		void ApplyChanges();

		/// <summary>Drops the edits and shows the stored settings again.</summary>
		void UndoChanges();
	}
}
