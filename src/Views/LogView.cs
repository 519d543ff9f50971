/*
 * Lists the log events held by the remote logging service and lets the user open one event's
 * details, delete selected events, or email selected events as a report on a background thread.
 * UpdateLogs rebuilds the whole list and stores each LogEvent in its row's Tag, which every other
 * action reads back. It runs before activation, when the list gets its handle, and, marshalled to
 * the UI thread by EventsChanged, whenever the service raises LogQueueChanged. EnableButtons ties
 * the buttons to the selection count and the online status. The report path passes the selection
 * to a worker through logsToSend, so SendReportThreaded fills that field before
 * DoSendReportInThread starts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using DalnoVan.Known.Objects.Framework;
using DalnoVan.Known.Objects;
using DalnoVan.Resources.Constants;
using DalnoVan.Resources;
using DalnoVan.Resources.Constants.Language;
using DalnoVan.Utils.System;
using DalnoVan.ApplicationManagement;
using DalnoVan.Remoting.Client.Factory;

namespace DalnoVan.Views
{
	/// <summary>
	/// View that lists the logged events.
	/// </summary>
	public class LogView : System.Windows.Forms.Form, DalnoVan.Forms.IView, DalnoVan.Forms.IViewIdle
	{
		#region IView Members

		public bool CanActivate(bool onActivation)
		{
			
			return true;
            
		}//end - CanActivate

		/// <summary>
		/// Rebuilds the list, then selects the row whose Tag is the controller's LogEvent. The
		/// match uses reference equality, so it succeeds only when GetItems returned that same
		/// instance.
		/// </summary>
		public void BeforeActivate()
		{
			
			UpdateLogs();

			LogEvent changeLogEvent = Forms.Controller.State.Data as LogEvent;

			if(changeLogEvent != null)
			{
				foreach(ListViewItem item in TasksView.Items)
				{
					if(item.Tag == changeLogEvent)
					{
						item.Selected = true;
						break;
					}
				}//end - foreach
			}//end - if

		}//end - BeforeActivate

		/// <summary>
		/// Refreshes the button state, then opens the details dialog for the row holding the
		/// controller's LogEvent. It uses the same reference match as BeforeActivate, so nothing
		/// opens when no row matches.
		/// </summary>
		public void Activated()
		{
			
			UpdateView();

			LogEvent changeLogEvent = Forms.Controller.State.Data as LogEvent;

			if(changeLogEvent != null)
			{
				foreach(ListViewItem item in TasksView.Items)
				{
					if(item.Tag == changeLogEvent)
					{
						ShowLog(item.Index);
						break;
					}
				}//end - foreach
			}//end - if

		}//end - Activated

		public bool CanDeactivate(bool onDeactivation)
		{			
			return true;
		}//end - CanDeactivate

		public void Deactivated()
		{
			
		}//end - Deactivated

		#endregion

		#region IViewIdle Members

		/// <summary>
		/// Called while the application is idle, this keeps SendReportButton current when the
		/// online status changes without any selection event.
		/// </summary>
		void Forms.IViewIdle.DoIdle()
		{
			UpdateView();
		}//end - DoIdle

		#endregion
		
		void EnableButtons()
		{
			int selected = TasksView.SelectedItems.Count;

			// View needs exactly one row because the details dialog opens at a single index. Send
			// needs at least one row and an online status, and Clear needs at least one row; with
			// three rows selected while offline, only Clear is enabled.
			ViewButton.Enabled = selected == 1;
			SendReportButton.Enabled = ( selected > 0 && ClientApplicationStatus.Status.IsStatusOnline );
			ClearButton.Enabled = selected > 0;
		}//end - EnableButtons

		void UpdateView()
		{
			EnableButtons();
		}//end - UpdateView

		public void UpdateLogs()
		{
			// Clears the list and refills it from the service, so rows never carry over between
			// calls and the previous selection is lost.
			TasksView.Items.Clear();
			ListViewItem listItem;
			List<LogEvent> logsList = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.Logging.GetItems();

				foreach(LogEvent logEvent in logsList)
				{
					// Each row gets six subitems but the list has only four column headers, so the
					// two trailing empty strings are never shown.
					listItem = new ListViewItem(new string[] 
						{
							logEvent.SeverityText, 
							logEvent.EventDate.ToShortDateString(), 
							logEvent.EventDate.ToShortTimeString(),
							logEvent.Message, 							
							string.Empty, 
							string.Empty
						});
					// Picks the row icon from the small image list that Localize sets; a severity
					// not named here leaves the ListViewItem default of -1, which shows no icon.
					switch(logEvent.Severity)
					{
						case Severity.Information:
							listItem.ImageIndex = 3;
							break;

						case Severity.Error:
							listItem.ImageIndex = 1;
							break;

						case Severity.Warning:
							listItem.ImageIndex = 2;
							break;
					}					

					// Compare, ShowLog, ClearButton_Click, SendReportThreaded and the activation
					// lookups all read the LogEvent back from this Tag.
					listItem.Tag = logEvent;
					TasksView.Items.Add(listItem);
				}//end - foreach
			// The rebuild drops the selection, so the buttons are refreshed to match an empty
			// selection.
			EnableButtons();
		}//end - UpdateLogs

		/// <summary>
		/// Builds a three-line block that separates lines with CRLF. It uses MessageForServer
		/// rather than the Message shown in the list, and the long date without the time.
		/// </summary>
		string GetLogEventReport(LogEvent logEvent)
		{
			string eventInfo;
			eventInfo = "* Severity: " + logEvent.SeverityText + "\r\n";
			eventInfo += "* Date: " + logEvent.EventDate.ToLongDateString() + "\r\n";
			eventInfo += "* Message:\r\n" + logEvent.MessageForServer + "\r\n";

			return eventInfo;
		}//end - GetLogEventReport		

		/// <summary>
		/// Passes the events to report from the UI thread to the worker thread; SendReportThreaded
		/// replaces it and DoSendReportInThread clears it.
		/// </summary>
		ArrayList logsToSend;

		/// <summary>
		/// Runs on a worker thread and joins one block per event, each followed by a dashed
		/// separator line. If the email call throws, the error is logged and the method returns
		/// without the success message. The outer catch keeps any other exception from escaping the
		/// thread.
		/// </summary>
		public void DoSendReportInThread()
		{
			try
			{
				string reportMessage = string.Empty;

				foreach(LogEvent logEvent in logsToSend)
				{
					reportMessage += GetLogEventReport(logEvent) + "\r\n-------------------------------------------\r\n";
				}//end - foreach

				try
				{
					Singleton<FactoryManager>.Instance.RemoteObjectsFactory.EMailService.SendEMail("logs", reportMessage);
				}
				catch(Exception sendError)
				{
					Logging.Instance.LogError("Error while sending the logs report", sendError);
					logsToSend.Clear();
					return;
				}

				// The success dialog must open on the UI thread, so it is marshalled through
				// MainPanel. Invoke throws on a control without a handle, so the message is
				// skipped in that case.
				if(this.MainPanel.IsHandleCreated)
				{
					this.MainPanel.Invoke(new SimpleCall(EndSendReport));
				}//end - if

				logsToSend.Clear();
			}
			catch(Exception ex)
			{
				Logging.Instance.LogError("Error during execution of the threaded method 'DoSendReportInThread'", ex);
			}
		}// end -  DoSendReportInThread

		private void EndSendReport()
		{
			MessageDialogs.ShowInformationMessage(ResourceStrings.GetString("NOTIFICATION_REPORT_SUCCESS"), true);
		}

		/// <summary>
		/// Copies the selected Tags on the UI thread before the worker starts, so the worker never
		/// reads the ListView.
		/// </summary>
		void SendReportThreaded()
		{
			logsToSend = new ArrayList();
			foreach(ListViewItem item in TasksView.SelectedItems)
			{
				logsToSend.Add(item.Tag);
			}//end - foreach
			
			// The worker method is passed by its name string, so renaming DoSendReportInThread
			// means changing this string as well.
			ThreadCaller.CallThreadedMethod(this, ThreadCaller.InstanceMethodFlags, "DoSendReportInThread", new object[0]);
		}//end - SendReportThreaded

		/// <summary>
		/// Shows the details dialog for the log at the given index.
		/// </summary>
		private void ShowLog(int logIndex)
		{
			// The modal dialog receives the whole Items collection along with the index; the using
			// block disposes it after it closes, and focus then returns to the list.
			using(Facade.EventDetailsDlg detailsDialog = new Facade.EventDetailsDlg(TasksView.Items, logIndex))
			{
				detailsDialog.ShowDialog();
			}

			TasksView.Focus();
		}//end - ShowLog

		/// <summary>
		/// Replaces the designer texts with resource strings and loads the small image list,
		/// without which the ImageIndex values set in UpdateLogs show nothing.
		/// </summary>
		protected void Localize()
		{
			ViewButton.Text = ResourceStrings.GetString("VIEWBUTTON");
			SendReportButton.Text = ResourceStrings.GetString("SENDREPORTBUTTON");
			ClearButton.Text = ResourceStrings.GetString("CLEARBUTTON");
			TypeHeader.Text = ResourceStrings.GetString("TYPEHEADER");
			DateHeader.Text = ResourceStrings.GetString("DATEHEADER");
			TimeHeader.Text = ResourceStrings.GetString("TIMEHEADER");
			MessageHeader.Text = ResourceStrings.GetString("MESSAGEHEADER");
			TasksView.SmallImageList = BAResources.Instance.GetViewImageList("View.LogsAndReportsView.TasksSmall");
		}//end - Localize

		#region FIELDS ***********************************
    
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		#endregion
		public System.Windows.Forms.Panel MainPanel;
		public System.Windows.Forms.Button ClearButton;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;

		private BAListView TasksView;

		private System.Windows.Forms.ColumnHeader MessageHeader;
        private System.Windows.Forms.ColumnHeader TypeHeader;
		private System.Windows.Forms.ColumnHeader DateHeader;		
		private System.Windows.Forms.ColumnHeader TimeHeader;

		public System.Windows.Forms.Button ViewButton;
		public System.Windows.Forms.Button SendReportButton;

		MethodInvoker callbackUpdateLogs;

		public LogView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();			

			// Must follow InitializeComponent because it writes to the controls that method
			// creates.
			Localize();			

			callbackUpdateLogs = new MethodInvoker(UpdateLogs);

			// The list's delete action goes through ClearButton_Click, so it asks for the same
			// confirmation.
			TasksView.DeleteAction += new DalnoVan.Known.Objects.Framework.Action(TasksView_DeleteAction);

			// Column 1 compares the full EventDate, so in descending order the list opens with the
			// newest event first.
			TasksView.ListViewItemSorter = new LogEventComparer(SortOrder.Descending, 1);

			// Dispose removes this subscription again.
			SubscribeOnLoggingEvents();

			// EventsChanged skips the events that come while the list has no handle (the Logs tab
			// not shown yet): the list is read again when it gets one.
			TasksView.HandleCreated += delegate { UpdateLogs(); };
		}		

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)				
					components.Dispose();
				

				// Unsubscribes so the logging service stops calling EventsChanged on a disposed
				// view.
				UnSubscribeOnLoggingEvents();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            MainPanel = new System.Windows.Forms.Panel();
            panel3 = new System.Windows.Forms.Panel();
            TasksView = new DalnoVan.Views.BAListView();
            TypeHeader = new System.Windows.Forms.ColumnHeader();
            DateHeader = new System.Windows.Forms.ColumnHeader();
            TimeHeader = new System.Windows.Forms.ColumnHeader();
            MessageHeader = new System.Windows.Forms.ColumnHeader();
            panel2 = new System.Windows.Forms.Panel();
            SendReportButton = new System.Windows.Forms.Button();
            ViewButton = new System.Windows.Forms.Button();
            ClearButton = new System.Windows.Forms.Button();
            MainPanel.SuspendLayout();
            panel3.SuspendLayout();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // MainPanel
            // 
            MainPanel.BackColor = System.Drawing.Color.White;
            MainPanel.Controls.Add(panel3);
            MainPanel.Controls.Add(panel2);
            MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            MainPanel.Location = new System.Drawing.Point(0, 0);
            MainPanel.Name = "MainPanel";
            MainPanel.Padding = new System.Windows.Forms.Padding(5);
            MainPanel.Size = new System.Drawing.Size(464, 333);
            MainPanel.TabIndex = 1;
            // 
            // panel3
            // 
            panel3.BackColor = System.Drawing.Color.White;
            panel3.Controls.Add(TasksView);
            panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            panel3.Location = new System.Drawing.Point(5, 5);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(454, 291);
            panel3.TabIndex = 28;
            panel3.Paint += new System.Windows.Forms.PaintEventHandler(panel3_Paint);
            // 
            // TasksView
            // 
            TasksView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            TasksView.BorderStyle = System.Windows.Forms.BorderStyle.None;
            TasksView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { TypeHeader, DateHeader, TimeHeader, MessageHeader });
            TasksView.Font = new System.Drawing.Font("Tahoma", 8.25F);
            TasksView.FullRowSelect = true;
            TasksView.HideSelection = false;
            TasksView.Location = new System.Drawing.Point(2, 2);
            TasksView.Name = "TasksView";
            TasksView.Size = new System.Drawing.Size(450, 288);
            TasksView.TabIndex = 20;
            TasksView.UseCompatibleStateImageBehavior = false;
            TasksView.View = System.Windows.Forms.View.Details;
            TasksView.VisibleChanged += new System.EventHandler(TasksView_VisibleChanged);
            TasksView.SelectedIndexChanged += new System.EventHandler(TasksView_SelectedIndexChanged);
            TasksView.DoubleClick += new System.EventHandler(TasksView_DoubleClick);
            TasksView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(TasksView_ColumnClick);
            // 
            // TypeHeader
            // 
            TypeHeader.Text = "Type";
            TypeHeader.Width = 81;
            // 
            // DateHeader
            // 
            DateHeader.Text = "Date";
            DateHeader.Width = 69;
            // 
            // TimeHeader
            // 
            TimeHeader.Text = "Time";
            TimeHeader.Width = 73;
            // 
            // MessageHeader
            // 
            MessageHeader.Text = "Message";
            MessageHeader.Width = 250;
            // 
            // panel2
            // 
            panel2.BackColor = System.Drawing.Color.GhostWhite;
            panel2.Controls.Add(SendReportButton);
            panel2.Controls.Add(ViewButton);
            panel2.Controls.Add(ClearButton);
            panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel2.Location = new System.Drawing.Point(5, 296);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(454, 32);
            panel2.TabIndex = 26;
            // 
            // SendReportButton
            // 
            SendReportButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            SendReportButton.BackColor = System.Drawing.SystemColors.Control;
            SendReportButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            SendReportButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            SendReportButton.Location = new System.Drawing.Point(214, 6);
            SendReportButton.Name = "SendReportButton";
            SendReportButton.Size = new System.Drawing.Size(110, 23);
            SendReportButton.TabIndex = 19;
            SendReportButton.Text = "Send Report";
            SendReportButton.UseVisualStyleBackColor = false;
            SendReportButton.Click += new System.EventHandler(SendReportButton_Click);
            // 
            // ViewButton
            // 
            ViewButton.BackColor = System.Drawing.SystemColors.Control;
            ViewButton.Enabled = false;
            ViewButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            ViewButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            ViewButton.Location = new System.Drawing.Point(0, 6);
            ViewButton.Name = "ViewButton";
            ViewButton.Size = new System.Drawing.Size(110, 23);
            ViewButton.TabIndex = 17;
            ViewButton.Text = "View";
            ViewButton.UseVisualStyleBackColor = false;
            ViewButton.Click += new System.EventHandler(TasksView_DoubleClick);
            // 
            // ClearButton
            // 
            ClearButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            ClearButton.BackColor = System.Drawing.SystemColors.Control;
            ClearButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            ClearButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            ClearButton.Location = new System.Drawing.Point(334, 6);
            ClearButton.Name = "ClearButton";
            ClearButton.Size = new System.Drawing.Size(120, 23);
            ClearButton.TabIndex = 16;
            ClearButton.Text = "Clear all Events";
            ClearButton.UseVisualStyleBackColor = false;
            ClearButton.Click += new System.EventHandler(ClearButton_Click);
            // 
            // LogView
            // 
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            ClientSize = new System.Drawing.Size(464, 333);
            Controls.Add(MainPanel);
            Name = "LogView";
            Text = "LogView";
            MainPanel.ResumeLayout(false);
            panel3.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ResumeLayout(false);

		}
		
		#endregion		

		/// <summary>
		/// Handles the delete action of the list by clearing the selected events.
		/// </summary>
		void TasksView_DeleteAction()
		{
			// Passes ClearButton as the sender only to fit the handler's signature.
			ClearButton_Click(ClearButton, new System.EventArgs());
		}

		
		private void SubscribeOnLoggingEvents()
		{
			Singleton<FactoryManager>.Instance.RemoteObjectsFactory.Logging.LogQueueChanged += new DalnoVan.Known.Objects.Framework.Action(EventsChanged);
		}

		private void UnSubscribeOnLoggingEvents()
		{
			// A new delegate instance still removes the handler, because delegates compare equal
			// by target and method.
			Singleton<FactoryManager>.Instance.RemoteObjectsFactory.Logging.LogQueueChanged -= new DalnoVan.Known.Objects.Framework.Action(EventsChanged);
		}

		private delegate void SimpleCall();

		/// <summary>
		/// LogQueueChanged may be raised off the UI thread. Invoke runs UpdateLogs on the list's
		/// thread and blocks until it finishes.
		/// </summary>
		private void EventsChanged()
		{
			if(TasksView.IsHandleCreated)
			{
				TasksView.Invoke(new SimpleCall(UpdateLogs));
			}//end - if
		}//end - EventsChanged	

	    #region Inner Classes

	    /// <summary>
		/// Class that is used by the <see cref="BAListView"/> in order to compare <see cref="ListViewItem"/> objects bound to
		/// <see cref="LogEvent"/> objects and sort them by <b>date</b>, by <b>time</b> or by the column text.
		/// </summary>
		private class LogEventComparer : System.Collections.IComparer
		{
			#region FIELDS *****************************************************

			/// <summary>
			/// Stores the sorting order.
			/// </summary>
			private System.Windows.Forms.SortOrder order;

			/// <summary>
			/// Stores the column that should be compared.
			/// </summary>
			private int columnToCompare;

			#endregion

			#region CONSTRUCTORS ***********************************************

			/// <summary>
			/// Initializes a new instance of the <see cref="LogEventComparer"/> class.
			/// </summary>
			public LogEventComparer()
			{
				// Starts in ascending order on column 0.
				this.order = System.Windows.Forms.SortOrder.Ascending;
				this.columnToCompare = 0;
			}

			/// <summary>
			/// Initializes a new instance of the <see cref="LogEventComparer"/> class.
			/// </summary>
			/// <param name="sortOrder">The sort order.</param>
			/// <param name="columnToSort">The column to sort.</param>
			public LogEventComparer(System.Windows.Forms.SortOrder sortOrder, int columnToSort)
			{
				this.order = sortOrder;
				this.columnToCompare = columnToSort;
			}

			#endregion

			#region PROPERTIES *************************************************
           
			/// <summary>
			/// Gets or sets the sorting order.
			/// </summary>	
			/// <value>The order.</value>	
			public System.Windows.Forms.SortOrder Order
			{
				get { return this.order; }
				set { this.order = value; }
			}//end - Order

			/// <summary>
			/// Gets or sets the column index that should be used for comparison.
			/// </summary>	
			/// <value>The sort column.</value>	
			public int SortColumn
			{
				get { return this.columnToCompare; }
				set { this.columnToCompare = value; }
			}//end - SortColumn

			#endregion

			#region IComparer Members

			/// <summary>
			/// Column 1 compares whole DateTimes, column 2 only the time of day, and any other
			/// column compares subitem text with String.Compare. For example, 23:00 yesterday sorts
			/// before 01:00 today by Date, but after it by Time. Descending order negates the
			/// result.
			/// </summary>
			public int Compare(object x, object y)
			{
				int result;

				//cast both objects as ListViewItems since this is
				//what we are adding to the ListViewControl
				ListViewItem lviObject1 = (ListViewItem)x;
				ListViewItem lviObject2 = (ListViewItem)y;

				// if the current column to sort has index 1 (date column) or 2 (time colum)
				// we'll sort by the LogEvent.EventDate object
				if(columnToCompare == 1
				  || columnToCompare == 2)
				{
				  // retrieve the LogEvent objects bound to the ListViewItems
				  LogEvent leObj1 = (LogEvent)lviObject1.Tag;
				  LogEvent leObj2 = (LogEvent)lviObject2.Tag;

				  // now see which column should be used for comparison
				  if (columnToCompare == 1)
					  result = DateTime.Compare(leObj1.EventDate, leObj2.EventDate);
				  else
					  result = TimeSpan.Compare(leObj1.EventDate.TimeOfDay, leObj2.EventDate.TimeOfDay);
				}
				else
				{
					result = String.Compare(lviObject1.SubItems[columnToCompare].Text,
										  lviObject2.SubItems[columnToCompare].Text);
				}//end - else				

				//inverse sort order if descending was required by the caller
				if (this.order == SortOrder.Descending)
					result = result * -1;

				return result;
			}//end - Compare

			#endregion
		}//end - class LogEventComparer
		#endregion

		/// <summary>
		/// Double-clicking a row and pressing ViewButton both run this handler, which needs exactly
		/// one selected row that carries a LogEvent.
		/// </summary>
		private void TasksView_DoubleClick(object sender, System.EventArgs e)
		{
			if(TasksView.SelectedItems.Count != 1)
				return;

			if(TasksView.SelectedItems[0].Tag == null)
				return;

			ShowLog(TasksView.SelectedItems[0].Index);
		}//end - TasksView_DoubleClick

		private void ClearButton_Click(object sender, System.EventArgs e)
		{
			// After confirmation, each selected event is removed from both the service and the
			// list, and Save is called once at the end to persist the removals.
			if(!MessageDialogs.QueryMessage(ResourceStrings.GetString("CLEAR_LOG_QUERY"), true))
				return;

			LogEvent logEvent;
			foreach(ListViewItem item in TasksView.SelectedItems)
			{
				logEvent = (LogEvent)item.Tag;
				Singleton<FactoryManager>.Instance.RemoteObjectsFactory.Logging.RemoveLog(logEvent);
				TasksView.Items.Remove(item);
			}//end - foreach

			Singleton<FactoryManager>.Instance.RemoteObjectsFactory.Logging.Save();
		}//end - ClearButton_Click

		private void SendReportButton_Click(object sender, System.EventArgs e)
		{
			if(MessageDialogs.QueryMessage(ResourceStrings.GetString("NOTIFICATION_REPORT_QUERY"), true))
				SendReportThreaded();
		}//end - SendReportButton_Click
    
		/// <summary>
		/// Fills the panel white, then draws a LightSteelBlue border. The inset equals the
		/// one-pixel pen width, so on a 454-pixel-wide panel the right edge is drawn at x = 453,
		/// inside the client area.
		/// </summary>
		private void panel3_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// draw panel border
			Panel panel = (Panel)sender;
			Graphics graph = e.Graphics;

			using(SolidBrush whiteBrush = new SolidBrush(Color.White))
			{
				// fill whole background with white
				Rectangle rect = panel.ClientRectangle;
				graph.FillRectangle(whiteBrush, rect);
			}

			int inset = (int)Pens.White.Width;

			graph.DrawLine(Pens.LightSteelBlue, new Point(panel.ClientRectangle.Left, panel.ClientRectangle.Top), new Point(panel.ClientRectangle.Width - inset, panel.ClientRectangle.Top)); // level
			graph.DrawLine(Pens.LightSteelBlue, new Point(panel.ClientRectangle.Left, panel.ClientRectangle.Top), new Point(panel.ClientRectangle.Left, panel.ClientRectangle.Height - inset)); // left
			graph.DrawLine(Pens.LightSteelBlue, new Point(panel.ClientRectangle.Left, panel.ClientRectangle.Height - inset), new Point(panel.ClientRectangle.Width - inset, panel.ClientRectangle.Height - inset)); // bottom	 
			graph.DrawLine(Pens.LightSteelBlue, new Point(panel.ClientRectangle.Width - inset, panel.ClientRectangle.Top), new Point(panel.ClientRectangle.Width - inset, panel.ClientRectangle.Height - inset)); // right

			graph.Dispose();
        }

		private void TasksView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			EnableButtons();
		}

		private void TasksView_VisibleChanged(object sender, System.EventArgs e)
		{
			// Moves keyboard focus to the list whenever its visibility changes.
			TasksView.Focus();
		}//end - TasksView_VisibleChanged

		/// <summary>
		/// Handles the click event of a column header.
		/// </summary>
		private void TasksView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Get a reference to the list's sorter.
			LogEventComparer sorter = (LogEventComparer)TasksView.ListViewItemSorter;

			// Determine whether the column is the same as the last column clicked.
			if(e.Column == sorter.SortColumn)
			{
				// Reverse the current sort direction for this column.
				sorter.Order = sorter.Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			}
			else
			{
				// Set the column number that is to be sorted; default to ascending.
				sorter.SortColumn = e.Column;
				// The sorter starts on column 1 descending, so the first click on Date switches it
				// to ascending, while the first click on any other column sorts that column
				// ascending.
				sorter.Order = SortOrder.Ascending;
			}//end - else

			// Perform the sort with these new sort options.
			TasksView.Sort();
		}//end - TasksView_ColumnClick
	}//end - class LogView
}//end - namespace DalnoVan.Views
