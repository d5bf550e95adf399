// Stand-in for the MvvmCross Messenger plugin: a hub delivering messages synchronously to the subscribers of
// the message's runtime type (subscriptions are held strongly until unsubscribed or their token is disposed).
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender) => Sender = sender;

        public object Sender { get; }
    }

    /// <summary>Identifies a subscription; disposing it unsubscribes.</summary>
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private Action _unsubscribe;

        public MvxSubscriptionToken(Guid id, Action unsubscribe)
        {
            Id = id;
            _unsubscribe = unsubscribe;
        }

        public Guid Id { get; }

        public void Dispose()
        {
            _unsubscribe?.Invoke();
            _unsubscribe = null;
        }
    }

    /// <summary>
    /// This interface lacks the main-thread and thread-pool subscribe methods of MvvmCross's
    /// IMvxMessenger.
    /// </summary>
    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;
        bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, Dictionary<Guid, Action<MvxMessage>>> _subscriptions = new Dictionary<Type, Dictionary<Guid, Action<MvxMessage>>>();
        private readonly object _lock = new object();

        /// <summary>
        /// Takes no reference or tag argument, unlike MvvmCross, whose Subscribe holds a weak
        /// reference by default and can filter by tag.
        /// </summary>
        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));
            var id = Guid.NewGuid();
            lock (_lock)
            {
                if (!_subscriptions.TryGetValue(typeof(TMessage), out var byId))
                    _subscriptions[typeof(TMessage)] = byId = new Dictionary<Guid, Action<MvxMessage>>();
                byId[id] = m => deliveryAction((TMessage)m);
            }
            return new MvxSubscriptionToken(id, () => Remove(typeof(TMessage), id));
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage =>
            Remove(typeof(TMessage), subscriptionToken.Id);

        public bool HasSubscriptionsFor<TMessage>() where TMessage : MvxMessage
        {
            lock (_lock) return _subscriptions.TryGetValue(typeof(TMessage), out var byId) && byId.Count > 0;
        }

        /// <summary>Calls each subscriber of the message's runtime type, on the caller's thread.</summary>
        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));
            Action<MvxMessage>[] actions;
            lock (_lock)
                actions = _subscriptions.TryGetValue(message.GetType(), out var byId) ? byId.Values.ToArray() : Array.Empty<Action<MvxMessage>>();
            foreach (var action in actions)
                action(message);
        }

        private void Remove(Type messageType, Guid id)
        {
            lock (_lock)
                if (_subscriptions.TryGetValue(messageType, out var byId))
                    byId.Remove(id);
        }
    }
}
