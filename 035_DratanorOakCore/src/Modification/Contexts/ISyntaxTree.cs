namespace Dratanor.Oak.Core.Modification.Contexts
{
	/// <summary>
	/// A dynamic tree that may be transformed arbitrity for three use cases: querying usable data, injecting data, transforming the tree with specific knowledge
	/// </summary>
	public interface ISyntaxTree
	{
		ISyntaxNode RootNode { get; }

		/// <summary>
		/// Each operation returns a new tree; the selector picks target nodes and the context
		/// resolves external references.
		/// </summary>
		ISyntaxTree InjectNode(ISyntaxNode node, ISyntaxNodeSelector selector,
								ISyntaxAmbientContext ambientContext, InjectionMode mode);

		/// <summary>
		/// Clears the children of the specified node
		/// </summary>
		ISyntaxTree ClearChildren(ISyntaxNodeSelector selector, ISyntaxAmbientContext ambientContext);

		/// <summary>
		/// The transformer is applied only to nodes matched by the selector.
		/// </summary>
		ISyntaxTree Transform(ISyntaxTreeTransformer transformer, ISyntaxNodeSelector selector, ISyntaxAmbientContext ambientContext);
	}
}
