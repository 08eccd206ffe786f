/*
 * Matches a node whose own annotation is an auxiliary-shape annotation carrying the key supplied
 * at construction; any other annotation type is rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors.AuxiliaryShapes;

public sealed class AuxiliaryShapeSelector : ISyntaxNodeSelector
{
    /// <summary>
    /// Compared with == against each candidate annotation's Key.
    /// </summary>
    readonly AuxiliaryShapeKey _key;

    public AuxiliaryShapeSelector(AuxiliaryShapeKey key)
    {
        _key = key;
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        return path.Current.Annotation is IAuxiliaryShapeSyntaxAnnotation annotation && annotation.Key == _key;
    }
}
