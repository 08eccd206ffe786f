/*
 * Matches a node only when its own annotation is an auxiliary-shape text-content annotation whose
 * SizeMode is a FixedSizeMode; the ambient context, resolver and ancestors play no part.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors.AuxiliaryShapes;

public sealed class AuxiliaryShapeFixedSizeSelector : ISyntaxNodeSelector
{
    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        return path.Current.Annotation is IAuxiliaryShapeTextContentSyntaxAnnotation annotation && annotation.SizeMode is FixedSizeMode;
    }
}
