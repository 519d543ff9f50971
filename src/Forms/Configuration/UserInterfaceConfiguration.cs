using System;
using System.Collections.Generic;

namespace DalnoVan.Forms.Configuration
{
    /// <summary>
    /// The map of the user interface: the class behind each view name and the form that shows
    /// it, the form classes, the navigation tasks and the views' descriptions. Classes are named
    /// by type name and resolved at first use, so a name whose class is not built fails only
    /// when it is used.
    /// </summary>
    public static class UserInterfaceConfiguration
    {
        internal class ViewInfo
        {
            public string TypeName;
            public ViewHost Host;
        }

        internal static string MainFormType = "DalnoVan.BAMainForm";
        internal static string WizardFormType = "DalnoVan.WizardForm";
        internal static string RefactoredWizardFormType = "DalnoVan.WizardFormRefactored";

        /// <summary>The views linked in the main form's task container, in order.</summary>
        internal static readonly string[] Tasks =
            { "home", "local", "remote", "schedule", "logs-reports", TaskConstants.OPTIONS_TASK, "help", "about" };

        private static readonly Dictionary<string, ViewInfo> views = new Dictionary<string, ViewInfo>();
        private static readonly Dictionary<string, string> descriptions = new Dictionary<string, string>();

        static UserInterfaceConfiguration()
        {
            const string V = "DalnoVan.Views.";
            SetView("home", V + "HomeView", ViewHost.Main);
            SetView("local", V + "LocalSystemView", ViewHost.Main);
            SetView("remote", V + "BASystemView", ViewHost.Main);
            SetView("schedule", V + "ScheduleTasksView", ViewHost.Main);
            SetView("task", V + "TaskView", ViewHost.Main);
            SetView("task-data", V + "LocalSystemView", ViewHost.Main);
            SetView("schedule-task", V + "ScheduleTaskView", ViewHost.Main);
            SetView("schedule-filter", V + "FilterView", ViewHost.Main);
            SetView("schedule-localbackup", V + "LocalBackupView", ViewHost.Main);
            SetView("schedule-advanced", V + "AdvancedOptionsView", ViewHost.Main);
            SetView("backuptabview", V + "BackupTabView", ViewHost.Main);
            SetView("logs-reports", V + "LogsAndReports", ViewHost.Main);
            SetView("logs", V + "LogView", ViewHost.Main);
            SetView("reports", V + "ReportView", ViewHost.Main);
            SetView("help", V + "HelpView", ViewHost.Main);
            SetView("options", "DalnoVan.Facade.Options.OptionsTabView", ViewHost.Main);
            SetView("about", "DalnoVan.AboutForm", ViewHost.Main);

            // Views missing from the first commit (BackupTabView, ReportView, the backup and restore
            // wizard steps other than profiles, data and rules) are named after their neighbours;
            // "restore-rules" is the step between restore-data and restore-filter.
            SetView("backup-start", V + "Backup.BackupWizardStartView", ViewHost.Wizard);
            SetView("backup-profiles", V + "Backup.BackupWizardProfilesView", ViewHost.Wizard);
            SetView("backup-data", V + "Backup.BackupWizardSelectDataView", ViewHost.Wizard);
            SetView("backup-schedule", V + "Backup.BackupWizardDefaultSchedulerView", ViewHost.Wizard);
            SetView("restore-start", V + "Restore.RestoreWizardStartView", ViewHost.Wizard);
            SetView("restore-data", V + "Restore.RestoreWizardSelectDataView", ViewHost.Wizard);
            SetView("restore-rules", V + "Restore.RestoreWizardRulesView", ViewHost.Wizard);
            SetView("restore-filter", V + "Restore.RestoreWizardFilterView", ViewHost.Wizard);

            const string R = V + "Wizard.RegistrationWizard.";
            SetView("intro-start", R + "IntroductoryWizardView", ViewHost.RefactoredWizard);
            SetView("intro-server", R + "IntroductoryWizardServerView", ViewHost.RefactoredWizard);
            SetView("intro-account", R + "IntroductoryWizardSetupAccountView", ViewHost.RefactoredWizard);
            SetView("intro-security-key", R + "IntroductoryWizardEncryptionTypeView", ViewHost.RefactoredWizard);
            SetView("intro-complete", R + "IntroductoryWizardCompleteView", ViewHost.RefactoredWizard);
        }

        /// <summary>True once the plugins reported ready.</summary>
        public static bool PluginsInitiliazed { get; private set; }

        /// <summary>Records the plugins' state and the matching description of the local view.</summary>
        public static void SetPluginsInitialized(bool initialized, string localDescription)
        {
            PluginsInitiliazed = initialized;
            SetViewDescription("local", localDescription, null);
        }

        /// <summary>
        /// Sets the text that names a view in its task link and above it in the main form.
        /// </summary>
        /// <param name="tasksTitle">Title of the view's own task group; this main form shows only the common tasks.</param>
        public static void SetViewDescription(string view, string description, string tasksTitle)
        {
            string old;
            if (descriptions.TryGetValue(view, out old) && old == description)
                return;
            descriptions[view] = description;
            Controller.OnDescriptionChanged(view);
        }

        internal static string GetDescription(string view)
        {
            string description;
            return view != null && descriptions.TryGetValue(view, out description) ? description : null;
        }

        internal static void SetView(string name, string typeName, ViewHost host)
        {
            views[name] = new ViewInfo { TypeName = typeName, Host = host };
        }

        /// <summary>The entry of a view name; an unknown name throws.</summary>
        internal static ViewInfo GetView(string name)
        {
            ViewInfo info;
            if (name == null || !views.TryGetValue(name, out info))
                throw new InvalidOperationException(string.Format("The view name '{0}' is not in the user interface map.", name));
            return info;
        }

        internal static bool IsHostedIn(string name, ViewHost host)
        {
            ViewInfo info;
            return name != null && views.TryGetValue(name, out info) && info.Host == host;
        }

        /// <summary>The class of a type name; one that is not in this build throws.</summary>
        internal static Type ResolveType(string typeName, string usedFor)
        {
            Type type = Type.GetType(typeName, false);
            if (type == null)
                throw new InvalidOperationException(string.Format("The class '{0}' of {1} is not in this build.", typeName, usedFor));
            return type;
        }
    }
}
