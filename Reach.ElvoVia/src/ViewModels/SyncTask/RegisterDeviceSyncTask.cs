/*
 * Registers this device with the server before data sync. It builds a Device from hardware
 * details, the app version and the stored push registration id, then posts it. On a Created
 * response, the returned id is stored as the shared sync manager's DeviceSyncHistoryId. The
 * download task needs that id to mark its sync history as complete.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.DeviceInfo;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Data.WebDto;
using Reach.ElvoVia.Enums;
using Reach.ElvoVia.Services;

namespace Reach.ElvoVia.ViewModels.SyncTask
{
    public class RegisterDeviceSyncTask : BaseSyncTask
    {
        private IEventLog _EventLog;

        private IHardware _Hardware;

        private ISyncManager _SyncManager;

        private ITextProvider _TextProvider;

        private IAppVersionInfo _appVersionInfo;

        public RegisterDeviceSyncTask(IEventLog eventLog, IHardware hardware, ISyncManager syncManager, ITextProvider textProvider, IAppVersionInfo appVersionInfo)
        {
            _EventLog = eventLog;
            _Hardware = hardware;
            _SyncManager = syncManager;
            _TextProvider = textProvider;
            _appVersionInfo = appVersionInfo;
        }

        protected override async Task<bool> ExecuteTask(CancellationToken cancellationToken)
        {
            var hardware = this._Hardware;

            var device = new Device
            {
                Model = hardware.Model,
                Identifier = hardware.DeviceId,
                OperatingSystem = hardware.OperatingSystem,
                PushMessagingRegistrationId = String.IsNullOrEmpty(ApplicationSettings.Current.GcmRegistrationId) ? null : ApplicationSettings.Current.GcmRegistrationId,
                AppVersionNumber = this._appVersionInfo.VersionNumber,
                AppVersionName = this._appVersionInfo.VersionName
            };

            return await this.UploadDevice(device, cancellationToken);
        }

        /**
         * Device uploading
         */
        private async Task<bool> UploadDevice(Device device, CancellationToken token)
        {
            this._EventLog.Log(EventSeverity.InformationOnly, "Uploading device {DeviceIdentifier}", device.Identifier);

            var result = await this._SyncManager.DevicePost(device, token);
            var resultSyncCode = result.Code;

            this.SyncCodes = resultSyncCode;

            if (resultSyncCode != SyncCodes.Created)
            {
                return false;
            }

            // Later tasks read this id from the same sync manager.
            this._SyncManager.DeviceSyncHistoryId = result.Data;

            return true;
        }

        /// <summary>
        /// Busy and not complete shows the registering text, and busy and complete shows the
        /// finished text. Otherwise it returns an empty string.
        /// </summary>
        protected override string GetCurrentStatusMessage()
        {
            if (this.IsBusy)
            {
                if (!this.IsComplete)
                {
                    return this._TextProvider.GetLocalisedString("BusyStatusMessageRegisteringDevice", "SyncViewModel");
                }

                return this._TextProvider.GetLocalisedString("BusyStatusMessageRegisteringDeviceComplete", "SyncViewModel");
            }

            return string.Empty;
        }
    }

}
