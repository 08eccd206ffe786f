using Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering.AuxiliaryShapes;

/// <summary>
/// Represents an <see cref="ICounterAuxiliaryShape"/>  <see cref="INodeGizmoSource"/>.
/// </summary>
/// <param name="MapElement">The associated <see cref="CounterAuxiliaryShapeMapElement"/>.</param>
public record struct CounterAuxiliaryShapeGizmoSource(CounterAuxiliaryShapeMapElement MapElement) : INodeGizmoSource
{
   /// <inheritdoc />
   public ISyntaxNodePath NodePath => MapElement.AuxiliaryShape.Path;
}
