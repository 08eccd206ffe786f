/*
 * Builds a command context around a container that is used to run inner commands.
 */
namespace Dratanor.Oak.Core.Behavior
{
    public interface ICommandContextFactory
    {
        ICommandContext Create(IInnerCommandContainer innerCommands);
    }
}
