/*
 * Drives the registration wizard through the client's main window against a BAWebServiceStandIn.
 * It records the active view after each navigation, then checks the recorded path, the reset
 * failed-login date and that the wizard has ended. After MainWindow.Run returns, while the server
 * object is still open, it checks that the server's account data gained this computer.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Scheduler;
using DalnoVan.Facade;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Views.Wizard;
using DalnoVan.Views.Wizard.RegistrationWizard;
using Xunit;

namespace OnlineBackupClient.Tests
{
    /// <summary>
    /// Tests in this xUnit collection never run in parallel. That matters here because the wizard
    /// controller, Controller and the remote settings are all reached through static members.
    /// </summary>
    [Collection("OnlineBackupService")]
    public class RegistrationWizardTests
    {
        /// <summary>
        /// One account with no computer entries yet; the test signs in with its user name and
        /// password, so registration has an account to add this computer to.
        /// </summary>
        private const string Accounts =
            "<accounts><account userName='demo' password='demo' accountType='1' userProfile='HomeUser' language='EN' /></accounts>";

        /// <summary>
        /// Started without an account, the client runs the wizard in its form: sign-in registers
        /// this computer and leads to the key step; a key whose confirmation differs keeps the
        /// wizard there; Back returns; Cancel closes the form and the wizard.
        /// </summary>
        [Fact]
        public void SignInRegistersTheComputerAndAKeyMustBeConfirmedBeforeTheLastStep()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(Accounts))
            {
                MainWindow.Run(server, MainWindow.NewFolder(), new ScheduleTasks(), null, new[] { new MainWindow.Client() }, data =>
                {
                    // A non-default value is set before sign-in, so the later check for
                    // DateTime.MinValue shows that a successful sign-in cleared it.
                    RemoteServiceSettings.Settings.FirstFailedLoginDate = DateTime.Now;
                    RegistrationWizardController wizard = BAApplication.RegistrationWizardController;
                    // One slot per recorded view: start, account, key, key again after the
                    // mismatch, complete, and key after Back.
                    string[] steps = new string[6];
                    steps[0] = Controller.ActiveView;
                    wizard.NavigateNextView();
                    steps[1] = Controller.ActiveView;
                    IntroductoryWizardSetupAccountView account = (IntroductoryWizardSetupAccountView)Controller.GetViewInstance("intro-account");
                    account.UserName = "demo";
                    account.Password = "demo";
                    wizard.NavigateNextView();
                    steps[2] = Controller.ActiveView;

                    IntroductoryWizardEncryptionTypeView key = (IntroductoryWizardEncryptionTypeView)Controller.GetViewInstance("intro-security-key");
                    key.EncryptionKey = "my secret key";
                    // The confirmation differs in its last letter, so Next must leave the key step
                    // active, which steps[3] records.
                    key.textBoxConfirmKey.Text = "my secret kez";
                    key.KeyReminder = "the usual one";
                    wizard.NavigateNextView();
                    steps[3] = Controller.ActiveView;
                    key.textBoxConfirmKey.Text = "my secret key";
                    wizard.NavigateNextView();
                    steps[4] = Controller.ActiveView;
                    // Back from the complete step returns to the key step, not to the account
                    // step.
                    wizard.NavigatePrevView();
                    steps[5] = Controller.ActiveView;
                    wizard.CancelRegistration();

                    // The repeated "intro-security-key" is the Next that the mismatched
                    // confirmation refused.
                    Assert.Equal(new[] { "intro-start", "intro-account", "intro-security-key", "intro-security-key", "intro-complete", "intro-security-key" }, steps);
                    Assert.Equal(DateTime.MinValue, RemoteServiceSettings.Settings.FirstFailedLoginDate);
                    Assert.False(wizard.IsInProgress);
                    return true;
                });
                // Registration must have written a computer element named after this machine into
                // accounts.xml in the server's data folder.
                Assert.Contains("name=\"" + Environment.MachineName + "\"", File.ReadAllText(Path.Combine(server.DataFolder, "accounts.xml")));
            }
        }
    }
}
