/*
 * Holds a Line dash style, a customization target and a plot definition key. Its handler sets that
 * dash style on the target within the keyed plot definition through the history context.
 */
using System;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    public sealed class SetSeriesLineDashStyleHistoryCommand {

        public SetSeriesLineDashStyleHistoryCommand(Line dashStyle, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey) {
            // Both the dash style and the target are null-checked, so a command cannot be built
            // without either, while the key is taken as given.
            DashStyle = dashStyle ?? throw new ArgumentNullException(nameof(dashStyle));
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public Line DashStyle { get; }
        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }
    }

    public sealed class SetSeriesLineDashStyleHistoryCommandHandler : IHistoryCommandHandler<SetSeriesLineDashStyleHistoryCommand> {

        public void Execute(SetSeriesLineDashStyleHistoryCommand command, IHistoryCommandContext ctx) {
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetSeriesLineDashStyleProcess(command.DashStyle, command.Target));

            ctx.Run(process);
        }

    }

}
