/*
 * Keeps a list of augmented slides in step with the core slide collection through a
 * SyncedCollection, creating a Slide for each new core slide. Synchronize compares the two lists,
 * then raises Removed, Inserted and OrderChanged in that order. CheckSynchronize,
 * OnSlideDeselected and OnEventNewSlide decide when that comparison runs. Every slide shares the
 * one tags synchronizer created here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Events;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Office;
using Dratanor.PowerPoint.Augmentation.Tags;
using LibraryPPtSlide = Dratanor.PowerPoint.ISlide;
using LibrarySlideCollection = Dratanor.PowerPoint.ISlideCollection;

namespace Dratanor.PowerPoint.Augmentation
{
	internal class SlideCollection : ISlideCollectionInternal
	{
        #region Variables

		private readonly SyncedCollection<LibraryPPtSlide, ISlideInternal> _collection;
		private readonly Func<LibrarySlideCollection> _coreSlides;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly TagsSynchronizer _slideCollectionTagsSynchronizer;

		private readonly ISlideParent _slideParent;

		#region SlideCollection Fields

		private EventSource<ISlideCollection, DataEventArgs<ImmutableArray<ISlide>>> _inserted;
		private EventSource<ISlideCollection, EventArgs> _orderChanged;
		private EventSource<ISlideCollection, DataEventArgs<ImmutableArray<ISlide>>> _removed;

		#endregion SlideCollection Fields

        #endregion

        #region Initialization

		internal SlideCollection(ISlideParent slideParent, Func<LibrarySlideCollection> coreSlides,
			IDispatcherGuard dispatcherGuard, IObservable<long> tagSyncObservable)
		{
			#region Initialize variables

			_slideParent = slideParent;
			_coreSlides = coreSlides;
			// A null dispatcher guard throws ArgumentNullException before the synced collection is
			// built.
			_dispatcherGuard = dispatcherGuard ?? throw new ArgumentNullException(
				   nameof(dispatcherGuard));
            _slideCollectionTagsSynchronizer = new Tags.TagsSynchronizer(tagSyncObservable);
			_collection = new SyncedCollection<LibraryPPtSlide, ISlideInternal>(_coreSlides,
				s => new Slide(slideParent, s, this, dispatcherGuard, tagSyncObservable, _slideCollectionTagsSynchronizer));

			#endregion
		}
        #endregion

        #region Properties

		public int Count => _collection.Count;

        #endregion

        #region Events

		public IEvent<ISlideCollection, DataEventArgs<ImmutableArray<ISlide>>> Inserted
			=> _inserted.Get();

		public IEvent<ISlideCollection, EventArgs> OrderChanged => _orderChanged.Get();

		public IEvent<ISlideCollection, DataEventArgs<ImmutableArray<ISlide>>> Removed
			=> _removed.Get();

		#endregion

		#region Methods

		#region SlideCollection Methods
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		IEnumerator<ISlideInternal> IEnumerable<ISlideInternal>.GetEnumerator()
		{
			foreach (var item in _collection)
				yield return item;
		}

		#endregion SlideCollection Methods

        #region Interface ISlideCollection

		public ISlide AddSlide(int index, ICustomLayout customLayout)
		{
			// Only layouts implementing ICustomLayoutInternal expose the core layout that the core
			// call needs; any other, including null, is refused.
			var layout = customLayout as ICustomLayoutInternal;
			if(layout==null)
				throw new InvalidOperationException("Cannot add slide with unknown custom layout");

			// Index is zero-based here and one-based in the core, so index 0 adds at core position
			// 1. The new core slide is then resolved through the collection.
			var coreSlide = _coreSlides().AddSlide(index + 1, layout.CoreCustomLayout);
			return GetAugmented(coreSlide);
		}

		public void CheckSynchronize(ISlide slide)
		{
			// A count mismatch or an untracked slide triggers a full resync; otherwise nothing
			// runs.
			if (_coreSlides().Count != _collection.Count || !_collection.Contains(slide))
				Synchronize();
		}

		public ISlideInternal GetAugmented(LibraryPPtSlide slide)
			=> (_collection.GetForCore(slide));

		public IEnumerator<ISlide> GetEnumerator()
		{
			foreach (var item in _collection)
				yield return item;
		}

		/// <summary>
		/// Only slideStart and slideEnd are shifted to one-based, so 0 and 2 become 1 and 3, while
		/// index is passed unchanged.
		/// </summary>
		public int InsertFromFile(string fileName, int index, int slideStart, int slideEnd)
			=> _coreSlides().InsertFromFile(fileName, index, slideStart + 1, slideEnd + 1);

		internal void OnEventNewSlide(LibraryPPtSlide slide)
		{
			Synchronize();
		}

		internal void OnSlideDeselected()
		{
			// Only a change in count is checked here, so a reorder alone does not resync.
			if (_coreSlides().Count != _collection.Count)
				Synchronize();
		}

		public void Synchronize()
		{
			var (added, removed, orderChanged) = _collection.SyncWithCore();
			if (removed.Length != 0)
			{
				// CastUp exposes the internal slides as ISlide without copying them into a new
				// array.
				var args = new DataEventArgs<ImmutableArray<ISlide>>(ImmutableArray<ISlide>.CastUp(removed));
				_removed.Raise(this, args);
			}
			if (added.Length != 0)
			{
				// When the parent is a presentation, each added slide's master and layout are
				// checked first, so both are tracked before Inserted listeners run.
				if (_slideParent is IPresentationInternal presentation)
					foreach (var item in added)
					{
						presentation.SlideMasters.CheckSynchronize(item.CustomLayout.SlideMaster);
						item.CustomLayout.SlideMaster.CustomLayouts.CheckSynchronize(item.CustomLayout);
					}

				var args = new DataEventArgs<ImmutableArray<ISlide>>(ImmutableArray<ISlide>.CastUp(added));
				_inserted.Raise(this, args);
			}
			if (orderChanged)
				_orderChanged.Raise(this, EventArgs.Empty);
		}

		#endregion Interface ISlideCollection

		#endregion
	}
}
