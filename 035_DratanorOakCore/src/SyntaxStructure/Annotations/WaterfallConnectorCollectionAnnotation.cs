namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Filtering;

/// <summary>
/// Represents an annotation that contains a collection of waterfall connector annotations.
/// </summary>
/// <param name="Producer">The producer of the syntax node.</param>
public sealed record WaterfallConnectorCollectionAnnotation(ISyntaxNodeProducer Producer) : ISyntaxNodeAnnotation
{
    /// <inheritdoc />
    public FilterDomain Domain => FilterDomain.Graphics;

    /// <inheritdoc />
    public bool IsFilled => false;
}
