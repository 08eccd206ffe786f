/*
 * Turns series connectors on or off for a plot definition. Enabling adds a connector auxiliary and
 * shows labels for the stacked-series connector target. Disabling removes every Connector
 * auxiliary and hides those labels. Both steps are bundled in a CompositeProcess and applied
 * through a single ChangePlotDefinitionProcess for the command's key.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Immutable;
using System.Runtime.InteropServices;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Enabled picks which pair of steps runs, and PlotDefinitionKey picks the plot definition they
/// change.
/// </summary>
public sealed record SetConnectorsEnabledCommand(bool Enabled, PlotDefinitionKey PlotDefinitionKey);

[TrackMetric("{1C0D5E2A-4F3B-4A6E-8D9C-2B7F1E6A3D45}")]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetConnectorsEnabledCommand, ICommandContext>), false, "CommandHandlers")]
[RequiredLicenseCapability(Dratanor.WebApi.Models.LicenseCapability.Edit)]
public sealed class SetConnectorsEnabledCommandHandler : ICommandHandler<SetConnectorsEnabledCommand, ICommandContext>
{
    public void Execute(SetConnectorsEnabledCommand command, ICommandContext ctx)
    {
        // The same target instance is passed to both branches, so showing and hiding act on the
        // same labels.
        StackedSeriesConnectorCustomizationTarget target = new StackedSeriesConnectorCustomizationTarget();
        // Each branch pairs the auxiliary change with a label-visibility change. The array is
        // wrapped with ImmutableCollectionsMarshal.AsImmutableArray, which does not copy it. Every
        // enable creates a fresh key through ModifierAuxiliaryKey.CreateUnique.
        CompositeProcess<IPlotDefinition> process = (command.Enabled
            ? CompositeProcess.Create(ImmutableCollectionsMarshal.AsImmutableArray<IProcess<IPlotDefinition, IPlotDefinition>>(new IProcess<IPlotDefinition, IPlotDefinition>[2]
            {
                new AddAuxiliaryProcess(new ConnectorModifierAuxiliary(ModifierAuxiliaryKey.CreateUnique())),
                new SetLabelVisibilityProcess(true, target)
            }))
            : CompositeProcess.Create(ImmutableCollectionsMarshal.AsImmutableArray<IProcess<IPlotDefinition, IPlotDefinition>>(new IProcess<IPlotDefinition, IPlotDefinition>[2]
            {
                new RemoveAuxiliariesOfTypeProcess(AuxiliaryType.Connector),
                new SetLabelVisibilityProcess(false, target)
            })));
        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, process));
    }
}
