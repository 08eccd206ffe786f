using Dratanor.Oak.Core.PlotRendering.Mapping.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Rendering.AuxiliaryShapes;

/// <summary>
/// Represents an <see cref="IAuxiliaryShapeLabel"/>  <see cref="INodeGizmoSource"/>.
/// </summary>
/// <param name="MapElement">The associated <see cref="AuxiliaryShapeLabelMapElement"/>.</param>
public readonly record struct AuxiliaryShapeLabelGizmoSource(AuxiliaryShapeLabelMapElement MapElement) :
   INodeGizmoSource
{
   /// <inheritdoc />
   public ISyntaxNodePath NodePath => MapElement.Auxiliary.Path;
}
