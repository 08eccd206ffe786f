using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Elements.Results;
using Dratanor.Library.Geometry;

namespace Dratanor.Elements;

/// <summary>
/// A <seealso cref="Panel"/> that can contain multiple children <seealso cref="Element"/> 
/// </summary>
public abstract class Panel : Element
{
    /// <summary>
    ///  The inner elements of the panel
    /// </summary>
    public ImmutableArray<Element> Children => PanelNode.Children;

    /// <summary>
    /// The panel's node sits on top of the element's default stack, so the constructor can pop it
    /// before passing the rest to the base.
    /// </summary>
    protected static ElementNodeArgument DefaultStack { get; } = Element.DefaultStack.Add(Node.Empty);

    /// <summary>
    /// The <seealso cref="Panel.Node"/>
    /// </summary>
    internal Node PanelNode { get; }

    /// <summary>
    /// The top of the stack must be a Panel.Node, otherwise GetNode throws; the remaining frames go
    /// to the base element.
    /// </summary>
    protected internal Panel(ElementNodeArgument arg) : base(GetBaseArgument(arg))
    {
        PanelNode = arg.GetNode<Node>();
    }

    /// <inheritdoc cref="CreateInstance{T}"/>
    protected internal override T CreateInstance<T>(ElementNodeArgument arg)
    {
        // Panel is abstract, so copies must come from a concrete subclass override.
        throw new InvalidOperationException("Cannot create abstract elements");
    }

    protected override ElementNodeArgument GetNodesReplacedBy(IElementNode node)
    {
        // Pushes the panel node last so it ends up on top, matching the order the constructor
        // reads; a node of another type keeps the current children.
        return base.GetNodesReplacedBy(node).Add(node as Node ?? PanelNode);
    }

    protected override (Rectangle effectiveBounds, IEnumerable<IRenderArtifact> data) RenderOverride(Rectangle bounds, object data)
    {
        return (bounds, []);
    }

    /// <summary>
    /// The <seealso cref="IElementNode"/> of the <seealso cref="Panel"/> <seealso cref="Element"/>
    /// </summary>
    internal sealed class Node : IElementNode
    {
        /// <summary>
        /// Shared starting value with no children, used by the default stack.
        /// </summary>
        internal static Node Empty { get; } = new Node(ImmutableArray<Element>.Empty);

        internal ImmutableArray<Element> Children { get; }

        private Node(ImmutableArray<Element> children)
        {
            Children = children;
        }

        /// <summary>
        /// Adds a new child
        /// </summary>
        /// <param name="child">The child element to add</param>
        /// <returns>A new Node instance</returns>
        internal Node AddChild(Element child)
        {
            // Each change returns a new Node and leaves this one untouched, so elements that share
            // it are not affected.
            return new Node(Children.Add(child));
        }

        /// <summary>
        /// Removes a child node a
        /// </summary>
        /// <param name="child">The child node to be removed</param>
        /// <returns>A new <seealso cref="Node"/>instance</returns>
        internal Node RemoveChild(Element child)
        {
            // Removes only the first equal child; if the child is absent the list is kept as it
            // was.
            return new Node(Children.Remove(child));
        }

        /// <summary>
        /// Replaces a child 
        /// </summary>
        /// <param name="old">The child element to replace</param>
        /// <param name="child">The child element to replace with</param>
        /// <returns>A new <seealso cref="Node"/> instance</returns>
        internal Node ReplaceChild(Element old, Element child)
        {
            // ImmutableArray.Replace throws when the old child is not in the list.
            return new Node(Children.Replace(old, child));
        }

        internal static Node WithChildren(ImmutableArray<Element> children)
        {
            return new Node(children);
        }
    }
}
