/*
 * Base push message with an id, an optional send time, and a kind that only subclasses can set.
 */
using System;

namespace Reach.ElvoVia.Contracts.PushMessaging
{
    public enum PushMessageName
    {
        UpdateAvailable = 0,
        AlertText = 1
    }

    public abstract class PushMessage
    {
        public int MessageId { get; set; }
        public PushMessageName Name { get; protected set; }
        public DateTime? SentOn { get; set; }
    }
}
