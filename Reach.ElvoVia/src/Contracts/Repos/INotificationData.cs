using System.Collections.Generic;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Repos {
	/// <summary>
	/// Notification
	/// </summary>
	public interface INotificationData {

		/// <summary>
		/// Saves the <see cref="Notification"/>
		/// </summary>
		int Insert(Notification notification);

		/// <summary>
		/// Gets the notifications for the user
		/// </summary>
		IList<Notification> GetNotificationsForUser(int userId);

		/// <summary>
		/// Delete the <see cref="Notification"/> with the given Id
		/// </summary>
		void Delete(int notificationId);
	}
}
