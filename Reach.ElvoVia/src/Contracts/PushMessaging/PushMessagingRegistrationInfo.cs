/*
 * Registration data passed to the push registration callback: one id.
 */
namespace Reach.ElvoVia.Contracts.PushMessaging
{
    public class PushMessagingRegistrationInfo
    {
        public string GcmRegistrationId { get; set; }
    }
}
