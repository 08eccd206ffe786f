/*
 * Matches a node whose closest text paragraph is among the last N children of that paragraph's
 * parent. It does this by comparing the paragraph's Index with the parent's child count.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector of the last x paragraphs.
/// </summary>
public sealed class LastParagraphsSelector
	: ISyntaxNodeSelector
{
	private readonly int _includedParagraphs;

	public LastParagraphsSelector(
		int includedParagraphs
		)
	{
		_includedParagraphs = includedParagraphs;
	}

	public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
	{
		var closest = path.GetClosest<TextParagraphAnnotation>();

		// A paragraph with no parent path has no siblings to count against, so it is rejected.
		if (closest?.Parent == null)
			return false;

		var descendentsCount = closest.Parent.Current.Children.Count;

		// With 5 children and N = 2, indices 3 and 4 pass. An N of zero or less matches nothing,
		// and an N above the count matches every paragraph.
		return closest.Index >= descendentsCount - _includedParagraphs;
	}
}
