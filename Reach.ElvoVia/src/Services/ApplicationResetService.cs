/*
 * Resets the app in a fixed order: sign out, recreate the database, delete the campaign brief
 * files, then restore the server setting and register the server again. Each stage first publishes
 * a status with its percentage (0, 20, 60, 80), so a busy screen can follow along. Any exception
 * ends the run as CompletedUnsuccessfully at 100 percent, and the stages already done stay done.
 * BeginResetApplicationAsync runs the same sequence on the thread pool.
 */
using System;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Messenger;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Messages;
using Reach.ElvoVia.Contracts.Repos;
using Reach.ElvoVia.Credentials;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Services
{
    /// <summary>
    /// Returns the app to a fresh install: credentials and user cleared, database recreated,
    /// campaign briefs deleted. The server is kept unless a new one is given. Progress is published
    /// as ResetBusyChangedMessage, ending in CompletedSuccessfully or CompletedUnsuccessfully.
    /// </summary>
    public class ApplicationResetService : IApplicationResetService
    {
        private readonly IMvxMessenger _Messenger;
        private readonly IEventLog _EventLog;
        private readonly IReachCredentialStore _CredentialStore;
        private readonly IApplication _Application;
        private readonly IStoragePathProvider _StoragePathProvider;
        private readonly IFileSystem _FileSystem;
        private readonly IDatabaseUpgrader _DatabaseUpgrader;
        private readonly IApplicationSettingsData _ApplicationSettingsData;

        public ApplicationResetService(IMvxMessenger messenger, IEventLog eventLog, IReachCredentialStore credentialStore,
            IApplication application, IStoragePathProvider storagePathProvider, IFileSystem fileSystem,
            IDatabaseUpgrader databaseUpgrader, IApplicationSettingsData applicationSettingsData)
        {
            _Messenger = messenger;
            _EventLog = eventLog;
            _CredentialStore = credentialStore;
            _Application = application;
            _StoragePathProvider = storagePathProvider;
            _FileSystem = fileSystem;
            _DatabaseUpgrader = databaseUpgrader;
            _ApplicationSettingsData = applicationSettingsData;
        }

        public BusyStatus Status { get; private set; }

        public string StatusMessage { get; set; }

        public void BeginResetApplicationAsync(int? newServerId = null)
        {
            // The task is not returned, so callers learn that the reset has ended only through the
            // published messages or Status.
            Task.Run(() => ResetApplication(newServerId));
        }

        public void ResetApplication(int? newServerId = null)
        {
            try
            {
                SetStatus(BusyStatus.Busy, "Signing out...", 0);
                var current = ApplicationSettings.Current;
                // Read before anything is cleared. An explicit newServerId wins; otherwise the
                // current server is used, or null when there are no settings. Example: newServerId
                // null and current ServerId 3 gives 3.
                var serverId = newServerId ?? (current != null ? current.ServerId : (int?)null);
                _CredentialStore.ClearCredentials();
                _Application.CurrentUser = null;
                _Application.CurrentUserSettings = null;

                SetStatus(BusyStatus.Busy, "Recreating database...", 20);
                var dbFilePath = _StoragePathProvider.DbFilePath;
                _FileSystem.DeleteFile(dbFilePath);
                // TryUpgrade on the deleted path is what creates the fresh database; false aborts
                // the reset.
                if (!_DatabaseUpgrader.TryUpgrade(dbFilePath))
                {
                    throw new InvalidOperationException("The database could not be recreated.");
                }
                // The old connection still points at the deleted file; BaseData resolves the new one.
                Mvx.RegisterSingleton(Mvx.Resolve<ISqlDatabase>().ReInitialise(dbFilePath));

                SetStatus(BusyStatus.Busy, "Deleting campaign briefs...", 60);
                // A missing folder is skipped; otherwise each file that GetFiles lists is deleted.
                if (_FileSystem.DirectoryExists(_StoragePathProvider.CampaignBriefStoragePath))
                {
                    foreach (var file in _FileSystem.GetFiles(_StoragePathProvider.CampaignBriefStoragePath))
                    {
                        _FileSystem.DeleteFile(file);
                    }
                }

                SetStatus(BusyStatus.Busy, "Restoring settings...", 80);
                var settings = _ApplicationSettingsData.GetApplicationSettings();
                // The write happens only when the id differs. For example, settings holding 3 with
                // serverId 3 cause no write. A null serverId keeps whatever the new database
                // holds.
                if (serverId.HasValue && settings.ServerId != serverId.Value)
                {
                    settings.ServerId = serverId.Value;
                    _ApplicationSettingsData.Update(settings);
                }
                // The cache is dropped so Current reads the settings from the new database, and
                // its server replaces the registered singleton.
                ApplicationSettings.InvalidateCache();
                Mvx.RegisterSingleton(ApplicationSettings.Current.Server);

                SetStatus(BusyStatus.CompletedSuccessfully, "Reset complete", 100);
            }
            catch (Exception exception)
            {
                // The error is logged and then reported, and no later stage runs; a failure while
                // deleting briefs, for example, leaves the database already recreated.
                _EventLog.LogException(exception, "Application reset failed.");
                SetStatus(BusyStatus.CompletedUnsuccessfully, "Reset failed", 100);
            }
        }

        private void SetStatus(BusyStatus status, string statusMessage, int percentComplete)
        {
            Status = status;
            StatusMessage = statusMessage;
            // Status and StatusMessage are set before publishing, so a subscriber that reads them
            // sees the same values as the message.
            _Messenger.Publish(new ResetBusyChangedMessage(this, status, statusMessage, percentComplete));
        }
    }
}
