using System;
using System.Text.RegularExpressions;
using System.Net;
using System.Data;
using System.Windows.Forms;
using DalnoVan.Utils.Text;
using DalnoVan.Utils.System;
using DalnoVan.WebService.BAService;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Common.Common;

namespace DalnoVan.Views.Wizard.RegistrationWizard
{
	/// <summary>
	/// Summary description for IntroductoryWizardSetupAccountViewPresenter.
	/// </summary>
	public class IntroductoryWizardSetupAccountViewPresenter : IWizardPresenter
	{

		#region declares
		private IIntroductoryWizardSetupAccountView view;
		private RegistrationWizardModel model;
		private RegistrationWizardController controller;

		/// <summary>
		/// Legacy account names: the first character is a digit 1-9, a letter or a hyphen, followed
		/// by 5 to 19 word characters, so 6 to 20 characters in all.
		/// </summary>
		private const string oldUserNameValidationExpression = @"^[1-9a-zA-Z\-]\w{5,19}$";
		/// <summary>
		/// Newer account names start with a digit 1-9 or a letter and may then hold the listed
		/// punctuation and spaces; no upper length is enforced here.
		/// </summary>
		private const string userNameValidationExpression = @"^[1-9a-zA-Z][a-zA-Z0-9!#$%&()+\,\-_.;@`~{}[\] ']+$";

		#endregion


		#region properties
		public IIntroductoryWizardSetupAccountView View
		{
			get { return view; }
			set { view = value; }
		}
		#endregion
		/// <summary>
		/// Called by the view on a specified event, so that the
		/// presenter knows that the view has been fully constructed
		/// and initialized. At this point the presenter can safely
		/// fetch values from the view in order to update itself.
		/// </summary>
		public void OnViewReady()
		{
			View.Localize();
		}

		/// <summary>
		/// Called by the view on a specified event, so that
		/// the presenter are aware that the view is beeing activated.
		/// </summary>
		public void OnViewActivated()
		{
			this.OnRefreshData();
		}

		/// <summary>
		/// Called by the view when it is suitable to refresh
		/// state data in the view.
		/// </summary>
		public void OnRefreshData()
		{
			View.UserName = model.RegistrationSettings.AccountSettings.UserName;
			View.Password = "";
			View.ComputerName = Environment.MachineName;
			// The sign-up link is shown only when it is enabled and the configured link is not
			// empty.
			View.UseRegistrationLink = BAResources.Instance.UseRegistrationLink && BAResources.Instance.RegistrationLink.Length > 0;
		}

		/// <summary>
		/// Proceed to next step when Forward button is pressed
		/// </summary>
		public void OnProceedToNextStep()
		{
			controller.NavigateNextView();
		}

		#region IWizardPresenter Members

		public string ViewTitle
		{
			get
			{
				return ResourceStrings.GetString("LBLACCOUNTINFO");
			}
		}

		public string BackupServiceUrl
		{
			get { return model.RegistrationSettings.BackupServiceUrl; }
		}

		public RegistrationWizardModel Model
		{
			set { model = value; }
		}

		public RegistrationWizardController Controller
		{
			set { controller = value; }
		}

		public bool CanReleaseViewForNextStep()
		{
			// The model is updated before validation, so even a rejected attempt leaves the typed
			// name and password in the model.
			GrabDataFromView();

			// The view's own field checks run first; sign-in and registration are only attempted
			// when they pass.
			return (View.ValidateData() && VerifyData());
		}

		public void GrabDataFromView()
		{
			model.RegistrationSettings.AccountSettings.UserName = View.UserName;
			model.RegistrationSettings.AccountSettings.Password = View.Password;
		}
		#endregion

		private bool VerifyData()
		{
			bool result = false;

			// The format check runs before any network call, so a badly formed name never reaches
			// the service.
			if (!ValidateUserName(View.UserName))
			{
				MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("INVALID_USERNAME"), true);
				return false;
			}

			// try to sign in
			if (!TrySignIn())
				return false;

