/*
 * Lets the user choose scripts to run before and after a restore, by typing a path, picking one
 * saved earlier or browsing for a file. The Load handler reads the saved lists from ShellScripts
 * into the two combo boxes. Ok appends any new entry and saves the lists once if either changed.
 * The caller then reads PreScript and PostScript, each the trimmed combo text or null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using System.Windows.Forms;
using System.Collections;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Common;
using System.Threading;

namespace DalnoVan.Facade.Dialogs
{
    public class AdvancedRestoreSetup : System.Windows.Forms.Form
    {
        /// <summary>
        /// Carries the file dialog into the worker thread and its result back out, since the thread
        /// entry point returns nothing. The result is valid once the thread has been joined.
        /// </summary>
        protected internal class DialogState
        {
            public FileDialog FileDialog { get; set; }

            public DialogResult DialogResult { get; set; }

            public void ThreadProcShowDialog()
            {
                DialogResult = FileDialog.ShowDialog();
            }
        }

        private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblPreScript;
		private System.Windows.Forms.Label lblPostScript;
		private System.Windows.Forms.ComboBox cboPreScript;
		private System.Windows.Forms.ComboBox cboPostScript;

		private System.ComponentModel.Container components = null;
        private Button btnBrowsePreScript;
        private Button btnBrowsePostScript;
        private ShellScripts scripts;
        private System.Windows.Forms.Label lblWarning;
        private OpenFileDialog fileDlg;

		public AdvancedRestoreSetup()
		{
			InitializeComponent();
            Localize();
		}

        protected void Localize()
        {
            this.Icon = BAResources.Instance.GetTrayIcon("App.ico");

            this.Text = ResourceStrings.GetString("ADVANCEDRESTORE_TITLE");

            this.btnOk.Text = ResourceStrings.GetString("BTNOK");
            this.btnCancel.Text = ResourceStrings.GetString("CANCELBUTTON");           
            this.lblPostScript.Text	= ResourceStrings.GetString("LBLPOSTSCRIPT_TITLE");
            this.lblPreScript.Text = ResourceStrings.GetString("LBLPRESCRIPT_TITLE");

            btnBrowsePostScript.Text = ResourceStrings.GetString("BROWSEBUTTON");
            btnBrowsePreScript.Text = ResourceStrings.GetString("BROWSEBUTTON");

            String warnText = ResourceStrings.GetString("ALLOWED_FILES_WARNING");

            // The localized warning is a format string whose first placeholder receives the
            // allowed extensions joined with commas, for example "cmd, bat".
            lblWarning.Text = String.Format(warnText, String.Join(", ", RemoteServiceSettings.Settings.AllowedScriptExtensions));
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblPreScript = new System.Windows.Forms.Label();
            this.lblPostScript = new System.Windows.Forms.Label();
            this.cboPreScript = new System.Windows.Forms.ComboBox();
            this.cboPostScript = new System.Windows.Forms.ComboBox();
            this.btnBrowsePreScript = new Button();
            this.btnBrowsePostScript = new Button();
            this.lblWarning = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOk.Location = new System.Drawing.Point(324, 192);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(412, 192);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblPreScript
            // 
            this.lblPreScript.Location = new System.Drawing.Point(12, 64);
            this.lblPreScript.Name = "lblPreScript";
            this.lblPreScript.Size = new System.Drawing.Size(154, 23);
            this.lblPreScript.TabIndex = 2;
            this.lblPreScript.Text = "PreScript";
            // 
            // lblPostScript
            // 
            this.lblPostScript.Location = new System.Drawing.Point(12, 128);
            this.lblPostScript.Name = "lblPostScript";
            this.lblPostScript.Size = new System.Drawing.Size(154, 23);
            this.lblPostScript.TabIndex = 3;
            this.lblPostScript.Text = "PostScript";
            // 
            // cboPreScript
            // 
            this.cboPreScript.Location = new System.Drawing.Point(12, 88);
            this.cboPreScript.Name = "cboPreScript";
            this.cboPreScript.Size = new System.Drawing.Size(360, 21);
            this.cboPreScript.TabIndex = 4;
            // 
            // cboPostScript
            // 
            this.cboPostScript.Location = new System.Drawing.Point(12, 152);
            this.cboPostScript.Name = "cboPostScript";
            this.cboPostScript.Size = new System.Drawing.Size(360, 21);
            this.cboPostScript.TabIndex = 5;
            // 
            // btnBrowsePreScript
            // 
            this.btnBrowsePreScript.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBrowsePreScript.Location = new System.Drawing.Point(380, 87);
            this.btnBrowsePreScript.Name = "btnBrowsePreScript";
            this.btnBrowsePreScript.Size = new System.Drawing.Size(104, 23);
            this.btnBrowsePreScript.TabIndex = 6;
            this.btnBrowsePreScript.Text = "Ok";
            this.btnBrowsePreScript.Click += new System.EventHandler(this.btnBrowsePreScript_Click);
            // 
            // btnBrowsePostScript
            // 
            this.btnBrowsePostScript.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnBrowsePostScript.Location = new System.Drawing.Point(380, 151);
            this.btnBrowsePostScript.Name = "btnBrowsePostScript";
            this.btnBrowsePostScript.Size = new System.Drawing.Size(104, 23);
            this.btnBrowsePostScript.TabIndex = 7;
            this.btnBrowsePostScript.Text = "Ok";
            this.btnBrowsePostScript.Click += new System.EventHandler(this.btnBrowsePostScript_Click);
            // 
            // lblWarning
            // 
            this.lblWarning.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWarning.AutoEllipsis = true;
            this.lblWarning.Location = new System.Drawing.Point(15, 13);
            this.lblWarning.Name = "lblWarning";
            this.lblWarning.Size = new System.Drawing.Size(477, 51);
            this.lblWarning.TabIndex = 8;
            this.lblWarning.Text = "Only the following file extensions are allowed: cmd, bat, com, vbs, js, exe. Plea" +
                "se be careful that your scripts do not open applications in the foreground!";
            // 
            // AdvancedRestoreSetup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = Color.FromArgb(244, 247, 250);
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(504, 231);
            this.Controls.Add(this.lblWarning);
            this.Controls.Add(this.btnBrowsePostScript);
            this.Controls.Add(this.btnBrowsePreScript);
            this.Controls.Add(this.cboPostScript);
            this.Controls.Add(this.cboPreScript);
            this.Controls.Add(this.lblPostScript);
            this.Controls.Add(this.lblPreScript);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AdvancedRestoreSetup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AdvancedRestoreSetup";
            this.Load += new System.EventHandler(this.AdvancedRestoreSetup_Load);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Returns the trimmed text, or null when it is empty or only whitespace. For example, "
		/// pre.cmd " gives "pre.cmd" and "   " gives null.
		/// </summary>
		private string GetCboValue(ComboBox cbo)
		{
			string item = null;
			string val = cbo.Text.Trim();
			if(val.Length > 0)
			{
				item = val;
			}
			return item;		
		}

        private bool IsItNewScript(ArrayList existing, string script)
        {
            // ArrayList.Contains compares strings by value and case, so "Pre.cmd" and "pre.cmd"
            // are both kept; null is never added.
            return (!existing.Contains(script) && (script != null));
        }

		private void btnOk_Click(object sender, System.EventArgs e)
        {
            // Relies on the Load handler having filled scripts. Both lists are saved in one call,
            // and only when something was added.
            bool changed = false;
            if (IsItNewScript(scripts.PostScripts, PostScript))
			{
                scripts.PostScripts.Add(PostScript);
                changed = true;
			}
            if (IsItNewScript(scripts.PreScripts, PreScript))
			{
                scripts.PreScripts.Add(PreScript);
                changed = true;
			}
            if (changed)
            {
                ShellScripts.Save(scripts);
            }
            this.DialogResult = DialogResult.OK;
		}

		public string PreScript
		{
			get 
            {
				return GetCboValue(cboPreScript);
			}
		}

        public string PostScript
		{
			get
            {
                return GetCboValue(cboPostScript);
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}
        
		private void FillCombo(ArrayList data, ComboBox cbo)
		{
			foreach(string item in data)
			{
				if((item != null) && (item != string.Empty))
				{
					cbo.Items.Add(item);
				}
			}
		}

		private void AdvancedRestoreSetup_Load(object sender, System.EventArgs e)
		{			
            scripts = ShellScripts.Load();

            FillCombo(scripts.PostScripts, cboPostScript);
            FillCombo(scripts.PreScripts, cboPreScript);
		}

        private OpenFileDialog FileDialog
        {
            get
            {
                if (fileDlg == null)
                {
                    fileDlg = new OpenFileDialog();
                }
                // The filter is rebuilt on every access but the dialog instance is kept, so both
                // browse buttons share one dialog and its last FileName.
                fileDlg.Filter = PresentationHelper.GetFilterForAllowedExtensions();
                return fileDlg;
            }
        }

        private void SetFile(ComboBox comboBox)
        {
            // Starts on the desktop unless the combo names an existing file; in that case
            // C:\s\pre.cmd opens in C:\s with pre.cmd selected. Otherwise the file name from an
            // earlier browse stays.
            FileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);            

            if ((comboBox.Text.Length > 0) && File.Exists(comboBox.Text))
            {
                FileInfo fi = new FileInfo(comboBox.Text);
                FileDialog.FileName = fi.Name;
                FileDialog.InitialDirectory = fi.DirectoryName;
            }

            try
            {
                // Any failure while showing the dialog is swallowed and the combo text stays as it
                // was. The text changes only when the user confirms with OK.
                DialogResult dr = STAShowDialog(FileDialog);
                
                if (dr == DialogResult.OK)
                {
                    comboBox.Text = FileDialog.FileName;
                }
            }
            catch (Exception)
            {
            }
        }

        private DialogResult STAShowDialog(FileDialog fileDialog)
        {
            DialogState state = new DialogState();
            state.FileDialog = fileDialog;
            // Common file dialogs need a single-threaded apartment, so the dialog is shown on a
            // new STA thread and Join blocks the caller until the user closes it.
            Thread dialogThread = new Thread(state.ThreadProcShowDialog);
            dialogThread.SetApartmentState(ApartmentState.STA);
            dialogThread.Start();
            dialogThread.Join();
            return state.DialogResult;
        }

        private void btnBrowsePostScript_Click(object sender, EventArgs e)
        {
            SetFile(cboPostScript);
        }

        private void btnBrowsePreScript_Click(object sender, EventArgs e)
        {
            SetFile(cboPreScript);
        }
    }
}
