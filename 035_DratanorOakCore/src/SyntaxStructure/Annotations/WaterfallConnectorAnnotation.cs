namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;

/// <summary>
/// Represents a syntax node annotation that is associated with a specific waterfall connector within a chart.
/// </summary>
/// <remarks>Instances of this annotation hold information about the data point connection that the waterfall connector
/// represents, as well as the metadata of the plot created by the producer.</remarks>
/// <param name="Producer">The producer of the syntax node.</param>
/// <param name="Definition">The definition of the waterfall connector.</param>
public sealed record WaterfallConnectorAnnotation(ISyntaxNodeProducer Producer, WaterfallConnectorDefinition Definition) : ISyntaxNodeAnnotation
{
    /// <inheritdoc />
    public FilterDomain Domain => FilterDomain.Graphics;

    /// <inheritdoc />
    public bool IsFilled => false;
}
