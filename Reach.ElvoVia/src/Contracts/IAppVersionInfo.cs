/*
 * Holds an app version as both a number and a name.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface IAppVersionInfo
    {
        int VersionNumber { get; set; }
        string VersionName { get; set; }
    }
}
