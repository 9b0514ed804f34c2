// Stand-in for MvvmCross's messenger plugin: publish/subscribe of MvxMessage types with subscription tokens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.Plugin.Messenger
{
    public enum MvxReference { Weak, Strong }

    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; private set; }
    }

    /// <summary>Returned by Subscribe; disposing it unsubscribes.</summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private Action _disposeMe;

        public MvxSubscriptionToken(Guid id, Action disposeMe)
        {
            Id = id;
            _disposeMe = disposeMe;
        }

        public Guid Id { get; }

        public void Dispose()
        {
            _disposeMe?.Invoke();
            _disposeMe = null;
        }
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage;
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
        int CountSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    /// <summary>Delivers each published message to the subscribers of its exact type. Subscriptions are held strongly until unsubscribed
    /// (the reference argument is accepted and ignored). Inline subscribers run on the publishing thread, main-thread ones through the
    /// registered dispatcher, thread-pool ones on the pool. A failing subscriber is reported on standard error and the rest still get the message.</summary>
    public class MvxMessengerHub : IMvxMessenger
    {
        private enum Delivery { Inline, MainThread, ThreadPool }

        private sealed class Subscription
        {
            public Guid Id;
            public Delivery Delivery;
            public Action<object> Action;
            public string Tag;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<Type, List<Subscription>> _subscriptions = new Dictionary<Type, List<Subscription>>();

        /// <summary>
        /// With the default Weak reference, the real hub lets a subscription lapse once its token
        /// is garbage collected, so callers must keep the token. Here the subscription stays until
        /// the token is disposed or Unsubscribe is called, however long the token lives.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, Delivery.Inline, tag);

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, Delivery.MainThread, tag);

        public MvxSubscriptionToken SubscribeOnThreadPoolThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
            => Add(deliveryAction, Delivery.ThreadPool, tag);

        private MvxSubscriptionToken Add<TMessage>(Action<TMessage> deliveryAction, Delivery delivery, string tag) where TMessage : MvxMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));
            var subscription = new Subscription { Id = Guid.NewGuid(), Delivery = delivery, Action = m => deliveryAction((TMessage)m), Tag = tag };
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var list))
                    _subscriptions[typeof(TMessage)] = list = new List<Subscription>();
                list.Add(subscription);
            }
            return new MvxSubscriptionToken(subscription.Id, () => Remove(typeof(TMessage), subscription.Id));
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken mvxSubscriptionId) where TMessage : MvxMessage
        {
            if (mvxSubscriptionId != null)
                Remove(typeof(TMessage), mvxSubscriptionId.Id);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_lock)
                if (_subscriptions.TryGetValue(messageType, out var list))
                    list.RemoveAll(s => s.Id == id);
        }

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage => CountSubscriptionsFor<TMessage>() > 0;

        public int CountSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            lock (_lock)
                return _subscriptions.TryGetValue(typeof(TMessage), out var list) ? list.Count : 0;
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            List<Subscription> targets;
            lock (_lock)
                targets = _subscriptions.TryGetValue(message.GetType(), out var list) ? list.ToList() : new List<Subscription>();
            foreach (var subscription in targets)
            {
                void Deliver()
                {
                    try { subscription.Action(message); }
                    catch (Exception e) { Console.Error.WriteLine($"[mvx] subscriber of {message.GetType().Name} failed: {e}"); }
                }
                switch (subscription.Delivery)
                {
                    case Delivery.MainThread: MvxMainThreadDispatcher.Current.RequestMainThreadAction(Deliver); break;
                    case Delivery.ThreadPool: Task.Run(Deliver); break;
                    default: Deliver(); break;
                }
            }
        }
    }
}
