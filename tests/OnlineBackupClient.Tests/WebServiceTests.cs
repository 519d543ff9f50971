using System;
using System.IO;
using System.Reflection;
using System.Web.Services.Protocols;
using DalnoVan;
using DalnoVan.Domain;
using DalnoVan.Service.Communication;
using DalnoVan.Utils.System;
using DalnoVan.WebService.BAService;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("CommunicationService")]
    public class WebServiceTests
    {
        private const string Accounts =
            "<accounts><account userName='anna' password='secret' accountType='1' userProfile='BusinessUser' language='EN'>" +
            "<computer id='1' name='ANNA-PC' /></account></accounts>";

        /// <summary>
        /// A model whose registration settings point at the stand-in, as RefreshSettings would set
        /// them from the service's settings.
        /// </summary>
        private static RegistrationWizardModel Model(BAWebServiceStandIn server, string userName, string password)
        {
            RegistrationSettings settings = new RegistrationSettings();
            settings.BackupServiceServerUrl = server.ServerUrl;
            settings.AccountSettings = new AccountSettings(userName, password, string.Empty);
            RegistrationWizardModel model = new RegistrationWizardModel();
            typeof(RegistrationWizardModel).GetField("registrationSettings", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(model, settings);
            return model;
        }

        [Fact]
        public void ModelGetsTheAccountAndRegistersTheComputerButIsRefusedWithAWrongPassword()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(Accounts))
            {
                RegistrationWizardModel model = Model(server, "anna", "secret");

                AccountInfo info = model.GetAccountInfoFromServer();
                Assert.Equal(1, info.accountType);
                Assert.Equal(UserProfileTypes.BusinessUser, info.userProfile);
                Assert.Equal(2, model.AddThisComputer());
                Assert.Equal(2, model.AddThisComputer());
                Assert.Contains("name=\"" + Environment.MachineName + "\"", File.ReadAllText(Path.Combine(server.DataFolder, "accounts.xml")));

                SoapException refused = Assert.ThrowsAny<SoapException>(() => Model(server, "anna", "wrong").GetAccountInfoFromServer());
                Assert.Contains("BAWS015002", refused.Message);
            }
        }

        [Fact]
        public void CommunicationServiceRefreshesOnlyWithTheRightPasswordAndNotesEachResponse()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(Accounts))
            {
                string track = Path.Combine(server.DataFolder, "track");
                CommunicationService.InitCommunicationService("anna", "secret", 10000, server.ServerUrl + "/DalnoVanServices/BAWebService.asmx", track, true);
                Assert.True(CommunicationService.Instance.RefreshService(true));
                Assert.Equal(1, CommunicationService.Service.GetAccountInfo("anna").accountType);
                Assert.Equal(2, File.ReadAllLines(Path.Combine(track, "ServerResponses.log")).Length);

                CommunicationService.InitCommunicationService("anna", "wrong", 10000, server.ServerUrl + "/DalnoVanServices/BAWebService.asmx", track, false);
                Assert.False(CommunicationService.Instance.RefreshService(true));
                Assert.Equal(2, File.ReadAllLines(Path.Combine(track, "ServerResponses.log")).Length);
            }
        }
    }
}
