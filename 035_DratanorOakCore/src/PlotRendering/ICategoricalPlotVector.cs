/*
 * Holds the data and visual settings of one categorical plot vector. These are its categories,
 * series, auxiliaries and axis breaks; the category axis and the near and far value axis visuals;
 * the gridlines and origin line; the cell margin and the plot configuration. It also arranges axis
 * clipping into an arrange map and computes a cross-dimension span.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Spaces;

namespace Dratanor.Oak.Core.PlotRendering;

public interface ICategoricalPlotVector : IPlotVector<CategoricalPlotSpaceDefinition>
{
    ImmutableArray<IPlotAuxiliary> Auxiliaries { get; }

    ImmutableArray<ModableAxisBreak> AxisBreaks { get; }

    ImmutableArray<Category> Categories { get; }

    ICategoryAxisVisual CategoryAxis { get; }

    GridlineVisual CategoryGridlines { get; }

    Thickness CellMargin { get; }

    /// <summary>
    /// Typed as a Vector here, unlike the ChartDirection enum that map elements such as
    /// ICategoryAxisMapElement carry.
    /// </summary>
    Vector ChartDirection { get; }

    ClippingAxisStyle ClippingAxisStyle { get; }

    GridlineVisual OrigoLine { get; }

    PlotConfiguration PlotConfiguration { get; }

    ImmutableArray<CategoricalSpaceSeries> Series { get; }

    ValueAxisKey ValueAxisKey { get; }

    GridlineVisual ValueGridlines { get; }

    IValueAxisVisual FarValueAxis { get; }

    IValueAxisVisual NearValueAxis { get; }

    /// <summary>
    /// Takes the current map, a ClippingTracker and the bounds rectangle. It returns an
    /// IPlotArrangeMap, so callers carry the returned map forward.
    /// </summary>
    IPlotArrangeMap ArrangeAxisClipping(IPlotArrangeMap map, ClippingTracker tracker, Rectangle bounds);

    int CalculateCrossDimensionSpan();
}
