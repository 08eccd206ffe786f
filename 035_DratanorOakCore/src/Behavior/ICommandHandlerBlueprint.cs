/*
 * Describes one command by category, icon, name and license flag, and builds a stateful handler
 * for it from a UI manager and session.
 */
using Dratanor.Library.Meta;

namespace Dratanor.Oak.Core.Behavior
{
    public interface ICommandHandlerBlueprint
    {
        string Category { get; }
        bool EnabledWithoutLicense { get;  }
        AbstractIcons Icon { get; }
        string Name { get; }
        IStatefulCommandHandler CreateHandler(IUIManager uiManager, Session session);
    }
}
