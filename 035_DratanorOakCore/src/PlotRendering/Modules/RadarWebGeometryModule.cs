using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Provides stateless helpers for radar web geometry.
/// </summary>
public static class RadarWebGeometryModule
{
    #region Public

    /// <summary>
    /// Returns the number of categories derived from the maximum
    /// <see cref="RadarDataPoint.CategoryIndex"/> found in <paramref name="series"/>.
    /// </summary>
    /// <param name="series">The series collection to inspect.</param>
    /// <returns>Category count, or <c>0</c> when <paramref name="series"/> is empty.</returns>
    public static int GetCategoryCount(IEnumerable<RadarSeries> series)
    {
        // The count is the highest index plus one, not the number of distinct indices: indices 0,
        // 2 and 5 give 6. The -1 default makes an empty input give 0.
        return series
            .SelectMany(s => s.Points)
            .Select(p => p.CategoryIndex)
            .DefaultIfEmpty(-1)
            .Max() + 1;
    }

    /// <summary>
    /// Gets the unit direction vector of the spoke at <paramref name="categoryIndex"/>:
    /// <c>Vector.DirectionFromEuler(startAngle + categoryIndex * (360/count) - 90)</c>.
    /// </summary>
    /// <param name="categoryIndex">The spoke's zero-based category index.</param>
    /// <param name="categoryCount">Total number of categories.</param>
    /// <param name="startAngleDegrees">Clockwise rotation applied to all spokes in degrees.</param>
    /// <returns>The unit direction vector of the spoke.</returns>
    public static Vector GetSpokeDirection(int categoryIndex, int categoryCount, double startAngleDegrees)
    {
        // Subtracting 90 puts spoke 0 straight up when the start angle is zero. With 4 categories,
        // index 1 is at 0 + 90 - 90 = 0 degrees. A category count of zero divides to infinity and
        // yields a non-finite angle.
        var angle = startAngleDegrees + (categoryIndex * (360.0 / categoryCount)) - 90.0;
        return Vector.DirectionFromEuler(angle);
    }

    /// <summary>
    /// Gets the unit direction vector to the <b>midpoint</b> between spoke
    /// <paramref name="categoryIndex"/> and the next (wrapping) spoke.
    /// </summary>
    /// <param name="categoryIndex">The leading spoke's zero-based category index.</param>
    /// <param name="categoryCount">Total number of categories.</param>
    /// <param name="startAngleDegrees">Clockwise rotation applied to all spokes in degrees.</param>
    /// <returns>The unit direction vector to the midpoint.</returns>
    public static Vector GetMidSpokeDirection(int categoryIndex, int categoryCount, double startAngleDegrees)
    {
        // This is the spoke angle plus half a step: with 4 categories, index 0 lies at 45 - 90 =
        // -45 degrees, halfway between spoke 0 and spoke 1.
        var angle = startAngleDegrees + ((categoryIndex + 0.5) * (360.0 / categoryCount)) - 90.0;
        return Vector.DirectionFromEuler(angle);
    }

    /// <summary>
    /// Returns the index of the mid-spoke (between spoke <c>i</c> and spoke <c>i+1</c>)
    /// whose angle in [0, 360) is smallest.
    /// </summary>
    /// <param name="categoryCount">Total number of categories.</param>
    /// <param name="startAngleDegrees">Clockwise rotation by which all spokes are offset.</param>
    /// <returns>The zero-based index of the mid-spoke with the smallest normalised angle.</returns>
    public static int GetFirstMidSpokeIndex(int categoryCount, double startAngleDegrees)
    {
        var firstIndex = 0;
        var minNormalized = double.PositiveInfinity;
        // Clamping to at least 1 keeps the loop and the division defined when the count is zero or
        // negative, so index 0 is returned.
        for (var i = 0; i < Math.Max(1, categoryCount); i++)
        {
            // No -90 shift is applied here, so the ranking uses angles measured from the start
            // angle's frame, unlike the direction helpers.
            var raw = startAngleDegrees + ((i + 0.5) * (360.0 / Math.Max(1, categoryCount)));
            // The double modulo maps negative angles into [0, 360); for example -45 becomes 315.
            var normalized = ((raw % 360.0) + 360.0) % 360.0;
            // Values a hair below 360 from rounding are folded to 0 so they rank first instead of
            // last.
            if (normalized > 359.999999) normalized = 0.0;
            // The 1e-6 tolerance keeps the earlier index when two angles are practically equal.
            if (normalized < minNormalized - 1e-6)
            {
                minNormalized = normalized;
                firstIndex = i;
            }
        }

        return firstIndex;
    }

    /// <summary>
    /// Gets the data-space point along the spoke at <paramref name="categoryIndex"/>
    /// located <paramref name="distance"/> units from the plot origin.
    /// </summary>
    /// <param name="center">The plot origin in data space.</param>
    /// <param name="categoryIndex">The spoke's zero-based category index.</param>
    /// <param name="categoryCount">Total number of categories.</param>
    /// <param name="startAngleDegrees">Clockwise rotation applied to all spokes in degrees.</param>
    /// <param name="distance">Distance from the origin in data units.</param>
    /// <returns>The point along the spoke at the given distance.</returns>
    public static Point GetSpokePoint(Point center, int categoryIndex, int categoryCount, double startAngleDegrees, double distance)
    {
        return center + GetSpokeDirection(categoryIndex, categoryCount, startAngleDegrees) * distance;
    }

    /// <summary>
    /// Builds the polygon vertex array for one series at outer radius
    /// <paramref name="distance"/>. Vertex i is at spoke i's data-space position.
    /// The caller is responsible for closing the polygon when rendering as a line.
    /// </summary>
    /// <param name="center">The plot origin in data space.</param>
    /// <param name="categoryCount">Total number of categories.</param>
    /// <param name="startAngleDegrees">Clockwise rotation applied to all spokes in degrees.</param>
    /// <param name="distance">Distance from the origin to each vertex in data units.</param>
    /// <returns>An immutable array of polygon vertices in data space.</returns>
    public static ImmutableArray<Point> CreatePolygonVertices(Point center, int categoryCount, double startAngleDegrees, double distance)
    {
        // The capacity equals the final count, which MoveToImmutable requires; adding any other
        // number of items would make it throw.
        var builder = ImmutableArray.CreateBuilder<Point>(categoryCount);
        // No closing vertex is added, so the array holds exactly one point per category.
        for (var i = 0; i < categoryCount; i++)
        {
            builder.Add(GetSpokePoint(center, i, categoryCount, startAngleDegrees, distance));
        }

        return builder.MoveToImmutable();
    }

    #endregion Public
}
