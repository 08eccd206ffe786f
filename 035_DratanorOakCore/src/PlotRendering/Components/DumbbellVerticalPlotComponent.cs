/*
 * Lays out a vertical dumbbell plot and answers the axis questions the plot engine asks of it.
 * Arrange walks each dumbbell category whose axis cell is valid, turns its data points into
 * markers at their value position in the middle of the cell, and adds a connector between the
 * points of the connector's max and min series. A single ClippingTracker is threaded through the
 * walk and gathers every clipped marker, and axis clipping is then applied to the result. Labels,
 * series total labels and auxiliary shapes are added after that. The other public methods give the
 * marker overhang beyond the value axis, the axis break and the value range.
 */
using System.Collections.Immutable;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class DumbbellVerticalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderVertical, IPlotValueProvider, IAxisBreakProviderVertical
{
    public static readonly DumbbellVerticalPlotComponent Instance = new();

    private DumbbellVerticalPlotComponent()
    {
    }

    /// <summary>
    /// Builds markers and connectors for every CategoryDumbbell whose cell exists and whose guides
    /// are valid; other categories are skipped without error. Both containers are ordered by
    /// category.
    /// </summary>
    private static (ValuePointContainer<DumbbellPoint> Markers,
                    ValuePointContainer<DumbbellConnector> Connectors,
                    ClippingTracker Tracker) CalculateElementSources(VerticalCategoricalPlotSpace space, PlotVectorVertical vector)
    {
        var markerContainer = new ValuePointContainer<DumbbellPoint>(ValuePointOrderingMode.Category);
        var connectorContainer = new ValuePointContainer<DumbbellConnector>(ValuePointOrderingMode.Category);
        var axis = space.CategoryAxis;
        var clippingTracker = new ClippingTracker();

        foreach (var category in vector.Categories.OfType<CategoryDumbbell>())
        {
            var index = category.Index;
            var cell = axis.GetCell(index);
            if (cell is null)
            {
                continue;
            }

            var top = cell.Start;
            var bottom = cell.End;
            var cellGuides = new VerticalCellGuides(top, bottom, category.Margin);

            if (!cellGuides.IsValid)
            {
                continue;
            }

            (markerContainer, connectorContainer, clippingTracker) = CalculatePointsForCategory(space, category, markerContainer, connectorContainer, cellGuides, clippingTracker);
        }

        return (markerContainer, connectorContainer, clippingTracker);
    }

    /// <summary>
    /// Proposes a break from 0 up to the smallest value, with a fixed size of 25, when every
    /// non-null value is positive and the gap from 0 is wider than 25 units once scaled. For
    /// example, a smallest value of 10 at resolution 3 gives 30 &gt; 25, so the axis breaks over
    /// 0..10.
    /// </summary>
    private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorVertical vector, double resolution, AxisBreakKey key)
    {
        var minimumSize = 25;

        // Any zero or negative value means there is no break. With no values at all, All is true
        // and the size check below decides.
        if (!vector.Categories.SelectMany(c => c.DataPoints).Where(x => x.DataPoint is not null).All(x => x.DataPoint > 0))
        {
            return null;
        }

        // Takes the smallest non-null value of each category, and then the
        // smallest of those. When no category has a value, the result is 0, so no break is made.
        var smallestPointValue = vector.Categories.Where(c => c.DataPoints.Any(p => p.DataPoint is not null)).Select(c => c.DataPoints.Where(x => x.DataPoint is not null).Select(x => x.DataPoint!.Value).Min()).DefaultIfEmpty().Min();
        if (smallestPointValue * resolution > minimumSize)
        {
            return new AxisBreak(key, 0d, smallestPointValue, minimumSize);
        }

        return null;
    }

    /// <summary>
    /// Maps the value to a clipped position; a marker counts as visible only when it is not
    /// clipped. Each clip is recorded in the shared tracker so that ArrangeAxisClipping can draw it
    /// later. Null values become 0 here, but ToModel filters them out before calling.
    /// </summary>
    private static (bool Visible, ClippingLocation Location, double Position) CalculateMarkerPosition(ChartDataPoint dp, VerticalCategoricalPlotSpace space, ClippingTracker clippingTracker)
    {
        var (position, location) = space.ValueClippedPosition(dp.DataPoint.GetValueOrDefault());

        if (location != ClippingLocation.None)
        {
            clippingTracker.RegisterClipping(location);
        }

        return (location == ClippingLocation.None, location, position);
    }

    private static (ValuePointContainer<DumbbellPoint> Markers,
                    ValuePointContainer<DumbbellConnector> Connectors,
                    ClippingTracker Tracker) CalculatePointsForCategory(
        VerticalCategoricalPlotSpace space,
        CategoryDumbbell category,
        ValuePointContainer<DumbbellPoint> markerContainer,
        ValuePointContainer<DumbbellConnector> connectorContainer,
        VerticalCellGuides cellGuides,
        ClippingTracker clippingTracker)
    {
        // A connector needs points from both of its series; FirstOrDefault takes the first point
        // whose path matches. If either point is missing or has no dumbbell style, only the
        // markers are added.
        var connector = category.Connector;

        if (connector is not null)
        {
            var points = category.DataPoints;

            var start = points.Where(x => x.SeriesSyntaxNodePath.Equals(connector.MaxSeries)).FirstOrDefault();
            var end = points.Where(x => x.SeriesSyntaxNodePath.Equals(connector.MinSeries)).FirstOrDefault();

            var startModel = start is not null ? ToModel(start) : null;
            var endModel = end is not null ? ToModel(end) : null;

            if (startModel is not null && endModel is not null)
            {
                var connectorModel = DumbbellConnector.Create(startModel, endModel, endModel.Style, null, ClippingLocation.None, category.Index, connector.Path);
                connectorContainer.Add(connectorModel);
            }
        }

        // Every data point that ToModel accepts becomes a marker, including the two that the
        // connector uses.
        foreach (var dp in category.DataPoints)
        {
            var markerModel = ToModel(dp);
            if (markerModel is not null)
            {
                markerContainer.Add(markerModel);
            }
        }

        return (markerContainer, connectorContainer, clippingTracker);

        DumbbellPoint? ToModel(ChartDataPoint dp)
        {
            // Points without a dumbbell style or without a value produce neither a marker nor a
            // connector end.
            if (dp.Style is not DumbbellPlotElementStyle style || dp.DataPoint is null)
            {
                return null;
            }

            var (visible, location, position) = CalculateMarkerPosition(dp, space, clippingTracker);
            // Clipped markers lose their label.
            var label = visible ? dp.Label : null;

            var topSafe = cellGuides.TopSafe;
            var bottomSafe = cellGuides.BottomSafe;
            // The marker's Y is the midpoint of the cell's safe span, for example TopSafe 100 and
            // BottomSafe 140 give 120; X is the value position.
            var spanGuide = topSafe + (bottomSafe - topSafe) / 2;
            var bounds = new Point(position, spanGuide);
            return new DumbbellPoint(bounds, style, label, location, dp.CategoryIndex, dp.SeriesIndex, dp.SeriesSyntaxNodePath);
        }
    }

    public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
    {
        // Any other space or vector type leaves the package unchanged.
        if (vectorPackage.Space is not VerticalCategoricalPlotSpace space)
        {
            return vectorPackage;
        }

        if (vectorPackage.PlotVector is not PlotVectorVertical vector)
        {
            return vectorPackage;
        }

        var guides = new PlotGuides(space.Bounds.Left, space.Origo.X, space.Bounds.Right, PlotCutAway.FromSpace(space));

        VerticalOriginClipper originClippingSpace = VerticalOriginClipper.Create(
                guides, vector.CategoryAxis, vector.OrigoLine, vector.AxisBreakColor);

        var axisBreakShape = vector.GetAxisBreakVisuals();

        var arrangeMap = vectorPackage.ArrangeMap;

        var (markerContainer, connectorContainer, clippingTracker) = CalculateElementSources(space, vector);

        // The container maps are merged first. Connector elements are then added before marker
        // elements.
        arrangeMap = arrangeMap.Merge(markerContainer.ArrangeMap);
        arrangeMap = arrangeMap.Merge(connectorContainer.ArrangeMap);

        var connectorMapElements = connectorContainer.Series.SelectMany(s => s.Values.Select(DumbbellConnectorMapElement.Create));
        arrangeMap = arrangeMap.AddRange(connectorMapElements);

        var markerMapElements = markerContainer.Series.SelectMany(s => s.Values.Select(DumbbellMarkerMapElement.Create));
        arrangeMap = arrangeMap.AddRange(markerMapElements);

        // Clipping is applied before labels are created, so the labels are built against the
        // clipped model.
        var stackedModel = vector.ArrangeAxisClipping(arrangeMap, clippingTracker, space.Bounds);

        // Create Labels
        var labelElements = DumbbellModule.CreateDataPointLabels(markerMapElements, connectorMapElements, stackedModel);
        stackedModel = stackedModel.AddRange(labelElements);

        // SeriesLabels
        stackedModel = SeriesLabelModule.PushTotalLabels(stackedModel, Vector.Up);

        // Auxiliary Shapes
        stackedModel = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(stackedModel, vectorPackage);

        // Return
        return vectorPackage with { ArrangeMap = stackedModel };
    }

    /// <summary>
    /// Returns how far the outermost markers, with their spacing, reach past the pixel positions of
    /// the axis minimum and maximum. Each side is clamped at 0.
    /// </summary>
    public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
    {
        var slotStart = axis.CalculateUnclippedPosition(axis.MinValue);
        var slotEndPos = axis.CalculateUnclippedPosition(axis.MaxValue);

        // Find how far the outermost markers extend beyond the slot boundaries
        var keep = vector.Categories
            .Select(c => c.DataPoints.MinByWithTies(x => x.DataPoint).FirstOrDefault())
            .ExceptNulls()
            .Select(dp => (Point: dp, Spacing: DumbbellModule.CalculateSpacingForDumbbellPoint(Vector.Left, dp)))
            .Where(x => x.Point.DataPoint is not null)
            .Where(x => x.Spacing is not null)
            .Select(x => (Value: x.Point.DataPoint!.Value, Spacing: x.Spacing!.Value))
            .Select(x => axis.CalculateUnclippedPosition(x.Value) - x.Spacing)
            .DefaultIfEmpty()
            .Min();

        // The mirror case: each category's highest point plus its rightward spacing, keeping the
        // largest result.
        var far = vector.Categories
            .Select(c => c.DataPoints.MaxByWithTies(x => x.DataPoint).FirstOrDefault())
            .ExceptNulls()
            .Select(dp => (Point: dp, Spacing: DumbbellModule.CalculateSpacingForDumbbellPoint(Vector.Right, dp)))
            .Where(x => x.Point.DataPoint is not null)
            .Where(x => x.Spacing is not null)
            .Select(x => (Value: x.Point.DataPoint!.Value, Spacing: x.Spacing!.Value))
            .Select(x => axis.CalculateUnclippedPosition(x.Value) + x.Spacing)
            .DefaultIfEmpty()
            .Max();

        // For example, if slotStart is 50 and keep is 38, the left overhang is 12.
        var ar = Math.Max(0d, slotStart - keep);
        var br = Math.Max(0d, far - slotEndPos);

        return new AuxiliarySpacing(ar, br);
    }

    public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
    {
        // Only the first configured break is used; First throws if the vector has none.
        var axisBreak = vector.AxisBreaks.First();

        switch (axisBreak.State)
        {
            case AxisBreakMode.Legacy:
                return CalculateLegacyAxisBreak(vector, resolution, axisBreak.AxisBreakKey);
            case AxisBreakMode.Manual:
                {
                    // Manual breaks get a minimum size from the matrix info, and the resolver then
                    // places the break using the data range.
                    var minimumSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, axisBreak, ChartDirection.Horizontal);

                    return DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<CategoryStacked>().ToImmutableArray(), axisBreak, resolution, minimumSize, dataMinValue, dataMaxValue);
                }
            default: return null;
        }
    }

    public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector) => PlotComponentResources.CalculateDumbbellMinMax(vector);
}
