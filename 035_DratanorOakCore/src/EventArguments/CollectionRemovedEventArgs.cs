/*
 * Event data describing one item removed from an IRichCollection: the collection, the removed item
 * and the index it had.
 */
using System;
using Dratanor.Library.Serializable.Collections;

namespace Dratanor.Oak.Core.EventArguments
{
    public sealed class CollectionRemovedEventArgs<T> : EventArgs where T : class
    {   
        /// <summary>
        /// A null collection or item throws ArgumentNullException before any property is set. The
        /// index is taken as given, without a check.
        /// </summary>
        public CollectionRemovedEventArgs(IRichCollection<T> collection, T item, int index)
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
