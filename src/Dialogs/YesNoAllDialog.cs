/*
 * Asks about one file at a time in a modal, topmost dialog and returns the answer as an
 * OverWriteState. Each button's Tag holds the state it stands for, set in the constructor, and the
 * shared Answer_Click copies it into answer and closes the dialog. DoQueryStatus clears answer
 * before each showing, so one instance can serve a series of files and closing the window repeats
 * no earlier answer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Dialogs
{
    /// <summary>
    /// Asks whether an existing file is overwritten: Yes or No for this file, or Yes to all or No
    /// to all for the files that follow too.
    /// </summary>
    public class YesNoAllDialog : Form
    {
        private PictureBox picQuestion;
        private Panel pnlQuery;
        private Label lblQuery;
        private Button btnYes;
        private Button btnYesToAll;
        private Button btnNo;
        private Button btnNoToAll;
        private OverWriteState answer;

        public YesNoAllDialog()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates the buttons it relabels.
            Localize();
            picQuestion.Image = SystemIcons.Question.ToBitmap();
            // The same OverWriteState object is handed out every time its button is pressed.
            btnYes.Tag = new OverWriteState(OverWriteStatus.Yes, false);
            btnYesToAll.Tag = new OverWriteState(OverWriteStatus.Yes, true);
            btnNo.Tag = new OverWriteState(OverWriteStatus.No, false);
            btnNoToAll.Tag = new OverWriteState(OverWriteStatus.No, true);
        }

        /// <summary>The label that shows the question; its parent's width is the room for it.</summary>
        public Label Query
        {
            get { return lblQuery; }
        }

        /// <summary>
        /// Shows message under the caption until a button is pressed and puts the answer in
        /// state; closing the window without an answer leaves state as it was.
        /// </summary>
        public void DoQueryStatus(ref OverWriteState state, string message, string caption)
        {
            lblQuery.Text = message;
            Text = caption;
            answer = null;
            ShowDialog();
            if (answer != null)
                state = answer;
        }

        private void Localize()
        {
            Icon = BAResources.Instance.GetTrayIcon("App.ico");
            btnYes.Text = ResourceStrings.GetString("YESNOALL_YES");
            btnYesToAll.Text = ResourceStrings.GetString("YESNOALL_YESTOALL");
            btnNo.Text = ResourceStrings.GetString("YESNOALL_NO");
            btnNoToAll.Text = ResourceStrings.GetString("YESNOALL_NOTOALL");
        }

        private void Answer_Click(object sender, EventArgs e)
        {
            answer = (OverWriteState)((Button)sender).Tag;
            // Setting DialogResult on a modal form closes it, ending ShowDialog.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// lblQuery has UseMnemonic off so '&amp;' in a file name is shown as is; Enter presses Yes
        /// as AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.picQuestion = new PictureBox();
            this.pnlQuery = new Panel();
            this.lblQuery = new Label();
            this.btnYes = new Button();
            this.btnYesToAll = new Button();
            this.btnNo = new Button();
            this.btnNoToAll = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.picQuestion)).BeginInit();
            this.pnlQuery.SuspendLayout();
            this.SuspendLayout();
            // 
            // picQuestion
            // 
            this.picQuestion.Location = new Point(12, 12);
            this.picQuestion.Name = "picQuestion";
            this.picQuestion.Size = new Size(32, 32);
            this.picQuestion.TabStop = false;
            // 
            // pnlQuery
            // 
            this.pnlQuery.Controls.Add(this.lblQuery);
            this.pnlQuery.Location = new Point(56, 12);
            this.pnlQuery.Name = "pnlQuery";
            this.pnlQuery.Size = new Size(356, 64);
            // 
            // lblQuery
            // 
            this.lblQuery.Dock = DockStyle.Fill;
            this.lblQuery.Name = "lblQuery";
            this.lblQuery.UseMnemonic = false;
            // 
            // btnYes
            // 
            this.btnYes.Location = new Point(56, 88);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(83, 23);
            this.btnYes.TabIndex = 0;
            this.btnYes.Text = "Yes";
            this.btnYes.Click += new EventHandler(this.Answer_Click);
            // 
            // btnYesToAll
            // 
            this.btnYesToAll.Location = new Point(147, 88);
            this.btnYesToAll.Name = "btnYesToAll";
            this.btnYesToAll.Size = new Size(83, 23);
            this.btnYesToAll.TabIndex = 1;
            this.btnYesToAll.Text = "Yes to all";
            this.btnYesToAll.Click += new EventHandler(this.Answer_Click);
            // 
            // btnNo
            // 
            this.btnNo.Location = new Point(238, 88);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(83, 23);
            this.btnNo.TabIndex = 2;
            this.btnNo.Text = "No";
            this.btnNo.Click += new EventHandler(this.Answer_Click);
            // 
            // btnNoToAll
            // 
            this.btnNoToAll.Location = new Point(329, 88);
            this.btnNoToAll.Name = "btnNoToAll";
            this.btnNoToAll.Size = new Size(83, 23);
            this.btnNoToAll.TabIndex = 3;
            this.btnNoToAll.Text = "No to all";
            this.btnNoToAll.Click += new EventHandler(this.Answer_Click);
            // 
            // YesNoAllDialog
            // 
            this.AcceptButton = this.btnYes;
            this.ClientSize = new Size(424, 123);
            this.Controls.Add(this.picQuestion);
            this.Controls.Add(this.pnlQuery);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnYesToAll);
            this.Controls.Add(this.btnNo);
            this.Controls.Add(this.btnNoToAll);
            this.Font = new Font("Tahoma", 8.25F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "YesNoAllDialog";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.picQuestion)).EndInit();
            this.pnlQuery.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
