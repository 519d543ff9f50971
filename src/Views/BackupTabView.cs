/*
 * Hosts the task's editing views as the tabs of one modal dialog, built from the pages table. Each
 * view is created by reflection from the type the user-interface configuration gives for its name.
 * Its edits are pushed into the shared ScheduleTask when the user leaves its tab or presses OK.
 * Both Tabs_Selecting and Ok_Click go through KeepActive, which may refuse, before anything else
 * changes, so at most one page is active at a time. While the dialog is open, the tasks manager's
 * save and counting events are relayed to the dialog's own events; OnFormClosed unhooks them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.StateConstants;
using DalnoVan.Forms;
using DalnoVan.Forms.Configuration;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views
{
    /// <summary>
    /// The dialog that edits the task in the controller's ScheduleTaskStateData: one tab per task
    /// view of the build. OK keeps each view's edits in the task and saves it with the service.
    /// </summary>
    public class BackupTabView : Form
    {
        // View name, title key, and the method that keeps the view's edits in the task.
        private static readonly string[,] pages =
        {
            { "task", "MANAGETASK_VIEW", "SaveEditTaskInformation" },
            { "task-data", "MANAGETASKS_DATAVIEW", "SaveDataInformation" },
            { "schedule-filter", "MANAGETASKS_FILTERVIEW", "SaveFilterTask" },
            { "schedule-task", "MANAGETASKS_SCHEDULEVIEW", null },
            { "schedule-localbackup", "LOCALBACKUP_TITLE", null },
            { "schedule-advanced", "ADVANCE_TAB_TEXT", "DoSaveTask" }
        };

        /// <summary>
        /// Save method name per page, taken from the third column of pages; a null entry selects
        /// the local-backup or schedule handling in KeepActive.
        /// </summary>
        private readonly Dictionary<TabPage, string> saveMethods = new Dictionary<TabPage, string>();
        /// <summary>
        /// The created view per page, which for a form is the form itself rather than the MainPanel
        /// placed in the page.
        /// </summary>
        private readonly Dictionary<TabPage, Control> views = new Dictionary<TabPage, Control>();
        private readonly TabControl tabs = new TabControl();
        private readonly CheckBox startNow = new CheckBox();
        private readonly ITasksManager tasksManager;
        private readonly ScheduleTask task;
        /// <summary>
        /// The name the task was stored under before this edit. It is the key of the update and the
        /// lookup name in TasksManager_TasksSaved, and it lets the name check accept the task's own
        /// name.
        /// </summary>
        private readonly string oldTaskName;
        /// <summary>
        /// Page whose view was activated and not yet deactivated; null after KeepActive succeeds
        /// and whenever an activation was refused.
        /// </summary>
        private TabPage activePage;

        public BackupTabView()
        {
            // The cast requires the controller's current state to carry a ScheduleTaskStateData;
            // any other data throws here.
            ScheduleTaskStateData data = (ScheduleTaskStateData)Controller.State.Data;
            task = data.Task;
            // Without a recorded old name the task's current name is used, so the name check and
            // the update key still have a value.
            oldTaskName = data.OldTaskName ?? task.TaskName;
            tasksManager = FactoryManager.Instance.RemoteObjectsFactory.TasksManager;

            Text = ResourceStrings.GetString("MANAGETASK_VIEW") + ": " + task.TaskName;
            ClientSize = new System.Drawing.Size(800, 440);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            tabs.Dock = DockStyle.Fill;
            for (int i = 0; i < pages.GetLength(0); i++)
            {
                // The configured type name is looked up only in this assembly; a page whose type
                // is not found there is skipped, so the dialog can have fewer than six tabs.
                Type type = typeof(BackupTabView).Assembly.GetType(UserInterfaceConfiguration.GetView(pages[i, 0]).TypeName);
                if (type == null)
                {
                    continue;
                }
                // The type needs a public parameterless constructor and must be a Control; View()
                // later also casts it to IView.
                Control view = (Control)Activator.CreateInstance(type);
                // A view that is a form shows its MainPanel: Mono drops clicks to a form inside a
                // modal dialog.
                Control content = view is Form ? (Control)type.GetField("MainPanel").GetValue(view) : view;
                content.Dock = DockStyle.Fill;
                TabPage page = new TabPage(ResourceStrings.GetString(pages[i, 1]));
                page.Controls.Add(content);
                views[page] = view;
                // Kept per page rather than by index, since skipped rows would shift tab indices
                // against the pages table.
                saveMethods[page] = pages[i, 2];
                tabs.TabPages.Add(page);
            }
            tabs.Selecting += Tabs_Selecting;

            // DialogResult None keeps OK, and Enter through AcceptButton, from closing the dialog
            // by itself; Ok_Click sets OK only after the active view accepts its input and the
            // task is saved.
            Button ok = new Button { Text = ResourceStrings.GetString("BTNOK"), DialogResult = DialogResult.None, Anchor = AnchorStyles.Right | AnchorStyles.Top };
            Button cancel = new Button { Text = ResourceStrings.GetString("CANCELBUTTON"), DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Top };
            startNow.Text = ResourceStrings.GetString("STARTBACKUPDLG_RUNNOW");
            startNow.AutoSize = true;
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 40 };
            buttons.Controls.AddRange(new Control[] { startNow, ok, cancel });
            startNow.Location = new System.Drawing.Point(10, 10);
            // Positions come from the panel's current width; the right anchor keeps both buttons
            // at the right edge when the dialog is resized.
            cancel.Location = new System.Drawing.Point(buttons.Width - cancel.Width - 10, 8);
            ok.Location = new System.Drawing.Point(cancel.Left - ok.Width - 8, 8);
            ok.Click += Ok_Click;
            foreach (TabPage page in tabs.TabPages)
            {
                // For example, renaming back to oldTaskName enables OK without a lookup, although
                // the manager holds a task with that name.
                TaskView taskView = views[page] as TaskView;
                if (taskView != null)
                {
                    // As in the backup wizard, a name that another task has is refused; the task keeps its own.
                    taskView.OnTaskNameChanged += (sender, name) => ok.Enabled = name.Length > 0
                        && (name == oldTaskName || tasksManager.GetTaskByName(name) == null);
                }
            }
            // Lets the form's OnKeyUp see F5 even when a child control has the focus.
            KeyPreview = true;
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.Add(tabs);
            Controls.Add(buttons);

            // The dialog keeps receiving these until OnFormClosed removes them.
            tasksManager.TasksSaved += TasksManager_TasksSaved;
            tasksManager.TaskCounting += TasksManager_TaskCounting;
            Application.Idle += Application_Idle;
        }

        /// <summary>
        /// Raised with the edited task when the service saved new counts for it.
        /// </summary>
        public event EventHandler<TaskUpdatedEventArgs> TaskUpdated;

        /// <summary>
        /// The service's counting progress of a task's files.
        /// </summary>
        public event EventHandler<TaskCountingArgs> TaskCounting;

        /// <summary>
        /// Set when the task was saved with "start the backup now" checked.
        /// </summary>
        public bool StartImmediately { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The selected tab's view is activated only once the dialog is shown; until then
            // activePage is null, and KeepActive has nothing to keep.
            Activate(tabs.SelectedTab);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            tasksManager.TasksSaved -= TasksManager_TasksSaved;
            tasksManager.TaskCounting -= TasksManager_TaskCounting;
            Application.Idle -= Application_Idle;
            // On cancel the still-active view is deactivated without keeping its edits. After OK,
            // KeepActive has already deactivated it and cleared activePage.
            if (activePage != null && DialogResult != DialogResult.OK)
            {
                View(activePage).Deactivated();
            }
            base.OnFormClosed(e);
        }

        private IView View(TabPage page)
        {
            // Throws InvalidCastException if the page's view is not an IView.
            return (IView)views[page];
        }

        private Control ActiveView
        {
            get { return activePage == null ? null : views[activePage]; }
        }

        private void Activate(TabPage page)
        {
            // A view that refuses activation leaves activePage null, so the next tab change keeps
            // nothing and proceeds.
            if (page != null && View(page).CanActivate(true))
            {
                View(page).BeforeActivate();
                View(page).Activated();
                activePage = page;
                AdvancedOptionsView advanced = views[page] as AdvancedOptionsView;
                if (advanced != null)
                {
                    advanced.InitializeView();
                }
                // Entering the data view starts the task's counting afresh.
                if (views[page] is LocalSystemView)
                {
                    tasksManager.ResetCounting(task);
                }
            }
        }

        /// <summary>
        /// A change of the data view's selection is kept in the task at once and the task's files
        /// are counted again, so that the view shows the new number of files and size.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            // Runs each time the message loop goes idle; only an active data view with
            // TaskModified set causes a save and a recount.
            LocalSystemView data = ActiveView as LocalSystemView;
            if (data != null && data.TaskModified)
            {
                data.SaveDataInformation();
                tasksManager.ResetCounting(task);
            }
        }

        /// <summary>
        /// F5 refreshes the data view's tree, as in the main form.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            LocalSystemView data = ActiveView as LocalSystemView;
            if (!e.Handled && e.KeyCode == Keys.F5 && data != null)
            {
                data.KeyF5Pressed();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Keeps the active view's edits in the task and deactivates it; false when the view
        /// refuses its input.
        /// </summary>
        private bool KeepActive()
        {
            // Nothing is active, for example after a refused activation, so the tab change or OK
            // goes ahead.
            if (activePage == null)
            {
                return true;
            }
            Control view = ActiveView;
            string save = saveMethods[activePage];
            FilterView filter = view as FilterView;
            // Read before any edits are kept below; when set, the task's counting is reset after
            // the save.
            bool filterModified = filter != null && filter.IsFilterModified();
            LocalBackupView local = view as LocalBackupView;
            // There are three ways to keep edits. The local backup view's settings are copied into
            // the task; a null save name only flags the view, cast to ScheduleTaskView, to save
            // when deactivated; any other name is called on the view by reflection.
            if (local != null)
            {
                task.LocalBackupActive = local.LocalBackupActive;
                task.LocalBackupLocation = local.LocalBackupLocation;
                task.CompressionEnabled = local.CompressionEnabled;
            }
            else if (save == null)
            {
                ((ScheduleTaskView)view).SaveTaskWhenDeactivate = true;
            }
            else
            {
                // Looks for a public instance method with no parameters under the exact name from
                // pages; GetMethod returns null for any other signature, and Invoke then throws.
                view.GetType().GetMethod(save, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(view, null);
            }
            if (filterModified)
            {
                tasksManager.ResetCounting(task);
            }
            // The edits are already in the task even when the view then refuses to deactivate; the
            // page stays active and the caller cancels.
            if (!((IView)view).CanDeactivate(true))
            {
                return false;
            }
            ((IView)view).Deactivated();
            activePage = null;
            return true;
        }

        private void Tabs_Selecting(object sender, TabControlCancelEventArgs e)
        {
            if (!KeepActive())
            {
                // Cancelling the Selecting event keeps the user on the current tab.
                e.Cancel = true;
                return;
            }
            // Activate may refuse the new page, which is then shown with no active view.
            Activate(e.TabPage);
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (!KeepActive())
            {
                return;
            }
            // Editing is cleared on the task before it is handed to the tasks manager.
            task.Editing = false;
            // A new task is added with an empty old name; an existing task is updated under
            // oldTaskName, which carries any rename.
            tasksManager.AddOrUpdateTask(task, task.IsNewTask ? string.Empty : oldTaskName);
            StartImmediately = startNow.Checked;
            DialogResult = DialogResult.OK;
        }

        private void TasksManager_TasksSaved()
        {
            // Copies back only from a stored task that equals the edited one and has other totals.
            // For example, 120 stored files against 100 here sets 120 and raises TaskUpdated;
            // equal totals raise nothing.
            ScheduleTask saved = tasksManager.GetTaskByName(oldTaskName);
            if (saved != null && saved.Equals(task) && (saved.TotalSize != task.TotalSize || saved.TotalFiles != task.TotalFiles))
            {
                task.TotalSize = saved.TotalSize;
                task.TotalFiles = saved.TotalFiles;
                // Copied to a local before the null check, so an unsubscribe in between cannot
                // cause a call through null.
                EventHandler<TaskUpdatedEventArgs> handler = TaskUpdated;
                if (handler != null)
                {
                    handler(this, new TaskUpdatedEventArgs(task));
                }
            }
        }

        private void TasksManager_TaskCounting(string taskName, long size, long filesCount)
        {
            // Relays the service's counting progress with this dialog as the sender.
            EventHandler<TaskCountingArgs> handler = TaskCounting;
            if (handler != null)
            {
                handler(this, new TaskCountingArgs(taskName, size, filesCount));
            }
        }
    }
}
