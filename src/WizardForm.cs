/*
 * The main window for the wizard, docking one PaintPanel that holds the views. The wizard views
 * are driven through the static Controller: on every application idle the active view gets DoIdle
 * if it implements IViewIdle, and pressing Enter on a listed intro or backup view advances it. The
 * IMainForm members do nothing, and CanExecuteTask answers false for every task.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Resources;
using DalnoVan.Common.Controls;
using DalnoVan.Forms;

namespace DalnoVan {
	public class WizardForm : System.Windows.Forms.Form, IMainForm {
		public PaintPanel Views;
		private System.ComponentModel.IContainer components = null;

		#region Methods

		public WizardForm() {
			// Any exception during setup is caught and dropped, so the form can open without its
			// title or icon.
			try {
				this.SetStyle(ControlStyles.AllPaintingInWmPaint | 
							  ControlStyles.DoubleBuffer, true);

				InitializeComponent();
				this.Text = BAResources.Instance.Title;

				// The handler stays attached to the application-wide Idle event for the life of
				// the application.
				Application.Idle += new EventHandler(OnIdle);

                Icon = BAResources.Instance.GetTrayIcon("App.ico");
			}
			catch {}
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
			this.Views = new DalnoVan.Common.Controls.PaintPanel();
			this.SuspendLayout();
			// 
			// Views
			// 
			this.Views.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Views.Location = new System.Drawing.Point(0, 0);
			this.Views.Name = "Views";
			this.Views.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Views.Size = new System.Drawing.Size(782, 497);
			this.Views.TabIndex = 3;
			// 
			// WizardForm
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(782, 497);
			this.ControlBox = false;
			this.Controls.Add(this.Views);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(620, 515);
			this.Name = "WizardForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "BackupOnlineClient";
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Wizard_KeyUp);
			this.ResumeLayout(false);
		}

			#region IMainForm Members

			void IMainForm.ActivateView(string view) {
		}

		void IMainForm.DeactivateView(string view) {
		}

		bool IMainForm.CanExecuteTask(Task task) {
			return false;
		}

		void IMainForm.ExecuteTask(Task task) {
		}

		#endregion

		public void OnIdle(object sender, System.EventArgs e) {
			if (Controller.ActiveView == null) return;

			IViewIdle idle = Controller.GetViewInstance(Controller.ActiveView) as IViewIdle;
			if (idle != null) idle.DoIdle();
		}
		#endregion

		#region CustomMethods

		/// <summary>
		/// KeyPreview lets the form see keys before the focused control; a key already marked
		/// handled is skipped.
		/// </summary>
		private void Wizard_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			if (e.Handled) return;

			switch (Controller.ActiveView) {
				case "intro-start":
				case "intro-security-key":
				case "intro-schedule":
				case "intro-complete":
                case "intro-account":
				case "backup-start":
				case "backup-profiles":
				case "backup-data":
				case "backup-complete":
                case "backup-schedule":
					if (e.KeyCode == Keys.Return) {
						// The cast throws if a listed view does not implement IWizardView.
						IWizardView view = (IWizardView) Controller.GetViewInstance(Controller.ActiveView);
						// Enter is consumed even when the view reports focus on its next control
						// and NextView is not called.
						if (!view.IsFocusOnNext()) view.NextView();
						e.Handled = true;
					}
					break;
			}
		}
		#endregion
	}
}
