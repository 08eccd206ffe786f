/*
 * Mirrors a live core collection as an ordered list of wrappers, creating each wrapper once
 * through the augmenter and reusing it while its core item stays present. A cache maps core items
 * to core-wrapper pairs, and an immutable snapshot holds the current order; enumeration reads the
 * snapshot, so a sync that swaps in a new array leaves a running enumeration alone. SyncWithCore
 * re-reads the core collection and reports changes, while AddExplicit and RemoveExplicit edit the
 * snapshot directly.
 */
using Dratanor.Office;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.PowerPoint.Augmentation
{
    internal class SyncedCollection<TCore, TAugmented> : IEnumerable<TAugmented>
        where TCore : class
        where TAugmented : class
    {
        #region Fields

        private readonly Func<TCore, TAugmented> _augmenter;
        /// <summary>
        /// Uses the default comparer for TCore, while Tuple equality compares cores by reference.
        /// </summary>
        private readonly Dictionary<TCore, Tuple> _cache;
        private readonly Func<IOfficeCollection<TCore>> _coreCollection;
        /// <summary>
        /// Cores whose augmenter call is still running; used to detect an augmenter that asks for
        /// the same core again.
        /// </summary>
        private readonly HashSet<TCore> _workingSet;
        private ImmutableArray<Tuple> _snapshot;

        #endregion Fields

        #region Constructors

        public SyncedCollection(
            Func<IOfficeCollection<TCore>> coreCollection,
            Func<TCore, TAugmented> augmenter)
        {
            _cache = new Dictionary<TCore, Tuple>();
            _workingSet = new HashSet<TCore>();
            _snapshot = ImmutableArray<Tuple>.Empty;

            _coreCollection = coreCollection ?? throw new ArgumentNullException(nameof(coreCollection));
            _augmenter = augmenter ?? throw new ArgumentNullException(nameof(augmenter));

            // Add all existing items.
            foreach (TCore core in coreCollection())
            {
                // If the core collection yields the same item twice, the second Augment throws on
                // the duplicate cache key.
                Tuple tuple = this.Augment(core);
                _snapshot = _snapshot.Add(tuple);
            }
        }

        #endregion Constructors

        #region Properties

        public int Count => _snapshot.Length;

        public TAugmented this[int index] => _snapshot[index].Augmented;

        #endregion Properties

        #region Methods for Private use

        /// <summary>
        /// If the augmenter throws, the core still leaves the working set and nothing is cached, so
        /// a later call can retry. The cache add throws for a core that is already cached, so
        /// callers check the cache first.
        /// </summary>
        private Tuple Augment(TCore core)
        {
            // Check for an existing working set (recursion).
            if (!_workingSet.Add(core))
            {
                throw new InvalidOperationException($"Augmentation recursion for {typeof(TCore)}");
            }

            TAugmented augmented;
            try
            {
                // Perform augmentation.
                augmented = _augmenter(core);
            }
            finally
            {
                _workingSet.Remove(core);
            }

            // Add to the cache.
            Tuple tuple = new Tuple(core, augmented);
            _cache.Add(core, tuple);

            return tuple;
        }

        /// <summary>
        /// Only drops the cache entry; callers take the pair out of the snapshot themselves.
        /// </summary>
        private void DeAugment(TCore core)
        {
            _cache.Remove(core);
        }

        #endregion Methods for Private use

        #region Methods for Internal use

        /// <summary>
        /// Appends to the end of the snapshot without checking whether the core is already there.
        /// </summary>
        internal TAugmented AddExplicit(TCore core)
        {
            if (core == null) throw new ArgumentNullException(nameof(core));

            if (!_cache.TryGetValue(core, out Tuple tuple))
            {
                tuple = this.Augment(core);
            }

            _snapshot = _snapshot.Add(tuple);

            return tuple.Augmented;
        }

        internal TAugmented RemoveExplicit(TCore core)
        {
            if (core == null) throw new ArgumentNullException(nameof(core));

            if (!_cache.TryGetValue(core, out Tuple tuple))
            {
                throw new InvalidOperationException("Could not remove the core item since it is not augmented");
            }

            this.DeAugment(tuple.Core);

            // Remove drops the first pair whose core is the same reference, found through
            // Tuple.Equals.
            _snapshot = _snapshot.Remove(tuple);

            return tuple.Augmented;
        }

        /// <summary>
        /// Rebuilds the snapshot in the core's current order, reusing cached pairs and augmenting
        /// new cores. Example: old [A, B, C] and core [B, C, D] give added [D], removed [A] and
        /// renumbered true, because B now sits at index 0 where A was.
        /// </summary>
        internal (ImmutableArray<TAugmented> added, ImmutableArray<TAugmented> removed, bool renumbered) SyncWithCore()
        {
            // Make a local immutable copy of the working collection.
            ImmutableArray<Tuple> oldCollection = _snapshot;

            // Preserve the re-numbering flag.
            bool wasRenumbered = false;

            // Create the new immutable collection.
            TCore[] core = _coreCollection().ToArray();
            int count = core.Length;
            ImmutableArray<Tuple>.Builder builder = ImmutableArray.CreateBuilder<Tuple>(count);

            for (int i = 0; i < count; i++)
            {
                TCore key = core[i];

                // Only cached cores are compared with the old snapshot at the same index, and the
                // check stops once the flag is set. Example: old [A, B] and core [A, B, X] leave
                // it false.
                if (_cache.TryGetValue(key, out Tuple tuple))
                {
                    // Verify that the existing item is the same as before.
                    // We could output a range of changes in the renumbering, but this is much much easier
                    // to read and verify. If it ever becomes a performance problem we can do this smush-diff.
                    if (!wasRenumbered && oldCollection.Length > i && oldCollection[i].Core != key)
                    {
                        wasRenumbered = true;
                    }
                }
                else
                {
                    // New cores are cached here, before the added and removed sets are computed.
                    tuple = this.Augment(key);
                }
                builder.Add(tuple);
            }

            // The snapshot is replaced only after the loop completes; if the augmenter throws
            // midway, the old snapshot stays, and the cores augmented so far remain cached.
            ImmutableArray<Tuple> newCollection = builder.ToImmutable();

            // Now we have our old immutable array (reference),
            // and the new updated immutable array.

            HashSet<Tuple> added = new HashSet<Tuple>(newCollection);
            // The differences use core identity, so a reused wrapper is never reported as added.
            // HashSet order is unspecified, so neither array follows slide order.
            added.ExceptWith(oldCollection);
            ImmutableArray<TAugmented>.Builder addedBuilder = ImmutableArray.CreateBuilder<TAugmented>(added.Count);
            foreach (Tuple tuple in added)
            {
                addedBuilder.Add(tuple.Augmented);
            }

            HashSet<Tuple> removed = new HashSet<Tuple>(oldCollection);
            removed.ExceptWith(newCollection);
            ImmutableArray<TAugmented>.Builder removedBuilder = ImmutableArray.CreateBuilder<TAugmented>(removed.Count);
            foreach (Tuple tuple in removed)
            {
                // Removed cores leave the cache, so a core that comes back later gets a fresh
                // wrapper.
                this.DeAugment(tuple.Core);
                removedBuilder.Add(tuple.Augmented);
            }

            // Replace the old collection with the new updated one.
            _snapshot = newCollection;

            return (addedBuilder.ToImmutable(), removedBuilder.ToImmutable(), wasRenumbered);
        }

        /// <summary>
        /// Looks up without augmenting; returns null for a core never augmented or already removed.
        /// </summary>
        internal TAugmented TryGetAugmented(TCore core)
        {
            if (_cache.TryGetValue(core, out Tuple tuple))
                return tuple.Augmented;

            return null;
        }

        #endregion Methods for Internal use

        #region IEnumerable Implementations

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
        public IEnumerator<TAugmented> GetEnumerator()
        {
            foreach (Tuple tuple in _snapshot)
            {
                yield return tuple.Augmented;
            }
        }

        #endregion IEnumerable Implementations

        #region Internal Methods and Functions

        /// <summary>
        /// Augments and caches a missing core but does not add it to the snapshot, so it is not
        /// enumerated until a sync or AddExplicit includes it.
        /// </summary>
        internal TAugmented GetForCore(TCore coreValue)
        {
            if (!_cache.TryGetValue(coreValue, out Tuple tuple))
            {
                tuple = Augment(coreValue);
            }
            return tuple.Augmented;
        }

        /// <summary>
        /// One-based position found by reference: the second item returns 2, an absent one null.
        /// </summary>
        public int? GetOneIndexOf(TAugmented augmented)
        {
            for (int i = 0; i < _snapshot.Length; i++)
            {
                if (_snapshot[i].Augmented == augmented)
                    return i + 1;
            }
            return null;
        }

        #endregion Internal Methods and Functions

        #region Private Data Structures

        /// <summary>
        /// Equality and hashing depend only on the core, so snapshots and sets treat pairs with the
        /// same core as one item.
        /// </summary>
        private class Tuple
        {
            public Tuple(TCore core, TAugmented augmented)
            {
                Core = core;
                Augmented = augmented;
            }

            public TAugmented Augmented { get; }

            public TCore Core { get; }

            public override bool Equals(object obj)
            {
                if (obj is Tuple tuple)
                {
                    // Two tuples are equals if their core values are equal.
                    return tuple.Core == Core;
                }
                return base.Equals(obj);
            }

            public override int GetHashCode() => Core.GetHashCode();
        }
    }
    #endregion Private Data Structures
}