			// This relies on TrySignIn having succeeded, so the account info is fetched over a
			// signed-in session.
			AccountInfo ai = model.GetAccountInfoFromServer();
			// If account type is group, break and display message
			if (ai.accountType == 0)
			{
				MessageDialogs.ShowWarningMessage(ResourceStrings.GetString("WARNING_GROUP_LOGIN"));
				return false;
			}

			// Check if account is allowed (if business account and win 98/me; break and display message)
			if (!AccountValidator.IsAccountAllowedUnderCurrentWindowds(ai))
			{
				MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("INVALID_WINDOWSVERSION"), true);
				return false;
			}

			// The account checks have passed, but the step still fails if the computer cannot be
			// registered.
			result = true;

			//check if we could add computer to cms
			if (!TryRegisterComputer())
				return false;

			return result;
		}

		private bool ValidateUserName(string userName)
		{
			return ValifateUserNameViaRegex(userName, GetServiceSpecificValidationExpression());
		}

		private string GetServiceSpecificValidationExpression()
		{
			if(!IsNewService())
			{
				return oldUserNameValidationExpression;
			}
			else
			{
				return userNameValidationExpression;
			}
		}

		private bool IsNewService()
		{			
			Version newServiceVersion = new Version(3,8,0,0);
			return (newServiceVersion < model.WebServiceVersion);
		}

		private bool ValifateUserNameViaRegex(string userName, string regex)
		{
			Match m = Regex.Match(userName, regex);
			return m.Success;
		}

		private bool TrySignIn()
		{
			bool result = false;

			// A false return from CheckServer without an exception shows no message; the step
			// simply does not advance.
			BAWebService2 service = this.model.GetWebServiceSecureInstance();

			try
			{
				result = service.CheckServer(Application.ProductVersion);
				// Resets the failed-login marker only when the call did not throw.
				RemoteServiceSettings.Settings.FirstFailedLoginDate = DateTime.MinValue;
			}
			catch (Exception ex)
			{
				if (ex is System.Web.Services.Protocols.SoapException)
				{
					int baseErrCode = 0;
					int subErrCode = 0;

					// Service errors carry a code such as BAWS015002, read as base 015 and sub
					// 002. The code is used only when exactly one such code appears in the
					// exception text; otherwise both parts stay 0.
					Regex rx = new Regex(@"BAWS(?<base>[0-9]{3})(?<sub>[0-9]{3})");
					MatchCollection matches = rx.Matches(ex.ToString());
					if (matches.Count == 1)
					{
						if (matches[0].Groups["base"] != null)
							baseErrCode = int.Parse(matches[0].Groups["base"].ToString());

						if (matches[0].Groups["sub"] != null)
							subErrCode = int.Parse(matches[0].Groups["sub"].ToString());
					}

					// Base 15 with sub 1 or 2 means wrong name or password. Other sub codes under
					// base 15 show no message at all.
					if (baseErrCode == 15)
					{
						if (subErrCode == 1 || subErrCode == 2)
						{
							MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("SIGN_IN_WRONG_USERNAME_OR_PASSWORD"), true);
						}
					}
					else if (ex.Message.IndexOf("WSE560") > -1)
					{
						MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("SIGN_IN_WRONGTIME"), true);
					}
				}
				else if (ex is WebException && ex.Message.StartsWith("The underlying connection was closed"))
				{
					MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("SIGN_IN_NOCONNECTION"), true);
				}
				else
				{
					MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("SIGN_IN_FAILED"), true);
				}
			}

			return result;
		}

		private bool TryRegisterComputer()
		{
			bool result = false;

			try
			{
				// Any exception is treated the same as a zero return: registration failed and the
				// same message is shown.
				if (model.AddThisComputer() != 0)
				{
					result = true;
				}
			}
			catch
			{ }

			if (!result)
				MessageDialogs.ShowInformationMessage(MessageFormat.DoFormat(ResourceStrings.GetString("ADD_COMPUTER_FAILED"), Environment.MachineName), true);


			return result;
		}

	}
}
