using Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering.AuxiliaryShapes;

/// <summary>
/// Represents an <see cref="IArrowAuxiliaryShape"/>  <see cref="INodeGizmoSource"/>.
/// </summary>
/// <param name="MapElement">The associated <see cref="ArrowAuxiliaryShapeMapElement"/>.</param>
public record struct ArrowAuxiliaryShapeGizmoSource(ArrowAuxiliaryShapeMapElement MapElement) : INodeGizmoSource
{
   /// <inheritdoc />
   public ISyntaxNodePath NodePath => MapElement.Auxiliary.Path;
}
