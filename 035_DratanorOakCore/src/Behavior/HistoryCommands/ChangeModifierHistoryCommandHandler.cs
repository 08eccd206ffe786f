/*
 * Replaces one modifier on a page object through ChangeModifierProcess. Localization for the
 * change is built from the runtime configuration's default culture.
 */
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands
{
    public sealed class ChangeModifierHistoryCommandHandler : IHistoryCommandHandler<ChangeModifierHistoryCommand>
    {
        private readonly IRuntimeConfiguration _runtimeConfiguration;

        public ChangeModifierHistoryCommandHandler(IRuntimeConfiguration runtimeConfiguration)
        {
            // The configuration is not null-checked here. It is read on each Execute, so the
            // culture in effect at that time is used.
            _runtimeConfiguration = runtimeConfiguration;
        }

        public void Execute(ChangeModifierHistoryCommand command, IHistoryCommandContext ctx)
        {
            // Localization from the runtime default culture, as ChangeModifierCommandHandler takes it.
            ctx.Run(new ChangeModifierProcess(command.PageObjectKey, command.NewModifier, LocalizationInfo.FromCulture(_runtimeConfiguration.DefaultCulture)));
        }
    }
}
