/*
 * Relative path to the first other child of the same parent that carries TAnnotation. A node with
 * no parent, or with no such sibling, gives null.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;

public class SiblingRelativeNodePath<TAnnotation> : IRelativeNodePath where TAnnotation : class, Annotations.ISyntaxNodeAnnotation
{
    public ISyntaxNodePath? Resolve(ISyntaxNodePath path)
    {
        if( path.Parent is null ) return null;

        return path.Parent
            .GetDirectDescendents<TAnnotation>()
            .Where(x => x.Equals(path) is false)
            .Cast<ISyntaxNodePath>()
            .FirstOrDefault();
    }
}
