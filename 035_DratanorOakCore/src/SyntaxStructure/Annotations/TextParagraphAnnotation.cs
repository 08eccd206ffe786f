namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Filtering;

/// <summary>
/// Represents a syntax node annotation for a text paragraph.
/// </summary>
public sealed record TextParagraphAnnotation(ISyntaxNodeProducer Producer) : ISyntaxNodeAnnotation
{
    /// <inheritdoc />
    public FilterDomain Domain => FilterDomain.Text;

    /// <inheritdoc />
    public bool IsFilled => false;
}
