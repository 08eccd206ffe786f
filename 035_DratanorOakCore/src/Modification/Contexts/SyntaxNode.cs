/*
 * An immutable syntax tree node that holds one required annotation and an immutable list of child
 * nodes. The With methods return new nodes that keep the annotation and replace the children. The
 * debugger shows the node as its annotation's runtime type.
 */
using System;
using System.Collections.Immutable;
using System.Diagnostics;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    [DebuggerDisplay("{DebuggerDisplay, nq}")]
    public sealed class SyntaxNode : ISyntaxNode
    {
        private readonly ImmutableList<ISyntaxNode> _children;

        public SyntaxNode(ISyntaxNodeAnnotation annotation)
            : this(annotation, ImmutableList<ISyntaxNode>.Empty)
        { }

        /// <summary>
        /// Both the annotation and the children list throw when null. The other constructors fall
        /// back on an empty list or a single-item list.
        /// </summary>
        public SyntaxNode(ISyntaxNodeAnnotation annotation, ImmutableList<ISyntaxNode> children)
        {
            Annotation = annotation ?? throw new ArgumentNullException(nameof(annotation));
            _children = children ?? throw new ArgumentNullException(nameof(children));
        }

        public SyntaxNode(ISyntaxNodeAnnotation annotation, ISyntaxNode child)
            : this(annotation, ImmutableList.Create(child))
        { }

        private string DebuggerDisplay => $"{Annotation.GetType()}";

        public ISyntaxNodeAnnotation Annotation { get; }

        public ImmutableList<ISyntaxNode> Children => _children;

        public ISyntaxNode WithChild(ISyntaxNode child)
        {
            // Replaces all existing children with just this one. It does not append.
            return new SyntaxNode(Annotation, child);
        }

        public ISyntaxNode WithChildren(ImmutableList<ISyntaxNode> children)
        {
            return new SyntaxNode(Annotation, children);
        }

        public ISyntaxNode WithoutChildren()
        {
            // A node that already has no children is returned as is, so no new object is
            // allocated.
            if (_children.IsEmpty) return this;

            return new SyntaxNode(Annotation);
        }
    }
}
