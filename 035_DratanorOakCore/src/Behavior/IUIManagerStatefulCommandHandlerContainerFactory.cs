/*
 * Builds a stateful command handler container from a history processor and UI manager.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface IUIManagerStatefulCommandHandlerContainerFactory
    {
        IStatefulCommandHandlerContainer Create(IHistoryCommandProcessor historyProcessor,
            IUIManager uiManager);
    }
}
