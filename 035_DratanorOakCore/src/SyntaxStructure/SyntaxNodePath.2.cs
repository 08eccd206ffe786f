/*
 * Attaches an annotation of type TAnnotation to an existing syntax node path, forwarding the node,
 * index, parent and traversal calls to that wrapped path.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class SyntaxNodePath<TAnnotation> : ISyntaxNodePath, IEquatable<ISyntaxNodePath> where TAnnotation : ISyntaxNodeAnnotation
{
    public SyntaxNodePath(ISyntaxNodePath nodePath, TAnnotation annotation)
    {
        NodePath = nodePath;
        Annotation = annotation;
    }

    public TAnnotation Annotation { get; }

    public SyntaxNode Current => NodePath.Current;

    public int Index => NodePath.Index;

    public ISyntaxNodePath NodePath { get; }

    public ISyntaxNodePath Parent => NodePath.Parent;

    /// <summary>
    /// The wrapper's own Annotation takes no part here; only the current node's annotation and the
    /// parent chain are compared.
    /// </summary>
    public bool Equals(ISyntaxNodePath other)
    {
        if (other == null)
        {
            return false;
        }

        // Parents are compared when both sides have one; otherwise both sides must be roots.
        if (Parent != null && other.Parent != null)
        {
            // Comparing the rest of the chain is left to the parent's own Equals.
            return Current.Annotation.Equals(other.Current.Annotation) && Parent.Equals(other.Parent);
        }
        
        return Parent == null && other.Parent == null && Current.Annotation.Equals(other.Current.Annotation);
    }

    public override bool Equals(object obj) => Equals(obj as ISyntaxNodePath);

    public override int GetHashCode() => NodePath.GetHashCode();

    public ISyntaxNodePath GetNodePath() => NodePath;

    public ISyntaxNodePath TraverseFakeChild(SyntaxNode child) => NodePath.TraverseFakeChild(child);

    /// <summary>
    /// Traversal returns the wrapped path's result, so the child path does not carry this
    /// annotation.
    /// </summary>
    public ISyntaxNodePath Traverse(int childIndex) => NodePath.Traverse(childIndex);
}
