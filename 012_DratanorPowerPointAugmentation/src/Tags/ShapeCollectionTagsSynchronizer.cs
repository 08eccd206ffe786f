/*
 * Turns a sync tick stream into a stream of one tag's value, re-read on every tick. When a read
 * fails with InvalidObjectException, the shape collection is forced to resynchronize and the
 * stream completes instead of faulting.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Logging;
using Dratanor.Office.Exceptions;

namespace Dratanor.PowerPoint.Augmentation.Tags
{
    internal sealed class ShapeCollectionTagsSynchronizer : ITagsSynchronizer
    {
        private readonly IObjectCollection _shapeCollection;
        private readonly IObservable<long> _syncObservable;

        #region Constructors

        public ShapeCollectionTagsSynchronizer(
            IObservable<long> syncObservable,
            IObjectCollection shapeCollection)
        {
            _syncObservable = syncObservable;
            _shapeCollection = shapeCollection;
        }

        #endregion Constructors

        #region Public Methods

        private IObservable<string> OnError(InvalidObjectException ex)
        {
            try
            {
                // An InvalidObjectException from the forced resync is logged rather than rethrown.
                _shapeCollection.ForceSynchronize();
            }
            catch (InvalidObjectException forceSyncEx)
            {
                Logger.Log(forceSyncEx);
            }

            // Completing with no values ends the subscriber's sequence, so reading the tag again
            // needs a new Observe call.
            return Observable.Empty<string>();
        }

        public IObservable<string> Observe(ITags tags, string name)
        {
            return _syncObservable
                .Select(_ => tags.GetValueByName(name))
                .Catch<string, InvalidObjectException>(OnError);
        }

        #endregion Public Methods
    }
}
