/*
 * Holds the commands of the presentation collection. New or opened core presentations are mapped
 * to augmented wrappers held in the synced collection. Synchronize diffs that collection against
 * the core and turns the differences into Removed and Inserted events. Only Presentation wrappers
 * reach callers through enumeration and events; BrokenPresentation entries stay internal.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ICorePresentation = Dratanor.PowerPoint.IPresentation;

namespace Dratanor.PowerPoint.Augmentation
{
    public partial class PresentationCollection
    {
        public IPresentation Add(bool withWindow = true)
        {
            // The core creates the presentation first, then the matching augmented wrapper is
            // looked up in the synced collection.
            return GetAugmented(CorePresentationCollection.Add(withWindow));
        }

        public void Dispose()
        {
            // Only entries implementing IDisposable are disposed, and the collection keeps its
            // entries afterwards.
            foreach (var presentation in _collection)
                (presentation as IDisposable)?.Dispose();
        }

        internal IPresentation GetAugmented(ICorePresentation presentation)
        {
            return _collection.GetForCore(presentation);
        }

        public IEnumerator<IPresentation> GetEnumerator()
        {
            // Entries that are not Presentation, such as BrokenPresentation, are skipped, so fewer
            // items can be enumerated than Count reports.
            foreach (var presentation in _collection.OfType<Presentation>())
                yield return presentation;
        }

        public IPresentation Open(string fileName, bool readOnly = false, bool untitled = false, bool withWindow = true)
        {
            return GetAugmented(CorePresentationCollection.Open(fileName, readOnly, untitled, withWindow));
        }

        internal void RemoveExplicit(ICorePresentation presentation)
        {
            var presentationToRemove = _collection.RemoveExplicit(presentation);

            // Broken entries raise no Removed event, which matches Synchronize raising events only
            // for Presentation entries.
            if (presentationToRemove is BrokenPresentation)
                return;

            OnRemovePresentation(presentationToRemove);
        }

        internal void Synchronize()
        {
            (ImmutableArray<IPresentation> added, ImmutableArray<IPresentation> removed, _) = _collection.SyncWithCore();

            // Removals are announced before additions. The third tuple element is discarded.
            foreach (var removedItem in removed.OfType<Presentation>())
                OnRemovePresentation(removedItem);

            foreach (var addedItem in added.OfType<Presentation>())
                OnInsertPresentation(addedItem);
        }

        internal IPresentation TryGetAugmented(ICorePresentation corePresentation)
        {
            return _collection.TryGetAugmented(corePresentation);
        }
    }
}
