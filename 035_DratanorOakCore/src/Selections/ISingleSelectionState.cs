/*
 * Observable single selection: a Changed event, plus a Maybe holding the current selection,
 * limited to reference types.
 */
using System;
using Dratanor.Events;
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Selections
{
    public interface ISingleSelectionState<T> where T : class
    {
        IEvent<ISingleSelectionState<T>, EventArgs> Changed { get; }

        Maybe<T> GetSelection();
    }
}
