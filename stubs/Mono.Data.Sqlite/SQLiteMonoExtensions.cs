// Stand-in for DbUp's SQLite-on-Mono entry (Xamarin): SQLiteMonoDatabase hands on to dbup-sqlite, which runs the
// scripts over Microsoft.Data.Sqlite.
using DbUp.Builder;
using Mono.Data.Sqlite;

public static class SQLiteMonoExtensions
{
    public static UpgradeEngineBuilder SQLiteMonoDatabase(this SupportedDatabases supported, string connectionString)
    {
        return supported.SqliteDatabase(SqliteConnection.Translate(connectionString));
    }
}
