/*
 * An immutable record holding what is needed to draw one value-space plot vector: its series,
 * auxiliary shapes, plot kind, four axis visuals, gridlines, origin lines, clipping styles and
 * axis breaks. The constructor copies each argument into a property. Only AxisBreaks also has an
 * init accessor, so a `with` expression can replace the breaks and keep everything else. The
 * extension class gathers the break visuals from all four axes into one array.
 */
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.Plotting;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed record ValueSpaceVector : IPlotVector<ValueSpaceDefinition>
{
    public ValueSpaceVector(
        ImmutableArray<ValueSpaceSeries> series,
        ImmutableArray<IPlotAuxiliaryShape> auxiliaryShapes,
        PlotKind plotKind,
        int primaryIndex,
        IValueAxisVisual leftAxis,
        IValueAxisVisual rightAxis,
        IValueAxisVisual bottomAxis,
        IValueAxisVisual topAxis,
        GridlineVisual horizontalGridlines,
        GridlineVisual verticalGridlines,
        GridlineVisual horizontalOrigoLine,
        GridlineVisual verticalOrigoLine,
        ClippingAxisStyle horizontalClippingAxisStyle,
        ClippingAxisStyle verticalClippingAxisStyle, ImmutableArray<ModableAxisBreak> axisBreaks)
    {
        this.Series = series;
        this.AuxiliaryShapes = auxiliaryShapes;
        this.PlotKind = plotKind;
        this.PrimaryIndex = primaryIndex;
        this.LeftAxis = leftAxis;
        this.RightAxis = rightAxis;
        this.BottomAxis = bottomAxis;
        this.TopAxis = topAxis;
        this.HorizontalGridlines = horizontalGridlines;
        this.VerticalGridlines = verticalGridlines;
        this.HorizontalOrigoLine = horizontalOrigoLine;
        this.VerticalOrigoLine = verticalOrigoLine;
        this.HorizontalClippingAxis = horizontalClippingAxisStyle;
        this.VerticalClippingAxis = verticalClippingAxisStyle;

        // AxisBreaks is the one constructor value that can later be swapped through its init
        // accessor, unlike the get-only properties above.
        this.AxisBreaks = axisBreaks;
    }

    public ImmutableArray<IPlotAuxiliaryShape> AuxiliaryShapes { get; }

    /// <summary>
    /// Settable through `with`, e.g. `vector with { AxisBreaks = newBreaks }`, which copies the
    /// other properties unchanged.
    /// </summary>
    public ImmutableArray<ModableAxisBreak> AxisBreaks { get; init; }

    public IValueAxisVisual BottomAxis { get; }

    public ClippingAxisStyle HorizontalClippingAxis { get; }

    public GridlineVisual HorizontalGridlines { get; }

    public GridlineVisual HorizontalOrigoLine { get; }

    public IValueAxisVisual LeftAxis { get; }

    public PlotKind PlotKind { get; }

    public int PrimaryIndex { get; }

    public IValueAxisVisual RightAxis { get; }

    public ImmutableArray<ValueSpaceSeries> Series { get; }

    public IValueAxisVisual TopAxis { get; }

    public ClippingAxisStyle VerticalClippingAxis { get; }

    public GridlineVisual VerticalGridlines { get; }

    public GridlineVisual VerticalOrigoLine { get; }
}

public static class ValueSpaceVectorExtensions
{
    /// <summary>
    /// Concatenates the four axes' break visuals in a fixed order: bottom, top, left, then right.
    /// </summary>
    public static ImmutableArray<AxisBreakVisual> GetAxisBreakVisuals(this ValueSpaceVector vector)
    {
        // A null axis adds an empty array, so a vector with only some axes still concatenates
        // without a null check at each AddRange.
        var bottom = vector.BottomAxis?.AxisBreaks ?? ImmutableArray<AxisBreakVisual>.Empty;
        var top = vector.TopAxis?.AxisBreaks ?? ImmutableArray<AxisBreakVisual>.Empty;
        var left = vector.LeftAxis?.AxisBreaks ?? ImmutableArray<AxisBreakVisual>.Empty;
        var right = vector.RightAxis?.AxisBreaks ?? ImmutableArray<AxisBreakVisual>.Empty;

        // Each AddRange returns a new array. For example, bottom with 1 break, top with 0, left
        // with 2 and right with 1 gives 4 visuals: the bottom one first, then the two left ones,
        // then the right one.
        var collection = bottom.AddRange(top);
        collection = collection.AddRange(left);
        
        return collection.AddRange(right);
    }
}
