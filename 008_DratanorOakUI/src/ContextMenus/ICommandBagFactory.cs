/*
 * Builds a command bag for one page object, identified by its key, from a command handler
 * container.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.ContextMenus
{
    public interface ICommandBagFactory
    {
        ICommandBag Create(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands);
    }
}
