/*
 * Holds everything needed to lay out a categorical plot whose chart direction points right,
 * including its series, categories, value and category axes, gridlines, axis breaks and optional
 * attributes. Instances come only from Create, which takes the series, categories, auxiliaries and
 * clipping style from a PlotPart and derives a cell margin from the categories' margins. When
 * arranging, ArrangeAxisClipping asks a ClippingTracker whether values were clipped at the minimum
 * or maximum, adds a horizontal clipping line to the map for each clipped end, and records the
 * tracker's locations under this vector's value axis key. The extension class merges the axis
 * break visuals of both value axes into one array.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

/// <summary>
/// Represents a horizontally oriented plot vector.
/// </summary>
public sealed record PlotVectorHorizontal : IPlotVector<CategoricalPlotSpaceDefinition>, ICategoricalPlotVector
{
    /// <summary>
    /// Fixed for this type, so callers that branch on chart direction always treat this vector as
    /// running to the right.
    /// </summary>
    public Vector ChartDirection => Vector.Right;
    public ImmutableArray<IPlotAuxiliary> Auxiliaries { get; }
    public ImmutableArray<IPlotAuxiliaryShape> AuxiliaryShapes { get; }

    /// <summary>
    /// Gets the axis breaks.
    /// </summary>
    public ImmutableArray<ModableAxisBreak> AxisBreaks { get; init; }

    /// <summary>
    /// Gets the plot configuration.
    /// </summary>
    public PlotConfiguration PlotConfiguration { get; }

    public ImmutableArray<Category> Categories { get; }
    public ICategoryAxisVisual CategoryAxis { get; }
    public Thickness CellMargin { get; }
    public ClippingAxisStyle ClippingAxisStyle { get; }
    public GridlineVisual ValueGridlines { get; }
    public GridlineVisual CategoryGridlines { get; }
    public IValueAxisVisual NearValueAxis { get; }
    public GridlineVisual OrigoLine { get; }

    public PlotKind PlotKind { get; }

    public ValueAxisKey ValueAxisKey { get; }

    /// <summary>
    /// Gets the axis break color.
    /// </summary>
    public Color AxisBreakColor { get; init; } = ChartConstants.DefaultAuxiliaryColor;

    /// <summary>
    /// Copied unchanged from the plot part's PrimaryIndex in Create.
    /// </summary>
    public int PrimaryIndex { get; }
    public IValueAxisVisual FarValueAxis { get; }
    public ImmutableArray<CategoricalSpaceSeries> Series { get; }

    /// <summary>
    /// Gets the clustered space between series within a category.
    /// </summary>
    public ModableLength? ClusteredGap { get; }

    /// <summary>
    /// Gets the waterfall chart direction.
    /// </summary>
    public ChartFlowDirection? WaterfallDirection { get; }

    /// <summary>
    /// Private, so every instance is built through Create, which computes the cell margin passed in
    /// last.
    /// </summary>
    private PlotVectorHorizontal(
        ValueAxisKey valueAxisKey,
        int primaryIndex,
        ImmutableArray<CategoricalSpaceSeries> series,
        ImmutableArray<Category> categories,
        IValueAxisVisual leftValueAxis,
        IValueAxisVisual rightValueAxis,
        ICategoryAxisVisual categoryAxis,
        ImmutableArray<IPlotAuxiliary> auxiliaries,
        ImmutableArray<IPlotAuxiliaryShape> auxiliaryShapes,
        PlotKind plotKind,
        ImmutableDictionary<string, object> attributes,
        ClippingAxisStyle clippingAxisStyle,
        GridlineVisual valueGridlines,
        GridlineVisual categoryGridlines,
        GridlineVisual origoline,
        ImmutableArray<ModableAxisBreak> axisBreaks,
        PlotConfiguration plotConfiguration,
        Thickness cellMargin)
    {
        // Optional: stays null when the attributes lack this key, and the stored object must be a
        // ModableLength, because any other type makes the cast throw.
        ClusteredGap = attributes.TryGetValue(
            "Attribute_ClusteredColumn_Gap",
            out var gap) ? (ModableLength?)gap : null;

        // Read the same way as the gap: a missing key gives null, and a stored value that is not a
        // ChartFlowDirection makes the cast throw.
        WaterfallDirection = attributes.TryGetValue(
            "Attribute_Waterfall_Direction",
            out var dir) ? (ChartFlowDirection?)dir : null;

        ValueAxisKey = valueAxisKey;
        PrimaryIndex = primaryIndex;
        Series = series;
        Categories = categories;
        // The left axis is stored as the near value axis and the right axis as the far one.
        NearValueAxis = leftValueAxis;
        FarValueAxis = rightValueAxis;
        CategoryAxis = categoryAxis;
        Auxiliaries = auxiliaries;
        AuxiliaryShapes = auxiliaryShapes;
        PlotKind = plotKind;
        ClippingAxisStyle = clippingAxisStyle;
        ValueGridlines = valueGridlines;
        CategoryGridlines = categoryGridlines;
        OrigoLine = origoline;
        AxisBreaks = axisBreaks;
        PlotConfiguration = plotConfiguration;
        CellMargin = cellMargin;
    }

    /// <summary>
    /// Creates a new horizontal plot vector.
    /// </summary>
    /// <param name="valueAxisKey">The value axis key.</param>
    /// <param name="part">The plot part.</param>
    /// <param name="leftValueAxis">The left value axis.</param>
    /// <param name="rightValueAxis">The right value axis.</param>
    /// <param name="categoryAxis">The to-be used category axis.</param>
    /// <param name="plotKind">The type of plot using this plot vector.</param>
    /// <param name="attributes">The set of attributes useful for handling custom plot kind specifics.</param>
    /// <param name="valueGridlines">The location and styling of the value gridlines.</param>
    /// <param name="categoryGridlines">The location and styling of the category gridlines.</param>
    /// <param name="origoline">The location and styling of the origo-line.</param>
    /// <param name="axisBreaks">The axis breaks.</param>
    /// <param name="plotConfiguration">The plot arrangement configuration.</param>
    /// <returns>A new horizontal plot vector.</returns>
    public static PlotVectorHorizontal Create(ValueAxisKey valueAxisKey,
                                              PlotPart part,
                                              IValueAxisVisual leftValueAxis,
                                              IValueAxisVisual rightValueAxis,
                                              ICategoryAxisVisual categoryAxis,
                                              PlotKind plotKind,
                                              ImmutableDictionary<string, object> attributes,
                                              GridlineVisual valueGridlines,
                                              GridlineVisual categoryGridlines,
                                              GridlineVisual origoline,
                                              ImmutableArray<ModableAxisBreak> axisBreaks,
                                              PlotConfiguration plotConfiguration)
    {
        // want to identify any overlap in category margins so we can snap them
        var topMargin = 0d;
        // Both maxima start at zero, so a part with no categories yields a zero margin.
        var bottomMargin = 0d;

        // Only the largest top and the largest bottom margin survive. For example, categories with
        // top margins 4 and 10 and bottom margins 6 and 2 give 10 and 6.
        foreach (Category category in part.Categories)
        {
            topMargin = Math.Max(topMargin, category.Margin.Top);
            bottomMargin = Math.Max(bottomMargin, category.Margin.Bottom);
        }

        // The two maxima go in as the second and fourth Thickness arguments, with zeros in the
        // first and third.
        return new PlotVectorHorizontal(
            valueAxisKey,
            part.PrimaryIndex,
            part.Series,
            part.Categories,
            leftValueAxis,
            rightValueAxis,
            categoryAxis,
            part.Auxiliaries,
            part.AuxiliaryShapes,
            plotKind,
            attributes,
            part.Clipping,
            valueGridlines,
            categoryGridlines,
            origoline,
            axisBreaks,
            plotConfiguration,
            new Thickness(0d, topMargin, 0d, bottomMargin));
    }

    /// <summary>
    /// The clipping lines are added first, and the map that AddRange returns is the one that then
    /// receives the tracker's clipping locations under ValueAxisKey.
    /// </summary>
    public IPlotArrangeMap ArrangeAxisClipping(
        IPlotArrangeMap map,
        ClippingTracker tracker,
        Rectangle bounds)
    {
        return map
               .AddRange(ArrangeClippingLines(tracker, bounds))
               .WithAxisClipping(ValueAxisKey, tracker.Locations);
    }

    /// <summary>
    /// A lazy iterator that yields nothing, one line or two lines, depending on which ends the
    /// tracker reports as clipped.
    /// </summary>
    private IEnumerable<ClippingLineMapElement> ArrangeClippingLines(
        ClippingTracker tracker,
        Rectangle bounds)
    {
        ClippingAxisStyle style = ClippingAxisStyle;
        // Clipping at the minimum draws a line along the bottom edge of the bounds.
        if (tracker.IsClippedAt(ClippingLocation.Minimum))
        {
            var start = new Point(bounds.Left, bounds.Bottom);
            // Adding the full width moves the stop point from the left edge to the right edge at
            // the same height.
            Point stop = start + new Vector(bounds.Width, 0);

            // A missing value axis contributes a line thickness of 0 instead of failing.
            yield return new ClippingLineMapElement(
                start,
                stop,
                NearValueAxis?.Style.LineThickness ?? 0,
                FarValueAxis?.Style.LineThickness ?? 0,
                style);
        }

        // Checked independently of the minimum, so a vector clipped at both ends gets a bottom
        // line and a top line.
        if (tracker.IsClippedAt(ClippingLocation.Maximum))
        {
            var start = new Point(bounds.Left, bounds.Top);
            Point stop = start + new Vector(bounds.Width, 0);

            yield return new ClippingLineMapElement(
                start,
                stop,
                NearValueAxis?.Style.LineThickness ?? 0,
                FarValueAxis?.Style.LineThickness ?? 0,
                style);
        }
    }

    /// <summary>
    /// Returns the smallest CrossDimensionSpan among the categories, or 1 when there are none. For
    /// example, spans 3, 2 and 4 give 2.
    /// </summary>
    public int CalculateCrossDimensionSpan()
        => Categories.Select(x => x.CrossDimensionSpan).DefaultIfEmpty(1).Min();
}

public static class PlotVectorHorizontalExtensions
{
    public static ImmutableArray<AxisBreakVisual> GetAxisBreakVisuals(
        this PlotVectorHorizontal vector)
    {
        // A missing near axis contributes an empty array.
        ImmutableArray<AxisBreakVisual> nears =
            vector.NearValueAxis?.AxisBreaks ?? ImmutableArray<AxisBreakVisual>.Empty;

        ImmutableArray<AxisBreakVisual> fars =
            vector.FarValueAxis?.AxisBreaks ?? ImmutableArray<AxisBreakVisual>.Empty;

        // Near-axis breaks come first, followed by far-axis breaks. For example, two near breaks
        // and one far break give three entries in that order.
        return nears.AddRange(fars);
    }
}
