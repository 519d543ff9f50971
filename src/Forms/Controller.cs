using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan.Forms.Configuration;

namespace DalnoVan.Forms
{
    /// <summary>
    /// Switches the views of the application. A view is created on first use; its content (its
    /// MainPanel, else the view itself) is shown in the "Views" panel of the form the map names
    /// for it, and the IView steps are called in order. Leaving a view of the main form for
    /// another one records it in the history when its class supports history.
    /// </summary>
    public static partial class Controller
    {
        private static readonly Dictionary<string, Control> instances = new Dictionary<string, Control>();
        private static readonly Dictionary<ViewHost, Control> shownContent = new Dictionary<ViewHost, Control>();
        private static readonly List<string> history = new List<string>();
        private static readonly State state = new State();
        private static readonly object updateLock = new object();
        private static Form mainForm, wizardForm, refactoredWizardForm;
        private static int updateCount;

        public static string HomeView
        {
            get { return "home"; }
        }

        /// <summary>The name of the active view, null before the first switch.</summary>
        public static string ActiveView { get; private set; }

        public static State State
        {
            get { return state; }
        }

        /// <summary>The main form, created on first use with its task links.</summary>
        public static Form MainForm
        {
            get
            {
                if (mainForm == null || mainForm.IsDisposed)
                {
                    mainForm = CreateForm(UserInterfaceConfiguration.MainFormType, "the main form");
                    TasksController.Build(mainForm);
                }
                return mainForm;
            }
        }

        public static Form WizardForm
        {
            get
            {
                if (wizardForm == null || wizardForm.IsDisposed)
                    wizardForm = CreateForm(UserInterfaceConfiguration.WizardFormType, "the wizard form");
                return wizardForm;
            }
        }

        public static Form WizardFormRefactored
        {
            get
            {
                if (refactoredWizardForm == null || refactoredWizardForm.IsDisposed)
                    refactoredWizardForm = CreateForm(UserInterfaceConfiguration.RefactoredWizardFormType, "the refactored wizard form");
                return refactoredWizardForm;
            }
        }

        /// <summary>Creates the main form and shows the home view in it unless a view is active.</summary>
        public static StartUp StartUp()
        {
            Form form = MainForm;
            if (ActiveView == null)
                GoHome();
            return new StartUp();
        }

        public static void GoTo(string view)
        {
            GoTo(view, false);
        }

        /// <param name="force">Activates the view again when it is already the active one.</param>
        public static void GoTo(string view, bool force)
        {
            Navigate(view, force, true, true, null);
        }

        /// <summary>Sets the state the view starts from and activates it, again if it is already active.</summary>
        public static void GoTo(string view, string stateName, object data)
        {
            Navigate(view, true, true, true, delegate
            {
                state.Name = stateName;
                state.Data = data;
            });
        }

        public static void GoHome()
        {
            GoTo(HomeView);
        }

        /// <summary>Goes home without asking the active view whether it may be left.</summary>
        public static void ForceGoHome(bool force)
        {
            Navigate(HomeView, force, false, true, null);
        }

        /// <summary>Returns to the last view of the history.</summary>
        public static void GoBack()
        {
            if (history.Count > 0 && Navigate(history[history.Count - 1], false, true, false, null))
                history.RemoveAt(history.Count - 1);
        }

        public static void ClearHistory()
        {
            history.Clear();
        }

        /// <summary>The view of a name, created on first use; a name whose class is not built throws.</summary>
        public static Control GetViewInstance(string name)
        {
            Control view;
            if (name != null && instances.TryGetValue(name, out view))
                return view;
            UserInterfaceConfiguration.ViewInfo info = UserInterfaceConfiguration.GetView(name);
            Type type = UserInterfaceConfiguration.ResolveType(info.TypeName, "the view '" + name + "'");
            view = (Control)Activator.CreateInstance(type, true);
            instances[name] = view;
            return view;
        }

        /// <summary>Asks a view whether it may be left; a view not created yet may.</summary>
        public static bool CanDeactivate(string view, bool onDeactivation)
        {
            Control instance;
            if (view == null || !instances.TryGetValue(view, out instance))
                return true;
            IView iview = instance as IView;
            return iview == null || iview.CanDeactivate(onDeactivation);
        }

        public static bool IsWizardView(string view)
        {
            return UserInterfaceConfiguration.IsHostedIn(view, ViewHost.Wizard);
        }

        public static bool IsRefactoredWizardView(string view)
        {
            return UserInterfaceConfiguration.IsHostedIn(view, ViewHost.RefactoredWizard);
        }

        /// <summary>Opens a busy scope: the forms show the wait cursor until the outermost EndUpdate.</summary>
        public static void BeginUpdate()
        {
            lock (updateLock)
            {
                if (++updateCount == 1)
                    SetBusy(true);
            }
        }

        public static void EndUpdate()
        {
            lock (updateLock)
            {
                if (updateCount > 0 && --updateCount == 0)
                    SetBusy(false);
            }
        }

