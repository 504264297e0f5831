/*
 * Provides a user's settings keyed by the user id, inserting a default row the first time one is
 * asked for.
 */
using Cirrious.CrossCore;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    public class UserSettingsData : BaseData, IUserSettingsData 
    {
        public UserSettings GetUserSettings(int userId)
        {
            var userSettings = Database.Get<UserSettings>(userId);
            // On a miss, a new row with only UserId set is stored and returned, so this method
            // never returns null.
            if (userSettings == null)
            {
                userSettings = new UserSettings { UserId = userId };
                Insert(userSettings);
            }
            return userSettings;
        }

        public int Insert(UserSettings userSettings)
        {
			return Database.InsertExisting(userSettings);
        }

        public int Update(UserSettings userSettings)
        {
			return Database.Save(userSettings);
        }
    }
}
