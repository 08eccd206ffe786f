namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Filtering;

/// <summary>
/// Defines line breaks types for text output.
/// </summary>
public sealed class LineBreakAnnotation(ISyntaxNodeProducer producer) : ISyntaxNodeAnnotation
{
    /// <inheritdoc/>
    public ISyntaxNodeProducer Producer { get; } = producer;

    /// <inheritdoc/>
    public FilterDomain Domain => FilterDomain.Text;

    /// <inheritdoc/>
    public bool IsFilled { get; } = false;
}
