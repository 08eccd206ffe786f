/*
 * Keeps a set of Guide wrappers matching the core guide collection and reports membership changes
 * through the Added and Removed observables. The core collection comes from a factory handed to
 * SyncedCollection, together with a function that wraps each core guide in a Guide. Synchronize
 * updates membership only, while DeepSynchronize also refreshes each guide's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace Dratanor.PowerPoint.Augmentation
{
    #region Using Directives

    #endregion Using Directives

    [System.Diagnostics.DebuggerDisplay("GuideCollection: [{Count}]")]
    internal sealed class GuideCollection : IGuideCollection
    {
        #region Private Fields

        private readonly SyncedCollection<Dratanor.PowerPoint.IGuide, Guide> _collection;
        private readonly Subject<IGuide> _added = new();
        private readonly Subject<IGuide> _removed = new();

        #endregion Private Fields

        #region Internal Constructors

        internal GuideCollection(Func<Dratanor.PowerPoint.IGuideCollection> coreGuides)
        {
            _collection = new(coreGuides, g => new Guide(g));
        }

        #endregion Internal Constructors

        #region Public Properties

        public IObservable<IGuide> Added => _added;
        public int Count => _collection.Count;
        public IObservable<IGuide> Removed => _removed;

        #endregion Public Properties

        #region Public Methods
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Membership is synced before the loop so that the loop runs over the updated wrappers;
        /// each guide's Synchronize result is not used.
        /// </summary>
        internal void DeepSynchronize()
        {
            Synchronize();

            foreach (var guide in _collection)
            {
                guide.Synchronize();
            }
        }

        public IEnumerator<IGuide> GetEnumerator() => _collection.GetEnumerator();
        
        internal void Synchronize()
        {
            // The third tuple element is discarded, and removals are published before additions.
            var (added, removed, _) = _collection.SyncWithCore();

            foreach (var removedItem in removed)
            {
                _removed.OnNext(removedItem);
            }

            foreach (var addedItem in added)
            {
                _added.OnNext(addedItem);
            }
        }

        #endregion Internal Methods
    }
}
