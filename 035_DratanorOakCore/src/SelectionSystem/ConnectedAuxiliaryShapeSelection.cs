using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.SelectionSystem.Modules;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// A shape together with the shapes connected to it: the arrows attached to a textbox or
/// rectangle, or the shape an arrow is attached to.
/// </summary>
public sealed record ConnectedAuxiliaryShapeSelection(
    AuxiliaryShapeType ShapeType,
    AuxiliaryShapeKey Key,
    ImmutableArray<AuxiliaryShapeKey> ConnectedKeys)
    : IAuxiliaryShapeSelection
{
    /// <summary>Expanding a connected selection selects every shape.</summary>
    public static IAuxiliaryShapeSelection ExpandedSelection { get; } = new AllAuxiliaryShapesSelection();

    /// <summary>Null when no shape of the plot is connected to the one with this key.</summary>
    public static ConnectedAuxiliaryShapeSelection? Create(AuxiliaryShapeType shapeType, AuxiliaryShapeKey key,
        IPlotDefinition plotDefinition)
    {
        var connectedKeys = AuxiliaryShapeSelectionModule.GetConnectedKeys(key, plotDefinition.AuxiliaryShapes);
        return connectedKeys.IsEmpty ? null : new ConnectedAuxiliaryShapeSelection(shapeType, key, connectedKeys);
    }

    public IEnumerable<AuxiliaryShapeKey> ResolveKeys(IPlotDefinition result) => ConnectedKeys.Prepend(Key);
}
