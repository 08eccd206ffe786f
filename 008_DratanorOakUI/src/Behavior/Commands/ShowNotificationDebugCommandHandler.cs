using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The developer tab's "Show notifications". The notifications debug view it would show is in
    /// no file, so the command is served and does nothing: the ribbon bakes every button's command
    /// when a window opens.
    /// </summary>
    public sealed class ShowNotificationDebugCommandHandler : ICommandHandler<ShowNotificationDebugCommand, ICommandContext>
    {
        public void Execute(ShowNotificationDebugCommand command, ICommandContext ctx)
        {
        }
    }
}
