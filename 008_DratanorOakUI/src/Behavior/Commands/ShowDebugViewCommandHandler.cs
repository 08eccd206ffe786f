using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The developer tab's "Open debugger". The debug view it would show is in no file, so the
    /// command is served and does nothing: the ribbon bakes every button's command when a window
    /// opens.
    /// </summary>
    public sealed class ShowDebugViewCommandHandler : ICommandHandler<ShowDebugViewCommand, ICommandContext>
    {
        public void Execute(ShowDebugViewCommand command, ICommandContext ctx)
        {
        }
    }
}
