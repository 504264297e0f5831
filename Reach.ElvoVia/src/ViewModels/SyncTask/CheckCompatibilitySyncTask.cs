/*
 * Sync step that asks the compatibility checker whether this client and the server can work
 * together, and maps the answer to a SyncCodes value. Each of the three failure answers has a
 * matching code and makes the step return false.
 */
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.ViewModels.SyncTask
{
	public class CheckCompatibilitySyncTask : BaseSyncTask
	{
		private IEventLog _EventLog;
		private IApplication _Application;
		private ICompatibilityChecker _CompatibilityChecker;
		private ITextProvider _TextProvider;

		public CheckCompatibilitySyncTask(IEventLog eventLog, IApplication application, ICompatibilityChecker compatibilityChecker, ITextProvider textProvider)
		{
			_EventLog = eventLog;
			_Application = application;
			_CompatibilityChecker = compatibilityChecker;
			_TextProvider = textProvider;
		}

		protected async override Task<bool> ExecuteTask(CancellationToken cancellationToken)
		{
			// The method contains no await, so the check runs to completion on the calling thread.
			var compatabilityReturnValue = _CompatibilityChecker.CheckClientAndServerCompatibility(_Application, cancellationToken);
			switch (compatabilityReturnValue)
			{
				case CompatibilityCheckAction.Error:
					SyncCodes = SyncCodes.CompatibilityCheckError;
					return false;

				case CompatibilityCheckAction.ServerVersionLessThanMinVersionRequired:
					SyncCodes = SyncCodes.ServerVersionLessThanMinVersionRequired;
					return false;

				case CompatibilityCheckAction.ClientVersionLessThanMinVersionRequired:
					SyncCodes = SyncCodes.ClientVersionLessThanMinVersionRequired;
					return false;

				// Any other answer counts as success, so a new failure kind needs its own case
				// here.
				default:
					SyncCodes = SyncCodes.Successful;
					return true;
			}
		}
	}
}
