/*
 * Describes one radar vector: its series, auxiliary shapes, category labels and value lines, plus
 * optional visuals for rings, spokes, the origin line, the origin fill and the value axis. The
 * constructor turns omitted category labels and value lines into empty arrays, and a missing
 * clipping style into ClippingAxisStyle.None. Readers of those three properties never see a
 * default array or null.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Spaces;
using Dratanor.Oak.Core.Plotting;
using Grunt.Chromatics;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class RadarPlotVector : IPlotVector<RadarSpaceDefinition>
{
    public RadarPlotVector(ImmutableArray<RadarSeries> series, ImmutableArray<IPlotAuxiliaryShape> auxiliaryShapes,
        int primaryIndex, IValueAxisVisual valueAxisVisual,
        ImmutableArray<ChartLabel> categoryLabels = default, GridlineVisual? ringVisual = null,
        GridlineVisual? spokeVisual = null, GridlineVisual? origoLineVisual = null,
        ImmutableArray<ValueLineAuxiliary> valueLines = default, ClippingAxisStyle? clippingAxisStyle = null,
        Color? origoFillColor = null)
    {
        OrigoFillColor = origoFillColor;
        Series = series;
        AuxiliaryShapes = auxiliaryShapes;
        PrimaryIndex = primaryIndex;
        ValueAxisVisual = valueAxisVisual;
        // A default ImmutableArray throws when enumerated, hence the swap to Empty. Series and
        // AuxiliaryShapes get no such treatment and are stored as passed.
        CategoryLabels = categoryLabels.IsDefault ? ImmutableArray<ChartLabel>.Empty : categoryLabels;
        RingVisual = ringVisual;
        SpokeVisual = spokeVisual;
        OrigoLineVisual = origoLineVisual;
        ValueLines = valueLines.IsDefault ? ImmutableArray<ValueLineAuxiliary>.Empty : valueLines;
        ClippingAxisStyle = clippingAxisStyle ?? ClippingAxisStyle.None;
    }

    public ImmutableArray<IPlotAuxiliaryShape> AuxiliaryShapes { get; }

    public ClippingAxisStyle ClippingAxisStyle { get; }

    public ImmutableArray<ValueLineAuxiliary> ValueLines { get; }

    public ImmutableArray<ChartLabel> CategoryLabels { get; }

    /// <summary>
    /// Fixed for every instance, so the vector always reports itself as a radar plot.
    /// </summary>
    public PlotKind PlotKind { get; } = PlotKind.Radar;

    public int PrimaryIndex { get; }

    public GridlineVisual? OrigoLineVisual { get; }

    public Color? OrigoFillColor { get; }

    public GridlineVisual? RingVisual { get; }

    public ImmutableArray<RadarSeries> Series { get; }

    public GridlineVisual? SpokeVisual { get; }

    public IValueAxisVisual ValueAxisVisual { get; }
}
