/*
 * Extends ObservableCollection with a Clearing event that fires before Clear empties the
 * collection. The event carries a copy of the items about to go, which the standard Reset
 * notification does not include. The nested Serializer adds no configuration of its own.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Dratanor.Events;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Library.Serializable.Collections
{
    public sealed class TrulyObservableCollection<T> : ObservableCollection<T>
    {

        #region Constructors
        
        public TrulyObservableCollection()
        {
        }

        public TrulyObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public TrulyObservableCollection(List<T> list) : base(list)
        {
        }
        #endregion

        #region Events and Fields

        private EventSource<object, NotifyCollectionClearedEventArgs<T>> _clearing;

        public IEvent<object, NotifyCollectionClearedEventArgs<T>> Clearing => this._clearing.Get();

        #endregion

        #region Override base methods

        protected override void ClearItems()
        {
            if (this.Clearing != null)
            {
                // A new list is built before base.ClearItems runs, so handlers see every element
                // and the snapshot is not emptied by the clear.
                var clearedElements = new NotifyCollectionClearedEventArgs<T>(new List<T>(this));
                this._clearing.Raise(this, clearedElements);
            }
            // Runs after Clearing handlers return, then raises the usual Reset CollectionChanged
            // notification.
            base.ClearItems();
        }

        #endregion

        #region Nested Types

        [Distributable(Level = SerializationLevel.Contract, DistributableLocation = DistributableLocation.Library)]
        public sealed class Serializer : CompositeSerializer<TrulyObservableCollection<T>>
        {
            protected override void Configure()
            {
                //no additions to base List<T> collection
            }
        }

        #endregion

    }
    /// <summary>
    /// Provides data for the Clearing event.
    /// </summary>
    public class NotifyCollectionClearedEventArgs<T> : EventArgs
    {
        /// <summary>
        /// Creates new <see cref="NotifyCollectionClearedEventArgs{T}"/> object.
        /// </summary>
        /// <param name="clearedElements">Cleared items list.</param>
        public NotifyCollectionClearedEventArgs(List<T> clearedElements)
        {
            // The list is stored by reference, not copied.
            ClearedElements = clearedElements;
        }

        /// <summary>
        /// Gets or sets the Cleared Items.
        /// </summary>
        public List<T> ClearedElements { get; set; }
    }
}
