/*
 * A command bag that also exposes its delete command on its own.
 */
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Oak.UI.ContextMenus
{
    public interface IDeletableCommandBag : ICommandBag
    {
        IStatefulCommandHandler DeleteCommand { get; }
    }
}
