using Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering.AuxiliaryShapes;

/// <summary>
/// Represents an <see cref="IAuxiliaryShapeContent"/>  <see cref="INodeGizmoSource"/>.
/// </summary>
/// <param name="MapElement">The associated <see cref="AuxiliaryShapeContentMapElement"/>.</param>
public readonly record struct AuxiliaryShapeContentGizmoSource(AuxiliaryShapeContentMapElement MapElement) : INodeGizmoSource
{
   /// <inheritdoc />
   public ISyntaxNodePath NodePath => MapElement.Auxiliary.Path;
}
