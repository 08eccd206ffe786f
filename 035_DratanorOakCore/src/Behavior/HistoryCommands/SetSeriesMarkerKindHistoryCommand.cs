/*
 * Holds a marker kind, a customization target and a plot definition key. Its handler applies the
 * marker kind to that target inside a change of the keyed plot definition.
 */
using System;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;

namespace Dratanor.Oak.Core.Behavior.HistoryCommands {
    /// <summary>
    /// Instances are immutable, since every property is get-only and set once in the constructor.
    /// </summary>
    public sealed class SetSeriesMarkerKindHistoryCommand {

        public SetSeriesMarkerKindHistoryCommand(MarkerKind markerKind, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey) {
            // The marker kind is stored without validation, and only the target is null-checked.
            MarkerKind = markerKind;
            Target = target ?? throw new ArgumentNullException(nameof(target));
            PlotDefinitionKey = plotDefinitionKey;
        }

        public MarkerKind MarkerKind { get; }
        public PlotDefinitionKey PlotDefinitionKey { get; }
        public IStaticCustomizationTarget Target { get; }
    }

    public sealed class SetSeriesMarkerKindHistoryCommandHandler : IHistoryCommandHandler<SetSeriesMarkerKindHistoryCommand> {

        public void Execute(SetSeriesMarkerKindHistoryCommand command, IHistoryCommandContext ctx) {
            var process = new ChangePlotDefinitionProcess(command.PlotDefinitionKey, new SetSeriesMarkerKindProcess(command.MarkerKind, command.Target));

            ctx.Run(process);
        }

    }

}
