/*
 * Carries one resource item to add to the project; the item must be non-null.
 */
using Dratanor.Oak.Core.Resources;
using System;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class AddResourceItemCommand
    {
        public AddResourceItemCommand(IResourceItem resourceItem)
        {
            ResourceItem = resourceItem ?? throw new ArgumentNullException(nameof(resourceItem));
        }

        public IResourceItem ResourceItem { get; }
    }
}
