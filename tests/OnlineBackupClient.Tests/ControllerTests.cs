using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan.Forms;
using DalnoVan.Forms.Configuration;
using Xunit;

namespace OnlineBackupClient.Tests
{
    // Controller.State is shared with the task dialog tests of SchedulerTests.
    [Collection("OnlineBackupService")]
    public class ControllerTests : IDisposable
    {
        private static readonly List<string> log = new List<string>();

        public class StepView : UserControl, IView
        {
            public Panel MainPanel = new Panel();
            public bool Refuse;

            protected void Log(string step)
            {
                log.Add(GetType().Name + "." + step);
            }

            public bool CanActivate(bool onActivation) { Log("CanActivate"); return !Refuse; }
            public void BeforeActivate() { Log("BeforeActivate:" + Controller.State.Data); }
            public void Activated() { Log("Activated"); }
            public bool CanDeactivate(bool onDeactivation) { Log("CanDeactivate"); return !Refuse; }
            public void Deactivated() { Log("Deactivated"); }
        }

        public class HomeStub : StepView { }
        public class AView : StepView { }
        public class CView : StepView { }

        [UIView(SupportHistory = false)]
        public class NoHistoryView : StepView { }

        /// <summary>A view without MainPanel: the form itself is hosted.</summary>
        public class FormView : Form, IView
        {
            bool IView.CanActivate(bool onActivation) { return true; }
            void IView.BeforeActivate() { }
            void IView.Activated() { }
            bool IView.CanDeactivate(bool onDeactivation) { return true; }
            void IView.Deactivated() { }
        }

        [TasksContainer("CommonTasks")]
        public class TestMainForm : Form, IMainForm
        {
            public Panel Views = new Panel { Name = "Views" };
            public Label Description = new Label { Name = "Description" };
            public Panel CommonTasks = new Panel { Name = "CommonTasks", Width = 190 };
            public readonly List<string> Executed = new List<string>();

            public TestMainForm()
            {
                Controls.AddRange(new Control[] { Views, Description, CommonTasks });
            }

            public void ActivateView(string view) { log.Add("form.ActivateView:" + view); }
            public void DeactivateView(string view) { log.Add("form.DeactivateView:" + view); }
            public bool CanExecuteTask(Task task) { return task.View == TaskConstants.OPTIONS_TASK; }
            public void ExecuteTask(Task task) { Executed.Add(task.View); }
        }

        private readonly UserInterfaceConfiguration.ViewInfo home = UserInterfaceConfiguration.GetView("home");
        private readonly string mainFormType = UserInterfaceConfiguration.MainFormType;

        public ControllerTests()
        {
            log.Clear();
            UserInterfaceConfiguration.MainFormType = typeof(TestMainForm).AssemblyQualifiedName;
            Map("home", typeof(HomeStub), ViewHost.Main);
            Map("t-a", typeof(AView), ViewHost.Main);
            Map("t-nohistory", typeof(NoHistoryView), ViewHost.Main);
            Map("t-c", typeof(CView), ViewHost.Main);
            Map("t-form", typeof(FormView), ViewHost.Main);
        }

        public void Dispose()
        {
            Controller.ShutDown();
            UserInterfaceConfiguration.SetView("home", home.TypeName, home.Host);
            UserInterfaceConfiguration.MainFormType = mainFormType;
        }

        private static void Map(string name, Type type, ViewHost host)
        {
            UserInterfaceConfiguration.SetView(name, type.AssemblyQualifiedName, host);
        }

        private static Control ShownIn(Form form)
        {
            return ((TestMainForm)form).Views.Controls[0];
        }

        [Fact]
        public void GoToCreatesViewOnceCallsStepsInOrderAndShowsItsMainPanel()
        {
            UserInterfaceConfiguration.SetViewDescription("t-a", "View A", "Options");
            Controller.StartUp();
            AView a = (AView)Controller.GetViewInstance("t-a");
            log.Clear();

            Controller.GoTo("t-a");
            Controller.GoTo("t-a");

            Assert.Equal(new[]
            {
                "HomeStub.CanDeactivate", "AView.CanActivate", "HomeStub.Deactivated", "form.DeactivateView:home",
                "AView.BeforeActivate:", "form.ActivateView:t-a", "AView.Activated"
            }, log);
            Assert.Same(a, Controller.GetViewInstance("t-a"));
            Assert.Equal("t-a", Controller.ActiveView);
            Assert.Same(a.MainPanel, ShownIn(Controller.MainForm));
            Assert.Single(((TestMainForm)Controller.MainForm).Views.Controls);
            Assert.Equal("View A", ((TestMainForm)Controller.MainForm).Description.Text);

            Controller.GoTo("t-form");
            Form hosted = (Form)ShownIn(Controller.MainForm);
            Assert.Same(Controller.GetViewInstance("t-form"), hosted);
            Assert.False(hosted.TopLevel);
        }

