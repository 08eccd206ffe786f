/*
 * Duplicates one auxiliary shape under a new key; when the command carries a center point, a
 * counter copy is moved to that point. The source's style, if any, is then applied to the copy,
 * and both processes run together inside one ChangePlotDefinitionProcess.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

/// <summary>
/// CenterPoint is optional; left null, the copy keeps whatever center the cloner gives it.
/// </summary>
public sealed record DuplicateCounterAuxiliaryShapeCommand(
    PlotDefinitionKey PlotDefinitionKey,
    AuxiliaryShapeKey SourceKey,
    IAuxiliaryShapeInteractionPoint? CenterPoint = null);

[VisualizeProgress]
[TrackMetric("63C69153-535E-4A96-B3D7-C1187266F77D")]
[RequiredLicenseCapability(LicenseCapability.Duplication)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DuplicateCounterAuxiliaryShapeCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class DuplicateCounterAuxiliaryShapeCommandHandler(IAuxiliaryShapeStyleInspector styleInspector)
    : ICommandHandler<DuplicateCounterAuxiliaryShapeCommand, ICommandContext>
{
    private static KeyBasedAuxiliaryShapeCloner GetCloner(AuxiliaryShapeKey key, AuxiliaryShapeKey newKey)
    {
        return new KeyBasedAuxiliaryShapeCloner(key, newKey);
    }

    private IEnumerable<IProcess<IPlotDefinition, IPlotDefinition>> GetProcesses(DuplicateCounterAuxiliaryShapeCommand command)
    {
        // Both the cloner and the style process use this key, so the style lands on the copy.
        var newKey = AuxiliaryShapeKey.CreateUnique();

        IAuxiliaryShapeCloner cloner = GetCloner(command.SourceKey, newKey);
        if (command.CenterPoint != null)
        {
            // The decorator only changes counter shapes; other clones pass through unchanged.
            cloner = new DuplicateWithCenterPointDecorator(cloner, command.CenterPoint);
        }

        var props = styleInspector.GetStyle(command.SourceKey, command.PlotDefinitionKey);

        // Yielded before the style process, which targets the copy's key.
        yield return new DuplicateAuxiliaryShapeProcess(cloner);
        
        // A source with no style gets no style process.
        if (props != null)
        {
            yield return new SetAuxiliaryShapeStyleProcess(newKey, props);
        }
    }

    public void Execute(DuplicateCounterAuxiliaryShapeCommand command, ICommandContext ctx)
    {
        var processes = GetProcesses(command);

        if (!processes.Any())
        {
            return;
        }

        ctx.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey, CompositeProcess.Create(processes)));
    }
}
