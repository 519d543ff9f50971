/*
 * An options page with one checkbox that mirrors RemoteServiceSettings.Settings.VSSEnabled and a
 * localized description box. The constructor loads the stored value into the checkbox, and each
 * user change writes it back and raises OnOptionsChanged. Localize disables the checkbox on older
 * Windows versions.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DalnoVan.Options
{
	/// <summary>
	/// Summary description for VSSSettings.
	/// </summary>
	public class VSSSettings : BaseOptionsForm
	{
		#region Attributes
		private System.Windows.Forms.Panel MainPanel;
		private System.Windows.Forms.CheckBox VSSEnabled;
		private System.Windows.Forms.Label lblDescriptionVSS;
		private System.Windows.Forms.GroupBox gbInfoBox;
		private System.ComponentModel.Container components = null;
		#endregion
		
		#region Methods

		/// <summary>
		/// Default constructor
		/// </summary>
		public VSSSettings()
		{
			InitializeComponent();

			Localize();

			// Runs after the handler is attached, but the handler sees the checkbox already equal
			// to the stored value and does nothing.
			VSSEnabled.Checked = RemoteServiceSettings.Settings.VSSEnabled;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			MainPanel = new System.Windows.Forms.Panel();
			VSSEnabled = new System.Windows.Forms.CheckBox();
			gbInfoBox = new System.Windows.Forms.GroupBox();
			lblDescriptionVSS = new System.Windows.Forms.Label();
			MainPanel.SuspendLayout();
			gbInfoBox.SuspendLayout();
			SuspendLayout();
			// 
			// MainPanel
			// 
			MainPanel.Controls.Add(gbInfoBox);
			MainPanel.Controls.Add(VSSEnabled);
			MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			MainPanel.Location = new System.Drawing.Point(0, 0);
			MainPanel.Name = "MainPanel";
			MainPanel.Size = new System.Drawing.Size(360, 326);
			MainPanel.TabIndex = 0;
			// 
			// VSSEnabled
			// 
			VSSEnabled.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			VSSEnabled.Font = new System.Drawing.Font("Tahoma", 8.25F);
			VSSEnabled.Location = new System.Drawing.Point(16, 16);
			VSSEnabled.Name = "VSSEnabled";
			VSSEnabled.Size = new System.Drawing.Size(280, 16);
			VSSEnabled.TabIndex = 1;
			VSSEnabled.Text = "Enable Volume Shadow Copy";
			VSSEnabled.CheckedChanged += new System.EventHandler(VSSCheckBox_CheckedChanged);
			// 
			// gbInfoBox
			// 
			gbInfoBox.Controls.Add(lblDescriptionVSS);
			gbInfoBox.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			gbInfoBox.Location = new System.Drawing.Point(8, 112);
			gbInfoBox.Name = "gbInfoBox";
			gbInfoBox.Size = new System.Drawing.Size(336, 192);
			gbInfoBox.TabIndex = 4;
			gbInfoBox.TabStop = false;
			gbInfoBox.Text = "Info";
			// 
			// lblDescriptionVSS
			// 
			lblDescriptionVSS.Dock = System.Windows.Forms.DockStyle.Fill;
			lblDescriptionVSS.ForeColor = System.Drawing.SystemColors.ControlText;
			lblDescriptionVSS.Location = new System.Drawing.Point(3, 16);
			lblDescriptionVSS.Name = "lblDescriptionVSS";
			lblDescriptionVSS.Size = new System.Drawing.Size(330, 173);
			lblDescriptionVSS.TabIndex = 4;
			lblDescriptionVSS.Text = "Volume Shadow Copy (VSS)";
			// 
			// VSSSettings
			// 
			ClientSize = new System.Drawing.Size(360, 326);
			Controls.Add(MainPanel);
			Name = "VSSSettings";
			Text = "VSSSettings";
			MainPanel.ResumeLayout(false);
			gbInfoBox.ResumeLayout(false);
			ResumeLayout(false);
		}

		private void Localize()
		{
			this.VSSEnabled.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("VSS_ENABLED_OPTION");
			this.lblDescriptionVSS.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("VSS_DESCRIPTION");
			this.gbInfoBox.Text = DalnoVan.Resources.Constants.Language.ResourceStrings.GetString("INFORMATION");
				
			int OSmajor = Environment.OSVersion.Version.Major;
			int OSminor = Environment.OSVersion.Version.Minor;

			// Version 4.x or 5.0 disables the checkbox; 5.1 and later leave it enabled.
			if (OSmajor < 5 || ((OSmajor == 5) && (OSminor == 0)))
			{
				this.VSSEnabled.Enabled = false;
			}
		}

		private void VSSCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// The comparison keeps an unchanged value from raising OnOptionsChanged.
			if (RemoteServiceSettings.Settings.VSSEnabled != VSSEnabled.Checked) 
			{
				RemoteServiceSettings.Settings.VSSEnabled = VSSEnabled.Checked;
				OnOptionsChanged();
			}
		}
		#endregion
	}
}
