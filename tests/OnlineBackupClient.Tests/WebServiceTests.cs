using System;
using DalnoVan.Utils.System;
using DalnoVan.WebService.BAService;
using Microsoft.Web.Services2.Security;
using Microsoft.Web.Services2.Security.Tokens;
using Xunit;

namespace OnlineBackupClient.Tests
{
    public class WebServiceTests
    {
        private const string Accounts =
            "<accounts><account userName='anna' password='secret' accountType='1' userProfile='BusinessUser' language='EN'>" +
            "<computer id='1' name='ANNA-PC' /></account></accounts>";

        private static BAWebService2 Service(BAWebServiceStandIn server, string userName, string password)
        {
            BAWebService2 service = new BAWebService2(server.ServerUrl + "/DalnoVanServices/BAWebService.asmx");
            UsernameToken token = new UsernameToken(userName, password, PasswordOption.SendPlainText);
            service.RequestSoapContext.Security.Tokens.Add(token);
            service.RequestSoapContext.Security.Elements.Add(new MessageSignature(token));
            return service;
        }

        [Fact]
        public void EncryptionKeyIsVerifiedAgainstTheStoredOne()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(Accounts))
            using (BAWebService2 service = Service(server, "anna", "secret"))
            {
                Assert.Equal(DigiNotarKeyVerification.NotStored, SecretKeyService.VerifySecretKey("my key", service));
                SecretKeyService.StoreSecretKey("my key", service);
                Assert.True(service.GetAccountInfo(true).hasEncryptionKey);
                Assert.Equal(DigiNotarKeyVerification.Correct, SecretKeyService.VerifySecretKey("my key", service));
                Assert.Equal(DigiNotarKeyVerification.NotCorrect, SecretKeyService.VerifySecretKey("my kez", service));
            }
        }

        [Fact]
        public void BusinessAccountsAreRefusedOnlyUnderWindows9x()
        {
            AccountInfo business = new AccountInfo { userProfile = UserProfileTypes.BusinessUser };
            AccountInfo home = new AccountInfo { userProfile = UserProfileTypes.HomeUser };
            Assert.False(AccountValidator.IsAccountAllowed(business, PlatformID.Win32Windows));
            Assert.True(AccountValidator.IsAccountAllowed(home, PlatformID.Win32Windows));
            Assert.True(AccountValidator.IsAccountAllowed(business, PlatformID.Win32NT));
        }
    }
}
