/*
 * Lays out a radar plot inside the cell area a matrix provides. It takes a radius from the
 * rectangle spanning the first to the last row and column, and builds one value axis from the
 * finite values of all series. It then moves the centre so the bounding box of the category
 * polygon sits in the middle of that area. Every vector control is arranged against the resulting
 * RadarPlotSpace, and Measure asks for no spacing.
 */
using System.Collections.Immutable;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Extensions;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering.Controls;

public sealed class RadarPlotControl : IPlotControl
{
    /// <summary>
    /// Caps the loop in ResolveValueAxis at three rebuilds after the first axis is created.
    /// </summary>
    private const int c_maxAxisRecalculations = 4;

    private readonly IPlot<RadarSpaceDefinition, RadarPlotVector> _plot;
    private readonly ImmutableArray<RadarPlotVectorControl> _vectors;
    
    public RadarPlotControl(IPlot<RadarSpaceDefinition, RadarPlotVector> plot)
    {
        _plot = plot ?? throw new ArgumentNullException(nameof(plot));
        // Holds one control per plot vector, in the plot's order, and Arrange maps over them in
        // that order.
        _vectors = _plot.Vectors.Select(RadarPlotVectorControl.Create).ToImmutableArray();
    }

    public IPlot Plot => _plot;

    public IPlotControlArrangeData Arrange(IMatrixInfoProvider info, object? data)
    {
        var bounds = Rectangle.From([new Point(info.GetColumnLeft(0), info.GetRowTop(0)), 
            new Point(info.GetColumnRight(info.ColumnCount - 1), info.GetRowBottom(info.RowCount - 1))]);
        // Dividing by 2.2 rather than 2 leaves a margin: bounds of 440×300 give a radius of about
        // 136.4, so the web is about 273 across out of 300.
        var radius = Math.Min(bounds.Width, bounds.Height) / 2.2;

        var (dataMin, dataMax) = GetDataRange(_plot);
        var valueAxis = ResolveValueAxis(_plot.SpaceDefinition.ValueAxis, dataMin, dataMax, radius);
        var origo = GetOrigo(bounds, radius);
        var geometry = new RadarPlotSpace(bounds, origo, radius, valueAxis);

        return new PlotControlArrangeData(
            _vectors.Select(x => x.Arrange(new PlotArrangePackage(_plot, info), PlotVectorArrangePackage.Create(
                    space: geometry,
                    plotVector: (RadarPlotVector)x.PlotVector)))
                .ToImmutableArray());
    }

    public SpacingData Measure() => SpacingData.Empty;

    /// <summary>
    /// Builds the category polygon around Point.Zero with the plot's start rotation and measures
    /// its bounding box. The offset of that box from zero is used to shift the centre, because a
    /// rotated polygon is usually not symmetric about its own centre.
    /// </summary>
    private Point GetOrigo(Rectangle bounds, double radius)
    {
        var categoryCount = RadarWebGeometryModule.GetCategoryCount(_plot.Vectors.SelectMany(static v => v.Series));
        // With fewer than three categories there is no polygon to balance, so the plain centre of
        // the bounds is used.
        if (categoryCount < c_minCategoriesForCentering)
        {
            return bounds.Center;
        }

        var startRotation = RadarRotationSteps.AngleDegrees((_plot as RadarPlot)?.StartAngleSteps ?? 0, categoryCount);
        
        var vertices = RadarWebGeometryModule.CreatePolygonVertices(Point.Zero, categoryCount, startRotation, radius);
        var prebaseRectangle = Rectangle.From(vertices.AsSpan());
        
        // If the polygon's box centre lies at (0,10), the origin is the centre of the bounds moved
        // by (0,-10).
        return bounds.Center - (prebaseRectangle.Center - Point.Zero);
    }

    private const int c_minCategoriesForCentering = 3;

    /// <summary>
    /// Uses only values that are present and finite. When Normalize is on, the range collapses to
    /// unit bounds: all negative gives (-1,0), mixed signs give (-1,1), and all positive or empty
    /// gives (0,1).
    /// </summary>
    private static (double Min, double Max) GetDataRange(IPlot<RadarSpaceDefinition, RadarPlotVector> plot)
    {
        var values = plot.Vectors
            .SelectMany(static v => v.Series)
            .SelectMany(static s => s.Points)
            .Select(static p => p.Value)
            .Where(static v => v.HasValue && double.IsFinite(v.Value))
            .Select(static v => v!.Value)
            .ToImmutableArray();
        if (plot is RadarPlot { Normalize: true })
        {
            var hasNegative = values.Any(static value => value < 0);
            var hasPositive = values.Any(static value => value > 0);
            return (hasNegative ? -1 : 0, hasPositive || !hasNegative ? 1 : 0);
        }

        if (values.IsEmpty)
        {
            return (0, 1);
        }

        var (min, max) = values.MinMax();
        // Data that is all near zero would give an empty span, so it falls back to (0,1) like
        // empty data.
        return (min.IsCloseTo(0) && max.IsCloseTo(0)) ? (0, 1) : (min, max);
    }

    private static double CalculateResolution(IValueAxis axis, double radius)
    {
        var range = axis.MaxValue - axis.MinValue;

        // A zero or negative range gives infinite resolution instead of dividing by zero.
        return !range.IsLessThanOrCloseTo(0) ? radius / range : double.PositiveInfinity;
    }

    private static double GetSeedMax(IValueAxisDefinition definition, double dataMax)
    {
        if (definition is LinearValueAxisDefinition { MaxValue.Mode: AxisValueMode.Manual } linear)
        {
            return Math.Max(dataMax, linear.MaxValue.Value);
        }

        return dataMax;
    }

    private static double GetSeedMin(IValueAxisDefinition definition)
    {
        if (definition is LinearValueAxisDefinition { MinValue.Mode: AxisValueMode.Manual } linear
            && !double.IsNaN(linear.MinValue.Value))
        {
            // Taking the minimum with 0 keeps zero on the axis, so a manual minimum above zero has
            // no effect.
            return Math.Min(0d, linear.MinValue.Value);
        }

        return 0d;
    }

    /// <summary>
    /// The seed range always reaches down to 0, and manual bounds can only widen it. The axis is
    /// first built with infinite resolution, then rebuilt with radius ÷ range until that value
    /// stops changing or the cap is reached. Example: with a radius of 100 and an axis from 0 to
    /// 50, the resolution is 2.
    /// </summary>
    public static IValueAxis ResolveValueAxis(IValueAxisDefinition definition, double dataMin, double dataMax,
        double radius)
    {
        var seedMin = Math.Min(GetSeedMin(definition), dataMin);
        var seedMax = GetSeedMax(definition, dataMax);
        var resolution = double.PositiveInfinity;
        var axis = definition.CreateValueAxis(seedMin, seedMax, resolution);

        for (var i = 1; i < c_maxAxisRecalculations; i++)
        {
            var newResoultion = CalculateResolution(axis, radius);
            if (newResoultion.IsCloseTo(resolution))
            {
                break;
            }

            resolution = newResoultion;
            axis = definition.CreateValueAxis(seedMin, seedMax, resolution);
        }

        // The returned axis carries the resolution that matches its final range, even when the
        // loop ended at the cap.
        return axis.WithResolution(CalculateResolution(axis, radius));
    }
}
