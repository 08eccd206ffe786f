/*
 * Extends the auxiliary shape annotation for shapes that carry text, adding a size mode, an
 * interaction point used as the position, and the text content; it is also a data container.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

public interface IAuxiliaryShapeTextContentSyntaxAnnotation : IAuxiliaryShapeSyntaxAnnotation, IDataContainer
{
    IAuxiliaryShapeSizeMode SizeMode { get; }
    IAuxiliaryShapeInteractionPoint Position { get; }
    Text Content { get; }
}
