/*
 * Defines a command that carries a plot definition key, a target and optional start and end cap
 * styles, plus the handler that applies them. The handler finds the plot definition, resolves the
 * target to matching auxiliary shapes, builds one change process per arrow shape with the new
 * caps, and runs them together as one composite process.
 */
namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.WebApi.Models;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.ProjectProcesses;
using System.Collections.Immutable;

/// <summary>
///     Set the arrow styles on an auxiliary shape.
/// </summary>
/// <param name="PlotDefinitionKey">The key of the plot definition.</param>
/// <param name="StartCap">The cap style for the start cap of the arrow.</param>
/// <param name="EndCap">The cap style for the end cap of the arrow.</param>
/// <param name="Target">The target of the existing arrow-based auxiliary shapes to set arrow styles on.</param>
public sealed record SetAuxiliaryShapeArrowStyleCommand(
    IStaticCustomizationTarget Target,
    PlotDefinitionKey PlotDefinitionKey,
    CapStyle? StartCap,
    CapStyle? EndCap);

/// <summary>
/// Handles the <see cref="SetAuxiliaryShapeArrowStyleCommand"/>.
/// </summary>
[VisualizeProgress]
[TrackMetric("A2A7C7E7-50E5-4361-A17F-D555F2803A9F")]
[RequiredLicenseCapability(LicenseCapability.Edit)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetAuxiliaryShapeArrowStyleCommand, ICommandContext>), false, "CommandHandlers", null)]
public sealed class SetAuxiliaryShapeArrowStyleCommandHandler(
    IResultInspector ResultInspector)
    : ICommandHandler<SetAuxiliaryShapeArrowStyleCommand, ICommandContext>
{
    private readonly IResultInspector resultInspector = ResultInspector;

    /// <inheritdoc />
    public void Execute(
        SetAuxiliaryShapeArrowStyleCommand command,
        ICommandContext ctx)
    {
        // When no plot definition matches the key, the handler returns without running anything
        // and reports nothing to the caller.
        var findResult = this.resultInspector.FindPlotDefinition(command.PlotDefinitionKey);
        if (findResult is null)
        {
            return;
        }

        // Shape resolution is lazy, so filtering happens only when the composite process
        // enumerates the sequence.
        var shapes = GetAuxiliaryShapes(command.Target, findResult.PlotDefinition.AuxiliaryShapes);

        var processes = GetProcesses(shapes, command.StartCap, command.EndCap);

        // Wrapping every per-shape change in one composite hands them to the context as a single
        // run instead of one run per shape.
        var process = CompositeProjectProcess.Create(processes);
        ctx.Run(process);

        // Composite targets are flattened by recursion, so nested composites work at any depth. A
        // shape matched by two sub-targets is yielded twice. Unrecognised target types match no
        // shapes.
        static IEnumerable<IAuxiliaryShape> GetAuxiliaryShapes(
            IStaticCustomizationTarget target,
            ImmutableArray<IAuxiliaryShape> auxiliaryShapes) =>
            target switch
            {
                SingleAuxiliaryShapeCustomizationTarget t => auxiliaryShapes.Where(x => x.Key == t.Key),
                CompositeCustomizationTarget c => c.Targets.SelectMany(x => GetAuxiliaryShapes(x, auxiliaryShapes)),
                AllAuxiliaryShapesOfTypeCustomizationTarget aosctct => auxiliaryShapes.Where(x => x.ShapeType == aosctct.Type),
                AllAuxiliaryShapesCustomizationTarget => auxiliaryShapes,
                _ => []
            };
    }

    private static IEnumerable<ChangeAuxiliaryShapeProcess> GetProcesses(
        IEnumerable<IAuxiliaryShape> auxiliaryShapes,
        CapStyle? startCap,
        CapStyle? endCap)
    {
        foreach (var auxiliaryShape in auxiliaryShapes)
        {
            // Shapes that are not arrows are skipped, so a target that matches no arrows yields no
            // change processes.
            if (auxiliaryShape is ArrowAuxiliaryShape arrowAuxiliaryShape)
            {
                // A null cap keeps the shape's current value. For example, with StartCap set and
                // EndCap null, only the start cap changes.
                yield return new ChangeAuxiliaryShapeProcess(arrowAuxiliaryShape with
                {
                    StartCap = startCap ?? arrowAuxiliaryShape.StartCap,
                    EndCap = endCap ?? arrowAuxiliaryShape.EndCap
                });
            }
        }
    }
}
