/*
 * Relative path to the closest node on the given path that carries TAnnotation, or null when there
 * is none.
 */
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;

public class AncestorRelativeNodePath<TAnnotation> : IRelativeNodePath where TAnnotation : class, Annotations.ISyntaxNodeAnnotation
{
    public ISyntaxNodePath? Resolve(ISyntaxNodePath path)
    {
        return path.GetClosest<TAnnotation>();
    }
}
