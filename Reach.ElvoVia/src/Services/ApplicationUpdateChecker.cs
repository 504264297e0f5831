using System;
using System.Threading;
using System.Threading.Tasks;
using Cirrious.MvvmCross.Plugins.Messenger;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Messages;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Services
{
    /// <summary>
    /// Asks the server for its latest application version. The bool is false when the server could
    /// not be asked; the detail is set only when the latest version is newer than the running one.
    /// </summary>
    public class ApplicationUpdateChecker : IApplicationUpdateChecker
    {
        private readonly IRestApi _RestApi;
        private readonly IVersionInfoService _VersionInfoService;
        private readonly IMvxMessenger _Messenger;

        public ApplicationUpdateChecker(IRestApi restApi, IVersionInfoService versionInfoService, IMvxMessenger messenger)
        {
            _RestApi = restApi;
            _VersionInfoService = versionInfoService;
            _Messenger = messenger;
        }

        public async Task<Tuple<bool, ApplicationDetail>> TryCheckForUpdate(IApplication application, bool publishMessage,
            bool showOptionalUpdatePrompt, CancellationToken token)
        {
            ApplicationDetail latest;
            try
            {
                latest = await _RestApi.GetLatestVersion(token);
            }
            catch (Exception)
            {
                // RestApi has already logged the failure.
                return new Tuple<bool, ApplicationDetail>(false, null);
            }

            if (latest == null || _VersionInfoService.CompareVersions(application.CurrentVersion, latest.ApplicationVersion)
                != VersionComparisonResult.LessThan)
            {
                return new Tuple<bool, ApplicationDetail>(true, null);
            }

            if (publishMessage)
            {
                _Messenger.Publish(new UpdateAvailableMessage(this, latest) { ShowPromptForOptionalUpdate = showOptionalUpdatePrompt });
            }
            return new Tuple<bool, ApplicationDetail>(true, latest);
        }
    }
}
