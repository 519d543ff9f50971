/*
 * Lists the service's report events in a list view, ordered by ReportEventComparer, with one row
 * per report showing its kind, date, time and task. A details dialog opens for the selected row.
 * The view attaches to the reporter's subject when created and detaches on dispose; a
 * "report-item-added" notification reloads the list on the UI thread. As an IView it reloads in
 * BeforeActivate and refreshes the View button in Activated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalnoVan.Facade;
using DalnoVan.Interfaces;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Reporter;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;

namespace DalnoVan.Views
{
	/// <summary>
	/// View that lists the reports of the backup and restore runs, newest first.
	/// </summary>
	public class ReportView : Form, DalnoVan.Forms.IView, IObserver
	{
		/// <summary>
		/// Must stay a public field: hosts read MainPanel by reflection with the default lookup,
		/// which finds only public fields.
		/// </summary>
		public Panel MainPanel;
		private BAListView ReportsView;
		private ColumnHeader TypeHeader;
		private ColumnHeader DateHeader;
		private ColumnHeader TimeHeader;
		private ColumnHeader TaskHeader;
		private Panel panelButtons;
		public Button ViewButton;

		public ReportView()
		{
			InitializeComponent();
			Localize();
			// Attached before any window handle exists; Update ignores notifications until the
			// list's handle is created.
			ReporterService.Instance.Subject.Attach(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detached on disposal so the reporter no longer calls into a disposed view.
				ReporterService.Instance.Subject.Detach(this);
			}
			base.Dispose(disposing);
		}

		#region IView Members

		public bool CanActivate(bool onActivation)
		{
			return true;
		}

		public void BeforeActivate()
		{
			UpdateReports();
		}

		public void Activated()
		{
			EnableButtons();
		}

		public bool CanDeactivate(bool onDeactivation)
		{
			return true;
		}

		public void Deactivated()
		{
		}

		#endregion

		/// <summary>
		/// Reloads the list from the service's reports.
		/// </summary>
		public void UpdateReports()
		{
			ReportEvents reports = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.Reporting.GetItems();
			reports.Sort(new ReportEventComparer(reports));
			ReportsView.BeginUpdate();
			ReportsView.Items.Clear();
			foreach (ReportEvent report in reports)
			{
				ListViewItem item = new ListViewItem(new string[]
					{
						report.ReportType,
						report.EventDate.ToShortDateString(),
						report.EventDate.ToShortTimeString(),
						report.TaskName
					});
				// Every row uses the first image of the small image list set in Localize.
				item.ImageIndex = 0;
				// The tag holds the report so that SelectAndViewReport and ShowReport can read it
				// back from the item.
				item.Tag = report;
				ReportsView.Items.Add(item);
			}
			ReportsView.EndUpdate();
			EnableButtons();
		}

		/// <summary>
		/// Selects the report of the same run (kind, task and time) and shows its details.
		/// </summary>
		public void SelectAndViewReport(ReportEvent report)
		{
			// Reloads first so that a report added since the last refresh can be found; if nothing
			// matches, nothing is selected or shown.
			UpdateReports();
			foreach (ListViewItem item in ReportsView.Items)
			{
				ReportEvent shown = (ReportEvent)item.Tag;
				// Matched by kind, task id and time rather than by reference, since the list was
				// just rebuilt from the service's items.
				if (shown.Type == report.Type && shown.TaskId == report.TaskId && shown.EventDate == report.EventDate)
				{
					item.Selected = true;
					item.EnsureVisible();
					ShowReport(item.Index);
					return;
				}
			}
		}

		void IObserver.Update(ISubject subject, string mode, object data)
		{
			// The notification may arrive off the UI thread, so the reload is queued with
			// BeginInvoke, which needs a created handle.
			if (mode == "report-item-added" && ReportsView.IsHandleCreated)
			{
				ReportsView.BeginInvoke(new MethodInvoker(UpdateReports));
			}
		}

		private void ShowReport(int index)
		{
			bool isBackup = ((ReportEvent)ReportsView.Items[index].Tag).Type == ReportType.Backup;
			// The dialog gets the whole item collection along with the index of the chosen report.
			using (ReportDetailsDlg dialog = new ReportDetailsDlg(ReportsView.Items, index, isBackup))
			{
				dialog.ShowDialog();
			}
			ReportsView.Focus();
		}

		private void EnableButtons()
		{
			// MultiSelect is off, so the count is 0 or 1.
			ViewButton.Enabled = ReportsView.SelectedItems.Count == 1;
		}

		private void Localize()
		{
			ViewButton.Text = ResourceStrings.GetString("VIEWBUTTON");
			TypeHeader.Text = ResourceStrings.GetString("TYPEHEADER");
			DateHeader.Text = ResourceStrings.GetString("DATEHEADER");
			TimeHeader.Text = ResourceStrings.GetString("TIMEHEADER");
			TaskHeader.Text = ResourceStrings.GetString("NAMEHEADER");
			ReportsView.SmallImageList = BAResources.Instance.GetViewImageList("View.LogsAndReportsView.TasksSmall");
		}

		private void InitializeComponent()
		{
			MainPanel = new Panel();
			ReportsView = new BAListView();
			TypeHeader = new ColumnHeader();
			DateHeader = new ColumnHeader();
			TimeHeader = new ColumnHeader();
			TaskHeader = new ColumnHeader();
			panelButtons = new Panel();
			ViewButton = new Button();
			MainPanel.SuspendLayout();
			panelButtons.SuspendLayout();
			SuspendLayout();

			MainPanel.BackColor = Color.White;
			MainPanel.Controls.Add(ReportsView);
			MainPanel.Controls.Add(panelButtons);
			MainPanel.Dock = DockStyle.Fill;
			MainPanel.Name = "MainPanel";
			MainPanel.Padding = new Padding(5);
			MainPanel.Size = new Size(464, 333);

			ReportsView.BorderStyle = BorderStyle.FixedSingle;
			ReportsView.Columns.AddRange(new ColumnHeader[] { TypeHeader, DateHeader, TimeHeader, TaskHeader });
			ReportsView.Dock = DockStyle.Fill;
			ReportsView.Font = new Font("Tahoma", 8.25F);
			ReportsView.FullRowSelect = true;
			ReportsView.HideSelection = false;
			ReportsView.MultiSelect = false;
			ReportsView.Name = "ReportsView";
			ReportsView.View = View.Details;
			ReportsView.SelectedIndexChanged += new EventHandler(ReportsView_SelectedIndexChanged);
			ReportsView.DoubleClick += new EventHandler(ViewButton_Click);
			TypeHeader.Width = 110;
			DateHeader.Width = 80;
			TimeHeader.Width = 73;
			TaskHeader.Width = 190;

			panelButtons.BackColor = Color.GhostWhite;
			panelButtons.Controls.Add(ViewButton);
			panelButtons.Dock = DockStyle.Bottom;
			panelButtons.Name = "panelButtons";
			panelButtons.Size = new Size(454, 32);

			ViewButton.Enabled = false;
			ViewButton.FlatStyle = FlatStyle.System;
			ViewButton.Location = new Point(0, 6);
			ViewButton.Name = "ViewButton";
			ViewButton.Size = new Size(110, 23);
			ViewButton.Click += new EventHandler(ViewButton_Click);

			ClientSize = new Size(464, 333);
			Controls.Add(MainPanel);
			Name = "ReportView";
			panelButtons.ResumeLayout(false);
			MainPanel.ResumeLayout(false);
			ResumeLayout(false);
		}

		private void ReportsView_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableButtons();
		}

		private void ViewButton_Click(object sender, EventArgs e)
		{
			// Double-clicks also land here; with nothing selected they do nothing.
			if (ReportsView.SelectedItems.Count == 1)
			{
				ShowReport(ReportsView.SelectedItems[0].Index);
			}
		}
	}
}
