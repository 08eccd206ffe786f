/*
 * Accepts a node whose nearest enclosing paragraph annotation has an index below the count given
 * at construction.
 */
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class FirstParagraphsSelector : ISyntaxNodeSelector
{
    private readonly int _includedParagraphs;

    public FirstParagraphsSelector(int includedParagraphs)
    {
        _includedParagraphs = includedParagraphs;
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var paragraph = path.GetClosest<TextParagraphAnnotation>();

        if (paragraph == null)
            return false;

        // A count of 2 matches paragraph indexes 0 and 1. A count of zero or less matches nothing,
        // and a node outside any paragraph is rejected.
        return paragraph.Index < _includedParagraphs;
    }
}
