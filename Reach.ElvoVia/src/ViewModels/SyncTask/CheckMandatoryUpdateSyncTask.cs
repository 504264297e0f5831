/*
 * Runs an update check as one sync step and turns its answer into a pass or fail result. A
 * mandatory update stops the step with the MandatoryUpdateAvailable code and keeps the update
 * details in UpdateInfo. No update, or an optional one, lets the step succeed with UpdateInfo
 * cleared.
 */
using System;
using System.Threading.Tasks;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Data;
using System.Threading;
using Reach.ElvoVia.Contracts;

namespace Reach.ElvoVia.ViewModels.SyncTask
{
    public class CheckMandatoryUpdateSyncTask : BaseSyncTask
    {
        //Data
        private IEventLog _EventLog;
        private IApplication _Application;
        private IApplicationUpdateChecker _UpdateChecker;
        private ITextProvider _TextProvider;

        public CheckMandatoryUpdateSyncTask(IEventLog eventLog
            , IApplication application
            , IApplicationUpdateChecker updateChecker
            , ITextProvider textProvider)
        {
            _EventLog = eventLog;
            _Application = application;
            _UpdateChecker = updateChecker;
            _TextProvider = textProvider;
        }

        public ApplicationDetail UpdateInfo { get; set; }

        protected override async Task<bool> ExecuteTask(CancellationToken cancellationToken)
        {
            // Only Item2 of the returned tuple is read here. The two flags are passed straight to
            // the checker, which decides what they mean.
            var tuple = await _UpdateChecker.TryCheckForUpdate(_Application, true, false, cancellationToken);

            // An update that exists but is not mandatory takes the success path, the same as no
            // update.
            if (tuple.Item2 != null && tuple.Item2.MandatoryInstall)
            {
                UpdateInfo = tuple.Item2;
                SyncCodes = SyncCodes.MandatoryUpdateAvailable;
                return false;
            }
            else
            {
                // UpdateInfo is cleared so that details from an earlier run do not linger after a
                // later run succeeds.
                UpdateInfo = null;
                SyncCodes = SyncCodes.Successful;
                return true;
            }
        }
    }
}
