/*
 * Matches nodes inside a paragraph whose plain text satisfies a string operator against a fixed
 * text. Accepts finds the closest paragraph and reads its data through DataPointer with the
 * ambient context. It then flattens that data to plain text and compares it.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

/// <summary>
/// Selector that matches if paragraph value matches a string.
/// </summary>
public sealed class ParagraphValueSelector
    : ISyntaxNodeSelector
{
    private readonly StringComparisonOperator _operator;
    private readonly string _text;

    public ParagraphValueSelector(StringComparisonOperator @operator, string text)
    {
        _operator = @operator;
        _text = text;
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var paragraphPath = path.GetClosest<TextParagraphAnnotation>();

        if (paragraphPath == null) return false;

        var paragraphText = DataPointer.GetData(paragraphPath, ambientContext);

        // A paragraph with no data never matches, whatever the operator.
        if (paragraphText is null)
            return false;

        // The fixed text is the first argument and the paragraph text the second. Ordinal
        // comparison is case-sensitive and ignores culture.
        return _operator.Matches(_text, paragraphText.ToPlainText(), StringComparison.Ordinal);
    }
}
