using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;

namespace Dratanor.Oak.UI.Behavior.Commands
{
    /// <summary>
    /// The ribbon's Settings button (and the start screen) activate a licence on the settings
    /// screen's licence page.
    /// </summary>
    public sealed class StartActivateLicenseCommandHandler : ICommandHandler<StartActivateLicenseCommand, ICommandContext>
    {
        public void Execute(StartActivateLicenseCommand command, ICommandContext ctx)
            => ctx.Execute(new ShowSettingsCommand(GruntSettingsMode.License));
    }
}
