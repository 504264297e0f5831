/*
 * Settable storage locations for database, logs, campaign briefs and more.
 */
namespace Reach.ElvoVia.Contracts
{
    public interface IStoragePathProvider
    {
        string GcStoragePath { get; set; }
        string DatabasePath { get; set; }
        string LogsPath { get; set; }
        string CampaignBriefStoragePath { get; set; }
        string DbFilePath { get; set; }
    }
}
