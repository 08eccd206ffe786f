/*
 * Marks a graphics-only origo line of a chart, storing the producer and chart direction without
 * null checks.
 */
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed class OrigoLineAnnotation(ISyntaxNodeProducer producer, ChartDirection direction) : ISyntaxNodeAnnotation
{
    /// <inheritdoc/>
    public ChartDirection Direction { get; } = direction;

    /// <inheritdoc/>
    public ISyntaxNodeProducer Producer { get; } = producer;

    /// <inheritdoc/>
    public FilterDomain Domain => FilterDomain.Graphics;

    /// <summary>
    /// Always false, since no constructor argument changes it.
    /// </summary>
    public bool IsFilled { get; } = false;
}
