using System.Windows.Forms;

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
		/// Gives false, as nothing is saved by this call, so the caller reloads the settings; the
		/// options view is shown after that (posted to the main form), so that its pages start
		/// from the reloaded settings.
		/// </summary>
		public static bool CallOptionsDialog(ServiceSettings serviceSettings)
		{
			Controller.MainForm.BeginInvoke(new MethodInvoker(delegate { Controller.GoTo(TaskConstants.OPTIONS_TASK); }));
			return false;
		}
	}
}
