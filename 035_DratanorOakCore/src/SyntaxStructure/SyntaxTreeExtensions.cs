/*
 * Tree-walking helpers: a path from the root node, and a lazy depth-first listing of a path and
 * every path below it.
 */
namespace Dratanor.Oak.Core.SyntaxStructure;

public static class SyntaxTreeExtensions {
    public static ISyntaxNodePath RootPath(this ISyntaxTree tree) {
        return new SyntaxNodePath(tree.RootNode);
    }

    internal static IEnumerable<ISyntaxNodePath> FlattenPath(this ISyntaxNodePath path) {
        // Each node comes before its children, which follow in index order.
        yield return path;
        
        for(int i = 0; i < path.Current.Children.Count; ++i) {
            foreach(var child in FlattenPath(path.Traverse(i))) {
                yield return child;
            }
        }
    }
}
