/*
 * Duplicates a rectangle auxiliary shape together with the selected shapes connected to it, as one
 * change to a plot definition. Execute merges the command's key with its connected keys.
 * GetProcesses reads those shapes from the plot definition's current result and yields an add or
 * duplicate process for each, plus a style process where the source has a style. Execute then runs
 * them as one composite inside a ChangePlotDefinitionProcess. The rectangle's copy gets its key up
 * front so arrows attached to it can point at the copy.
 */
using System.Collections.Immutable;
using System.Numerics;
using Dratanor.Foundation;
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

[VisualizeProgress]
[TrackMetric("{12667C45-F4F9-4215-A3C4-321838C307A2}")]
[RequiredLicenseCapability(LicenseCapability.Duplication)]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<DuplicateAuxiliaryShapeConnectedCommand, ICommandContext>), false, "CommandHandlers", null)]
internal class DuplicateAuxiliaryShapeConnectedCommandHandler(
    IAuxiliaryShapeStyleInspector styleInspector,
    IResultInspector resultInspector) : ICommandHandler<DuplicateAuxiliaryShapeConnectedCommand, ICommandContext>
{
    private static KeyBasedAuxiliaryShapeCloner GetCloner(AuxiliaryShapeKey keyToCopy, AuxiliaryShapeKey newKey)
    {
        return new KeyBasedAuxiliaryShapeCloner(keyToCopy, newKey);
    }

    /// <summary>
    /// Yields nothing when the plot definition is not found or the selection gives no rectangle;
    /// otherwise walks the selected shapes in the plot definition's own order.
    /// </summary>
    private IEnumerable<IProcess<IPlotDefinition, IPlotDefinition>> GetProcesses(ImmutableHashSet<AuxiliaryShapeKey> keys,
        PlotDefinitionKey plotDefinitionKey)
    {
        // Made before any shape is visited so the rectangle's clone and every arrow end that
        // pointed at the rectangle share this one key, whatever order the shapes come in.
        var newRecKey = AuxiliaryShapeKey.CreateUnique();

        var auxiliaryShapes = resultInspector.FindPlotDefinition(plotDefinitionKey)?.PlotDefinition.AuxiliaryShapes;
        // The ?. leaves null here when FindPlotDefinition returns no plot definition.
        if (!auxiliaryShapes.HasValue)
        {
            yield break;
        }
       
        var selectedShapes = auxiliaryShapes.Value.Where(x => keys.Contains(x.Key));
        
        // Arrows are reattached only to this one rectangle; with no rectangle in the selection
        // nothing is duplicated.
        var rectangle = selectedShapes.Where(x => x is RectangleAuxiliaryShape).ExclusiveOrDefault();
        if (rectangle == null)
        {
            yield break;
        }

        var rectKey = rectangle.Key;
        
        foreach (var shape in selectedShapes) 
        { 
            // Read from the source shape, then applied to the copy's key once the copy is yielded.
            var props = styleInspector.GetStyle(shape.Key, plotDefinitionKey);
            var newShapeKey = newRecKey;

            switch (shape)
            {
                case ArrowAuxiliaryShape arrowAuxiliaryShape:
                {
                    var newArrow = arrowAuxiliaryShape with { Key = AuxiliaryShapeKey.CreateUnique() };

                    // An end attached to the rectangle moves to the copy, and an absolute end is
                    // shifted by 10 on both axes, so (100, 40) becomes (110, 50). An end attached
                    // to any other shape keeps its original target.
                    if (arrowAuxiliaryShape.From is AuxiliaryShapeRelativeInteractionPoint from1 &&
                        from1.Key == rectKey)
                    {
                        newArrow = newArrow with { From = new AuxiliaryShapeRelativeInteractionPoint(newRecKey) };
                    }
                    else if (arrowAuxiliaryShape.From is AbsolutePositionInteractionPoint from2)
                    {
                        var newPoint =
                            new AbsolutePositionInteractionPoint(
                                from2.Position + new Vector2(10f, 10f));

                        newArrow = newArrow with { From = newPoint };
                    }

                    if (arrowAuxiliaryShape.To is AuxiliaryShapeRelativeInteractionPoint to1 && to1.Key == rectKey)
                    {
                        newArrow = newArrow with { To = new AuxiliaryShapeRelativeInteractionPoint(newRecKey) };
                    }
                    else if (arrowAuxiliaryShape.To is AbsolutePositionInteractionPoint to2)
                    {
                        var newPoint =
                            new AbsolutePositionInteractionPoint(
                                to2.Position + new Vector2(10f, 10f));

                        newArrow = newArrow with { To = newPoint };
                    }

                    // The style process below must target the new arrow, not newRecKey.
                    newShapeKey = newArrow.Key;
                    yield return new AddAuxiliaryShapeProcess(newArrow);
                    break;
                }

                default:
                    {
                    // The rectangle is cloned under newRecKey, any other non-arrow shape under a key of its own.
                    newShapeKey = shape.Key == rectKey ? newRecKey : AuxiliaryShapeKey.CreateUnique();
                    var cloner = GetCloner(shape.Key, newShapeKey);
                    
                    // Non-arrow shapes are copied by key through the cloner rather than built
                    // here.
                    yield return new DuplicateAuxiliaryShapeProcess(cloner);
                    break;
                }
            }
            if (props != null)
            {
                yield return new SetAuxiliaryShapeStyleProcess(newShapeKey, props);
            }
        }
    }

    public void Execute(DuplicateAuxiliaryShapeConnectedCommand command, ICommandContext commandContext)
    {
        // The set drops the command's key if it already appears among the connected keys.
        var keys = command.ConnectedKeys.Add(command.Key).ToImmutableHashSet();

        var processes = GetProcesses(keys, command.PlotDefinitionKey);

        if (!processes.Any())
        {
            return;
        }

        commandContext.Run(new ChangePlotDefinitionProcess(command.PlotDefinitionKey,
            CompositeProcess.Create(processes)));
    }
}
