/*
 * Generic event data that pairs an item with whether it was added or removed. The constructor
 * throws InvalidEnumArgumentException for an undefined SelectionStateType and
 * ArgumentNullException for an item equal to default(T). For a value type this also rejects zero:
 * with T = int, an item of 0 throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dratanor.SelectionSystem.EventArguments
{
    public class SelectionStateEventArgs<T> : EventArgs
    {
        public T Item { get; }

        public SelectionStateType SelectionType { get; }

        public SelectionStateEventArgs(
            SelectionStateType selectionType, T item)
        {
            if (!Enum.IsDefined(
                typeof(SelectionStateType), selectionType))
            {
                throw new InvalidEnumArgumentException(nameof(selectionType), (int)selectionType, typeof(SelectionStateType));
            }
            if (EqualityComparer<T>.Default.Equals(item, default(T)))
            {
                throw new ArgumentNullException(nameof(item));
            }

            SelectionType = selectionType;
            Item = item;
        }
    }
}
