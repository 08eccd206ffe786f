using Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering.AuxiliaryShapes;

/// <summary>
/// Represents an <see cref="IRectangleAuxiliaryShape"/>  <see cref="INodeGizmoSource"/>.
/// </summary>
/// <param name="MapElement">The associated <see cref="RectangleAuxiliaryShapeMapElement"/>.</param>
public readonly record struct RectangleAuxiliaryShapeGizmoSource(RectangleAuxiliaryShapeMapElement MapElement) :
   INodeGizmoSource
{
   /// <inheritdoc />
   public ISyntaxNodePath NodePath => MapElement.AuxiliaryShape.Path;
}
