/*
 * Push message whose constructor fixes its kind as UpdateAvailable, carrying a version string and
 * download URL.
 */
namespace Reach.ElvoVia.Contracts.PushMessaging
{
    public class UpdateAvailableMessage : PushMessage
    {
        public UpdateAvailableMessage()
        {
            Name = PushMessageName.UpdateAvailable;
        }

        public string Version { get; set; }
        public string DownloadUrl { get; set; }
    }
}
