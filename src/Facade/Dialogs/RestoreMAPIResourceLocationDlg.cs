/*
 * Shows a resource name above two radio choices and ends with OK or Cancel through the buttons'
 * DialogResult values. New item is checked by default, so pressing Enter at once accepts it. The
 * chosen option is held only in the radio buttons' Checked state.
 */
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Facade.Dialogs
{
    /// <summary>
    /// Asks where a mailbox resource is restored to, as a new item or over the original, before
    /// its restore starts. OK goes on, Cancel stops the restore.
    /// </summary>
    public class RestoreMAPIResourceLocationDlg : Form
    {
        private Label lblResource;
        private GroupBox gbLocation;
        private RadioButton radioNewItem;
        private RadioButton radioOriginal;
        private Button btnOk;
        private Button btnCancel;

        public RestoreMAPIResourceLocationDlg(string resourceName)
        {
            InitializeComponent();
            Localize();
            // The label is bold, one line tall and uses AutoEllipsis, so a long name is cut short
            // with an ellipsis instead of wrapping.
            lblResource.Text = resourceName;
        }

        private void Localize()
        {
            Icon = BAResources.Instance.GetTrayIcon("App.ico");
            Text = ResourceStrings.GetString("RESTOREMAPILOCATION_TITLE");
            gbLocation.Text = ResourceStrings.GetString("DIALOG_RESTORE_MAPI");
            radioNewItem.Text = ResourceStrings.GetString("RESTORELOCATIONMAPINEWITEM");
            radioOriginal.Text = ResourceStrings.GetString("RESTORELOCATIONMAPIORIGINAL");
            btnOk.Text = ResourceStrings.GetString("BTNOK");
            btnCancel.Text = ResourceStrings.GetString("CANCELBUTTON");
        }

        private void InitializeComponent()
        {
            this.lblResource = new Label();
            this.gbLocation = new GroupBox();
            this.radioNewItem = new RadioButton();
            this.radioOriginal = new RadioButton();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.gbLocation.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblResource
            // 
            this.lblResource.AutoEllipsis = true;
            this.lblResource.Font = new Font("Tahoma", 8.25F, FontStyle.Bold);
            this.lblResource.Location = new Point(12, 9);
            this.lblResource.Name = "lblResource";
            this.lblResource.Size = new Size(336, 20);
            this.lblResource.TabIndex = 0;
            // 
            // gbLocation
            // 
            this.gbLocation.Controls.Add(this.radioNewItem);
            this.gbLocation.Controls.Add(this.radioOriginal);
            this.gbLocation.Location = new Point(12, 34);
            this.gbLocation.Name = "gbLocation";
            this.gbLocation.Size = new Size(336, 76);
            this.gbLocation.TabIndex = 1;
            this.gbLocation.TabStop = false;
            this.gbLocation.Text = "Restore location";
            // 
            // radioNewItem
            // 
            this.radioNewItem.Checked = true;
            this.radioNewItem.Location = new Point(12, 20);
            this.radioNewItem.Name = "radioNewItem";
            this.radioNewItem.Size = new Size(310, 22);
            this.radioNewItem.TabIndex = 0;
            this.radioNewItem.TabStop = true;
            this.radioNewItem.Text = "Restore as a new item";
            // 
            // radioOriginal
            // 
            this.radioOriginal.Location = new Point(12, 44);
            this.radioOriginal.Name = "radioOriginal";
            this.radioOriginal.Size = new Size(310, 22);
            this.radioOriginal.TabIndex = 1;
            this.radioOriginal.Text = "Restore to the original location";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(187, 122);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(273, 122);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // RestoreMAPIResourceLocationDlg
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(360, 157);
            this.Controls.Add(this.lblResource);
            this.Controls.Add(this.gbLocation);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Font = new Font("Tahoma", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RestoreMAPIResourceLocationDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.gbLocation.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
