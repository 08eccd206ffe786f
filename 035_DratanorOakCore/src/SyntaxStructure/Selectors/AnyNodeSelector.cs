using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A selector that accepts specific node references for traversal purposes.
/// </summary>
/// <param name="nodes">The specific nodes to accept.</param>
public sealed class AnyNodeSelector(ImmutableList<SyntaxNode> nodes) : ISyntaxNodeSelector
{
	/// <summary>
	/// Match is by list membership with the list's default equality, not by path.
	/// </summary>
	private readonly ImmutableList<SyntaxNode> _nodes = nodes ?? throw new ArgumentNullException(nameof(nodes));

	/// <inheritdoc />
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) => _nodes.Contains(path.Current);
}
