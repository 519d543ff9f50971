using System.Linq;
using System.Text;

using DalnoVan.Resources;
using DalnoVan.Utils.System;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
	public class IntroductoryWizardViewPresenter : IWizardPresenter
	{
		#region properties

		private IIntroductoryWizardView view;

		public IIntroductoryWizardView View
		{
			get { return view; }
			set { view = value; }
		}
		#endregion

		#region construct destruct

		#endregion

		#region methods
		/// <summary>
		/// Called by the view on a specified event, so that the
		/// presenter knows that the view has been fully constructed
		/// and initialized. At this point the presenter can safely
		/// fetch values from the view in order to update itself.
		/// </summary>
		public void OnViewReady()
		{
			View.Localize();
			// Unlike the account step, visibility depends on the enabled flag alone, so the link
			// can show even when no address is configured.
			View.UseRegistrationLink = BAResources.Instance.UseRegistrationLink;
		}
		#endregion
		#region IWizardPresenter Members

		public string ViewTitle
		{
			get
			{
				return ResourceStrings.GetString("LBLTHANKYOU");
			}
		}

		public RegistrationWizardModel Model
		{
			// This step keeps no model or controller; assignments are accepted and discarded.
			set { ; }
		}

		public RegistrationWizardController Controller
		{
			set { ; }
		}
		#endregion

		#region IWizardPresenter Members


		/// <summary>
		/// Nothing to validate on the welcome page, so the wizard may always move on.
		/// </summary>
		public bool CanReleaseViewForNextStep()
		{
			return true;
		}

		public void GrabDataFromView()
		{
			//nothing to grab
		}
		#endregion

		public void OnOpenRegistrationLink()
		{
			Win32.Navigate(BAResources.Instance.RegistrationLink);
		}
	}
}
