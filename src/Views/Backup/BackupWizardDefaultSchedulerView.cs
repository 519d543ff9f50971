/*
 * Builds the step's layout once in the constructor: a header with the step title and logo, a fill
 * area for the schedule editor and a bottom row of buttons. Each activation takes the ScheduleTask
 * from the controller's state and moves the editor's panel into the fill area. Deactivation
 * disables the editor and buttons, and the next activation enables them again. Finish, Back and
 * Cancel all act on the same task object the earlier steps filled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Common.Controls;
using DalnoVan.Common.Scheduler;
using DalnoVan.Forms;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views.Backup
{
    /// <summary>
    /// The backup wizard's last step ("backup-schedule"): the schedule of the task that the earlier
    /// steps filled, edited in a ScheduleTaskView in wizard style. Finish saves the task with the
    /// service and closes the wizard; Back returns to the step named in previousView.
    /// </summary>
    public class BackupWizardDefaultSchedulerView : ScaledForm, IView, IWizardView
    {
        /// <summary>The step that led here ("backup-profiles" or "backup-data").</summary>
        public string previousView = "backup-profiles";

        private readonly ScheduleTaskView scheduleView = new ScheduleTaskView();
        private readonly PaintPanel dataPanel = new PaintPanel();
        private readonly Panel buttonPanel = new Panel();
        private readonly PaintPanel MainPanel = new PaintPanel();
        private readonly Label lblStep = new Label();
        private readonly Button backButton = new Button();
        private readonly Button finishButton = new Button();
        private readonly Button cancelButton = new Button();
        private ScheduleTask task;

        public BackupWizardDefaultSchedulerView()
        {
            ClientSize = new Size(711, 559);
            MainPanel.BackColor = Color.FromArgb(186, 211, 233);
            MainPanel.Font = new Font("Tahoma", 8.25F);
            // MainPanel is not docked, so it keeps this size, fixed to the client area set just
            // above.
            MainPanel.Size = ClientSize;
            ControlBox = false;

            PictureBox logo = new PictureBox { Dock = DockStyle.Right, SizeMode = PictureBoxSizeMode.CenterImage, Image = BAResources.Instance.Get40pxLogo() };
            // With the width set to the image's width, the right-docked logo takes no more room
            // than the image, and the title fills the rest.
            logo.Width = logo.Image.Width;
            lblStep.Dock = DockStyle.Fill;
            lblStep.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            lblStep.TextAlign = ContentAlignment.MiddleLeft;
            lblStep.Text = ResourceStrings.GetString("LBLBACKUPSTEP2");
            Panel header = new Panel { Dock = DockStyle.Top, Height = 40, BackColor = Color.GhostWhite, Padding = new Padding(8, 0, 0, 0) };
            header.Controls.Add(lblStep);
            // Controls added later dock first, so the logo claims the right edge before the title
            // fills what is left.
            header.Controls.Add(logo);

            dataPanel.Dock = DockStyle.Fill;
            dataPanel.BackColor = Color.FromArgb(244, 247, 250);
            dataPanel.Padding = new Padding(5);

            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 32;
            AddButton(cancelButton, "CANCELBUTTON", 95, (s, e) => Controller.WizardForm.Close());
            AddButton(finishButton, "RW_FINISHBUTTON", 190, (s, e) => NextView());
            // Back hands over the same task, so the earlier step sees the values already chosen.
            AddButton(backButton, "RW_BACKBUTTON", 285, (s, e) => Controller.GoTo(previousView, "initialization", task));

            // dataPanel is added first so that it docks last and fills only the room left after
            // the header and the button row.
            MainPanel.Controls.Add(dataPanel);
            MainPanel.Controls.Add(header);
            MainPanel.Controls.Add(buttonPanel);
            Controls.Add(MainPanel);
        }

        private void AddButton(Button button, string textKey, int right, EventHandler click)
        {
            button.Text = ResourceStrings.GetString(textKey);
            button.Size = new Size(87, 23);
            // The position is taken from the panel's width at this moment, and the right anchor
            // keeps that distance when the panel is resized. For example, Cancel with right 95 and
            // width 87 ends 8 pixels from the right edge.
            button.Location = new Point(buttonPanel.Width - right, 4);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.FlatStyle = FlatStyle.System;
            button.Click += click;
            buttonPanel.Controls.Add(button);
        }

        void IWizardView.NextView()
        {
            NextView();
        }

        bool IWizardView.IsFocusOnNext()
        {
            return finishButton.Focused;
        }

        bool IView.CanActivate(bool onActivation)
        {
            // BeforeActivate casts the state's data to ScheduleTask, so this check keeps the step
            // from opening on any other data.
            return Controller.State.Data is ScheduleTask;
        }

        /// <summary>The schedule editor's panel is moved in here, showing the incoming task.</summary>
        void IView.BeforeActivate()
        {
            task = (ScheduleTask)Controller.State.Data;
            dataPanel.Controls.Clear();
            // Setting Parent moves the editor's panel out of its former parent; clearing dataPanel
            // first leaves the editor as its only child.
            scheduleView.DetailsPanel.Parent = dataPanel;
            scheduleView.DetailsPanel.Dock = DockStyle.Fill;
            scheduleView.DoPopulateWizardStyle();
            scheduleView.AppointTask(task);
            // Deactivated disabled both panels, so each activation has to enable them again.
            dataPanel.Enabled = buttonPanel.Enabled = true;
        }

        void IView.Activated()
        {
            finishButton.Focus();
        }

        bool IView.CanDeactivate(bool onDeactivation)
        {
            return true;
        }

        void IView.Deactivated()
        {
            dataPanel.Enabled = buttonPanel.Enabled = false;
        }

        /// <summary>
        /// An invalid schedule keeps the wizard open (the editor says why); a valid one is kept in
        /// the task, the new task is saved with the service and the wizard closes.
        /// </summary>
        private void NextView()
        {
            if (!scheduleView.IsTaskValid())
            {
                return;
            }
            // The editor's values are copied into the task before it is sent to the service.
            scheduleView.DoSaveTaskProperties();
            FactoryManager.Instance.RemoteObjectsFactory.TasksManager.AddOrUpdateTask(task, string.Empty);
            // The result is set before Close, so the caller sees OK only after a save; Cancel
            // closes without setting it.
            Controller.WizardForm.DialogResult = DialogResult.OK;
            Controller.WizardForm.Close();
        }
    }
}
