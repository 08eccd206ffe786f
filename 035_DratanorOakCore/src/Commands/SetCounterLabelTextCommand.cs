/*
 * Sets the text of a counter label in a plot definition and applies the matching static text
 * style. Both changes run as one CompositeProjectProcess on the project.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System.Collections.Immutable;
using System.Runtime.InteropServices;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// A record struct, so the command is passed by value. Data supplies both the text content and the
/// TextStyleSetMode.
/// </summary>
public record struct SetCounterLabelTextCommand(TextContentSetOperation Data, IStaticCustomizationTarget Target, PlotDefinitionKey PlotDefinitionKey);

[TrackMetric("0B1A5CC2-56F9-4BA4-ADB8-9FABDD348134")]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetCounterLabelTextCommand, ICommandContext>), false, "CommandHandlers")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
public sealed class SetCounterLabelTextCommandHandler : ICommandHandler<SetCounterLabelTextCommand, ICommandContext>
{
    public void Execute(SetCounterLabelTextCommand command, ICommandContext ctx)
    {
        // Wraps the command's target so that the style step addresses the text inside it rather
        // than the target itself.
        TextWithinCustomizationTarget target = TextWithinCustomizationTarget.Create(command.Target);
        // Two ChangePlotDefinitionProcesses on the same key run in array order. The counter label
        // text is set first, then the text style is applied through the wrapped target using
        // Data.TextStyleSetMode.
        ctx.Run(CompositeProjectProcess.Create(ImmutableCollectionsMarshal.AsImmutableArray<IProcess<Dratanor.Oak.Core.DocumentModel.Project, Dratanor.Oak.Core.DocumentModel.Project>>(new IProcess<Dratanor.Oak.Core.DocumentModel.Project, Dratanor.Oak.Core.DocumentModel.Project>[] { ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey, new SetCounterLabelProcess(command.Data, command.Target)), ChangePlotDefinitionProcess.Create<IPlotDefinition>(command.PlotDefinitionKey, new SetPlotDefinitionStaticTextStyleProcess(target, command.Data.TextStyleSetMode)) })));
    }
}
