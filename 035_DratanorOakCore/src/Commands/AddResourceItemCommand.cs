/*
 * Command holding one resource item to add; a null item is rejected at construction.
 */
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.Core.Commands;

public sealed class AddResourceItemCommand
{
    public AddResourceItemCommand(IResourceItem resourceItem)
    {
        ResourceItem = resourceItem ?? throw new ArgumentNullException(nameof(resourceItem));
    }

    public IResourceItem ResourceItem { get; }
}
