using System;
using System.Threading;
using System.Threading.Tasks;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Data.WebDto;
using Reach.ElvoVia.Enums;

namespace Reach.ElvoVia.Services
{
    /// <summary>
    /// The server must be at least the app's minimum server version, and the app at least the
    /// server's minimum client version. No answer or an unreadable version is an Error.
    /// </summary>
    public class CompatibilityChecker : ICompatibilityChecker
    {
        private readonly IRestApi _RestApi;
        private readonly IVersionInfoService _VersionInfoService;

        public CompatibilityChecker(IRestApi restApi, IVersionInfoService versionInfoService)
        {
            _RestApi = restApi;
            _VersionInfoService = versionInfoService;
        }

        public CompatibilityCheckAction CheckClientAndServerCompatibility(IApplication application, CancellationToken token)
        {
            VersionInformation versionInformation;
            try
            {
                // Run on the thread pool so waiting here cannot block the caller's own context.
                versionInformation = Task.Run(() => _RestApi.GetVersionInformation(token)).Result;
            }
            catch (Exception)
            {
                return CompatibilityCheckAction.Error;
            }

            if (versionInformation == null)
            {
                return CompatibilityCheckAction.Error;
            }

            var server = _VersionInfoService.CompareVersions(versionInformation.ServerVersion, application.MinRequiredServerVersion);
            var client = _VersionInfoService.CompareVersions(application.CurrentVersion, versionInformation.MinRequiredClientVersion);
            if (server == VersionComparisonResult.Unknown || client == VersionComparisonResult.Unknown)
            {
                return CompatibilityCheckAction.Error;
            }
            if (server == VersionComparisonResult.LessThan)
            {
                return CompatibilityCheckAction.ServerVersionLessThanMinVersionRequired;
            }
            if (client == VersionComparisonResult.LessThan)
            {
                return CompatibilityCheckAction.ClientVersionLessThanMinVersionRequired;
            }
            return CompatibilityCheckAction.ClientAndServerVersionsCompatible;
        }
    }
}
