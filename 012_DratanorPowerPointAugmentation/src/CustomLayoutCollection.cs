namespace Dratanor.PowerPoint.Augmentation {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using EventArguments;
    using Events;
    using Office;

    /// <summary>
    /// Keeps augmented CustomLayout wrappers in step with the core layout collection of one slide
    /// master. It raises Removed, Inserted and OrderChanged events for the differences found on
    /// each sync. SyncedCollection holds the core-to-wrapper mapping and creates a wrapper through
    /// the factory the first time it sees a core layout. Callers use GetAugmented to find the
    /// wrapper for a core layout. They use CheckSynchronize to resync only when a wrapper is
    /// unknown.
    /// </summary>
    internal class CustomLayoutCollection : ICustomLayoutCollectionInternal {
        /// <summary>
        /// Pairs each core layout with its augmented wrapper, and its contents change only when
        /// SyncWithCore runs.
        /// </summary>
        private readonly SyncedCollection<PowerPoint.ICustomLayout, ICustomLayoutInternal> _collection;
        private readonly Func<PowerPoint.ICustomLayoutCollection> _coreCustomLayouts;
        private readonly IDispatcherGuard _dispatcherGuard;

        private EventSource<ICustomLayoutCollection, CustomLayoutEventArgs> _inserted;
        private EventSource<ICustomLayoutCollection, EventArgs> _orderChanged;
        private EventSource<ICustomLayoutCollection, CustomLayoutEventArgs> _removed;

        internal CustomLayoutCollection(
            SlideMaster slideMaster,
            Func<PowerPoint.ICustomLayoutCollection> coreCustomLayouts,
            IDispatcherGuard dispatcherGuard)
        {
            _coreCustomLayouts = coreCustomLayouts;
            _dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(nameof(dispatcherGuard));

            _collection = new SyncedCollection<PowerPoint.ICustomLayout, ICustomLayoutInternal>(
                _coreCustomLayouts,
                s => new CustomLayout(slideMaster, s, _dispatcherGuard));
        }

        public int Count => _collection.Count;

        public IEvent<ICustomLayoutCollection, CustomLayoutEventArgs> Inserted => _inserted.Get();

        public IEvent<ICustomLayoutCollection, EventArgs> OrderChanged => _orderChanged.Get();

        public IEvent<ICustomLayoutCollection, CustomLayoutEventArgs> Removed => _removed.Get();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Acts as a cheap guard: a full sync runs only when the given layout is not yet in the
        /// collection, for example one just created in the core.
        /// </summary>
        public void CheckSynchronize(ICustomLayoutInternal customLayout) {
            if (_collection.Contains(customLayout)) {
                return;
            }

            Synchronize();
        }

        /// <summary>
        /// The collection-level sync runs first, so newly added layouts are also deep-synchronized
        /// and removed ones are skipped.
        /// </summary>
        internal void DeepSynchronize() {
            Synchronize();

            foreach (var customLayout in _collection) {
                customLayout.DeepSynchronize();
            }
        }

        /// <summary>
        /// The lookup reads only the synced state, so a layout added in the core since the last
        /// sync is not found until Synchronize runs.
        /// </summary>
        public ICustomLayoutInternal GetAugmented(PowerPoint.ICustomLayout customLayout) =>
            _collection.GetForCore(customLayout);

        public IEnumerator<ICustomLayout> GetEnumerator() {
            foreach (var customLayout in _collection) {
                yield return customLayout;
            }
        }

        /// <summary>
        /// Removed events are raised before Inserted events, so handlers see deletions first;
        /// OrderChanged is raised last when the sync reports a change in order.
        /// </summary>
        public void Synchronize() {
            // Diffs the wrappers against the core. For example, if the core gained one layout and
            // lost another, removed and added each hold one wrapper, and Removed fires once before
            // Inserted fires once.
            var (added, removed, orderChanged) = _collection.SyncWithCore();

            foreach (var customLayout in removed) {
                _removed.Raise(this, new CustomLayoutEventArgs(customLayout));
            }

            foreach (var customLayout in added) {
                _inserted.Raise(this, new CustomLayoutEventArgs(customLayout));
            }

            // A single OrderChanged is raised with no details, so handlers must re-read the
            // collection to learn the new order.
            if (orderChanged) {
                _orderChanged.Raise(this, EventArgs.Empty);
            }
        }
    }
}
