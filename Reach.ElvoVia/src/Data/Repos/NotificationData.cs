/*
 * Adds, lists and deletes notification rows through the shared Database from BaseData, keyed by
 * user id for listing and by notification id for deletion.
 */
using System.Collections.Generic;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data.Repos
{
    /// <summary>
    /// Notifications for a user, newest first.
    /// </summary>
    public class NotificationData : BaseData, INotificationData
    {
        public int Insert(Notification notification)
        {
            return Database.InsertExisting(notification);
        }

        public IList<Notification> GetNotificationsForUser(int userId)
        {
            // Descending Id order puts the most recently inserted ids first.
            string queryString = string.Format("SELECT * FROM Notification WHERE UserId = {0} ORDER BY Id DESC", userId);
            return Database.GetByQueryString<Notification>(queryString);
        }

        public void Delete(int notificationId)
        {
            // The row count from Delete is discarded, so callers cannot tell whether the id
            // existed.
            Database.Delete<Notification>(notificationId);
        }
    }
}
