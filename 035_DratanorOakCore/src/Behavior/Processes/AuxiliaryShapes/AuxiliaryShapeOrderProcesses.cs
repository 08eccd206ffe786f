using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior.Processes.AuxiliaryShapes;

/// <summary>
/// Adds an auxiliary shape to a plot definition, in front of the shapes it already holds.
/// </summary>
public sealed class AddAuxiliaryShapeProcess(IAuxiliaryShape shape) : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IPlotDefinition Resolve(IPlotDefinition input) => input.AuxiliaryShapes.Add(shape).Pipe(input.WithAuxiliaryShapes);
}

/// <summary>
/// The auxiliary shapes of a plot definition are drawn in the order they are held, the last in
/// front; these processes move the shapes a customization target names within that order.
/// </summary>
internal static class AuxiliaryShapeOrder
{
    /// <summary>
    /// Whether the target names the shape: the shape itself, all shapes, all shapes of its type, or
    /// a composite of which a part names it.
    /// </summary>
    public static bool IsTargeted(IAuxiliaryShape shape, IStaticCustomizationTarget target) => target switch
    {
        SingleAuxiliaryShapeCustomizationTarget single => single.Key == shape.Key,
        AllAuxiliaryShapesCustomizationTarget => true,
        AllAuxiliaryShapesOfTypeCustomizationTarget ofType => ofType.Type == shape.ShapeType,
        CompositeCustomizationTarget composite => composite.Targets.Any(x => IsTargeted(shape, x)),
        _ => false,
    };

    /// <summary>
    /// Moves each targeted shape one place, past the next shape that is not targeted; targeted
    /// shapes keep their order among themselves.
    /// </summary>
    public static IPlotDefinition Step(IPlotDefinition input, IStaticCustomizationTarget target, bool forwards)
    {
        var shapes = input.AuxiliaryShapes.ToList();
        if (!forwards)
        {
            shapes.Reverse();
        }

        // From the front end: a targeted shape trades places with the untargeted shape just in
        // front of it; one already in front (or behind another moved shape) stays.
        for (var i = shapes.Count - 2; i >= 0; i--)
        {
            if (IsTargeted(shapes[i], target) && !IsTargeted(shapes[i + 1], target))
            {
                (shapes[i], shapes[i + 1]) = (shapes[i + 1], shapes[i]);
            }
        }

        if (!forwards)
        {
            shapes.Reverse();
        }

        return input.WithAuxiliaryShapes(shapes.ToImmutableArray());
    }

    /// <summary>
    /// Moves the targeted shapes to the front (or the back), keeping their order among themselves.
    /// </summary>
    public static IPlotDefinition ToEnd(IPlotDefinition input, IStaticCustomizationTarget target, bool front)
    {
        var targeted = input.AuxiliaryShapes.Where(x => IsTargeted(x, target));
        var others = input.AuxiliaryShapes.Where(x => !IsTargeted(x, target));
        return (front ? others.Concat(targeted) : targeted.Concat(others)).ToImmutableArray().Pipe(input.WithAuxiliaryShapes);
    }
}

public sealed class SendAuxiliaryShapeForwardsProcess(IStaticCustomizationTarget target) : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IPlotDefinition Resolve(IPlotDefinition input) => AuxiliaryShapeOrder.Step(input, target, forwards: true);
}

public sealed class SendAuxiliaryShapeBackwardsProcess(IStaticCustomizationTarget target) : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IPlotDefinition Resolve(IPlotDefinition input) => AuxiliaryShapeOrder.Step(input, target, forwards: false);
}

public sealed class SendAuxiliaryShapeToFrontProcess(IStaticCustomizationTarget target) : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IPlotDefinition Resolve(IPlotDefinition input) => AuxiliaryShapeOrder.ToEnd(input, target, front: true);
}

public sealed class SendAuxiliaryShapeToBackProcess(IStaticCustomizationTarget target) : IProcess<IPlotDefinition, IPlotDefinition>
{
    public IPlotDefinition Resolve(IPlotDefinition input) => AuxiliaryShapeOrder.ToEnd(input, target, front: false);
}
