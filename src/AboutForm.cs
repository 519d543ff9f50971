/*
 * Shows the program version, an edition derived from the remote service's user profile, the
 * automatic backup status from the tasks manager, and the software update status. The constructor
 * localizes and fills the labels once, then subscribes to the update manager, the application
 * subject, account changes and task loading; Dispose in the designer part removes the same four
 * subscriptions. Account changes reload the service settings and rebind the edition on the UI
 * thread, and task loading reruns the full fill. The two update status labels sit at the same
 * spot, and ShowNewVersionAvailablePanel makes exactly one of them visible: plain text, or a link
 * that starts the update.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using DalnoVan.Explorer.BrowsableTreeView;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.WebService.BAService;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Interfaces;
using DalnoVan.Facade;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Resources;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Entities;
using DalnoVan.VSS;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan
{
    /// <summary>
    /// Summary description for AboutForm.
    /// </summary>
    internal partial class AboutForm : UserControl, IObserver
    {
        /// <summary>
        /// Cached delegate for BindEditionLabel, run through lblEdition.Invoke when the account
        /// changes.
        /// </summary>
        MethodInvoker guiUpdate = null;

        #region Constructor
        
        public AboutForm( )
        {
            InitializeComponent();
            Localize();
            AboutForm_Load();
            ShowHideCopyright();

            // Must be set before the AccountChanged subscription below, because that handler
            // invokes this delegate.
            guiUpdate = new MethodInvoker(this.BindEditionLabel);

            Singleton<UpdateManager>.Instance.Attach(this);
            BAApplication.Subject.Attach(this);

            Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AccountInfoManager.AccountChanged += new AccountChangedHandler(Instance_AccountChanged);
            Singleton<FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.TasksLoaded += new DalnoVan.Known.Objects.Framework.Action(TasksManager_TasksLoaded);
        }
        #endregion

        #region Its hapend methods
        
        private void ShowHideCopyright()
        {
            bool usePoweredByFlag = BAResources.Instance.UsedPoweredByLogo;
            if (!usePoweredByFlag)
            {
                lblCopyright.Visible = false;
            }
        }

        private void TasksManager_TasksLoaded()
        {
            // Rerunning the full fill replaces the loading text of the backup label with on or
            // off.
            AboutForm_Load();
        }

        private void Instance_AccountChanged(IAccountInfo newAccount)
        {
            // Settings are reloaded first so the binding reads the new account's profile; Invoke
            // then runs it synchronously on the thread that owns lblEdition.
            RemoteServiceSettings.Load();
            lblEdition.Invoke(guiUpdate);
        }

        #endregion

        #region Binding
        
        private void BindEditionLabel()
        {
            // BusinessClient shows Workstation Edition, AdvancedClient shows Server Edition, and
            // any other profile clears the label.
            switch (RemoteServiceSettings.Settings.UserProfile)
            {
                case UserProfileTypes.BusinessClient:
                    lblEdition.Text = "Workstation Edition";
                    break;
                case UserProfileTypes.AdvancedClient:
                    lblEdition.Text = "Server Edition";
                    break;
                default:
                    lblEdition.Text = String.Empty;
                    break;
            }
        }
        #endregion

        #region Gui
        public void AboutForm_Load()
        {
            lblVersion.Text = Application.ProductVersion;

            BindEditionLabel();

            ShowNewVersionAvailablePanel();

            // Until tasks are loaded the label shows a loading text; afterwards it shows on when
            // IsAllTasksActive returns true and off otherwise.
            if (DalnoVan.Known.Objects.Framework.Singleton<FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.IsTasksLoaded())
            {
                lblAutomaticBackup.Text = DalnoVan.Known.Objects.Framework.Singleton<FactoryManager>.Instance.RemoteObjectsFactory.TasksManager.IsAllTasksActive() ? ResourceStrings.GetString("STATUSON") : ResourceStrings.GetString("STATUSOFF");
            }
            else
            {
                lblAutomaticBackup.Text = ResourceStrings.GetString("LOADINGTASKS");
            }

            // The ratio compares the auto-scale size of an 8.25-point font in the current family
            // with that of the current font. With the designer's 8.25-point Tahoma both sizes
            // match, both ratios are 1 and nothing is scaled.
            float scaleFactor = 8.25f;
            Font newFont = new Font(Font.Name, scaleFactor);
            SizeF NewFontSize = Form.GetAutoScaleSize(newFont);
            SizeF OldFontSize = Form.GetAutoScaleSize(Font);
            ScaleChilds(this, NewFontSize.Width / OldFontSize.Width, NewFontSize.Height / OldFontSize.Height);
        }

        private void ShowNewVersionAvailablePanel()
        {
            bool updateAvailable = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.SoftwareUpdater.IsUpdateAvailable;

            // Both labels are reset to the plain-text state first, so each call overrides whatever
            // an earlier call left visible.
            lblValueStatus.Visible = true;
            lblLinkValueStatus.Visible = false;

            if (updateAvailable)
            {
                lblValueStatus.Visible = false;
                lblLinkValueStatus.Visible = true;
                return;
            }
            else if (Singleton<ServiceSettingsEngine>.Instance.Settings.UpdateAutomatically)
            {
                lblValueStatus.Text = ResourceStrings.GetString("NEWVERSIONINSTALLAUTOMATICALLY");
                return;
            }

            lblValueStatus.Text = ResourceStrings.GetString("NONEWVERSION");
        }

        private void ScaleChilds(Control ParentControl, float RatioX, float RatioY)
        {
            foreach (Control ChildControl in ParentControl.Controls)
            {
                // Control.Scale also scales each child's own controls, so only the direct children
                // of ParentControl are visited.
                if ((1 != RatioX) || (1 != RatioY))
                {
                    ChildControl.Scale(RatioX, RatioY);
                }
            }
        }
        #endregion

        #region Localize
        
        private void Localize()
        {
            lblLinkValueStatus.Text = ResourceStrings.GetString("NEWVERSIONAVAILABLE_LINK");
            lblWarning.Text = ResourceStrings.GetString("LBLWARNING");
            lblCopyright.Text = ResourceStrings.GetString("LBLCOPYRIGHT");
            lblVersionHeading.Text = ResourceStrings.GetString("VERSIONHEADER");
            lblAutomaticBackupHeading.Text = ResourceStrings.GetString("LBLAUTOMATICBACKUP").Trim();
            lblStatus.Text = ResourceStrings.GetString("STATUSHEADER") + ":";
        }
        #endregion
        
        #region Events

        private void lblLinkValueStatus_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a left-button press arms the link; a right or middle press leaves the flag
            // false, so LinkClicked then does nothing.
            m_acceptLinkclick = e.Button == MouseButtons.Left;
        }

        private void lblLinkValueStatus_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (m_acceptLinkclick)
            {
                Singleton<UpdateManager>.Instance.StartUpdateProcess();
            }
            // Cleared after every click, so the next activation needs a new left-button press.
            m_acceptLinkclick = false;
        }

        private void MainPanel_SizeChanged(object sender, EventArgs e)
        {
            // Keeps both long labels 22 pixels narrower than the white panel so their text wraps
            // inside it as it resizes.
            lblWarning.Width = panel1.Width - 22;
            lblCopyright.Width = panel1.Width - 22;
        }
        #endregion        

        #region Interfaces implementation

        #region Implementation of IObserver

        void IObserver.Update(ISubject subject, string mode, object data)
        {
            // Logs the type name and the mode at logic-flow level before dispatching.
            DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.LogicFlow, new object[] { GetType().ToString(), mode }, "");

            // Only the new-version notification is handled; other modes and the data argument are
            // ignored.
            switch (mode)
            {
                case "newversion-available":
                    this.ShowNewVersionAvailablePanelSafe();
                    break;
                default:
                    break;
            }
        }

        private void ShowNewVersionAvailablePanelSafe()
        {
            MethodInvoker updateAvailableMethodInvoker = null;

            // From a non-UI thread the refresh is posted with BeginInvoke, and only if the panel's
            // handle exists, otherwise the notification is dropped; on the UI thread it runs
            // directly.
            if (MainPanel.InvokeRequired)
            {
                if (MainPanel.IsHandleCreated)
                {
                    MainPanel.BeginInvoke(updateAvailableMethodInvoker ?? (updateAvailableMethodInvoker = delegate { this.ShowNewVersionAvailablePanel(); }));
                }
            }
            else
            {
                this.ShowNewVersionAvailablePanel();
            }
        }

        #endregion

        #endregion
    }
}
