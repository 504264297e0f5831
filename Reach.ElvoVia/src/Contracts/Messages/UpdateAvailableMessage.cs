/*
 * Messenger message carrying the ApplicationDetail of a new version; ShowPromptForOptionalUpdate
 * is not set by the constructor, so it stays false unless assigned.
 */
using Cirrious.MvvmCross.Plugins.Messenger;
using Reach.ElvoVia.Data;

namespace Reach.ElvoVia.Contracts.Messages
{
    public class UpdateAvailableMessage : MvxMessage
    {
        public UpdateAvailableMessage(object sender, ApplicationDetail newAppVersion) : base(sender)
        {
            ApplicationVersion = newAppVersion;
        }

        public ApplicationDetail ApplicationVersion { get; set; }
        public bool ShowPromptForOptionalUpdate { get; set; }
    }
}
