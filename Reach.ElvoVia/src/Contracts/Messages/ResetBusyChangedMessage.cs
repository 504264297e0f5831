/*
 * Messenger message carrying a busy state, a status message and a percent complete, all assigned
 * by the constructor and still writable afterwards.
 */
using Cirrious.MvvmCross.Plugins.Messenger;

namespace Reach.ElvoVia.Contracts.Messages
{
    public class ResetBusyChangedMessage : MvxMessage
    {
        public ResetBusyChangedMessage(object sender, BusyStatus busyStatus, string statusMessage, int percentComplete)
            : base(sender)
        {
            BusyStatus = busyStatus;
            StatusMessage = statusMessage;
            PercentComplete = percentComplete;
        }

        public BusyStatus BusyStatus { get; set; }
        public string StatusMessage { get; set; }
        public int PercentComplete { get; set; }
    }
}
