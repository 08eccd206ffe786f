/*
 * Shows a read-only observable collection of TDerived as one of TBase without copying anything.
 * Count, the indexer, Contains and enumeration read straight from the source. Initialize
 * subscribes SourceOnCollectionChanged weakly to the source's CollectionChanged, and each source
 * change is raised again from this wrapper with its arguments cast up to TBase. The Serializer
 * skips the constructor, restores only _source and then calls Initialize, so the subscription
 * exists after both construction and deserialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dratanor.Events;
using Dratanor.Library.Collections;
using Dratanor.Library.Extensions;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Library.Serializable.Collections
{
    /// <summary>
    /// This is a convenient wrapper around a immutable collection.
    /// </summary>
    /// <typeparam name="TBase">The sub-class-base-instance type declared by the wrapped collection.</typeparam>
    /// <typeparam name="TDerived">The final instance type (as declared by the wrapped collection).</typeparam>
    public sealed class CastUpReadOnlyRichCollection<TBase, TDerived> : IReadOnlyObservableCollection<TBase>
        where TDerived : class, TBase
    {
        #region Constructor and Fields

        public CastUpReadOnlyRichCollection(IReadOnlyObservableCollection<TDerived> source)
        {
            // A null source throws here, before Initialize tries to subscribe to its event.
            _source = source ?? throw new ArgumentNullException(nameof(source));

            Initialize();
        }

        private readonly IReadOnlyObservableCollection<TDerived> _source;

        #endregion

        #region Implement IList

        public int Count => this._source.Count;

        public bool Contains(TBase item)
        {
            // A TBase that is not a TDerived cannot be in the source, so it is reported absent
            // without asking the source; a null item also returns false here.
            var derived = item as TDerived;
            if (derived == null)
                return false;

            return this._source.Contains(derived);
        }

        public IEnumerator<TBase> GetEnumerator()
        {
            // The source's enumerator can be returned as is because IEnumerator<T> is covariant
            // and TDerived is a reference type deriving from TBase.
            return this._source.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region Implement INotifyCollectionChanged

        private EventSource<IReadOnlyObservableCollection<TBase>, NotifyCollectionChangedEventArgs<TBase>> _collectionChanged;
        private EventListener _listener;

        public IEvent<IReadOnlyObservableCollection<TBase>, NotifyCollectionChangedEventArgs<TBase>> CollectionChanged => this._collectionChanged.Get();

        public TBase this[int index] => this._source[index];

        private void Initialize()
        {
            // The subscription is weak, so the source's event alone does not keep this wrapper
            // alive.
            this._listener.SubscribeWeak<IReadOnlyObservableCollection<TDerived>, NotifyCollectionChangedEventArgs<TDerived>>(_source.CollectionChanged,
                this.SourceOnCollectionChanged);
        }

        private void SourceOnCollectionChanged(IReadOnlyObservableCollection<TDerived> sender, NotifyCollectionChangedEventArgs<TDerived> args)
        {
            // The change arguments are converted to TBase items and raised with this wrapper as
            // sender, so listeners never see the source.
            var castUpped = args.CastUp<TDerived, TBase>();
            _collectionChanged.Raise(this, castUpped);
        }

        #endregion

        #region Nested types

        [Distributable(Level = SerializationLevel.Manual, DistributableLocation = DistributableLocation.Library)]
        public sealed class Serializer : CompositeSerializer<CastUpReadOnlyRichCollection<TBase, TDerived>>
        {
            protected override void Configure()
            {
                // Deserialization bypasses the constructor, so _source is restored as member 0 and
                // the callback then calls Initialize; without it, the restored wrapper would never
                // raise CollectionChanged.
                this.SkipConstructor = true;
                this.RegisterMember<IReadOnlyObservableCollection<TDerived>>(0, nameof(_source));
                this.SetCallbackAfterDeserialization(instance =>
                {
                    instance.Initialize();
                    return instance;
                });
            }
        }

        #endregion
    }
}
