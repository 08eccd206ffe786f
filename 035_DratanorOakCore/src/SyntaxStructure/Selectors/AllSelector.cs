namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// A selector that applies matching if all selectors matches the given node.
/// Matches everything if no selectors are provided.
/// </summary>
/// <param name="selectors">The selectors to apply.</param>
public sealed class AllSelector(params ISyntaxNodeSelector[] selectors) : ISyntaxNodeSelector
{
	/// <summary>
	/// An empty selector that matches all nodes.
	/// </summary>
	public static AllSelector Empty { get; } = new();

	/// <inheritdoc/>
	public Boolean Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		// Evaluation stops at the first rejecting selector, so later selectors are not run; with
		// none, every node is accepted.
		foreach (var selector in selectors)
		{
			if (!selector.Accepts(path, ambientContext, propertyResolver))
				return false;
		}

		return true;
	}

	/// <summary>
	/// Creates an <see cref="AllSelector"/> from the specified selectors.
	/// </summary>
	/// <param name="selectors">The selectors to apply in conjunction.</param>
	/// <returns>An <see cref="AllSelector"/> that represents all selectors in conjunction.</returns>
	public static ISyntaxNodeSelector Create(params ISyntaxNodeSelector[] selectors) => new AllSelector(selectors);
}
