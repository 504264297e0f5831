/*
 * Holds the app's version number and name as settable values.
 */
using Reach.ElvoVia.Contracts;
using Cirrious.MvvmCross.Platform;

namespace Reach.ElvoVia.Services
{
    public class AppVersionInfo : IAppVersionInfo
    {
        public int VersionNumber { get; set; }
        public string VersionName { get; set; }
    }
}
