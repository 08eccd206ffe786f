/*
 * Lays out a vertical funnel: each category row gets one bar per non-negative value, centred
 * horizontally on the middle of the plot bounds. Its width is the value times the axis resolution
 * and its height is a fixed 20 units, placed in the middle of the row. All bars go into one
 * FunnelPlotMapElement, and their labels are merged in afterwards. The value range comes from the
 * stacked min/max calculation.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class FunnelVerticalPlotComponent : IPlotVectorComponent, IPlotValueProvider
{
    public static readonly FunnelVerticalPlotComponent Instance = new();

    private FunnelVerticalPlotComponent()
    {
    }

    /// <summary>
    /// Row top and bottom come from the matrix info by category index, not from the value axis, and
    /// every category is visited.
    /// </summary>
    private static ValuePointContainer<FunnelValuePoint> CalculateAllPoints(IMatrixInfoProvider info, double resolution, PlotGuides plotGuides, PlotVectorVertical vector)
    {
        var container = new ValuePointContainer<FunnelValuePoint>(ValuePointOrderingMode.Category);

        foreach (var category in vector.Categories)
        {
            var index = category.Index;
            var top = info.GetRowTop(index);
            var bottom = info.GetRowBottom(index);
            var cellGuides = new VerticalCellGuides(top, bottom, category.Margin);

            container = CalculatePointsForCategory(resolution, plotGuides, cellGuides, category, container);
        }

        return container;
    }

    private static ValuePointContainer<FunnelValuePoint> CalculatePointsForCategory(double resolution, PlotGuides plotGuides, VerticalCellGuides cellGuides, Category category, ValuePointContainer<FunnelValuePoint> container)
    {
        // The bar band is centred in the row, for example top 100 and bottom 140 give a band from
        // 110 to 130.
        var spanSize = 20.0d;
        var spanGuide = cellGuides.Top + ((cellGuides.Bottom - cellGuides.Top - spanSize) / 2);

        foreach (var dp in category.DataPoints)
        {
            // Null and negative values produce no bar.
            if (dp.DataPoint is not null && dp.DataPoint >= 0)
            {
                if (dp.DataPoint is not null)
                {
                    var width = dp.DataPoint.Value * resolution;

                    // The bar is centred on the origin, for example value 50 at resolution 2 is
                    // 100 wide, so with the origin at 300 it starts at 250.
                    var x = plotGuides.Origin - (width / 2d);

                    var size = new Rectangle(x, spanGuide, width, spanSize);

                    // The cast throws unless the point carries a FunnelPlotElementStyle.
                    var style = (FunnelPlotElementStyle)dp.Style!;

                    var funnelValuePoint = new FunnelValuePoint(size, style, dp.Label, dp.CategoryIndex, dp.SeriesIndex, dp.SeriesSyntaxNodePath, dp.DataPoint.Value);

                    container.Add(funnelValuePoint);
                }
            }
        }

        return container;
    }

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        if (vectorPackage.Space is not VerticalCategoricalPlotSpace space)
        {
            return vectorPackage;
        }

        if (vectorPackage.PlotVector is not PlotVectorVertical vector)
        {
            return vectorPackage;
        }

        var bounds = space.Bounds;

        var arrangeMap = vectorPackage.ArrangeMap;
        // The origin is the horizontal centre of the plot bounds, so the bars narrow symmetrically
        // toward it.
        var plotGuides = new PlotGuides(bounds.Left, space.Bounds.CenterX, bounds.Right, PlotCutAway.FromSpace(space));
        var resolution = space.ValueAxis.Resolution;
        var funnelValueModel = CalculateAllPoints(plotPackage.Info, resolution, plotGuides, vector);

        arrangeMap = arrangeMap.Add(new FunnelPlotMapElement(funnelValueModel, plotGuides));

        IPlotArrangeMap labelMapElement = PlotArrangeMap.Empty;

        var labels = funnelValueModel.Series
            .SelectMany(x => x.Values)
            .Where(x => x.Label is not null);

        // make sure to put labels above all other shapes
        foreach (var item in labels)
        {
            var label = item.Label;
            if (label is null)
            {
                continue;
            }

            // Labels are centred horizontally on the bar, and their vertical anchor comes from the
            // label placement and the bar's value. A null result is dropped.
            var pointLabel = Modules.LabelMapElementModule.CreateLabelPoint(label, item.Bounds, HorizontalAnchorPoint.Center, LabelHorizontalComponent.ToVerticalAnchorPoint(label.LabelPlacement, item.Value), Thickness.Zero);

            if (pointLabel is not null)
            {
                labelMapElement = labelMapElement.Add(pointLabel);
            }
        }

        // Labels are merged after the existing shapes, so labels end up above the bars.
        arrangeMap = arrangeMap.Merge(labelMapElement);

        return vectorPackage with { ArrangeMap = arrangeMap };
    }

    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector) => PlotComponentResources.CalculateStackedMinMax(vector);
}
