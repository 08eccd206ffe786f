/*
 * Exposes a PowerPoint tag collection through ITags, fetching the collection on first use, and
 * turns the tag synchronizer's stream for one tag into a stream of changes only.
 */
using Dratanor.PowerPoint.Augmentation.Tags;
using System;
using System.Reactive.Linq;

namespace Dratanor.PowerPoint.Augmentation
{
    internal sealed class TagsHandler : ITags
    {
        #region Private Data Members

        private readonly Lazy<ITagCollection> _coreTagCollection;
        private readonly ITagsSynchronizer _tagsSynchronizer;

        #endregion Private Data Members

        #region Constructors

        public TagsHandler(Func<ITagCollection> coreTagCollectionGetter, ITagsSynchronizer tagsSynchronizer)
        {
            _tagsSynchronizer = tagsSynchronizer;
            // The getter runs once, on the first member call that needs the collection; later
            // calls reuse that result.
            _coreTagCollection = new Lazy<ITagCollection>(coreTagCollectionGetter);
        }

        #endregion Constructors

        #region ITags Implementations

        public int Count => _coreTagCollection.Value.Count;

        public void Add(string name, string value)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));

            _coreTagCollection.Value.Add(name, value);
        }

        public void DeleteByName(string name)
        {
            _coreTagCollection.Value.Delete(name);
        }

        public string GetNameByIndex(int zIndex)
        {
            return _coreTagCollection.Value.Name(zIndex);
        }

        public string GetValueByIndex(int zIndex)
        {
            return _coreTagCollection.Value.Value(zIndex);
        }

        public string GetValueByName(string name)
        {
            return _coreTagCollection.Value[name];
        }

        /// <summary>
        /// Publish with RefCount lets both Zip inputs share one synchronizer subscription. Zip
        /// pairs each value with the next and unchanged pairs are dropped, so the first value is
        /// never emitted. Example: a, a, b yields only b.
        /// </summary>
        public IObservable<string> ObserveTag(string name)
        {
            var published = _tagsSynchronizer.Observe(this, name).Publish();
            var refCounted = published.RefCount();

            return refCounted
                .Zip(refCounted.Skip(1), (last, current) => (last, current))
                .Where(x => x.last != x.current)
                .Select(x => x.current);
        }

        #endregion ITags Implementations
    }
}
