/*
 * Base for screens that send one result back to the screen that opened them. The opener's
 * messageId, read from the navigation bundle, tags a ViewResultMessage. ReturnResult publishes
 * that message and then closes the screen.
 */
using System;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Reach.ElvoVia.Contracts;
using Reach.ElvoVia.Contracts.Messages;

namespace Reach.ElvoVia.ViewModels
{
    public class BaseSubViewModel<TResult> : BaseViewModel
    {
        protected string MessageId { get; private set; }

        public BaseSubViewModel(ViewModelContext vmContext) : base(vmContext)
        {
            // This fresh id stays in place until InitFromBundle replaces it. A screen opened
            // without a messageId therefore publishes under an id that no ShowSubViewModel handler
            // is waiting for.
            MessageId = Guid.NewGuid().ToString();
        }

        protected override void InitFromBundle(IMvxBundle parameters)
        {
            base.InitFromBundle(parameters);
            // ShowSubViewModel passes the id its result handler waits for.
            if (parameters.Data.ContainsKey("messageId"))
            {
                MessageId = parameters.Data["messageId"];
            }
        }

        protected void ReturnResult(TResult result)
        {
            var message = new ViewResultMessage<TResult>(this, MessageId, result);
            // Publishing is skipped when no one subscribes to this result type. The screen closes
            // in both cases.
            if (Context.Messenger.HasSubscriptionsFor<ViewResultMessage<TResult>>())
            {
                Context.Messenger.Publish(message);
            }
            Close(this);
        }

        protected void Cancel()
        {
            // Cancel returns default(TResult), for example false for a bool result, and still
            // closes the screen.
            ReturnResult(default(TResult));
        }
    }
}
