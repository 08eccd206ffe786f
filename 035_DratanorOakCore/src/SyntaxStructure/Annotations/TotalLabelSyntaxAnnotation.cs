namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Filtering;

/// <summary>
/// Represents syntax information about a total label in the chart.
/// </summary>
/// <param name="DataPointer">The data pointer associated with the total label.</param>
/// <param name="LabelPlacement">The placement of the total label.</param>
/// <param name="Producer">The producer of the diagram syntax node.</param>
/// <param name="Type">The type of total label (positive, negative, or combined).</param>
public sealed record TotalLabelSyntaxAnnotation(
    IDataPointer DataPointer,
    ILabelPlacement LabelPlacement,
    ISyntaxNodeProducer Producer,
    TotalLabelType Type) : ISyntaxNodeAnnotation, IDataContainer, IStandardLabelAnnotation, ILabelAnnotation
{
    /// <inheritdoc />
    public FilterDomain Domain => FilterDomain.Text;

    /// <inheritdoc />
    public bool IsFilled { get; } = true;
}
