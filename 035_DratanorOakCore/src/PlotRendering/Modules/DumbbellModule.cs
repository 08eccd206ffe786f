using System.Collections.Immutable;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
using Dratanor.Oak.Core.PlotRendering.Mapping;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Provides module functionality for dumbbell plot rendering.
/// </summary>
#pragma warning disable CA1005
public static class DumbbellModule
{
    /// <summary>
    /// This margin is added on every side of the label rectangle, and also to the marker size when
    /// computing spacing.
    /// </summary>
    private const double c_labelmargin = 1;

    /// <summary>
    /// Calculates the offset to position a data label relative to its dumbbell marker point.
    /// </summary>
    /// <param name="dir">The normalized direction vector for label placement.</param>
    /// <param name="label">The label whose size is used for offset calculation.</param>
    /// <param name="labelPoint">The point on which the label rectangle is centered.</param>
    /// <param name="style">The dumbbell plot element style containing marker dimensions.</param>
    /// <returns>A vector representing the offset to apply to the label position.</returns>
    public static Vector CalculateLabelOffset(Vector dir, ChartLabel label, Point labelPoint, DumbbellPlotElementStyle style)
    {
        // Only the size of the inflated rectangle is used, so labelPoint has no effect on the
        // result.
        var r = Rectangle.CenteredOn(labelPoint, label.Size).Inflate(c_labelmargin);
        var s = new Vector(r.Width / 2, r.Height / 2);
        var m = new Vector(style.MarkerWidth / 2, style.MarkerHeight / 2);
        // This is a per-component product: half the label plus half the marker along each axis.
        // Example: dir (1,0), a label of 20×10 with the margin, and a 6×6 marker give (13, 0).
        var off = dir * (s + m);
        return off;
    }

    /// <summary>
    /// Calculates the spacing between the dumbbell marker and its label.
    /// </summary>
    /// <param name="direction">The direction vector for label placement.</param>
    /// <param name="dataPoint">The data point containing the dumbbell style and label information.</param>
    /// <returns>The spacing distance as a double, or null if the calculation cannot be performed.</returns>
    /// <remarks>
    /// This method calculates the spacing needed to clear the marker and its label when positioning
    /// dumbbell data point labels. If no label is present, only the marker spacing is considered.
    /// </remarks>
    public static double? CalculateSpacingForDumbbellPoint(Vector direction, ChartDataPoint dataPoint)
    {
        if (dataPoint.Style is not DumbbellPlotElementStyle style)
        {
            return null;
        }

        // The margin is added once per axis here, not on both sides, unlike the Inflate used in
        // CalculateLabelOffset.
        var markerSize = new Vector(c_labelmargin + style.MarkerWidth, c_labelmargin + style.MarkerHeight);

        if (dataPoint.Label == null)
        {
            return (markerSize * direction).Length();
        }

        var labelSize = new Vector(dataPoint.Label.Size.Width, dataPoint.Label.Size.Height);

        return ((markerSize + labelSize) * direction).Length();
    }

    /// <summary>
    /// Creates data point label map elements for dumbbell plot markers.
    /// </summary>
    /// <param name="markers">The collection of dumbbell marker map elements.</param>
    /// <param name="connectors">The collection of dumbbell connector map elements.</param>
    /// <param name="arrangeMap">The plot arrangement map for layout calculations.</param>
    /// <returns>An enumerable collection of <see cref="LabelMapElement"/> instances for data point labels.</returns>
    /// <remarks>
    /// This method processes dumbbell markers and their associated connectors to create positioned labels.
    /// The arrangeMap parameter is prepared for future implementation of connector collision detection
    /// to avoid labels overlapping with connectors.
    /// </remarks>
    public static IEnumerable<LabelMapElement> CreateDataPointLabels(IEnumerable<DumbbellMarkerMapElement> markers, IEnumerable<DumbbellConnectorMapElement> connectors, IPlotArrangeMap arrangeMap)
    {
        /* The plot map approach could be used to ensure a position does not collide with the connector.
         * Currently it searches the connector to get the start and end points, that allows adjustment
         * when label is attached to the first or last marker.
        */
        var connectorSet = connectors.Aggregate(ImmutableDictionary<int, DumbbellConnector>.Empty, (set, cme) => set = set.Add(cme.Connector.CategoryIndex, cme.Connector));

        foreach (var marker in markers)
        {
            // Markers without a connector in their category get no label.
            if (connectorSet.TryGetValue(marker.DataPoint.CategoryIndex, out var connector))
            {
                var lme = CreateDataPointLabel(marker, connector);

                if (lme != null)
                {
                    yield return lme;
                }
            }
        }
    }

    private static Vector CalculateLabelDirection(DumbbellPoint dumbbellPoint, DumbbellConnector connector)
    {
        Vector dir;

        // The marker for the minimum series points back from end to start; every other marker
        // points from start to end.
        if (dumbbellPoint.SeriesIndex == connector.MinSeriesIndex)
        {
            dir = (connector.Start - connector.End).Normalized();
        }
        else
        {
            dir = (connector.End - connector.Start).Normalized();
        }

        // Default vector when first and last series values match
        if (dir == Vector.Zero)
        {
            // Normalizing a zero-length connector leaves a zero vector, so the fallback gives the
            // same result. A label whose offset is zero sits centred on its marker.
            dir = (connector.End - connector.Start).Normalized();
        }

        _ = dumbbellPoint.Label?.LabelPlacement;  // In future use Location label placement to determine alignment from configuration

        return dir;
    }

    private static LabelMapElement CreateDataPointLabel(DumbbellMarkerMapElement marker, DumbbellConnector connector)
    {
        var label = marker.DataPoint.Label;

        if (label == null)
        {
            return null;
        }

        // connectorCenter is computed but not used to position the label.
        var connectorCenter = connector.Start + (connector.End - connector.Start) / 2.0;

        var dir = CalculateLabelDirection(marker.DataPoint, connector);
        var offset = CalculateLabelOffset(dir, label, marker.DataPoint.Location, marker.Style);

        var lme = LabelMapElement.Create(label, marker.DataPoint.Location + offset);

        // If series value is in the middle, mirror the label
        if (marker.DataPoint.SeriesIndex != connector.MaxSeriesIndex && marker.DataPoint.SeriesIndex != connector.MinSeriesIndex)
        {
            // Maybe gets positioned over a connector if offset is horizontal
            var altRect = Rectangle.CenteredOn(marker.DataPoint.Location - offset, label.Size);
            var alternates = FunctionalList.Create<LabelMapElementAlternatePosition>([new LabelMapElementAlternatePosition(altRect, null)]);
            lme = lme.WithAnchoring(lme.LabelAnchoring!, alternates);

            // Maybe it is better to position "outside" the dumbbell in middle of series (above if it rises, below if it falls)
#pragma warning restore CA1005
        }

        return lme;
    }
}
