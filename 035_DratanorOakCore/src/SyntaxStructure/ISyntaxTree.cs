/*
 * Syntax tree rooted at RootNode whose edits each return an ISyntaxTree: clearing children,
 * injecting one or several nodes, and transforming. Each edit takes a node selector, an ambient
 * context and a property resolver, and injection also takes an injection mode.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure;

public interface ISyntaxTree
{
    SyntaxNode RootNode { get; }
    ISyntaxTree ClearChildren(ISyntaxNodeSelector selector, ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver);
    /// <summary>
    /// Yields the tree's nodes as node paths.
    /// </summary>
    IEnumerable<ISyntaxNodePath> FlattenToPaths();
    ISyntaxTree InjectNode(SyntaxNode node, ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext, Modification.InjectionMode mode,
        ISyntaxPropertyResolver propertyResolver);
    /// <summary>
    /// Takes the nodes as a ReadOnlySpan, so an array or a slice of one can be passed without
    /// building a collection.
    /// </summary>
    ISyntaxTree InjectNodes(ReadOnlySpan<SyntaxNode> nodes, ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext, Modification.InjectionMode mode,
        ISyntaxPropertyResolver propertyResolver);
    ISyntaxTree Transform(ISyntaxTreeTransformer transformer, ISyntaxNodeSelector selector,
        ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver);
}
