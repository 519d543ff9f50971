using DalnoVan.Common.Entities.Settings;
using DalnoVan.Forms;

namespace DalnoVan.Options.Facade
{
	/// <summary>
	/// Opens the options: the options view (OptionsTabView) with its pages, which applies or
	/// undoes the changes itself.
	/// </summary>
	public static class OptionsDialogController
	{
		/// <summary>
		/// Shows the options view and gives false: nothing is saved by this call, so the caller
		/// reloads the settings the view starts from.
		/// </summary>
		public static bool CallOptionsDialog(ServiceSettings serviceSettings)
		{
			Controller.GoTo(TaskConstants.OPTIONS_TASK);
			return false;
		}
	}
}
