/*
 * Holds an immutable syntax tree and produces edited copies of it. Each edit walks node paths
 * depth-first from the root and tests each node against a selector. It changes the first matching
 * node on each branch and stops descending there. Only the ancestors of changed nodes are rebuilt,
 * so untouched subtrees keep their instances. WithRootNode returns the same tree when nothing
 * changed, which also keeps its cached list of flattened paths.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.Core.SyntaxStructure;

using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Modification;

public sealed class SyntaxTree : ISyntaxTree
{
    public static SyntaxTree Create(SyntaxNode root)
    {
        return new SyntaxTree(root);
    }

    public SyntaxTree(SyntaxNode rootNode)
    {
        RootNode = rootNode;
        _nodePathsCache = null;
    }

    public SyntaxNode RootNode { get; }

    /// <summary>
    /// Filled on the first FlattenToPaths call. RootNode never changes, so the array stays valid
    /// for the tree's lifetime.
    /// </summary>
    private ISyntaxNodePath[]? _nodePathsCache;
    public IEnumerable<ISyntaxNodePath> FlattenToPaths()
    {
        // Later calls return the same array instance instead of flattening again.
        if (_nodePathsCache is not null)
        {
            return _nodePathsCache;
        }

        _nodePathsCache = new SyntaxNodePath(RootNode)
            .FlattenPath()
            .ToArray();
        return _nodePathsCache;
    }

    /// <summary>
    /// A node the selector accepts loses all its children, and its subtree is not searched further,
    /// so nested matches below it are never visited. A non-matching node returns itself unless some
    /// descendant changed.
    /// </summary>
    private static SyntaxNode ClearChildren(
        ISyntaxNodePath traverser,
        ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        var originalNode = traverser.Current;

        // If this node matches the selector, clear its children and stop.
        if (selector.Accepts(traverser, ambientContext, propertyResolver))
        {
            return originalNode.WithoutChildren();
        }

        // Otherwise recurse into children, preserving structural sharing.
        var newChildren = originalNode.Children;
        // Records whether any child was replaced, so an unchanged node is returned by reference
        // and its parent sees no change either.
        var anyChange = false;

        for (int i = 0; i < originalNode.Children.Count; i++)
        {
            var childTraverser = traverser.Traverse(i);
            var originalChild = childTraverser.Current;

            var newChild = ClearChildren(
                childTraverser,
                selector,
                ambientContext,
                propertyResolver);

            // Structural sharing: only update list if child actually changed
            if (!ReferenceEquals(originalChild, newChild))
            {
                // SetItem returns a new list; the original node's Children stay as they were.
                newChildren = newChildren.SetItem(i, newChild);
                anyChange = true;
            }
        }

        return anyChange
            ? originalNode.WithChildren(newChildren)
            : originalNode;
    }

    /// <summary>
    /// Inserts the same node instance under every node the selector accepts. It does not descend
    /// into matched nodes, so the injected node is never tested against the selector.
    /// </summary>
    private static SyntaxNode InjectNode(
        ISyntaxNodePath traverser,
        SyntaxNode node,
        ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext,
        InjectionMode mode,
        ISyntaxPropertyResolver propertyResolver)
    {
        var originalNode = traverser.Current;

        if (selector.Accepts(traverser, ambientContext, propertyResolver))
        {
            switch (mode)
            {
                // Replace hands the single node to WithChild.
                case InjectionMode.Replace:
                    return originalNode.WithChild(node);
                case InjectionMode.Append:
                    // Append copies the children into a builder, adds the node at the end and
                    // freezes the result into a new list.
                    var newChildrenBuilder = originalNode.Children.ToBuilder();
                    newChildrenBuilder.Add(node);

                    var newChildren = newChildrenBuilder.ToImmutable();

                    return originalNode.WithChildren(newChildren);
                // Any other mode throws NotImplementedException.
                default:
                    throw new NotImplementedException($"{mode.GetType().Name} is not implemented.");
            }
        }

        // Otherwise recurse into children, preserving structural sharing.
        var newChildren2 = originalNode.Children;

        for (int i = 0; i < originalNode.Children.Count; i++)
        {
            var childTraverser = traverser.Traverse(i);
            var originalChild = childTraverser.Current;

            var newChild = InjectNode(
                childTraverser,
                node,
                selector,
                ambientContext,
                mode,
                propertyResolver);

            // Structural sharing: only update list if child actually changed
            if (!ReferenceEquals(originalChild, newChild))
            {
                newChildren2 = newChildren2.SetItem(i, newChild);
            }
        }

        // A changed list is detected here by reference instead of a flag. This works because
        // newChildren2 is reassigned only when a child differs.
        return !ReferenceEquals(newChildren2, originalNode.Children)
            ? originalNode.WithChildren(newChildren2)
            : originalNode;
    }

    /// <summary>
    /// Works like InjectNode but with several nodes. The span is scoped, so it is passed down the
    /// recursion and never stored; it is copied into a list at each matched node.
    /// </summary>
    private static SyntaxNode InjectNodes(
        ISyntaxNodePath traverser,
        scoped ReadOnlySpan<SyntaxNode> nodes,
        ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext,
        InjectionMode mode,
        ISyntaxPropertyResolver propertyResolver)
    {
        var originalNode = traverser.Current;

        if (selector.Accepts(traverser, ambientContext, propertyResolver))
        {
            switch (mode)
            {
                case InjectionMode.Replace:
                    // Replace discards the existing children and uses exactly the given nodes, in
                    // span order. An empty span leaves the node with no children.
                    return originalNode.WithChildren(ImmutableList.Create<SyntaxNode>(nodes));
                case InjectionMode.Append:
                    // Append keeps the existing children and adds the nodes after them.
                    return originalNode.WithChildren(originalNode.Children.AddRange(nodes.ToArray()));
                default:
                    throw new NotImplementedException($"{mode.GetType().Name} is not implemented.");
            }
        }

        // Otherwise recurse into children, preserving structural sharing.
        var newChildren = originalNode.Children;

        for (int i = 0; i < originalNode.Children.Count; i++)
        {
            var childTraverser = traverser.Traverse(i);
            var originalChild = childTraverser.Current;

            var newChild = InjectNodes(
                childTraverser,
                nodes,
                selector,
                ambientContext,
                mode,
                propertyResolver);

            // Structural sharing: only update list if child actually changed
            if (!ReferenceEquals(originalChild, newChild))
            {
                newChildren = newChildren.SetItem(i, newChild);
            }
        }

        return !ReferenceEquals(newChildren, originalNode.Children)
            ? originalNode.WithChildren(newChildren)
            : originalNode;
    }

    /// <summary>
    /// Reference equality is the change test, so edits that change nothing keep this tree and its
    /// path cache.
    /// </summary>
    private SyntaxTree WithRootNode(SyntaxNode rootNode)
    {
        return ReferenceEquals(rootNode, RootNode)
            ? this
            : new SyntaxTree(rootNode);
    }

    public ISyntaxTree ClearChildren(
        ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        // Each public edit starts a fresh path at the root. The path supplies the current node
        // and, through Traverse, the child paths.
        var rootNode = ClearChildren(
            new SyntaxNodePath(RootNode),
            selector,
            ambientContext,
            propertyResolver);
        return WithRootNode(rootNode);
    }

    public ISyntaxTree InjectNode(
        SyntaxNode node,
        ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext,
        InjectionMode mode,
        ISyntaxPropertyResolver propertyResolver)
    {
        var rootNode = InjectNode(
            new SyntaxNodePath(RootNode),
            node,
            selector,
            ambientContext,
            mode,
            propertyResolver);
        return WithRootNode(rootNode);
    }

    public ISyntaxTree InjectNodes(
        scoped ReadOnlySpan<SyntaxNode> nodes,
        ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext,
        InjectionMode mode,
        ISyntaxPropertyResolver propertyResolver)
    {
        var rootNode = InjectNodes(
            new SyntaxNodePath(RootNode),
            nodes,
            selector,
            ambientContext,
            mode,
            propertyResolver);
        return WithRootNode(rootNode);
    }

    public ISyntaxTree Transform(
        ISyntaxTreeTransformer transformer,
        ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        // The transformer receives the root and does all traversal itself; this method only wraps
        // the result.
        var rootNode = transformer.Transform(
            RootNode,
            selector,
            ambientContext,
            propertyResolver);
        return WithRootNode(rootNode);
    }
}
