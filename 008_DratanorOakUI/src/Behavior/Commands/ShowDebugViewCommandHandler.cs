using System.Diagnostics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Commands;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The developer tab's "Open debugger": asks to attach a debugger to the running add-in, as
    /// .NET does for a running program.
    /// </summary>
    public sealed class ShowDebugViewCommandHandler : ICommandHandler<ShowDebugViewCommand, ICommandContext>
    {
        public void Execute(ShowDebugViewCommand command, ICommandContext ctx)
        {
            Debugger.Launch();
        }
    }
}
