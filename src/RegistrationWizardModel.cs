/*
 * Holds the registration data being edited and builds web service clients from it. Settings are
 * loaded lazily from the remote and client configuration, and RefreshSettings replaces them
 * wholesale. Secure clients are new instances carrying one username token and a signature made
 * from it, using the account entered in the wizard. SaveSettings writes the edited values back to
 * the remote settings and persists them. Along the way it makes one server call to fetch the user
 * profile, so valid credentials and URL are needed before saving.
 */
using System;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Service.Communication;
using DalnoVan.WebService.BAService;
using BAWS = DalnoVan.WebService.BAService;
using Microsoft.Web.Services2;
using System.Web.Services.Protocols;
using Microsoft.Web.Services2.Security;
using Microsoft.Web.Services2.Security.Tokens;
using DalnoVan.Entities;
using DalnoVan.Domain;

namespace DalnoVan
{
    public class RegistrationWizardModel
    {
        #region Variables

        DalnoVan.WebService.BAService.BAWebService2 webService;
        RegistrationSettings registrationSettings;

        #endregion

        #region Properties

        /// <summary>
        /// Instance of the webservice used
        /// </summary>
        public DalnoVan.WebService.BAService.BAWebService2 WebService
        {
            get
            {
                // The cached client is rebuilt whenever the settings URL differs from its Url, so
                // a server address edited in the wizard takes effect on the next access.
                if (webService == null || RegistrationSettings.BackupServiceUrl != webService.Url)
                {
                    webService = GetWebServiceInstance();
                }
                return webService;
            }
        }

        public RegistrationSettings RegistrationSettings
        {
            get
            {
                // Loads from config on first use only; later edits stay in this object until
                // RefreshSettings replaces it.
                if (registrationSettings == null)
                {
                    RefreshSettings();
                }
                return registrationSettings;
            }
        }

        /// <summary>
        /// Webservice version
        /// </summary>
        public Version WebServiceVersion
        {
            get
            {
                // Each access asks the server again and parses the returned string with the
                // Version constructor.
                return new Version(RetryProcessHelper.GetWebserviceVersion(this.WebService));
            }
        }

        public bool HasEncryptionKey
        {
            get
            {
                // Makes a fresh authenticated server call on every read; nothing is cached.
                return GetWebServiceSecureInstance().GetAccountInfo(true).hasEncryptionKey;
            }
        }

        #endregion

        #region Methods

        #region Webservice

        /// <summary>
        /// Builds a new client each call with the current URL and the configured timeout, and keeps
        /// no reference to it.
        /// </summary>
        public DalnoVan.WebService.BAService.BAWebService2 GetWebServiceInstance()
        {
            DalnoVan.WebService.BAService.BAWebService2 result = new DalnoVan.WebService.BAService.BAWebService2(RegistrationSettings.BackupServiceUrl);

            result.Timeout = ServiceSettingsEngine.Instance.Settings.ServiceTimeOut;
            result.RequestSoapContext.Security.Timestamp.TtlInSeconds = -1;

            return result;
        }

        /// <summary>
        /// Get webservice object with username and password tokens
        /// </summary>
        /// <returns>Instance of webservice with tokens added</returns>
        public DalnoVan.WebService.BAService.BAWebService2 GetWebServiceSecureInstance()
        {
            // Uses the account currently held in the wizard settings, with the password sent as
            // plain text in the token.
            return GetWebServiceSecureInstance(RegistrationSettings.AccountSettings.UserName, RegistrationSettings.AccountSettings.Password, PasswordOption.SendPlainText);
        }

        /// <summary>
        /// Get WebService object with usename and password tokens
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="passwordOption"></param>
        /// <returns>Webservice with tokens added</returns>
        public DalnoVan.WebService.BAService.BAWebService2 GetWebServiceSecureInstance(string userName, string password, PasswordOption passwordOption)
        {
            DalnoVan.WebService.BAService.BAWebService2 webServiceInstance = GetWebServiceInstance();

            UsernameToken tok = new UsernameToken(userName, password, passwordOption);

            // Existing tokens and security elements are both cleared, so the request carries
            // exactly one token and one signature.
            if (webServiceInstance.RequestSoapContext.Security.Tokens.Count > 0)
            {
                // tokens are cut down when this is not done
                webServiceInstance.RequestSoapContext.Security.Tokens.Clear();
                webServiceInstance.RequestSoapContext.Security.Elements.Clear();
            }

            webServiceInstance.RequestSoapContext.Security.Tokens.Add(tok);
            // The signature is built from the same token just added.
            webServiceInstance.RequestSoapContext.Security.Elements.Add(new MessageSignature(tok));

            return webServiceInstance;
        }

        /// <summary>
        /// Return AccountInfo from Server. In some cases server can change Account Information (userName for example)
        /// </summary>
        /// <returns>Account Information</returns>
        public BAWS.AccountInfo GetAccountInfoFromServer()
        {
            return GetWebServiceSecureInstance().GetAccountInfo(RegistrationSettings.AccountSettings.UserName);
        }

        public int AddThisComputer()
        {
            // Registers this machine under its environment machine name and returns the server's
            // integer result.
            return GetWebServiceSecureInstance().AddComputer(System.Environment.MachineName);
        }

        #endregion

        public void ChangeDefaultLaungage()
        {
            GetWebServiceSecureInstance().ChangeDefaultLaungage(RegistrationSettings.LanguageType);
        }

        /// <summary>
        /// Discards any unsaved wizard edits; language, service URL and account (user name,
        /// password, secret key) are copied from the current configuration.
        /// </summary>
        public void RefreshSettings()
        {
            registrationSettings = new RegistrationSettings();
            registrationSettings.Language = ClientSettingsEngine.Instance.Settings.Language;            
            registrationSettings.BackupServiceUrl = RemoteServiceSettings.Settings.webref;
            registrationSettings.AccountSettings = new AccountSettings(RemoteServiceSettings.Settings.Account.UserName,
                RemoteServiceSettings.Settings.Account.Password, RemoteServiceSettings.Settings.Account.SecretKey);
        }

        public void SaveSettings()
        {
            // The credentials are copied first, while the profile lookup below authenticates with
            // the model's own credentials.
            RemoteServiceSettings.Settings.Account.UserName = RegistrationSettings.AccountSettings.UserName;
            RemoteServiceSettings.Settings.Account.Password = RegistrationSettings.AccountSettings.Password;

            RemoteServiceSettings.Settings.UserProfileValidated = true;
            // Requires a successful server call. If it throws, RemoteServiceSettings.Update is
            // never reached, and only the assignments above have been applied in memory.
            RemoteServiceSettings.Settings.UserProfile = GetAccountInfoFromServer().userProfile;

            RemoteServiceSettings.Settings.Account.SecretKey = RegistrationSettings.AccountSettings.SecretKey;
            RemoteServiceSettings.Settings.webref = RegistrationSettings.BackupServiceUrl;
            
            // Reads the field directly; it is already set because the RegistrationSettings
            // property was used above.
            RemoteServiceSettings.Settings.Language = registrationSettings.Language;
            RemoteServiceSettings.Update();
        } 

        #endregion
    }
}
