/*
 * Maps one stored notification for a user: its text and optional sent and received times. Only
 * UserId among the stored fields is marked NotNull.
 */
using System;
using Android.Runtime;
using Newtonsoft.Json;
using SQLite;
using Reach.ElvoVia.Contracts.Repos;

namespace Reach.ElvoVia.Data
{
    [Preserve(AllMembers = true)]
    public class Notification : IModelObject, IDeviceModelObject
    {
        /// <summary>
        /// Generated on insert.
        /// </summary>
        [AutoIncrement]
        [PrimaryKey]
        public int Id { get; set; }

        [NotNull]
        public int UserId { get; set; }
        public string NotificationText { get; set; }
        public DateTime? SentOn { get; set; }
        public DateTime? ReceivedOn { get; set; }
    }
}
