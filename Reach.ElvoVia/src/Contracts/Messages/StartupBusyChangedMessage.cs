/*
 * Messenger message with a busy state and status message, set in the constructor and writable
 * afterwards; unlike the reset message it carries no percentage.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Reach.ElvoVia.Contracts.Messages
{
    public class StartupBusyChangedMessage : MvxMessage
    {
        public StartupBusyChangedMessage(object sender, BusyStatus busyStatus, string statusMessage)
            : base(sender)
        {
            BusyStatus = busyStatus;
            StatusMessage = statusMessage;
        }

        public BusyStatus BusyStatus { get; set; }
        public string StatusMessage { get; set; }
    }
}
