/*
 * Reads and writes the application settings table through the shared Database connection inherited
 * from BaseData.
 */
using System.Linq;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class ApplicationSettingsData : BaseData, IApplicationSettingsData
    {
        #region IApplicationSettingsData Members

        public ApplicationSettings GetApplicationSettings()
        {
            // ORDER BY ROWID with LIMIT 1 returns only the earliest stored row, even if the table
            // holds several.
            var queryString = "SELECT * FROM ApplicationSettings ORDER BY ROWID ASC LIMIT 1";
            return Database.GetByQueryString<ApplicationSettings>(queryString).FirstOrDefault();
        }

        public int Update(ApplicationSettings applicationSettings)
        {
            return Database.Update(applicationSettings);
        }

        public int UpdateServer(int newServerId)
        {
            // There is no WHERE clause, so every ApplicationSettings row gets the new ServerId;
            // the return value is whatever Database.Execute reports.
            string query = @"UPDATE ApplicationSettings SET ServerId = ?";
            return Database.Execute(query, newServerId);
        }

        #endregion
    }
}
