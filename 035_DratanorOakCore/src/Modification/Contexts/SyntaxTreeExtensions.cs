/*
 * Flattens a syntax tree into an array of paths, one for each node, in depth-first pre-order. Each
 * node comes before its children, and the children keep their list order. Every path is the
 * parent's path extended with Append, so each entry keeps the full chain back to the root.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public static class SyntaxTreeExtensions
    {
        private static IEnumerable<SyntaxNodePath> FlattenPath(SyntaxNodePath path)
        {
            // The current path is yielded before recursing, which gives the root first and parents
            // before their children.
            yield return path;

            foreach (ISyntaxNode child in path.Current.Children)
            {
                foreach (SyntaxNodePath childPath in FlattenPath(path.Append(child)))
                {
                    yield return childPath;
                }
            }
        }

        /// <summary>
        /// The array is filled right away, so later use does not walk the tree again.
        /// </summary>
        public static ImmutableArray<SyntaxNodePath> FlattenToPaths(this ISyntaxTree tree)
            => FlattenPath(new SyntaxNodePath(tree.RootNode)).ToImmutableArray();
    }
}