        /// <summary>Leaves the active view and disposes the views and forms.</summary>
        public static void ShutDown()
        {
            if (ActiveView != null)
            {
                IView active = instances[ActiveView] as IView;
                if (active != null)
                    active.Deactivated();
            }
            ActiveView = null;
            history.Clear();
            shownContent.Clear();
            state.Name = null;
            state.Data = null;
            foreach (Control view in instances.Values)
                view.Dispose();
            instances.Clear();
            foreach (Form form in new Form[] { mainForm, wizardForm, refactoredWizardForm })
                if (form != null)
                    form.Dispose();
            mainForm = wizardForm = refactoredWizardForm = null;
            TasksController.Reset();
        }

        private static bool Navigate(string view, bool force, bool askActive, bool remember, Action setState)
        {
            if (view == ActiveView && !force)
                return false;
            string old = ActiveView;
            if (askActive && !CanDeactivate(old, true))
                return false;
            if (setState != null)
                setState();

            Control next = GetViewInstance(view);
            IView nextView = next as IView;
            if (nextView != null && !nextView.CanActivate(true))
                return false;

            ViewHost host = UserInterfaceConfiguration.GetView(view).Host;
            if (old != null)
            {
                Control oldInstance = instances[old];
                ViewHost oldHost = UserInterfaceConfiguration.GetView(old).Host;
                IView oldView = oldInstance as IView;
                if (oldView != null)
                    oldView.Deactivated();
                IMainForm oldForm = FormOf(oldHost) as IMainForm;
                if (oldForm != null)
                    oldForm.DeactivateView(old);
                if (remember && old != view && oldHost == ViewHost.Main && host == ViewHost.Main && SupportsHistory(oldInstance))
                    history.Add(old);
            }

            if (nextView != null)
                nextView.BeforeActivate();
            Form form = FormOf(host);
            Show(form, host, ContentOf(next));
            ActiveView = view;
            if (host == ViewHost.Main)
            {
                ShowDescription(view);
                TasksController.ActivateView(view);
            }
            IMainForm main = form as IMainForm;
            if (main != null)
                main.ActivateView(view);
            if (nextView != null)
                nextView.Activated();
            return true;
        }

        private static Form FormOf(ViewHost host)
        {
            switch (host)
            {
                case ViewHost.Wizard:
                    return WizardForm;
                case ViewHost.RefactoredWizard:
                    return WizardFormRefactored;
                default:
                    return MainForm;
            }
        }

        /// <summary>Puts the content into the form's "Views" panel in place of the one shown there before.</summary>
        private static void Show(Form form, ViewHost host, Control content)
        {
            Control[] found = form.Controls.Find("Views", true);
            Control panel = found.Length > 0 ? found[0] : form;
            Control current;
            if (shownContent.TryGetValue(host, out current) && current != content && current.Parent == panel)
                panel.Controls.Remove(current);
            content.Dock = DockStyle.Fill;
            if (content.Parent != panel)
                panel.Controls.Add(content);
            content.Visible = true;
            content.BringToFront();
            shownContent[host] = content;
        }

        /// <summary>A view's MainPanel field when it has one, else the view itself made a child control.</summary>
        private static Control ContentOf(Control view)
        {
            FieldInfo field = view.GetType().GetField("MainPanel", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Control content = field != null ? field.GetValue(view) as Control : null;
            if (content != null)
                return content;
            Form form = view as Form;
            if (form != null)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
            }
            return view;
        }

        private static bool SupportsHistory(Control view)
        {
            UIViewAttribute attribute = (UIViewAttribute)Attribute.GetCustomAttribute(view.GetType(), typeof(UIViewAttribute));
            return attribute == null || attribute.SupportHistory;
        }

        private static void ShowDescription(string view)
        {
            if (mainForm == null)
                return;
            Control[] found = mainForm.Controls.Find("Description", true);
            if (found.Length > 0)
                found[0].Text = UserInterfaceConfiguration.GetDescription(view) ?? string.Empty;
        }

        internal static void OnDescriptionChanged(string view)
        {
            TasksController.UpdateText(view);
            if (view == ActiveView && !IsWizardView(view) && !IsRefactoredWizardView(view))
                RunOnUi(mainForm, delegate { ShowDescription(view); });
        }

        /// <summary>The main form runs a task it can run itself; any other task opens its view.</summary>
        private static void RunTask(Task task)
        {
            IMainForm main = MainForm as IMainForm;
            if (main != null && main.CanExecuteTask(task))
                main.ExecuteTask(task);
            else
                GoTo(task.View);
        }

        private static Form CreateForm(string typeName, string usedFor)
        {
            return (Form)Activator.CreateInstance(UserInterfaceConfiguration.ResolveType(typeName, usedFor), true);
        }

        private static void SetBusy(bool busy)
        {
            foreach (Form form in new Form[] { mainForm, wizardForm, refactoredWizardForm })
            {
                Form f = form;
                if (f != null && !f.IsDisposed)
                    RunOnUi(f, delegate { f.UseWaitCursor = busy; });
            }
        }

        /// <summary>Runs the action on the control's thread, queued when called from another thread.</summary>
        internal static void RunOnUi(Control control, MethodInvoker action)
        {
            if (control == null)
                return;
            if (control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }
    }
}
