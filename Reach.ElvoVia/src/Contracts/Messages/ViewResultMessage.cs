using Cirrious.MvvmCross.Plugins.Messenger;

namespace Reach.ElvoVia.Contracts.Messages
{
    /// <summary>
    /// Every subscriber for this TResult type receives each message, so receivers compare MessageId
    /// with their own screen id. Result is set only by the constructor.
    /// </summary>
    public class ViewResultMessage<TResult> : MvxMessage
    {
        public TResult Result { get; private set; }
        public string MessageId { get; set; }

        /// <summary>
        /// Used to communicate results from one screen to another
        /// </summary>
        /// <param name="sender">Usually the view model</param>
        /// <param name="messageId">The id of the screen the result is for</param>
        /// <param name="result">The result</param>
        public ViewResultMessage(object sender, string messageId, TResult result) : base(sender)
        {
            Result = result;
            MessageId = messageId;
        }
    }
}
