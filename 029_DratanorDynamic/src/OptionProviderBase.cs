using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Dynamic.Settings;
using Dratanor.Events;
using Dratanor.Library.Collections;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Dynamic
{
    /// <summary>
    /// A base class for <see cref="IOptionProvider{TOption}"/> implementations.
    /// </summary>
    public abstract class OptionProviderBase<TOption> : IOptionProvider<TOption> where TOption : Option
    {
        /// <summary>
        /// Options are kept in insertion order and are also looked up by their ID, so each option's
        /// ID acts as its key here.
        /// </summary>
        private readonly LookupList<Key, TOption> _options;

        private EventSource<IReadOnlyObservableCollection<TOption>,
            NotifyCollectionChangedEventArgs<TOption>> _collectionChanged;

        public OptionProviderBase()
        {
            // The key is read from the option's ID. ContainsID and GetByID therefore match the
            // same value that Option equality compares.
            _options = new LookupList<Key, TOption>(o => o.ID);
        }

        /// <inheritdoc />
        public int Count
        {
            get { return _options.Count; }
        }

        /// <inheritdoc />
        public IEvent<IReadOnlyObservableCollection<TOption>, NotifyCollectionChangedEventArgs<TOption>>
            CollectionChanged
        {
            // Subscribers attach through the returned event. The event is raised only by
            // OnCollectionChanged.
            get { return _collectionChanged.Get(); }
        }


        /// <inheritdoc />
        public TOption this[int index]
        {
            get { return _options.GetByIndex(index); }
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Adds the given <paramref name="option"/> to the end of the provider.
        /// </summary>
        /// <param name="option"> The option to add. </param>
        public void Add(TOption option)
        {
            _options.Add(option);

            // The index is read after the add, so Count - 1 is the appended option's position. For
            // example, 3 options become 4, which gives index 3.
            var args = NotifyCollectionChangedEventArgs<TOption>.Inserted(option, _options.Count - 1);
            // The event is raised only after the list has changed, so handlers already see the new
            // state.
            OnCollectionChanged(args);
        }

        /// <inheritdoc />
        public bool ContainsID(Key id)
        {
            return _options.ContainsKey(id);
        }

        /// <inheritdoc />
        public bool Contains(TOption item)
        {
            return _options.Contains(item);
        }

        /// <inheritdoc />
        public TOption GetByID(Key id)
        {
            return _options.GetByKey(id);
        }

        /// <inheritdoc />
        public IEnumerator<TOption> GetEnumerator()
        {
            return _options.GetEnumerator();
        }

        /// <summary>
        /// Inserts the given <paramref name="option"/> to the provider at the given <paramref name="index"/>.
        /// </summary>
        /// <param name="index"> The index to insert the value at. </param>
        /// <param name="option"> The option to insert. </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     The given index is smaller than zero or larger than the number of items in the provider.
        /// </exception>
        public void Insert(int index, TOption option)
        {
            // An out-of-range index throws here, before any event is raised.
            _options.Insert(index, option);

            // The inserted option now sits exactly at the requested index, so that index is what
            // gets reported.
            var args = NotifyCollectionChangedEventArgs<TOption>.Inserted(option, index);
            OnCollectionChanged(args);
        }

        /// <summary>
        /// Raises the <see cref="IReadOnlyObservableCollection{T}.CollectionChanged"/> event.
        /// Inheriting classes must raise the event when the <see cref="Count"/> has been identified to have changed.
        /// </summary>
        /// <param name="args"> The event argument passed to the event handlers. </param>
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs<TOption> args)
        {
            // Handlers must never receive null arguments, so null is rejected before anything is
            // raised.
            if (args == null)
                throw new ArgumentNullException("args");

            _collectionChanged.Raise(this, args);
        }

        /// <summary>
        /// Replaces all options of the provider with the given <paramref name="options"/>, in their
        /// order, and reports it as one reset.
        /// </summary>
        /// <param name="options"> The options the provider holds from now on. </param>
        protected void Update(ImmutableArray<TOption> options)
        {
            var oldOptions = _options.ToArray();
            foreach (var option in oldOptions)
                _options.TryRemove(option);

            foreach (var option in options)
                _options.Add(option);

            OnCollectionChanged(NotifyCollectionChangedEventArgs<TOption>.Reset(oldOptions));
        }

        /// <summary>
        /// Removes the given <paramref name="option"/> from the provider.
        /// </summary>
        /// <exception cref="InvalidOperationException"> The option is not contained by the provider. </exception>
        public void Remove(TOption option)
        {
            // The position is looked up before removal because the Removed notification needs the
            // index the option held.
            var index = _options.IndexOfValue(option);

            // A missing option throws, and in that case no event is raised.
            if (index == -1)
                throw new InvalidOperationException(
                    "Cannot remove an option that is not present in the provider");

            // The result is ignored because the option's presence was already confirmed above.
            _options.TryRemove(option);

            var args = NotifyCollectionChangedEventArgs<TOption>.Removed(option, index);
            OnCollectionChanged(args);
        }
    }
}
