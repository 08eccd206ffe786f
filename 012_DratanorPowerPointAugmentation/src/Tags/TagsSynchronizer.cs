/*
 * Re-reads one tag by name on every tick of the sync stream and emits it, even when it is
 * unchanged. An exception from the read ends the returned sequence with an error.
 */
using System;
using System.Reactive.Linq;

namespace Dratanor.PowerPoint.Augmentation.Tags
{
    internal sealed class TagsSynchronizer : ITagsSynchronizer
    {
        private readonly IObservable<long> _syncObservable;

        #region Constructors

        public TagsSynchronizer(IObservable<long> syncObservable)
        {
            _syncObservable = syncObservable;
        }

        #endregion Constructors

        #region Public Methods

        public IObservable<string> Observe(ITags tags, string name)
        {
            return _syncObservable
                .Select(_ => tags.GetValueByName(name));
        }

        #endregion Public Methods
    }
}
