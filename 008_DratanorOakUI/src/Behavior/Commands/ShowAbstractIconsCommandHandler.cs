using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The developer tab's "Show icons". The gallery of the abstract icons it would show is in no
    /// file, so the command is served and does nothing: the ribbon bakes every button's command
    /// when a window opens.
    /// </summary>
    public sealed class ShowAbstractIconsCommandHandler : ICommandHandler<ShowAbstractIconsCommand, ICommandContext>
    {
        public void Execute(ShowAbstractIconsCommand command, ICommandContext ctx)
        {
        }
    }
}
