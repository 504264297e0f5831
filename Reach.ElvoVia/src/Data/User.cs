/*
 * Holds a user account stored in SQLite by Id, with email, password hash and salt, name parts,
 * organisation, login and sync times, and preference flags. UserId aliases Id. The support-request
 * and notification flags are ignored by SQLite, so they exist only in memory and in serialized
 * copies.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;
using Android.Runtime;

namespace Reach.ElvoVia.Data
{
	[DataContract]
	[Preserve(AllMembers = true)]
    public class User : IModelObject, IDeviceModelObject
    {
		[DataMember]
        [PrimaryKey]
        public int Id { get; set; }

		[DataMember]
        [Ignore]
        public int UserId
        {
            get { return Id; }
            set { Id = value; }
        }

		[DataMember]
        [NotNull]
        public string Email { get; set; }

		/// <summary>
		/// PasswordHash and Salt are both table columns and data members; Salt has no NotNull, so
		/// its column accepts null.
		/// </summary>
		[DataMember]
        [NotNull]
        public string PasswordHash { get; set; }

		[DataMember]
        public string NameFirst { get; set; }

		[DataMember]
        public string NameMiddle { get; set; }

		[DataMember]
        public string NameSurname { get; set; }

		[DataMember]
        public int? OrganisationId { get; set; }

		[DataMember]
        [NotNull]
        public bool IsLoggedIn { get; set; }

		/// <summary>
		/// Being non-nullable, this holds DateTime.MinValue on a new User until it is set, while
		/// LastSyncGcTime stays null until it is assigned.
		/// </summary>
		[DataMember]
        public DateTime LastLoggedIn { get; set; }

		[DataMember]
        public DateTime? LastSyncGcTime { get; set; }

		/// <summary>
		/// [Ignore] means these support flags reset to false whenever a User is read back from
		/// SQLite.
		/// </summary>
		[DataMember]
        [Ignore]
        public bool SupportRequestForDbAndLogs { get; set; }

		[DataMember]
        [Ignore]
        public bool SupportRequestForOverridingDb { get; set; }

		[DataMember]
        public bool DisplayCompletedVisitsPrompt { get; set; }

		[DataMember]
        public bool RememberPassword { get; set; }

		[DataMember]
        public string Salt { get; set; }

		[DataMember]
        [Ignore]
        public bool HasNotifications { get; set; }
    }
}
