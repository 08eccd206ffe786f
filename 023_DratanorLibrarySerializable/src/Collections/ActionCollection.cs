/*
 * Keeps a RichCollection in which items that implement IDeletable take themselves out when they
 * raise Deleted. The base collection's insert, remove, replace and clear hooks call AddListeners
 * and RemoveListeners, so ItemOnDeleted stays subscribed only while an IDeletable item is held.
 * Subscriptions go through _listenerOnce, which is built around a reference to the _listener
 * field. When an item raises Deleted, ItemOnDeleted removes it, and the removal hook drops its
 * subscription. The nested Serializer skips the constructor and rebuilds _listenerOnce itself.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Library.Collections.Mutation;
using Dratanor.Library.Extensions;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Library.Serializable.Collections
{
    /// <summary>
    /// This is a list of <typeparamref name="TItem" />s, which, if the <typeparamref name="TItem" />s implemented <see cref="IDeletable" />,
    /// will automatically remove any <typeparamref name="TItem" /> from this collection in the event that the
    /// <typeparamref name="TItem" /> raised <see cref="IDeletable.Deleted" />.
    /// </summary>
    /// <typeparam name="TItem">The item type to use for this collection.</typeparam>
    public class ActionCollection<TItem> : RichCollection<TItem>
        where TItem : class
    {
        #region Constructor

        public ActionCollection()
        {
            // _listenerOnce is given a reference to this instance's _listener field, so the two
            // must be set up together; the Serializer repeats this exact construction.
            _listenerOnce = new EventListenerOnce(ref this._listener);
        }

        #endregion

        #region Fields and Properties

        private EventListenerOnce _listenerOnce;
        private EventListener _listener;

        #endregion

        #region Manage Item Events

        private void AddListeners(TItem item)
        {
            var deletable = item as IDeletable;
            if (deletable == null)
                return;

            // The subscription is strong, so the item's Deleted event holds on to this collection
            // until RemoveListeners unsubscribes it.
            _listenerOnce.SubscribeStrong<object, EventArgs>(deletable.Deleted, this.ItemOnDeleted);
        }

        private void ItemOnDeleted(object sender, EventArgs eventArgs)
        {
            // Senders that are not a TItem, including null, are ignored, and nothing is removed.
            var item = sender as TItem;
            if (item == null)
                return;

            this.Remove(item);
        }

        private void RemoveListeners(TItem item)
        {
            var deletable = item as IDeletable;
            if (deletable == null)
                return;

            _listenerOnce.Unsubscribe<object, EventArgs>(deletable.Deleted, this.ItemOnDeleted);
        }

        #endregion

        #region Overridden event handlers

        protected override void OnItemInsertedOverride(int index, TItem item)
        {
            this.AddListeners(item);
        }

        protected override void OnItemRemovedOverride(int index, TItem item)
        {
            this.RemoveListeners(item);
        }

        /// <summary>
        /// The old item is unsubscribed before the new one is subscribed, so replacing an item with
        /// itself leaves it subscribed.
        /// </summary>
        protected override void OnItemReplacedOverride(TItem oldItem, TItem newItem, int index)
        {
            this.RemoveListeners(oldItem);
            this.AddListeners(newItem);
        }

        protected override void OnItemsClearedOverride(ImmutableArray<TItem> oldItems)
        {
            // Cleared items are unsubscribed, so deleting one of them later does not try to remove
            // it from this collection.
            foreach (var i in oldItems)
                this.RemoveListeners(i);
        }

        #endregion

        #region Nested types

        [Distributable(Level = SerializationLevel.Manual, DistributableLocation = DistributableLocation.Library)]
        public sealed class Serializer : CompositeSerializer<ActionCollection<TItem>>
        {
            protected override void Configure()
            {
                // The constructor does not run on deserialization, so without this registered
                // initialization _listenerOnce would stay unset; it is recreated around the
                // instance's own _listener.
                this.SkipConstructor = true;
                this.RegisterInitialization(nameof(_listenerOnce),
                    i => new EventListenerOnce(ref i._listener));
            }
        }

        #endregion
    }
}
