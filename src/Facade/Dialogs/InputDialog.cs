/*
 * A modal one-line text prompt: callers set Text and Description, optionally seed InputText, show
 * the form and read InputText after an OK result. The properties read and write the controls
 * directly, so nothing is stored apart from them.
 */
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Facade.Dialogs
{
    /// <summary>
    /// Asks for one line of text: Text is the title, Description the explanation above the box,
    /// InputText what was typed. OK closes with DialogResult.OK.
    /// </summary>
    public class InputDialog : Form
    {
        private Label lblDescription;
        private TextBox txtInput;
        private Button btnOk;
        private Button btnCancel;

        public InputDialog()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates the buttons, and replaces their fixed
            // English captions with localized ones.
            Localize();
        }

        private void Localize()
        {
            btnOk.Text = ResourceStrings.GetString("BTNOK");
            btnCancel.Text = ResourceStrings.GetString("CANCELBUTTON");
        }

        public string Description
        {
            get { return lblDescription.Text; }
            set { lblDescription.Text = value; }
        }

        public string InputText
        {
            get { return txtInput.Text; }
            set { txtInput.Text = value; }
        }

        private void InitializeComponent()
        {
            this.lblDescription = new Label();
            this.txtInput = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new Point(12, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(336, 42);
            this.lblDescription.TabIndex = 0;
            // 
            // txtInput
            // 
            this.txtInput.Location = new Point(12, 56);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new Size(336, 20);
            this.txtInput.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(187, 88);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(273, 88);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            // 
            // InputDialog
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(360, 123);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Font = new Font("Tahoma", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
