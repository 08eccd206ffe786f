using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Oak.Core.Calculations;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering.Modules;

/// <summary>
/// Caches per-category signed absolute-max scales for a single radar render dispatch.
/// </summary>
/// <remarks>
/// Instantiate once per render dispatch; the scales are derived from the
/// <see cref="IPlot{TSpace, TVector}"/> passed to <see cref="Create"/>.
/// </remarks>
public sealed class RadarNormalization
{
    #region Constructors

    /// <summary>
    /// Initialises a new instance of the <see cref="RadarNormalization"/> class.
    /// </summary>
    /// <param name="scales">Pre-computed per-category scales keyed by CategoryIndex.</param>
    private RadarNormalization(ImmutableDictionary<int, SignedAbsoluteMaxScale> scales)
    {
        _scales = scales;
    }

    #endregion Constructors

    #region Public

    /// <summary>
    /// Builds normalisation state from a radar plot by grouping finite point values by
    /// CategoryIndex and computing a signed absolute-max scale per group.
    /// </summary>
    /// <param name="plot">The radar plot to derive scales from.</param>
    /// <returns>A new <see cref="RadarNormalization"/> for this dispatch.</returns>
    public static RadarNormalization Create(IPlot<RadarSpaceDefinition, RadarPlotVector> plot)
    {
        // Absent and non-finite values are dropped before grouping, so a NaN or infinity never
        // widens a category's scale, and a category whose values are all dropped gets no entry.
        var normalize = plot.Vectors
            .SelectMany(vector => vector.Series)
            .SelectMany(series => series.Points)
            .Where(point => point.Value is { } value && double.IsFinite(value))
            .GroupBy(point => point.CategoryIndex)
            .ToImmutableDictionary(
                group => group.Key,
                group => SignedAbsoluteMaxScale.Create(group.Select(point => point.Value!.Value)));

        // The dictionary is built once here; later lookups read it without recomputing the scales.
        return new RadarNormalization(normalize);
    }

    /// <summary>
    /// Normalises the coordinate value of a <see cref="RadarDataPoint"/> using the
    /// scale for its CategoryIndex.
    /// </summary>
    /// <param name="point">The point to normalise.</param>
    /// <returns>
    /// The normalised value, <c>0</c> when no scale exists for the category, or
    /// <c>null</c> when the point value is absent or non-finite.
    /// </returns>
    public double? GetCoordinateValue(RadarDataPoint point)
    {
        // This repeats the filter used in Create, so every value that reaches a scale here was
        // eligible to shape that scale.
        if (point.Value is not { } value || !double.IsFinite(value))
        {
            return null;
        }

        // A category with no scale has no finite values in the plot used by Create, so its points
        // sit at the centre.
        return _scales.TryGetValue(point.CategoryIndex, out var scale)
            ? scale.Normalize(value)
            : 0.0;
    }

    #endregion Public

    #region Private

    private readonly ImmutableDictionary<int, SignedAbsoluteMaxScale> _scales;

    #endregion Private
}
