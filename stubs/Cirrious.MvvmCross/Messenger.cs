// Stand-in for the MvvmCross 3 Messenger plugin: small replacement of the message hub (weak/strong
// subscriptions, main-thread delivery; a subscription's tag is taken, not read) used by the core's view
// models and services.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;
using Cirrious.CrossCore.Plugins;

namespace Cirrious.MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) { Sender = sender; }

        public object Sender { get; private set; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    /// <summary>Holds the subscribed action, so a weak subscription lives as long as its token; disposing unsubscribes.</summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        readonly Action _unsubscribe;
        readonly object _deliveryAction;

        public MvxSubscriptionToken(Guid id, Action unsubscribe, object deliveryAction)
        {
            Id = id;
            _unsubscribe = unsubscribe;
            _deliveryAction = deliveryAction;
        }

        public Guid Id { get; private set; }

        public void Dispose() => _unsubscribe();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage;
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    /// <summary>Delivers a message to the subscribers of its runtime type; dead weak subscriptions are dropped.</summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        sealed class Subscription
        {
            public Delegate Strong;
            public WeakReference Weak;
            public bool OnMainThread;
            public Delegate Action => Strong ?? (Delegate)Weak.Target;
        }

        readonly Dictionary<Type, Dictionary<Guid, Subscription>> _subscriptions = new Dictionary<Type, Dictionary<Guid, Subscription>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, reference, tag, false);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, reference, tag, true);

        MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, MvxReference reference, string tag, bool onMainThread)
        {
            var id = Guid.NewGuid();
            var subscription = new Subscription { Strong = reference == MvxReference.Strong ? deliveryAction : null, Weak = new WeakReference(deliveryAction), OnMainThread = onMainThread };
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var forType))
                    _subscriptions[typeof(TMessage)] = forType = new Dictionary<Guid, Subscription>();
                forType[id] = subscription;
            }
            return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id), deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken token) where TMessage : MvxMessage => Remove(typeof(TMessage), token.Id);

        void Remove(Type messageType, Guid id)
        {
            lock (_subscriptions)
                if (_subscriptions.TryGetValue(messageType, out var forType)) forType.Remove(id);
        }

        List<Subscription> Live(Type messageType)
        {
            lock (_subscriptions)
            {
                if (!_subscriptions.TryGetValue(messageType, out var forType)) return new List<Subscription>();
                foreach (var dead in forType.Where(s => s.Value.Action == null).Select(s => s.Key).ToList()) forType.Remove(dead);
                return forType.Values.ToList();
            }
        }

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage => Live(typeof(TMessage)).Count > 0;

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            // This stub picks subscribers by the message's runtime type. MvvmCross uses TMessage
            // and falls back to the runtime type only when TMessage is MvxMessage itself. For
            // example, Publish<BaseMessage>(new DerivedMessage(this)) reaches DerivedMessage
            // subscribers here but BaseMessage subscribers in MvvmCross.
            foreach (var subscription in Live(message.GetType()))
            {
                var action = subscription.Action;
                if (action == null) continue;
                Action deliver = () => action.Method.Invoke(action.Target, BindingFlags.DoNotWrapExceptions, null, new object[] { message }, null);
                if (subscription.OnMainThread) MvxMainThreadDispatchingObject.Dispatch(deliver);
                else deliver();
            }
        }
    }

    /// <summary>Registers IMvxMessenger -> MvxMessengerHub unless one is registered.</summary>
    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IMvxMessenger>()) Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
        }
    }
}
