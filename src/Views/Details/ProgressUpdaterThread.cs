using System;
using System.Threading;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Entities.Progress;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Views.Details
{
	/// <summary>
	/// Runs servcie progress watcher,
	/// updates passed <see cref="IDetailsView"/> instance by received data.
	/// </summary>
	class ProgressUpdaterThread
	{
		readonly IDetailsView view;
		IProgressManager progressManager;

		private Thread processProgressThread;
		private readonly object threadLocker = new object();
		private bool keepRaisingFlag;
		private ActionType actionType;

		public ProgressUpdaterThread(IDetailsView view)
		{
			this.view = view;
		}

		private IProgressManager ProgressManager
		{
			get
			{
				// Fetched lazily and cached, so the last successful lookup is reused until a remote
				// failure clears it.
				if (this.progressManager == null)
				{
					this.progressManager = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.ProgressManager;
				}
				return this.progressManager;
			}
		}

		public void StartUpdating(ActionType theActionType)
		{
			lock (this.threadLocker)
			{
				if (this.processProgressThread == null)
				{
					this.actionType = theActionType;
					// Set before the thread starts so the loop's first check sees true.
					this.keepRaisingFlag = true;

					this.processProgressThread = new Thread(this.ProgressUpdateLoop) { Name = "Progress update thread (DalnoVan)", IsBackground = true };
					this.processProgressThread.Start();
				}
			}
		}

		public void StopUpdating()
		{
			lock (this.threadLocker)
			{
				if (this.processProgressThread != null)
				{
					this.keepRaisingFlag = false;
					// Join is called while holding the lock, so StartUpdating waits for the old loop;
					// the wait is bounded, since a loop waiting for a call posted to this thread never ends.
					this.processProgressThread.Join(1000);
					this.processProgressThread = null;
				}
			}
		}

		private void ProgressUpdateLoop()
		{
			bool isFirstIteration = true;

			while (this.keepRaisingFlag)
			{
				if (this.ProgressManager != null)
				{
					try
					{
						// The first pass reads the current Progress snapshot; later passes use
						// NextProgress.
						ProgressData progress = (isFirstIteration ? this.ProgressManager.Progress : this.ProgressManager.NextProgress);
						SetProgress(progress);
						isFirstIteration = false;
					}
					catch (Exception exc)
					{
						DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Error, new object[0], exc);
						// On a remote failure, client objects are registered with the server again
						// and progress is read once more; an exception thrown by that retry is
						// reported and the loop keeps polling.
						try
						{
							Singleton<FactoryManager>.Instance.CFManager.RegistrateRemoteClientObjectsOnServer();
							this.progressManager = null;
							// try just to get it from server without restart
							SetProgress(this.ProgressManager.Progress);
						}
						catch (Exception retryExc)
						{
							DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Error, new object[0], retryExc);
						}
					}
				}

				// Polls about ten times a second until StopUpdating clears the flag.
				Thread.Sleep(100);
			}

			Thread.CurrentThread.Abort();
		}

		/// <summary>
		/// Call view to update itself
		/// </summary>
		private void SetProgress(ProgressData progress)
		{
			if (progress != null)
			{
				this.view.ViewUpdater.BeginUpdate();
				try
				{
					this.CurProgressData = progress;
					this.view.ViewUpdater.EndUpdate();
				}
				catch (Exception exc)
				{
					this.view.ViewUpdater.CancelUpdate();
					DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Error, new object[] { progress }, exc);
				}
			}
		}

		private ProgressData CurProgressData
		{
			set
			{
				if (value.Folder != null)
					this.view.FolderProgressText = value.Folder;

				if (value.File != null)
				{
					// A Start action begins a new file, so the previous file's bar is reset before
					// the new text is shown.
					if (value.File.Action == SharedAction.Start)
						this.view.ZeroizeFileProgress();

					this.view.FileProgressText = value.File;
				}
				if (value.Progress != null)
					this.view.ShowSizeProgress(value.Progress, actionType);
			}
		}
	}
}