        [Fact]
        public void StateIsSetBeforeActivationAndReactivatesTheActiveView()
        {
            Controller.GoTo("t-a");
            log.Clear();

            Controller.GoTo("t-a", "initialization", 42);

            Assert.Contains("AView.BeforeActivate:42", log);
            Assert.Equal("initialization", Controller.State.Name);
        }

        [Fact]
        public void HistoryKeepsOnlyViewsThatSupportItAndGoBackWalksIt()
        {
            Controller.GoHome();
            Controller.GoTo("t-a");
            Controller.GoTo("t-nohistory");
            Controller.GoTo("t-c");

            Controller.GoBack();
            Assert.Equal("t-a", Controller.ActiveView);
            Controller.GoBack();
            Assert.Equal("home", Controller.ActiveView);

            Controller.GoTo("t-a");
            Controller.ClearHistory();
            Controller.GoBack();
            Assert.Equal("t-a", Controller.ActiveView);
        }

        [Fact]
        public void RefusingViewsKeepTheActiveViewButForceGoHomeLeavesIt()
        {
            Controller.GoTo("t-a");
            ((StepView)Controller.GetViewInstance("t-c")).Refuse = true;
            Controller.GoTo("t-c");
            Assert.Equal("t-a", Controller.ActiveView);

            ((StepView)Controller.GetViewInstance("t-a")).Refuse = true;
            Controller.GoHome();
            Assert.Equal("t-a", Controller.ActiveView);
            Assert.False(Controller.CanDeactivate("t-a", true));

            Controller.ForceGoHome(false);
            Assert.Equal("home", Controller.ActiveView);
        }

        [Fact]
        public void TaskLinksRunOptionsInTheMainFormOpenOtherViewsAndFollowEnabledState()
        {
            Controller.StartUp();
            TestMainForm form = (TestMainForm)Controller.MainForm;
            Dictionary<string, LinkLabel> links = new Dictionary<string, LinkLabel>();
            foreach (LinkLabel link in form.CommonTasks.Controls)
                links[((Task)link.Tag).View] = link;
            MethodInfo click = typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic);

            click.Invoke(links[TaskConstants.OPTIONS_TASK], new object[] { new LinkLabelLinkClickedEventArgs(links[TaskConstants.OPTIONS_TASK].Links[0]) });
            Assert.Equal(new[] { TaskConstants.OPTIONS_TASK }, form.Executed);
            Assert.Equal("home", Controller.ActiveView);
            Assert.True(links["home"].Font.Bold);

            Controller.TasksController.DisableTask("local");
            Assert.False(links["local"].Enabled);
            Assert.False(Controller.TasksController.IsTaskEnabled("local"));
            Controller.TasksController.EnableTask("local");
            Assert.True(links["local"].Enabled);

            UserInterfaceConfiguration.SetPluginsInitialized(true, "Local storage");
            Assert.Equal("Local storage", links["local"].Text);
        }

        [Fact]
        public void UnknownViewNameFailsClearly()
        {
            Assert.Contains("'no-such-view'", Assert.Throws<InvalidOperationException>(() => Controller.GetViewInstance("no-such-view")).Message);
            Assert.True(Controller.IsWizardView("restore-start"));
            Assert.True(Controller.IsRefactoredWizardView("intro-start"));
            Assert.False(Controller.IsWizardView("home"));
        }

        [Fact]
        public void WaitCursorLastsUntilTheOutermostEndUpdate()
        {
            Form form = Controller.MainForm;
            Controller.BeginUpdate();
            Controller.BeginUpdate();
            Controller.EndUpdate();
            Assert.True(form.UseWaitCursor);
            Controller.EndUpdate();
            Assert.False(form.UseWaitCursor);
        }
    }
}
