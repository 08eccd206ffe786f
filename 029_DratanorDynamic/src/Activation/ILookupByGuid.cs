/*
 * Lookup of items by blueprint GUID, with an existence check first.
 */
using System;

namespace Dratanor.Dynamic.Activation
{
    public interface ILookupByGuid<TItem>
    {
        bool ContainsGuid(Guid guid);
        TItem GetByGuid(Guid guid);
    }
}
