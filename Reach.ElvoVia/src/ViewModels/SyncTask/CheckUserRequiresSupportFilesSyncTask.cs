/*
 * Sync step that runs a support request the current user is flagged with: uploading device files,
 * or overriding the local database. The upload takes priority when both flags are set. Running
 * either one makes the step return false, while SyncCodes carries the support task's own result.
 * With no request the step succeeds. The two running flags only feed StatusMessage, which shows a
 * localised text for whichever task is active.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.ViewModels.SyncTask
{
	public class CheckUserRequiresSupportFilesSyncTask : BaseSyncTask
	{
		private IEventLog _EventLog;
		private IApplication _Application;
		private IStoragePathProvider _StoragePathProvider;
		private IFileSystem _FileSystem;
		private ISyncManager _SyncManager;
		private ITextProvider _TextProvider;
		private ISupportTasks _SupportTasks;

		private const string ResourceFileName = "SyncViewModel";
		private bool _IsSupportFilesUploadRunning;
		private bool _IsSupportOverrideDbRunning;

		public CheckUserRequiresSupportFilesSyncTask(IEventLog eventLog, 
			IApplication application, IStoragePathProvider storagePathProvider, IFileSystem fileSystem,
			ISyncManager syncManager, ITextProvider textProvider, ISupportTasks supportTasks)
		{
			_EventLog = eventLog;
			_Application = application;
			_StoragePathProvider = storagePathProvider;
			_FileSystem = fileSystem;
			_SyncManager = syncManager;
			_TextProvider = textProvider;
			_SupportTasks = supportTasks;
		}

		protected async override Task<bool> ExecuteTask(CancellationToken cancellationToken)
		{
			if (_Application.CurrentUser.SupportRequestForDbAndLogs)
			{
				// The running flag switches the status text before the await. If the call throws,
				// neither this flag nor the request flag is cleared.
				IsSupportFilesUploadRunning = true;
				SyncCodes = await _SupportTasks.PostDeviceFilesToWebserver(null, null, cancellationToken);
				_Application.CurrentUser.SupportRequestForDbAndLogs = false;
				IsSupportFilesUploadRunning = false;
				// Returns false even when the upload succeeds, so only one request is handled per
				// Execute. An override that was also requested stays flagged for another run.
				return false;
			}

			if (_Application.CurrentUser.SupportRequestForOverridingDb)
			{
				IsSupportOverrideDbRunning = true;
				SyncCodes = await _SupportTasks.OverrideDatabase(cancellationToken);
				_Application.CurrentUser.SupportRequestForOverridingDb = false;
				IsSupportOverrideDbRunning = false;
				return false;
			}

			SyncCodes = SyncCodes.Successful;
			return true;
		}
		
		public bool IsSupportFilesUploadRunning
		{
			get { return _IsSupportFilesUploadRunning; }
			set
			{
				var raise = _IsSupportFilesUploadRunning != value;
				_IsSupportFilesUploadRunning = value;
				if (raise)
				{
					// Only StatusMessage is raised; this property sends no change notification for
					// itself.
					RaisePropertyChanged(() => StatusMessage);
				}
			}
		}

		public bool IsSupportOverrideDbRunning
		{
			get { return _IsSupportOverrideDbRunning; }
			set
			{
				var raise = _IsSupportOverrideDbRunning != value;
				_IsSupportOverrideDbRunning = value;
				if (raise)
				{
					RaisePropertyChanged(() => StatusMessage);
				}
			}
		}

		protected override string GetCurrentStatusMessage()
		{
			if (IsSupportFilesUploadRunning)
			{
				return _TextProvider.GetLocalisedString("BusyStatusMessageCopyingSupportFiles", ResourceFileName);
			}

			if (IsSupportOverrideDbRunning)
			{
				return _TextProvider.GetLocalisedString("BusyStatusMessageSupportOverridingDatabase", ResourceFileName);
			}

			return string.Empty;
		}
	}
}
