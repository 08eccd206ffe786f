using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	/// <summary>
	/// A node in the syntax theree
	/// </summary>
	public interface ISyntaxNode
	{
		ISyntaxNodeAnnotation Annotation { get; }

		/// <summary>
		/// Nodes are immutable; the With methods return new nodes instead of changing this one.
		/// </summary>
		ImmutableList<ISyntaxNode> Children { get; }

		ISyntaxNode WithChild(ISyntaxNode child);

		ISyntaxNode WithChildren(ImmutableList<ISyntaxNode> children);

		/// <summary>
		/// Returns a copy of the node that has no children.
		/// </summary>
		ISyntaxNode WithoutChildren();
	}

	/// <summary>
	/// Meta data for the syntax node
	/// </summary>
	public interface ISyntaxNodeAnnotation
	{
		Dratanor.Oak.Core.Filtering.FilterDomain Domain { get; }

		bool IsFilled { get; }

		ISyntaxNodeProducer Producer { get; }
	}
}
