/*
 * Wraps an IRichCollection of TDerived as a read-only observable collection of TBase. Every read
 * (Count, the indexer, Contains, enumeration) goes straight to the live source. Initialize weakly
 * subscribes to the source's CollectionChanged, and SourceOnCollectionChanged raises the same
 * change again from the wrapper with its items cast up to TBase. Because the wrapper implements
 * only read-only members, callers holding it cannot mutate the source through it. The nested
 * Serializer restores _source and then re-runs Initialize, since deserialization skips the
 * constructor.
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
    /// This is a convenient wrapper around a <see cref="IRichCollection{TItem}"/> from which you can get a read-only IReadOnlyObservableCollection
    /// of the sub-item-type declared by the <see cref="IRichCollection{TItem}"/>.
    /// </summary>
    /// <typeparam name="TBase">The sub-class-base-instance type declared by the wrapped collection.</typeparam>
    /// <typeparam name="TDerived">The final instance type (as declared by the wrapped collection).</typeparam>
    public sealed class CastUpRichCollection<TBase, TDerived> : IReadOnlyObservableCollection<TBase>
        where TDerived : class, TBase
    {
        #region Constructor and Fields

        public CastUpRichCollection(IRichCollection<TDerived> source)
        {
            // A null source throws here, before Initialize tries to subscribe to its event.
            _source = source ?? throw new ArgumentNullException(nameof(source));

            Initialize();
        }

        private readonly IRichCollection<TDerived> _source;

        #endregion

        #region Implement IList

        public int Count => this._source.Count;

        public bool Contains(TBase item)
        {
            // A null item, or a TBase that is not a TDerived, gives false without consulting the
            // source.
            var derived = item as TDerived;
            if (derived == null)
                return false;

            return this._source.Contains(derived);
        }

        public IEnumerator<TBase> GetEnumerator()
        {
            // Works without a cast because IEnumerator<T> is covariant and TDerived is a reference
            // type deriving from TBase.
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
            this._listener.SubscribeWeak < IRichCollection<TDerived>, NotifyCollectionChangedEventArgs<TDerived>>(_source.CollectionChanged,
                this.SourceOnCollectionChanged);
        }

        private void SourceOnCollectionChanged(IRichCollection<TDerived> sender, NotifyCollectionChangedEventArgs<TDerived> args)
        {
            // Listeners receive the wrapper as sender and TBase-typed arguments, never the source
            // collection.
            var castUpped = args.CastUp<TDerived, TBase>();
            _collectionChanged.Raise(this, castUpped);
        }

        #endregion

        #region Nested types

        [Distributable(Level = SerializationLevel.Manual, DistributableLocation = DistributableLocation.Library)]
        public sealed class Serializer : CompositeSerializer<CastUpRichCollection<TBase, TDerived>>
        {
            protected override void Configure()
            {
                // The constructor is skipped on deserialization, so only _source is stored as
                // member 0 and the callback calls Initialize to restore the event subscription.
                this.SkipConstructor = true;
                this.RegisterMember<IRichCollection<TDerived>>(0, nameof(_source));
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
