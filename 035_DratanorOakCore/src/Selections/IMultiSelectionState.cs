/*
 * Observable multi-selection: a Changed event, plus the current selections as an immutable list.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Events;

namespace Dratanor.Oak.Core.Selections
{
    public interface IMultiSelectionState<T>
    {
        IEvent<IMultiSelectionState<T>, EventArgs> Changed { get; }

        ImmutableList<T> GetSelections();
    }
}
