namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

/// <summary>
/// Represents a syntax node annotation for a value axis label.
/// </summary>
/// <param name="Producer">The producer of the syntax node.</param>
/// <param name="DataPointer">The data pointer for this axis label.</param>
/// <param name="ValueAxisKey">The key for the value axis.</param>
/// <param name="LabelPlacement">The placement of the value axis label.</param>
/// <param name="NumberFormatFromData">Whether to show number format using a another data element that shares same data series but not the value axis.</param>
public sealed record ValueAxisLabelAnnotation(
    ISyntaxNodeProducer Producer,
    IDataPointer DataPointer,
    ValueAxisKey ValueAxisKey,
    ILabelPlacement LabelPlacement,
    bool NumberFormatFromData) : ISyntaxNodeAnnotation, IDataContainer, IStandardLabelAnnotation, ILabelAnnotation
{
    /// <inheritdoc />
    public FilterDomain Domain => FilterDomain.Text;

    /// <inheritdoc />
    public bool IsFilled => false;

    /// <summary>
    /// Creates a new instance with a different data pointer.
    /// </summary>
    /// <param name="dataPointer">The new data pointer.</param>
    /// <returns>A new instance with the specified data pointer.</returns>
    public ValueAxisLabelAnnotation WithDataPointer(IDataPointer dataPointer) =>
        new(Producer, dataPointer, ValueAxisKey, LabelPlacement, NumberFormatFromData);
}
