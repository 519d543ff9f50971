/*
 * Options page with one check box that turns MAPI backup on or off. The constructor first probes
 * the MAPI wrapper's prerequisites. Any exception disables the box, forces the global ActivateMAPI
 * setting to false and shows the reason in the info group box. When the user toggles the box, the
 * handler writes the new value to the shared settings, marks them changed and raises
 * OnOptionsChanged. Attach and Detach pass observers on to an internal notifier.
 */
using DalnoVan.Resources.Constants.Language;
using MAPIPlugin.Helpers;
using System;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.webservice;
using ZipLib.Zip;
using DalnoVan.Interfaces;
using DalnoVan.Utils;
using DalnoVan.Diagnostics;
using MAPIPlugin.Wrapper;

namespace DalnoVan.Options
{
    public class MAPISettings : BaseOptionsForm
    {
        private System.Windows.Forms.Panel MainPanel;

        private System.Windows.Forms.GroupBox gbInfoBox;

        private readonly INotifier notifier;

        private Label MAPIComment_Label;

        private CheckBox ActivateMAPIBackup_Check;
        private System.ComponentModel.Container components;

        public MAPISettings()
        {
            // The notifier is named after the runtime type; Attach and Detach reach it through an
            // ISubject cast.
            notifier = new Subject(this.GetType().ToString());

            InitializeComponent();
            Localize();

            // sReason stays empty only if both checks return without throwing, and its length
            // alone decides whether the check box is enabled.
            string sReason = "";
            string sLog = "";
            try
            {
                // The wrapper is built from the shared admin account and batch size and is
                // disposed right after the two checks.
                using (Mapi33Wrapper msw = new Mapi33Wrapper(RemoteServiceSettings.Settings.Exchange2007AdminAccount
                                       , RemoteServiceSettings.Settings.FolderLevelMailBatchSize))
                {
                    msw.CheckFor64Bits();
                    msw.CheckPrerequisites(false, "");
                }
            }
            catch (BAMAPIException bamEx)
            {
                // With BAMessage "X" and Message "Y" the reason becomes "X - Y" and only "X" is
                // logged; with an empty BAMessage both are just "Y".
                if (bamEx.BAMessage.Length > 0)
                {
                    sReason = bamEx.BAMessage + " - ";
                    sLog = bamEx.BAMessage;
                }
                else
                {
                    sLog = bamEx.Message;
                }

                sReason += bamEx.Message;
                // Write to log file
                Logging.Instance.LogError(sLog, bamEx);
            }
            catch (BAMAPIConfigurationException bamConEx)
            {
                if (bamConEx.BAMessage.Length > 0)
                {
                    sReason = bamConEx.BAMessage + " - ";
                    sLog = bamConEx.BAMessage;
                }
                else
                {
                    sLog = bamConEx.Message;
                }

                sReason += bamConEx.Message;
                // Write to log file
                Logging.Instance.LogError(sLog, bamConEx);

            }
            catch (Exception ex)
            {
                sReason = ex.Message;
                // Write to log file
                Logging.Instance.LogError(sReason, ex);
            }

            // On failure the saved setting is overwritten with false before the box is synced, so
            // the box below ends up unchecked.
            ActivateMAPIBackup_Check.Enabled = (sReason.Length == 0);
            if (sReason.Length > 0)
            {
                RemoteServiceSettings.Settings.ActivateMAPI = false;

                MAPIComment_Label.Text = sReason;
            }

            // Set state of check box being aware that on check event is handled
            if (ActivateMAPIBackup_Check.Checked == RemoteServiceSettings.Settings.ActivateMAPI)
            {
                ActivateMAPIBackup_Check_CheckedChanged(ActivateMAPIBackup_Check, null);
            }
            else
            {
                // Assigning a different value raises CheckedChanged, but the handler then finds
                // the setting already equal to Checked, so nothing is flagged as changed.
                ActivateMAPIBackup_Check.Checked = RemoteServiceSettings.Settings.ActivateMAPI;
            }

            // The info box is visible only when the probe failed and the label holds the reason.
            gbInfoBox.Visible = !ActivateMAPIBackup_Check.Enabled;
        }

