namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Elements.Primitives;

/// <summary>
/// Represents syntax node annotation for value axis visualization and configuration.
/// </summary>
/// <param name="producer">The producer that triggered this syntax node.</param>
/// <param name="valueAxisKey">The key for the value axis that will be displayed.</param>
/// <param name="logicalValueAxisKey">The logical key for the value axis (used for secondary security axis).</param>
/// <param name="numberFormatFromData">Whether to show number format using a another data element that shares same data series but not the value axis.</param>
/// <param name="position">The position of the axis on the plot area.</param>
public sealed class ValueAxisAnnotation(
    PlotDefinitionProducer producer,
    ValueAxisKey valueAxisKey,
    ValueAxisKey logicalValueAxisKey,
    bool numberFormatFromData,
    Position position) : ISyntaxNodeAnnotation
{
    /// <inheritdoc />
    public FilterDomain Domain => FilterDomain.Graphics | FilterDomain.Text;

    /// <summary>
    /// No initializer and no setter, so this is always false for every value axis annotation,
    /// whatever the producer or position. Filtering that checks the filled state will therefore
    /// never treat a value axis as filled. The Domain above spans both graphics and text, so a
    /// filter on either domain matches this node. To make axes fillable, add a constructor
    /// parameter rather than a setter; the other members here are get-only.
    /// </summary>
    public bool IsFilled { get; }

    /// <summary>
    /// Gets the logical key for the value axis.
    /// </summary>
    public ValueAxisKey LogicalValueAxisKey { get; } = logicalValueAxisKey;

    /// <summary>
    /// Gets a value indicating whether to show number format using a another data element that shares same data series but not the value axis.
    /// </summary>
    /// <remarks>Can be used in Combined plot.</remarks>
    public bool NumberFormatFromData { get; } = numberFormatFromData;

    /// <summary>
    /// Gets the position of the annotation on the plot area.
    /// </summary>
    public Position Position { get; } = position;

    /// <inheritdoc />
    public ISyntaxNodeProducer Producer { get; } = producer ?? throw new ArgumentNullException(nameof(producer));

    /// <summary>
    /// Gets the key for the value axis.
    /// </summary>
    public ValueAxisKey ValueAxisKey { get; } = valueAxisKey;
}
