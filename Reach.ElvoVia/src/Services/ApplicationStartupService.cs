/*
 * Runs the startup sequence one run at a time. It creates missing storage folders, creates or
 * upgrades the database, loads the settings and registers their server, logs device details,
 * registers for push messages and checks for an update. A lock stops a second caller from starting
 * while a run is Busy; a run that has finished, whether it succeeded or failed, may be started
 * again. Any exception stops the sequence, is logged, and ends the run as CompletedUnsuccessfully.
 * BeginStartupActionsAsync runs the same work on the thread pool and returns its task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Messages;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Services
{
    /// <summary>
    /// Runs the startup actions: storage folders, database, settings and their server, device log,
    /// push registration and update check. Every change of status is published as a
    /// StartupBusyChangedMessage, ending in CompletedSuccessfully or CompletedUnsuccessfully.
    /// </summary>
    public class ApplicationStartupService : IApplicationStartupService
    {
        private readonly object _SyncRoot = new object();
        private readonly IMvxMessenger _Messenger;
        private readonly IEventLog _EventLog;
        private readonly IStoragePathProvider _StoragePathProvider;
        private readonly IFileSystem _FileSystem;
        private readonly IDatabaseUpgrader _DatabaseUpgrader;
        private readonly IApplication _Application;
        private readonly IPushMessagingManager _PushMessagingManager;
        private readonly IApplicationUpdateChecker _UpdateChecker;

        public ApplicationStartupService(IMvxMessenger messenger, IEventLog eventLog, IStoragePathProvider storagePathProvider,
            IFileSystem fileSystem, IDatabaseUpgrader databaseUpgrader, IApplication application,
            IPushMessagingManager pushMessagingManager, IApplicationUpdateChecker updateChecker)
        {
            _Messenger = messenger;
            _EventLog = eventLog;
            _StoragePathProvider = storagePathProvider;
            _FileSystem = fileSystem;
            _DatabaseUpgrader = databaseUpgrader;
            _Application = application;
            _PushMessagingManager = pushMessagingManager;
            _UpdateChecker = updateChecker;
        }

        public BusyStatus Status { get; private set; }

        public string StatusMessage { get; private set; }

        public Task BeginStartupActionsAsync()
        {
            // The returned task completes only after the whole sequence, update check included,
            // because BeginStartupActions waits on that check.
            return Task.Run(() => BeginStartupActions());
        }

        /// <summary>
        /// Runs the startup actions on the calling thread; does nothing while a run is already busy.
        /// </summary>
        public void BeginStartupActions()
        {
            lock (_SyncRoot)
            {
                // Checking and setting Busy inside one lock means two concurrent callers cannot
                // both start; the second returns at once and publishes no message.
                if (Status == BusyStatus.Busy)
                {
                    return;
                }
                SetStatus(BusyStatus.Busy, "Starting up...");
            }

            try
            {
                // Each missing folder is created; folders that already exist are left as they are.
                foreach (var path in new[] { _StoragePathProvider.GcStoragePath, _StoragePathProvider.DatabasePath,
                    _StoragePathProvider.LogsPath, _StoragePathProvider.CampaignBriefStoragePath })
                {
                    if (!_FileSystem.DirectoryExists(path))
                    {
                        _FileSystem.CreateDirectory(path);
                    }
                }

                SetStatus(BusyStatus.Busy, "Preparing database...");
                if (!_DatabaseUpgrader.TryUpgrade(_StoragePathProvider.DbFilePath))
                {
                    throw new InvalidOperationException("The database could not be created or upgraded.");
                }

                // The cache is dropped after the upgrade so Current reads the settings from the
                // database as it now stands.
                ApplicationSettings.InvalidateCache();
                var settings = ApplicationSettings.Current;
                // With no settings or no server there is nothing to register, so startup fails
                // here with a clear message.
                if (settings == null || settings.Server == null)
                {
                    throw new InvalidOperationException("The database holds no application settings or no server for them.");
                }
                // Registered as a singleton before the device log, push registration and update
                // check run.
                Mvx.RegisterSingleton(settings.Server);

                _Application.WriteDeviceDetailsToLog();
                _Application.RegisterForPushMessages(_PushMessagingManager);

                SetStatus(BusyStatus.Busy, "Checking for updates...");
                // Blocks this thread until the check ends. The checker returns a result instead of
                // throwing when the server cannot be asked, so that case still ends in Ready.
                CheckForApplicationUpdate(CancellationToken.None).Wait();

                SetStatus(BusyStatus.CompletedSuccessfully, "Ready");
            }
            catch (Exception exception)
            {
                _EventLog.LogException(exception, "Application startup failed.");
                SetStatus(BusyStatus.CompletedUnsuccessfully, "Startup failed. Please restart the app.");
            }
        }

        /// <summary>
        /// A newer version is also published as an UpdateAvailableMessage that asks for the optional
        /// update prompt.
        /// </summary>
        public async Task<ApplicationDetail> CheckForApplicationUpdate(CancellationToken token)
        {
            // Both flags are true, so a newer version is published with the optional update prompt
            // requested. Item2 is null when there is no newer version or the server could not be
            // asked; Item1 is not used.
            var result = await _UpdateChecker.TryCheckForUpdate(_Application, true, true, token);
            return result.Item2;
        }

        private void SetStatus(BusyStatus status, string statusMessage)
        {
            // Set before publishing, so a subscriber that reads Status sees the new value; inside
            // the lock in BeginStartupActions this is also what marks the run as Busy.
            Status = status;
            StatusMessage = statusMessage;
            _Messenger.Publish(new StartupBusyChangedMessage(this, status, statusMessage));
        }
    }
}
