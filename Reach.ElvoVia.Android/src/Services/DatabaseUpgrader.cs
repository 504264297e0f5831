using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;
using Reach.ElvoVia.Contracts;
using DbUp.Engine.Output;

namespace Reach.ElvoVia.Android.Services
{
    /// <summary>
    /// Applies database updates.
    /// </summary>
    public class DatabaseUpgrader : IDatabaseUpgrader, IUpgradeLog
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Create a new instance of the <see cref="DatabaseUpgrader"/> class.
        /// </summary>
        /// <param name="logger">An <see cref="ILogger"/> implementation that will be used to report
        /// informational and error messages while performing the update.</param>
        public DatabaseUpgrader(ILogger logger)
        {
            // Fails at construction so the IUpgradeLog methods never hit a null logger.
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            _logger = logger;
        }

        /// <summary>
        /// Attempt to update the database specified.
        /// The assembly that contains this class will be scanned for DBUp scripts.
        /// </summary>
        /// <param name="dbPath">The full path to the database file to update.</param>
        /// <returns></returns>
        public bool TryUpgrade(string dbPath)
        {
            // Scripts are taken from the assembly that holds AppStart, whichever project that is.
            var assembly = Assembly.GetAssembly(typeof(AppStart));

            return TryUpgrade(dbPath, assembly);
        }

        /// <summary>
        /// Attempt to update the database specified.
        /// </summary>
        /// <param name="dbPath">The full path to the database file to update.</param>
        /// <param name="assemblyContainingEmbeddedScripts">The assembly containing the DBUp scripts to execute.</param>
        /// <returns></returns>
        public bool TryUpgrade(string dbPath, Assembly assemblyContainingEmbeddedScripts)
        {
            try
            {
                //Create the blank database if it does not exist.
                if (!File.Exists(dbPath))
                {
                    // An absent file is created empty so the upgrade runs every script from the
                    // start.
                    SqliteConnection.CreateFile(dbPath);
                }

                //Create the connectionstring for the database
                var builder = new SqliteConnectionStringBuilder()
                {
                    DataSource = dbPath,
                    Version = 3,
                    DefaultTimeout = 5,
                    UseUTF16Encoding = true
                };
                //This gets passed to SQLite as a string, so not sure why trying other options like BinaryGUID or JournalMode or Pooling 
                //because there is no representation for that in the underlying database.
                builder.Add("foreign keys", "true");

                var connStr = builder.ConnectionString;

                #region Progress/Log Handling

                // Values here are substituted into scripts by DbUp, so a script naming an unknown
                // variable fails the upgrade.
                var variables = GetVariables();

                // Progress and errors are routed through this object's IUpgradeLog members to the
                // injected logger.
                var result = DbUp.DeployChanges.To
                    .SQLiteMonoDatabase(connStr)
                    .WithScriptsEmbeddedInAssembly(assemblyContainingEmbeddedScripts)
                    .WithVariables(variables)
                    .LogTo(this)
                    .Build()
                    .PerformUpgrade();

                #endregion

                if (!result.Successful)
                {
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                ((IUpgradeLog)this).LogError("Exception occurred upgrading database: {0}", e.ToString());
                // Any exception, including creating the file, becomes a false result after being
                // logged; callers never see it thrown.
                return false;
            }
        }

        void IUpgradeLog.LogError(string format, params object[] args)
        {
            _logger.WriteError(format, args);
        }

        void IUpgradeLog.LogInformation(string format, params object[] args)
        {
            _logger.WriteInformation(format, args);
        }

        void IUpgradeLog.LogWarning(string format, params object[] args)
        {
            _logger.WriteWarning(format, args);
        }

        // DbUp 6 names: its trace, debug and exception messages go to the same logger.
        void IUpgradeLog.LogTrace(string format, params object[] args) { _logger.WriteInformation(format, args); }
        void IUpgradeLog.LogDebug(string format, params object[] args) { _logger.WriteInformation(format, args); }
        void IUpgradeLog.LogError(Exception ex, string format, params object[] args) { _logger.WriteError(format, args); _logger.WriteError("{0}", ex); }

        /// <summary>
        /// Gets a Dictionary of all the variables to be available in DBUp update scripts.
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetVariables()
        {
            return CurrentBuild.GetVariables();
        }
    }
}
