using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Modules;

/// <summary>
///   Contains functions that deal with auxiliary shapes.
/// </summary>
public static class AuxiliaryShapeModule
{
    /// <summary>
    ///   Get the set of auxiliary shapes from a customization target.
    /// </summary>
    /// <param name="target">The target to get the shapes from.</param>
    /// <param name="auxiliaryShapes">The set of available auxiliary shapes that are matched against.</param>
    /// <returns>The matched auxiliary shapes.</returns>
    public static IEnumerable<IAuxiliaryShape> GetAuxiliaryShapesFromTarget(
        IStaticCustomizationTarget target,
        ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        // Composite targets recurse into their children, so a shape matched by several children is
        // returned once per match, not deduplicated.
        return target switch
        {
            SingleAuxiliaryShapeCustomizationTarget singleTarget => auxiliaryShapes
                .Where(x => x.Key == singleTarget.Key),
            CompositeCustomizationTarget compositeTarget => compositeTarget.Targets
                .SelectMany(x => GetAuxiliaryShapesFromTarget(x, auxiliaryShapes)),
            AllAuxiliaryShapesOfTypeCustomizationTarget typeTarget => auxiliaryShapes
                .Where(x => x.ShapeType == typeTarget.Type),
            AllAuxiliaryShapesCustomizationTarget => auxiliaryShapes,
            _ => ImmutableArray<IAuxiliaryShape>.Empty
        };
    }
    
    /// <summary>
    ///   Create a new set of auxiliary shapes with normalized render positions.
    /// </summary>
    /// <param name="auxShapes">The set of auxiliary shapes to normalize.</param>
    public static ImmutableArray<IAuxiliaryShape> NormalizeRenderLayerIndices(
        IEnumerable<IAuxiliaryShape> auxShapes)
    {
        // Layers are kept but indices are renumbered from 0 in the input order within each layer.
        // For example, layer indices 3, 7, 9 become 0, 1, 2, which closes gaps. Groups come out in
        // order of first appearance.
        return auxShapes
            .GroupBy(x => x.RenderPosition.Layer)
            .SelectMany(x => x.Select((a, i) => a.WithRenderPosition(a.RenderPosition.Layer, i)))
            .ToImmutableArray();
    }

    /// <summary>
    ///   Create a new set of auxiliary shapes with normalized render positions, where the top layers has the highest render index.
    /// </summary>
    /// <param name="auxShapes">The set of auxiliary shapes to normalize.</param>
    public static ImmutableArray<IAuxiliaryShape> NormalizeRenderLayerIndicesFrontToBack(
        IEnumerable<IAuxiliaryShape> auxShapes)
    {
        // Layers are emitted from the highest layer key down. Within each layer the indices are
        // reversed: with three shapes, the first gets 2 and the last gets 0.
        return auxShapes
            .GroupBy(x => x.RenderPosition.Layer)
            .OrderByDescending(g => g.Key)
            .SelectMany(x =>
            {
                // Count enumerates the group a second time, which is fine because GroupBy groups
                // are already materialized.
                var length = x.Count();
                return x.Select((a, i) => a.WithRenderPosition(a.RenderPosition.Layer, length - 1 - i));
            })
            .ToImmutableArray();
    }

    /// <summary>
    ///   Get the next insertion number to use for a new counter auxiliary shape.
    ///   This is used to ensure that the auxiliary shapes are inserted in the correct order.
    /// </summary>
    /// <param name="auxiliaryShapes">The set of auxiliary shapes to check.</param>
    public static uint GetNextCounterInsertionNumber(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        // DefaultIfEmpty yields 0 when there are no counter shapes, so the first number handed out
        // is 1. Numbers are never reused from gaps; the result is the current max plus 1.
        var max = auxiliaryShapes.OfType<CounterAuxiliaryShape>().Select(x => x.InsertionNumber).DefaultIfEmpty().Max();
        return max + 1;
    }

    /// <summary>
    ///   Get the next render position for a given result inspector and a modifier.
    /// </summary>
    /// <param name="layer">The render layer to get the next render position for.</param>
    /// <param name="plotDefinitionKey">The key of the plot definition to get the render position from.</param>
    /// <param name="resultInspector">The result inspector to get the plot definition from.</param>
    public static RenderPosition? GetNextRenderPosition(
        RenderLayer layer,
        PlotDefinitionKey plotDefinitionKey,
        IResultInspector resultInspector)
    {
        // Returns null when the plot definition is not found, so callers must handle the missing
        // case.
        var plotDefinition = resultInspector.FindPlotDefinition(plotDefinitionKey)?.PlotDefinition;
        if (plotDefinition == null)
        {
            return null;
        }

        return GetNextRenderPosition(layer, plotDefinition.AuxiliaryShapes);
    }

    /// <summary>
    ///   Get the next render position for a given set of auxiliary shapes.
    /// </summary>
    /// <param name="layer">The render layer to get the next render position for.</param>
    /// <param name="auxiliaryShapes">The set of auxiliary shapes to get the render position from.</param>
    public static RenderPosition GetNextRenderPosition(
        RenderLayer layer,
        ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        // The -1 default makes an empty layer start at index 0. Otherwise the next index is the
        // max plus 1, so existing indices 0 and 4 give 5.
        var index = auxiliaryShapes
                        .Where(x => x.RenderPosition.Layer == layer)
                        .Select(x => x.RenderPosition)
                        .DefaultIfEmpty(new RenderPosition(layer, -1))
                        .Select(x => x.Index)
                        .Max()
                    + 1;
        return new RenderPosition(layer, index);
    }
}
