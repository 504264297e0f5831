// Stand-in for Mono.Data.Sqlite's SqliteConnection (Xamarin): a DbConnection over Microsoft.Data.Sqlite,
// with CreateFile as DatabaseUpgrader calls it, and Mono's connection strings translated to Microsoft.Data.Sqlite's.
using System;
using System.Data.Common;
using System.IO;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection(string connectionString) : base(Translate(connectionString))
        {
        }

        /// <summary>
        /// Creates an empty file, which SQLite opens as an empty database.
        /// </summary>
        public static void CreateFile(string databaseFileName)
        {
            File.Create(databaseFileName).Dispose();
        }

        /// <summary>
        /// Keeps the options Microsoft.Data.Sqlite knows (Data Source, Default Timeout, Foreign Keys, ...) and drops
        /// the others (Version, UseUTF16Encoding).
        /// </summary>
        internal static string Translate(string connectionString)
        {
            var mono = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var builder = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder();
            foreach (string keyword in mono.Keys)
            {
                try
                {
                    builder[keyword] = mono[keyword];
                }
                catch (ArgumentException)
                {
                }
            }
            // Mono's connections are not pooled: a deleted and recreated database file (the app's reset) is opened anew.
            builder.Pooling = false;
            return builder.ConnectionString;
        }
    }
}