        protected override void Dispose(bool disposing)
        {
            // components can be null here because InitializeComponent never assigns it.
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.MainPanel = new System.Windows.Forms.Panel();
            this.gbInfoBox = new System.Windows.Forms.GroupBox();
            this.MAPIComment_Label = new System.Windows.Forms.Label();
            this.ActivateMAPIBackup_Check = new System.Windows.Forms.CheckBox();
            this.MainPanel.SuspendLayout();
            this.gbInfoBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainPanel
            // 
            this.MainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.MainPanel.BackColor = System.Drawing.SystemColors.Control;
            this.MainPanel.Controls.Add(this.gbInfoBox);
            this.MainPanel.Controls.Add(this.ActivateMAPIBackup_Check);
            this.MainPanel.Location = new System.Drawing.Point(0, 0);
            this.MainPanel.Name = "MainPanel";
            this.MainPanel.Size = new System.Drawing.Size(360, 326);
            this.MainPanel.TabIndex = 0;
            // 
            // gbInfoBox
            // 
            this.gbInfoBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbInfoBox.Controls.Add(this.MAPIComment_Label);
            this.gbInfoBox.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.gbInfoBox.Location = new System.Drawing.Point(8, 112);
            this.gbInfoBox.Name = "gbInfoBox";
            this.gbInfoBox.Size = new System.Drawing.Size(336, 192);
            this.gbInfoBox.TabIndex = 4;
            this.gbInfoBox.TabStop = false;
            this.gbInfoBox.Text = "Info";
            // 
            // MAPIComment_Label
            // 
            this.MAPIComment_Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MAPIComment_Label.ForeColor = System.Drawing.SystemColors.ControlText;
            this.MAPIComment_Label.Location = new System.Drawing.Point(3, 16);
            this.MAPIComment_Label.Name = "MAPIComment_Label";
            this.MAPIComment_Label.Size = new System.Drawing.Size(330, 173);
            this.MAPIComment_Label.TabIndex = 4;
            this.MAPIComment_Label.Text = "MAPISettingsComment";
            // 
            // ActivateMAPIBackup_Check
            // 
            this.ActivateMAPIBackup_Check.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ActivateMAPIBackup_Check.BackColor = System.Drawing.SystemColors.Control;
            this.ActivateMAPIBackup_Check.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ActivateMAPIBackup_Check.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.ActivateMAPIBackup_Check.Location = new System.Drawing.Point(16, 16);
            this.ActivateMAPIBackup_Check.Name = "ActivateMAPIBackup_Check";
            this.ActivateMAPIBackup_Check.Size = new System.Drawing.Size(336, 16);
            this.ActivateMAPIBackup_Check.TabIndex = 1;
            this.ActivateMAPIBackup_Check.Text = "Activate MAPI backup";
            this.ActivateMAPIBackup_Check.CheckedChanged += new System.EventHandler(this.ActivateMAPIBackup_Check_CheckedChanged);
            // 
            // MAPISettings
            // 
            this.ClientSize = new System.Drawing.Size(360, 326);
            this.Controls.Add(this.MainPanel);
            this.Name = "MAPISettings";
            this.Text = "MAPI Settings";
            this.MainPanel.ResumeLayout(false);
            this.gbInfoBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public void Attach(IObserver observer)
        {
            ((ISubject)notifier).Attach(observer);
        }

        public void Detach(IObserver observer)
        {
            ((ISubject)notifier).Detach(observer);
        }

        /// <summary>
        /// Set the desired language
        /// </summary>
        private void Localize()
        {
            // These resource lookups replace the designer's fixed English texts, so Localize must
            // run after InitializeComponent.
            ActivateMAPIBackup_Check.Text = ResourceStrings.GetString("ACTIVATE_MAPI_BACKUP");
            gbInfoBox.Text = ResourceStrings.GetString("INFORMATION");
        }

        /// <summary>
        /// Change global variable once check box is changed.
        /// </summary>
        private void ActivateMAPIBackup_Check_CheckedChanged(object sender, EventArgs e)
        {
            // Change the global property
            if (RemoteServiceSettings.Settings.ActivateMAPI != ActivateMAPIBackup_Check.Checked)
            {
                // The flag and the event fire only on a real change, and turning the box back
                // never clears MAPISettingsChanged.
                RemoteServiceSettings.Settings.ActivateMAPI = ActivateMAPIBackup_Check.Checked;

                // Flag that settings changed, so settings can be saved
                RemoteServiceSettings.Settings.MAPISettingsChanged = true;
                OnOptionsChanged();
            }
        }
    }
}
