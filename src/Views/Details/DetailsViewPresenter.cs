/*
 * Keeps a details view in step with the application status. OnViewReady subscribes to status
 * changes and applies the current status, and ToActionType maps each status to an action type.
 * When the action type changes, the view is laid out for the new action and the progress updater
 * thread is restarted for it. When activity ends, polling stops and the progress display is
 * cleared. Finilize stops any running poll.
 */
using System;
using DalnoVan.Diagnostics.Interfaces;
using DalnoVan.Entities;
using DalnoVan.Entities.Progress;
using DalnoVan.Facade;
using DalnoVan.Backuper;
using static DalnoVan.Forms.Controller;
using DalnoVan.Known.Objects.Framework;
using DalnoVan.Remoting.Client.Factory;
using DalnoVan.Remoting.Client.Interfaces;

namespace DalnoVan.Views.Details
{
	public class DetailsViewPresenter
	{
		readonly IDetailsView view;

		private readonly ProgressUpdaterThread updaterThread;
		private readonly IAppStatusManager appStatusManager;
		/// <summary>
		/// Last applied action type. It starts at the enum's default value, so repeated
		/// notifications carrying the same action do nothing.
		/// </summary>
		private ActionType actionType;

		public DetailsViewPresenter(IDetailsView detView)
		{
			view = detView;
			updaterThread = new ProgressUpdaterThread(view);
			try
			{
				appStatusManager = Singleton<FactoryManager>.Instance.RemoteObjectsFactory.AppStatusManager;
			}
			catch (Exception)
			{
			}
		}

		public void Finilize()
		{
			this.updaterThread.StopUpdating();
		}

		public void OnViewReady()
		{
			try
			{
				// The remote GUI service calls this handler to learn whether the view's shutdown
				// option is checked.
				Singleton<FactoryManager>.Instance.RemoteObjectsFactory.GuiServiceCommunication.IsShutdownCheckedHandler = IsShutdownCheckedGetter;
				appStatusManager.AppStatusChanged += AppStatusManagerAppStatusChanged;
				SetStatus(this.appStatusManager.AppStatus);
			}
			catch (Exception)
			{
			}
		}

		private bool IsShutdownCheckedGetter()
		{
			return this.view.IsShutdownChecked;
		}

		private void AppStatusManagerAppStatusChanged(IAppStatus newStatus)
		{
			SetStatus(newStatus);
		}

		private void SetStatus(IAppStatus newStatus)
		{
			ActionType newActionType = ToActionType(newStatus);
			if (newActionType != this.actionType)
			{
				if (newActionType == ActionType.NoActive)
				{
					StopUpdating();
				}
				else
				{
					// Switching between two active actions stops the old poll first, because
					// updaterThread.StartUpdating does nothing while a thread is still set. For
					// example, Backup to Restore stops and then starts, while Backup to NoActive
					// only stops.
					if (this.actionType != ActionType.NoActive)
					{
						StopUpdating();
					}
					StartUpdating(newActionType);
				}
				// Assigned after StopUpdating, which reads the previous value to decide whether to
				// re-enable tasks.
				this.actionType = newActionType;
			}
		}

		private void StartUpdating(ActionType theActionType)
		{
			PrepareViewForProcess(theActionType);
			this.updaterThread.StartUpdating(theActionType);
		}

		private void StopUpdating()
		{
			this.updaterThread.StopUpdating();
			this.view.ViewUpdater.BeginUpdate();
			try
			{
				this.view.CancelBackupEnabled = false;
				this.view.ClearProgress();
				// The two tasks are re-enabled only when the action just finished was a backup.
				if (ActionType.Backup == this.actionType)
				{
					TasksController.EnableTask("local");
					TasksController.EnableTask("remote");
				}
				this.view.ViewUpdater.EndUpdate();
			}
			catch (Exception ex)
			{
				// A failed update is cancelled instead of ended, so the batch opened by
				// BeginUpdate is always closed.
				this.view.ViewUpdater.CancelUpdate();
				DiagnosticsService.GetDiagnosticsService().ReportDiaganostigInformation(DiagnosticLevel.Error, new object[0], ex);
			}
		}

		public static ActionType ToActionType(IAppStatus status)
		{
			var actionType = ActionType.NoActive;

			// Backup or restore takes precedence, so a status that is both processing and deleting
			// maps to Backup or Restore.
			if (status.IsProcessingBackupOrRestore)
				actionType = status.IsBackuping ? ActionType.Backup : ActionType.Restore;
			else if (status.IsDeleting)
				actionType = ActionType.Deleting;

			return actionType;
		}

		public static void OnCanceled()
		{
			RemoteBackup.Instance.CancelProcess(BackuperCancelReason.SystemRequest);
			BAServiceManager.Instance.ExecuteCommand(136);
		}

		private void PrepareViewForProcess(ActionType theActionType)
		{
			this.view.ViewUpdater.BeginUpdate();
			this.view.ClearProgress();
			this.actionType = theActionType;
			this.view.ActionType = actionType;
			this.view.RestoreDetailsVisible = (ActionType.Restore == actionType);
			this.view.BackupDetailsVisible = (ActionType.Backup == actionType);
			// Deleting hides the common and progress sections and disables cancel and details,
			// while Backup and Restore show them.
			this.view.CommonInfoVisible = (ActionType.Deleting != actionType);
			this.view.TotalProgressVisible = (ActionType.Deleting != actionType);
			this.view.FileProgressVisible = (ActionType.Deleting != actionType);
			this.view.CancelBackupEnabled = (ActionType.Deleting != actionType);
			this.view.ShowDetailsEnable = (ActionType.Deleting != actionType);
			this.view.ViewUpdater.EndUpdate();
		}
	}
}
