/*
 * Keeps augmented slide masters in step with the presentation's core designs through a
 * SyncedCollection, wrapping each new design in a SlideMaster. Synchronize raises one Removed
 * event for each dropped master and one Inserted event for each new one. DeepSynchronize runs that
 * and then asks every master to synchronize its own contents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Events;
using Dratanor.Office;
using Dratanor.PowerPoint.Augmentation.EventArguments;
using LibraryDesign = Dratanor.PowerPoint.IDesign;
using LibraryDesignCollection = Dratanor.PowerPoint.IDesignCollection;

namespace Dratanor.PowerPoint.Augmentation
{
	internal class SlideMasterCollection : ISlideMasterCollectionInternal
	{
        #region Variables

		private readonly SyncedCollection<LibraryDesign, ISlideMasterInternal> _collection;
		private readonly Func<LibraryDesignCollection> _coreDesigns;
		private readonly IDispatcherGuard _dispatcherGuard;
		private readonly Presentation _presentation;

		#region SlideMasterCollection Fields

		private EventSource<ISlideMasterCollection, SlideMasterEventArgs> _inserted;
		private EventSource<ISlideMasterCollection, SlideMasterEventArgs> _removed;

		#endregion SlideMasterCollection Fields

        #endregion

        #region Initialization

		internal SlideMasterCollection(Presentation presentation, IDispatcherGuard dispatcherGuard)
		{
			#region Initialize variables

			_presentation = presentation;
			_dispatcherGuard = dispatcherGuard;
			// Designs are read through the presentation on each call, so the current core list is
			// used.
			_coreDesigns = () => presentation.CorePresentation.Designs;
			_collection = new SyncedCollection<LibraryDesign, ISlideMasterInternal>(_coreDesigns,
				d => new SlideMaster(d, _dispatcherGuard));

			#endregion
		}

		#endregion

		#region Properties

		public int Count => _collection.Count;

		#endregion

		#region Events

		public IEvent<ISlideMasterCollection, SlideMasterEventArgs> Inserted => _inserted.Get();

		public IEvent<ISlideMasterCollection, SlideMasterEventArgs> Removed => _removed.Get();


		#endregion

		#region Methods

		#region SlideMasterCollection Methods
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		IEnumerator<ISlideMasterInternal> IEnumerable<ISlideMasterInternal>.GetEnumerator()
		{
			foreach (var item in _collection)
				yield return item;
		}

        #endregion SlideMasterCollection Methods

        #region Interface ISlideMasterCollection

		public void CheckSynchronize(ISlideMasterInternal slideMaster)
		{
			// Only an untracked master triggers a resync; counts are not compared.
			if (!_collection.Contains(slideMaster))
				Synchronize();
		}

		public void DeepSynchronize()
		{
			// The list is synced first, so masters added by this call are deep-synced as well.
			Synchronize();
			foreach (var slideMaster in _collection)
				slideMaster.DeepSynchronize();
		}

		internal ISlideMasterInternal GetAugmented(LibraryDesign design)
			=> (_collection.GetForCore(design));

		public IEnumerator<ISlideMaster> GetEnumerator()
		{
			foreach (var item in _collection)
				yield return item;
		}

		public bool Synchronize()
		{
			var (added, removed, orderChanged) = _collection.SyncWithCore();
			foreach (var design in removed)
				_removed.Raise(this, new SlideMasterEventArgs(design));
			foreach (var design in added)
				_inserted.Raise(this, new SlideMasterEventArgs(design));

			// Returns true only when membership changed; a pure reorder returns false and raises
			// no event. Removals are raised before insertions.
			return removed.Length > 0 || added.Length > 0;
		}

        #endregion Interface ISlideMasterCollection

		#endregion
	}
}
