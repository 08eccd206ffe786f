/*
 * Resource with a key and a name, compared through IDataEquatable.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Resources;

public interface IResourceItem : IDataEquatable<IResourceItem>
{
    ResourceItemKey Key { get; }
    string Name { get; }
}
