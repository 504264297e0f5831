/*
 * Push message whose constructor fixes its kind as AlertText, carrying alert text and a user id.
 */
namespace Reach.ElvoVia.Contracts.PushMessaging
{
    public class UserAlertPushMessage : PushMessage
    {
        public UserAlertPushMessage()
        {
            Name = PushMessageName.AlertText;
        }
        
        public string AlertText { get; set; }
        public int UserId { get; set; }
    }
}
