/*
 * Event data describing one item inserted into an IRichCollection: the collection, the item and
 * its index.
 */
using System;

using Dratanor.Library.Serializable.Collections;

namespace Dratanor.Oak.Core.EventArguments
{
    public sealed class CollectionInsertedEventArgs<T> : EventArgs where T : class
    {   
        /// <summary>
        /// A null collection or item throws ArgumentNullException. The index is stored without any
        /// range check.
        /// </summary>
        public CollectionInsertedEventArgs(IRichCollection<T> collection, T item, int index)
        {
            if ( collection is null )
            {
                throw new ArgumentNullException ( nameof ( collection ) );
            }

            if ( item is null )
            {
                throw new ArgumentNullException ( nameof ( item ) );
            }

            Collection = collection;
            Item = item;
            Index = index;
        }

        public IRichCollection<T> Collection { get; }

        public int Index { get; }

        public T Item { get; }
    }
}
