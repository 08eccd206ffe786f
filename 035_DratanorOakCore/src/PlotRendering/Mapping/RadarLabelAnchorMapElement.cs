using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.PlotRendering.Mapping;

/// <summary>
/// A zero-size anchor for a spoke-end value label: locates a label at its spoke end without
/// contributing render artifacts. Identification (<see cref="DataPointNodePath"/> +
/// <see cref="SeriesKey"/>) lets an anchor be matched to its label.
/// </summary>
public sealed class RadarLabelAnchorMapElement : ICollidablePlotElement
{
    /// <summary>
    /// A zero-size box at the label's <b>display</b> vertex.
    /// </summary>
    public Rectangle BoundingBox =>
        Rectangle.CenteredOn(DisplayVertex, Size.Empty);

    /// <summary>
    /// The single primitive has zero size, so picking it needs a point exactly on DisplayVertex.
    /// </summary>
    public IEnumerable<Rectangle> Primitives
    {
        get { yield return BoundingBox; }
    }
    public RadarLabelAnchorMapElement(
        ISyntaxNodePath labelNodePath,
        ISyntaxNodePath dataPointNodePath,
        SeriesKey? seriesKey,
        StructureDimensionKey? categoryKey,
        Point center,
        Vector spokeDirection,
        double displayRadius,
        Point displayVertex)
    {
        // Both syntax paths are required; the series and category keys may be null.
        LabelNodePath = labelNodePath
                        ?? throw new ArgumentNullException(nameof(labelNodePath));
        DataPointNodePath = dataPointNodePath
                            ?? throw new ArgumentNullException(nameof(dataPointNodePath));
        SeriesKey = seriesKey;
        CategoryKey = categoryKey;
        Center = center;
        SpokeDirection = spokeDirection;
        DisplayRadius = displayRadius;
        DisplayVertex = displayVertex;
    }

    /// <summary>
    /// The data point's display radial distance from the center.
    /// </summary>
    public double DisplayRadius { get; }

    public ISyntaxNodePath DataPointNodePath { get; }

    /// <summary>
    /// The label-anchor target: the data point's display vertex, around which
    /// <see cref="BoundingBox"/> is centered.
    /// </summary>
    public Point DisplayVertex { get; }
    public ISyntaxNodePath LabelNodePath { get; }
    public SeriesKey? SeriesKey { get; }
    public StructureDimensionKey? CategoryKey { get; }
    public Point Center { get; }
    public Vector SpokeDirection { get; }

    /// <summary>
    /// Identity comparison, so two anchors built from the same inputs are still different elements.
    /// </summary>
    public bool IsSame(ICollidablePlotElement other)
    {
        return ReferenceEquals(other, this);
    }
}
