/*
 * Annotation for an auxiliary shape that adds the shape's key, its shape kind and a render
 * position to the base annotation members.
 */
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

public interface IAuxiliaryShapeSyntaxAnnotation : ISyntaxNodeAnnotation
{
    AuxiliaryShapeKey Key { get; }
    AuxiliaryShapeType ShapeType { get; }
    RenderPosition RenderPosition { get; }
}
