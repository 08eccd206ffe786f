/*
 * Contract for checking whether a batch of items can be taken, then taking it.
 */
using System.Collections.Generic;

namespace Dratanor.Oak.Core
{
    public interface IHandleNewItems
    {
        bool CanHandleNewItems(IEnumerable<object> items);
        void HandleNewItems(IEnumerable<object> items);
    }
}
