namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

/// <summary>
/// Represents annotations that hold value line auxiliary data.
/// </summary>
/// <param name="producer">The producer of the syntax node.</param>
/// <param name="auxiliaryKey">The auxiliary key of the value line data.</param>
/// <param name="dataPointer">The data pointer of the value line data.</param>
/// <param name="chartDirection">The direction of the chart.</param>
public sealed class ValueLineAuxiliaryAnnotation(
    ISyntaxNodeProducer producer,
    ModifierAuxiliaryKey auxiliaryKey,
    IDataPointer? dataPointer,
    ChartDirection chartDirection) : IAuxiliarySyntaxAnnotation
{
    /// <inheritdoc />
    public ModifierAuxiliaryKey AuxiliaryKey { get; } = auxiliaryKey;

    /// <inheritdoc />
    public AuxiliaryType AuxiliaryType => AuxiliaryType.ValueLine;

    /// <inheritdoc />
    public ChartDirection ChartDirection { get; } = chartDirection;

    /// <inheritdoc />
    public IDataPointer? DataPointer { get; } = dataPointer;

    /// <inheritdoc />
    public FilterDomain Domain => FilterDomain.Graphics;

    /// <inheritdoc />
    public bool IsFilled { get; }

    /// <inheritdoc />
    public ISyntaxNodeProducer Producer { get; } = producer ?? throw new ArgumentNullException(nameof(producer));
}
