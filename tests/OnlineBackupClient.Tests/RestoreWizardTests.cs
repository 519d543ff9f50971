/*
 * Runs Home's restore wizard in the main window against the server from RestoreTests.Server. When
 * the wizard form shows, it is answered with steps that press buttons and set fields on the step
 * views through reflection. Run's steps show Home, run the wizard, wait for a restore report,
 * check the restored files and open the wizard again, then check that the second run ended with
 * Cancel.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalnoVan;
using DalnoVan.Common;
using DalnoVan.Common.Controls;
using DalnoVan.Common.Entities.Settings;
using DalnoVan.Common.Scheduler;
using DalnoVan.Forms;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Reporter;
using DalnoVan.Views;
using Xunit;

namespace OnlineBackupClient.Tests
{
    [Collection("OnlineBackupService")]
    public class RestoreWizardTests
    {
        /// <summary>
        /// Home's "Restore your data": nothing chosen keeps Next off; two stored files with the
        /// letter's older version, another folder and Overwrite, a filter that leaves the photo out;
        /// Back keeps the choices; Finish restores through the service. Cancel in a later run
        /// closes the wizard without a restore.
        /// </summary>
        [Fact]
        public void RestoreWizardFromHomeRestoresTheChosenVersionByItsRulesAndFilter()
        {
            // The client's data folder. restored/C_ROOT/Docs/letter.txt in it holds "old", so the
            // Overwrite rule has a file to replace.
            string folder = MainWindow.NewFolder();
            string letter = Path.Combine(folder, "restored", "C_ROOT", "Docs", "letter.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(letter));
            File.WriteAllText(letter, "old");
            using (BAWebServiceStandIn server = RestoreTests.Server(false))
            {
                // Lists letter.txt in versions 1 and 2 and photo.jpg in version 1. Below, each
                // version's content is written as a file named by its number.
                File.WriteAllText(Path.Combine(server.DataFolder, "anna", "ANNA-PC.xml"), "<files>" +
                    "<file path='C_ROOT\\Docs\\letter.txt'><version number='1' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-03-01T09:00:00Z' size='3' />" +
                    "<version number='2' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-04-15T16:30:00Z' size='3' /></file>" +
                    "<file path='C_ROOT\\Docs\\photo.jpg'><version number='1' dateCreated='2024-03-01T09:00:00Z' dateChanged='2024-03-01T09:00:00Z' size='3' /></file></files>");
                string stored = Path.Combine(server.DataFolder, "anna", "ANNA-PC", "C_ROOT", "Docs");
                Directory.CreateDirectory(Path.Combine(stored, "letter.txt"));
                Directory.CreateDirectory(Path.Combine(stored, "photo.jpg"));
                File.WriteAllText(Path.Combine(stored, "letter.txt", "1"), "one");
                File.WriteAllText(Path.Combine(stored, "letter.txt", "2"), "two");
                File.WriteAllText(Path.Combine(stored, "photo.jpg", "1"), "jpg");

                MainWindow.Run(server, folder, new ScheduleTasks(), "<UserName>anna</UserName><Password>secret</Password>", new[] { new MainWindow.Client() },
                    data => MainWindow.Show("home"),
                    data => RunWizard(delegate
                    {
                        // Each step view is reached by its step name; Click presses that step's
                        // named button and then lets pending messages run.
                        Click("restore-start", "NextButton");
                        BASystemView tree = Field<BASystemView>("restore-data", "dataView");
                        // Waits until the remote tree has a root with children before expanding.
                        MainWindow.WaitUntil(() => tree.RemoteTree.Nodes.Count > 0 && tree.RemoteTree.Nodes[0].Nodes.Count > 0);
                        // Nothing is selected yet, so Next must be off.
                        Assert.False(Field<Button>("restore-data", "NextButton").Enabled);
                        TreeNode node = tree.RemoteTree.Nodes[0];
                        foreach (string name in new[] { "ANNA-PC", "C:", "Docs" })
                        {
                            node.Expand();
                            node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == name);
                        }
                        tree.RemoteTree.SelectedNode = node;
                        Assert.Equal("letter.txt", tree.FilesView.Items[0].Text);
                        // letter.txt is selected before the version radio button is set, and
                        // photo.jpg after; the test expects letter.txt back in version 1.
                        tree.FilesView.Items[0].Selected = true;
                        Field<RadioButton>("restore-data", "radioVersionSpecific").Checked = true;
                        tree.FilesView.Items[1].Selected = true;
                        Click("restore-data", "NextButton");

                        // Restores to another folder, restored under the data folder, with
                        // Overwrite, so the existing "old" letter is replaced.
                        Field<TextBox>("restore-rules", "tbxAlternative").Text = Path.Combine(data, "restored");
                        Field<RadioButton>("restore-rules", "radioAlternativeLocation").Checked = true;
                        Field<OverwriteRuleControl>("restore-rules", "overwriteRuleControl").Rule = OverWriteStatus.Overwrite;
                        Click("restore-rules", "NextButton");

                        FilterView filter = Field<FilterView>("restore-filter", "filterView");
                        filter.FileFilterType = DataFilterType.Exclude;
                        // Excluding *.jpg must keep photo.jpg from being restored.
                        filter.Filter.Add(new FilterItem { Type = FilterItemType.AnyExtension, Content = "*.jpg" });
                        // Going back two steps and forward again must keep the two selected rows,
                        // the version radio button and the filter type.
                        Click("restore-filter", "BackButton");
                        Click("restore-rules", "BackButton");
                        Assert.Equal(2, tree.FilesView.SelectedItems.Count);
                        Assert.True(Field<RadioButton>("restore-data", "radioVersionSpecific").Checked);
                        Click("restore-data", "NextButton");
                        Click("restore-rules", "NextButton");
                        Assert.Equal(DataFilterType.Exclude, filter.FileFilterType);
                        // Next on the filter step finishes the wizard and starts the restore.
                        Click("restore-filter", "NextButton");
                    }),
                    data => FactoryManager.Instance.RemoteObjectsFactory.Reporting.GetItems().Exists(r => r.Type == ReportType.Restore),
                    data =>
                    {
                        // "one" is version 1, the older version, not the newest.
                        Assert.Equal("one", File.ReadAllText(Path.Combine(data, "restored", "C_ROOT", "Docs", "letter.txt")));
                        Assert.False(File.Exists(Path.Combine(data, "restored", "C_ROOT", "Docs", "photo.jpg")));
                        // In the second run the wizard is cancelled on the rules step, so no other
                        // restore takes place.
                        return RunWizard(delegate
                        {
                            Click("restore-start", "NextButton");
                            Click("restore-data", "NextButton");
                            Click("restore-rules", "CancelButton");
                        });
                    },
                    data =>
                    {
                        Assert.Equal(DialogResult.Cancel, Controller.WizardForm.DialogResult);
                        return true;
                    });
            }
        }

        /// <summary>Clicks Home's "Restore your data" and runs the steps on the wizard once it shows.</summary>
        private static bool RunWizard(System.Action steps)
        {
            // The steps run when the form named WizardForm shows. If a step throws, the wizard is
            // closed before the exception goes on, so a failed step does not leave the dialog
            // open.
            MainWindow.Answer("WizardForm", wizard =>
            {
                try
                {
                    steps();
                }
                catch
                {
                    wizard.Close();
                    throw;
                }
            });
            HomeView home = (HomeView)Controller.GetViewInstance("home");
            // Sets the private field m_acceptLinkclick to true, then calls the private link
            // handler through reflection with a null sender and null arguments, in place of a
            // click on Home's link.
            typeof(HomeView).GetField("m_acceptLinkclick", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(home, true);
            typeof(HomeView).GetMethod("RestoreWizardLabel_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(home, new object[] { null, null });
            return true;
        }

        private static void Click(string view, string button)
        {
            Field<Button>(view, button).PerformClick();
            // DoEvents processes queued window messages, so the next step's view is up before its
            // controls are read.
            Application.DoEvents();
        }

        /// <summary>A field of a wizard step, declared by its class or the class it extends.</summary>
        private static T Field<T>(string view, string name)
        {
            object owner = Controller.GetViewInstance(view);
            FieldInfo field = null;
            // Walks up the base types until one declares the field, because GetField with
            // NonPublic does not return private fields declared by base classes.
            for (Type type = owner.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            }
            return (T)field.GetValue(owner);
        }
    }
}
