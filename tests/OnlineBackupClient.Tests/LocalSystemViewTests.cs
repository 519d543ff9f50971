using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Common.StateConstants;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;
using DalnoVan.ResourceModel;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Views;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class LocalSystemViewTests
    {
        /// <summary>
        /// The task list's Edit opens the task dialog: a folder ticked in the data tab, local backup
        /// and a pre-script, Monday unticked in the schedule; OK saves them with the task, and Edit
        /// again shows the folder's content ticked and the pre-script.
        /// </summary>
        [Fact]
        public void TaskEditedInTheDialogIsSavedWithItsFolderScheduleLocalBackupAndPreScript()
        {
            // The steps are: edit in the dialog, select the task again once the dialog has closed,
            // then check the saved task and open it a second time.
            Edit(
                data => Open(dialog =>
                {
                    LocalSystemView view = (LocalSystemView)Select(dialog, "MANAGETASKS_DATAVIEW").Controls[0];
                    // Creating Data\Inner and navigating to its parent ticks Data as a whole, so
                    // on the second opening Inner, inside Data, must show as ticked too.
                    view.rslLocal.GoToFolder(Directory.CreateDirectory(Path.Combine(data, "Data", "Inner")).Parent.FullName);
                    ((TreeView)view.rslLocal.Controls[0]).SelectedNode.Checked = true;
                    ((RadioButton)Select(dialog, "LOCALBACKUP_TITLE").Controls.Find("rdbOffline", true)[0]).Checked = true;
                    // The pre-script path is only text; no file is created there.
                    Select(dialog, "ADVANCE_TAB_TEXT").Controls.Find("PreScript", true)[0].Text = Path.Combine(data, "pre.cmd");
                    TabControl tabs = (TabControl)dialog.Controls[0];
                    // The schedule tab is found by the type of its view rather than by its title.
                    tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Controls[0] is ScheduleTaskView);
                    Control schedule = tabs.SelectedTab.Controls[0];
                    // The box is a private field, read by reflection; a new Weekly has it ticked,
                    // which the assert checks before the box is unticked.
                    CheckBox monday = (CheckBox)schedule.GetType().GetField("cbxDay1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(schedule);
                    Assert.True(monday.Checked);
                    monday.Checked = false;
                    ((Button)dialog.AcceptButton).PerformClick();
                }),
                Selected,
                data =>
                {
                    ScheduleTask saved = FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetTaskByName("docs");
                    Assert.Equal(new[] { Path.Combine(data, "Data") }, saved.Folders.Cast<ClientFolder>().Select(f => f.Name));
                    // Unticking only the cbxDay1 box leaves days 2 to 7, so the new Weekly had all
                    // seven days and that box stands for day 1.
                    Assert.Equal(new[] { 2, 3, 4, 5, 6, 7 }, ((Weekly)saved.RealScheduler).StartDays);
                    Assert.True(saved.LocalBackupActive);
                    Assert.Equal(Path.Combine(data, "pre.cmd"), saved.PreScript);
                    // The second opening checks what the dialog loads from the saved task, then
                    // cancels so nothing more is saved.
                    return Open(dialog =>
                    {
                        LocalSystemView view = (LocalSystemView)Select(dialog, "MANAGETASKS_DATAVIEW").Controls[0];
                        view.rslLocal.GoToFolder(Path.Combine(data, "Data", "Inner"));
                        Assert.True(((TreeView)view.rslLocal.Controls[0]).SelectedNode.Checked);
                        Assert.Equal(Path.Combine(data, "pre.cmd"), Select(dialog, "ADVANCE_TAB_TEXT").Controls.Find("PreScript", true)[0].Text);
                        ((Button)dialog.CancelButton).PerformClick();
                    });
                });
        }

        [Fact]
        public void TickingAFolderInTheDataTabShowsTheNewCountAndSize()
        {
            Edit(data => Open(dialog =>
            {
                // The folder is made fresh, outside the run's folder, so only the two files are
                // counted: 2048 + 1024 bytes make 3072, shown as "3 KB".
                string chosen = Directory.CreateDirectory(Path.Combine(MainWindow.NewFolder(), "Data")).FullName;
                File.WriteAllBytes(Path.Combine(chosen, "a.bin"), new byte[2048]);
                File.WriteAllBytes(Path.Combine(chosen, "b.bin"), new byte[1024]);
                TabPage page = Select(dialog, "MANAGETASKS_DATAVIEW");
                LocalSystemView view = (LocalSystemView)page.Controls[0];
                view.rslLocal.GoToFolder(chosen);
                ((TreeView)view.rslLocal.Controls[0]).SelectedNode.Checked = true;
                Control files = page.Controls.Find("lblNbFilesValue", true)[0];
                // The count is waited for rather than read at once, and the size is read only
                // after the count shows 2.
                MainWindow.WaitUntil(() => files.Text == "2");
                Assert.Equal("3 KB", page.Controls.Find("lblSizeValue", true)[0].Text);
                // Deletes the whole fresh folder, the parent of Data, before the dialog is
                // cancelled.
                Directory.Delete(Path.GetDirectoryName(chosen), true);
                ((Button)dialog.CancelButton).PerformClick();
            }));
        }

        [Fact]
        public void F5InTheDataTabShowsAFolderMadeSince()
        {
            Edit(data => Open(dialog =>
            {
                string folder = MainWindow.NewFolder();
                LocalSystemView view = (LocalSystemView)Select(dialog, "MANAGETASKS_DATAVIEW").Controls[0];
                view.rslLocal.GoToFolder(folder);
                TreeNode node = ((TreeView)view.rslLocal.Controls[0]).SelectedNode;
                node.Expand();
                // The count is taken after Expand, so it holds the children as they were before
                // New is made.
                int before = node.Nodes.Count;
                Directory.CreateDirectory(Path.Combine(folder, "New"));
                // OnKeyUp is protected, so F5 is delivered to the dialog by reflection; DoEvents
                // then lets the refresh run.
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { new KeyEventArgs(Keys.F5) });
                Application.DoEvents();
                // The selected node is looked up again after the refresh instead of reusing the
                // node read before it.
                node = ((TreeView)view.rslLocal.Controls[0]).SelectedNode;
                Assert.Equal(before + 1, node.Nodes.Count);
                Directory.Delete(folder, true);
                ((Button)dialog.CancelButton).PerformClick();
            }));
        }

        /// <summary>
        /// Runs the main window with the weekly task "docs" selected in the task list, then the steps.
        /// </summary>
        private static void Edit(params Func<string, bool>[] steps)
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                // The test's own steps come only after the schedule view is shown and the single
                // task is selected.
                MainWindow.Run(server, MainWindow.NewFolder(), new ScheduleTasks { new ScheduleTask { TaskName = "docs", RealScheduler = new Weekly() } },
                    new Func<string, bool>[] { data => MainWindow.Show("schedule"), Selected }.Concat(steps).ToArray());
            }
        }

        /// <summary>The task list shows the task, selected, and Edit is on.</summary>
        private static readonly Func<string, bool> Selected = data => MainWindow.Find<ListView>("TasksView").Items.Count == 1
            && (MainWindow.Find<ListView>("TasksView").Items[0].Selected = true) && MainWindow.Find<Button>("EditButton").Enabled;

        /// <summary>Clicks the task list's Edit; the edit runs on the dialog it opens.</summary>
        private static bool Open(Action<BackupTabView> edit)
        {
            // The handler is registered before the click so it is in place when Edit opens the
            // dialog; the cast takes that dialog to be a BackupTabView.
            MainWindow.Answer("BackupTabView", dialog => edit((BackupTabView)dialog));
            return MainWindow.Click("EditButton");
        }

        /// <summary>
        /// Enter in the backup wizard's name step does not go on with a blank name, but does with
        /// a name; the task dialog's OK saves no task with an empty name.
        /// </summary>
        [Fact]
        public void AnEmptyTaskNameIsRefusedByEnterInTheWizardAndByOkInTheDialog()
        {
            using (BAWebServiceStandIn server = new BAWebServiceStandIn(MainWindow.Accounts))
            {
                MainWindow.Run(server, MainWindow.NewFolder(), new ScheduleTasks { new ScheduleTask { TaskName = "named" } },
                    data => MainWindow.Show("home") && JobTests.ClickLink("BackupWizardLabel"),
                    data => JobTests.WizardButton("backup-start", "RW_NEXTBUTTON"),
                    data => Controller.ActiveView == "backup-profiles" && Enter(" "),
                    data =>
                    {
                        // The step before typed a name of a single space, which counts as blank,
                        // so the wizard must still be on the name page.
                        Assert.Equal("backup-profiles", Controller.ActiveView);
                        return Enter("docs");
                    },
                    data =>
                    {
                        Assert.Equal("backup-data", Controller.ActiveView);
                        // The wizard is closed at the data page without Finish, so "docs" is never
                        // saved.
                        Controller.WizardForm.Close();
                        return true;
                    },
                    data => MainWindow.Show("schedule") && Controller.MainForm.Controls.Find("NewTaskButton", true).Any(b => b.Visible),
                    data =>
                    {
                        MainWindow.Answer("BackupTabView", dialog =>
                        {
                            // OK is pressed with the name emptied and Cancel after it, so the
                            // dialog closes whichever way OK went; the last step checks that no
                            // task was added.
                            MainWindow.Controls(dialog).OfType<TextBox>().Single(t => t.Name == "TaskName").Text = string.Empty;
                            ((Button)dialog.AcceptButton).PerformClick();
                            ((Button)dialog.CancelButton).PerformClick();
                        });
                        return MainWindow.Click("NewTaskButton");
                    },
                    data =>
                    {
                        // Only the task the run began with remains: neither the wizard's "docs"
                        // nor an unnamed task was saved.
                        Assert.Equal(new[] { "named" }, FactoryManager.Instance.RemoteObjectsFactory.TasksManager.GetAllTaskNames());
                        return true;
                    });
            }
        }

        /// <summary>
        /// Types the name into the wizard's name step and presses Enter there: the key's messages
        /// are posted to the name box as the window system posts a key's.
        /// </summary>
        private static bool Enter(string name)
        {
            // Single requires exactly one TextBox named tbxName on the wizard form.
            TextBox box = MainWindow.Controls(Controller.WizardForm).OfType<TextBox>().Single(t => t.Name == "tbxName");
            box.Text = name;
            // Focus is given before posting, and reading Handle below gives the box a window
            // handle to post to.
            box.Focus();
            // Msg and XplatUI are internal types looked up by name in the assembly of Control, and
            // PostMessage is picked by its exact parameter list.
            Type message = typeof(Control).Assembly.GetType("System.Windows.Forms.Msg");
            MethodInfo post = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI")
                .GetMethod("PostMessage", BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), message, typeof(IntPtr), typeof(IntPtr) }, null);
            // The two message codes are posted in this order with Keys.Return as the key
            // parameter, going through the message queue instead of calling the box directly.
            foreach (int key in new[] { 0x0100, 0x0101 })
            {
                post.Invoke(null, new object[] { box.Handle, Enum.ToObject(message, key), (IntPtr)(int)Keys.Return, IntPtr.Zero });
            }
            // Always gives true, so the step counts as done whether or not the wizard moved on;
            // the next step checks the page.
            return true;
        }

        /// <summary>Selects the tab of the given title and gives it.</summary>
        private static TabPage Select(BackupTabView dialog, string titleKey)
        {
            TabControl tabs = (TabControl)dialog.Controls[0];
            // The title key is resolved through ResourceStrings, so the match follows the language
            // in use; Single fails if no tab, or several tabs, carry that title.
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(p => p.Text == ResourceStrings.GetString(titleKey));
            // DoEvents lets the tab change run its handlers before the page is handed back.
            Application.DoEvents();
            return tabs.SelectedTab;
        }
    }
}
