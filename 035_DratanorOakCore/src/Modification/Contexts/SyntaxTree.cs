/*
 * Holds an immutable syntax tree and produces modified copies by walking it depth-first from the
 * root and applying a change at nodes a selector accepts. Each walk builds a node path as it
 * descends, so selectors see the full route from the root to the node. Unchanged subtrees are
 * reused by reference, and a node is rebuilt only when one of its children changed. An operation
 * that matches nothing therefore returns the same tree instance. Transform hands the whole job to
 * an external transformer and only wraps its result.
 */
using Dratanor.Library;
using Dratanor.Oak.Core.SyntaxStructure;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class SyntaxTree : ISyntaxTree
    {
        public SyntaxTree(ISyntaxNode rootNode)
        {
            RootNode = rootNode
                ?? throw new ArgumentNullException(nameof(rootNode));
        }

        public ISyntaxNode RootNode
        {
            get;
        }

        /// <summary>
        /// Once a node is accepted, its children are dropped and its descendants are not visited,
        /// so matches nested inside an accepted node have no separate effect.
        /// </summary>
        private ISyntaxNode ClearChildren(
            ISyntaxNodePath traverser,
            ISyntaxNodeSelector selector,
            ISyntaxAmbientContext ambientContext,
            ISyntaxPropertyResolver propertyResolver)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            var node = traverser.Current;

            if (selector.Accepts(traverser, ambientContext, propertyResolver))
                return node.WithoutChildren();

            // children starts as the original collection and is replaced only when a child
            // changes. The loop still indexes the original list, which stays aligned because
            // SetItem keeps the count. Example: with three children where only the second changes,
            // there is one SetItem at index 1 and the node is rebuilt; if none change, children
            // stays identical and the node is returned as is.
            var children = node.Children;
            for (int i = 0; i < node.Children.Count; i++)
            {
                var childNode = node.Children[i];
                var childTraverser = traverser.Append(childNode);

                var modified = ClearChildren(childTraverser, selector, ambientContext, propertyResolver);

                // Reference comparison, not value equality, is what keeps untouched children
                // shared.
                if (ReferenceEquals(childNode, modified))
                    continue;

                children = children.SetItem(i, modified);
            }

            if (!ReferenceEquals(children, node.Children))
                return node.WithChildren(children);

            return node;
        }

        /// <summary>
        /// The same node instance is inserted under every accepted node that is not below another
        /// accepted node. Accepted nodes are not searched further, so this walk never visits the
        /// injected node.
        /// </summary>
        private ISyntaxNode InjectNode(
            ISyntaxNodePath traverser,
            ISyntaxNode node,
            ISyntaxNodeSelector selector,
            ISyntaxAmbientContext ambientContext,
            InjectionMode mode,
            ISyntaxPropertyResolver propertyResolver)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            var currentNode = traverser.Current;

            if (selector.Accepts(traverser, ambientContext, propertyResolver))
            {
                switch (mode)
                {
                    case InjectionMode.Replace:
                        return currentNode.WithChild(node);
                    // Append keeps the existing children and adds the node last.
                    case InjectionMode.Append:
                        var builder = currentNode.Children.ToBuilder();
                        builder.Add(node);
                        return currentNode.WithChildren(builder.ToImmutable());
                    default:
                        throw new NotImplementedException($"{ mode.GetType().Name } is not implemented.");
                }
            }

            var children = currentNode.Children;
            for (int i = 0; i < currentNode.Children.Count; i++)
            {
                var childNode = currentNode.Children[i];
                var childTraverser = traverser.Append(childNode);

                var modified = InjectNode(childTraverser, node, selector, ambientContext, mode, propertyResolver);

                if (ReferenceEquals(childNode, modified))
                    continue;

                children = children.SetItem(i, modified);
            }

            if (!ReferenceEquals(children, currentNode.Children))
                return currentNode.WithChildren(children);

            return currentNode;
        }

        /// <summary>
        /// Returning this when the root is unchanged lets callers detect a no-op by comparing the
        /// trees by reference.
        /// </summary>
        private ISyntaxTree WithRootNode(ISyntaxNode rootNode)
        {
            if (rootNode == null)
                throw new ArgumentNullException(nameof(rootNode));

            if (!ReferenceEquals(rootNode, RootNode))
                return new SyntaxTree(
                    rootNode);

            return this;
        }

        public ISyntaxTree ClearChildren(
            ISyntaxNodeSelector selector,
            ISyntaxAmbientContext ambientContext,
            ISyntaxPropertyResolver propertyResolver)
        {
            // The path starts at the root, so the root itself can be accepted and cleared.
            var traverser = new SyntaxNodePath(RootNode);

            var rootNode = ClearChildren(traverser, selector, ambientContext, propertyResolver);

            return WithRootNode(rootNode);
        }

        public static SyntaxTree Create(SyntaxNode root)
        {
            return new SyntaxTree(root);
        }

        public ISyntaxTree InjectNode(
            ISyntaxNode node,
            ISyntaxNodeSelector selector,
            ISyntaxAmbientContext ambientContext,
            InjectionMode mode,
            ISyntaxPropertyResolver propertyResolver)
        {
            var traverser = new SyntaxNodePath(RootNode);

            var rootNode = InjectNode(traverser, node, selector, ambientContext, mode, propertyResolver);

            return WithRootNode(rootNode);
        }

        public ISyntaxTree Transform(
            ISyntaxTreeTransformer transformer,
            ISyntaxNodeSelector selector,
            ISyntaxAmbientContext ambientContext,
            ISyntaxPropertyResolver propertyResolver)
        {
            // The selector, context and resolver are passed through unchanged; how they are
            // applied is left to the transformer.
            var rootNode = transformer.Transform(RootNode, selector, ambientContext, propertyResolver);

            return WithRootNode(rootNode);
        }
    }
}
