/*
 * Derives every app storage path once, in the constructor, from a given root. It only builds
 * strings and creates no folders.
 */
using System.IO;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Services
{
    public class StoragePathProvider : IStoragePathProvider
    {
        private const string GlobalConnectStorageDirectory = "GlobalConnect";
        private const string LogsStorageDirectory = "Logs";
        private const string CampaignSubDirectory = "CampaignMedia";

        public const string DatabaseName = "GCdb.db";

        public StoragePathProvider(string appStorageDirectory)
        {
            // For example, root R gives R/GlobalConnect, with Logs and CampaignMedia beneath it,
            // and the database file R/GlobalConnect/GCdb.db.
            GcStoragePath = Path.Combine(appStorageDirectory, GlobalConnectStorageDirectory);
            LogsPath = Path.Combine(GcStoragePath, LogsStorageDirectory);
            DatabasePath = GcStoragePath;
            CampaignBriefStoragePath = Path.Combine(GcStoragePath, CampaignSubDirectory);
            DbFilePath = Path.Combine(DatabasePath, DatabaseName);
        }

        /// <summary>
        /// The setters are public, but changing one later does not update the paths that were
        /// derived from it.
        /// </summary>
        public string GcStoragePath { get; set; }

        public string DatabasePath { get; set; }

        public string LogsPath { get; set; }

        public string CampaignBriefStoragePath { get; set; }

        public string DbFilePath { get; set; }
    }
}
