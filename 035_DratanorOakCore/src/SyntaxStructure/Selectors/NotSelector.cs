/*
 * Inverts a wrapped selector, accepting exactly the nodes it rejects and passing every argument
 * through unchanged.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that negates the selector.
/// </summary>
public sealed class NotSelector
	: ISyntaxNodeSelector
{
	private readonly ISyntaxNodeSelector _selector;
	public NotSelector(ISyntaxNodeSelector selector)
	{
		// A null selector is refused at construction.
		_selector = selector ?? throw new ArgumentNullException(nameof(selector));
	}

	public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
		=> !_selector.Accepts(path, ambientContext, propertyResolver);
}
