/*
 * Lays out a vertical 100% stacked area plot. Each category's values become shares of that
 * category's absolute total, stacked along the horizontal value axis and placed at the category's
 * vertical position. Arrange computes these points once, then turns them into area segments,
 * markers, series labels, per-category total labels and auxiliaries, all gathered in a fresh
 * arrange map that also takes in the incoming map. CalculateMinMax reports the range that the
 * running shares cover. The type holds no state, and callers share the single Instance.
 */
using Dratanor.Library.Geometry;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Rendering;
using Grunt.Chromatics;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering;

public sealed class Stacked100AreaVerticalPlotComponent : IPlotVectorComponent, IPlotValueProvider
{
    /// <summary>
    /// The constructor is private, so this instance is the only one. Every method works only on its
    /// arguments, so it can be shared freely.
    /// </summary>
    public static readonly Stacked100AreaVerticalPlotComponent Instance = new();

    /// <summary>
    /// A tolerance in plot coordinates. Positions or values this close past a limit still count as
    /// inside it.
    /// </summary>
    private const double c_clippingThreshold = 0.000001;
    /// <summary>
    /// The gap placed between the end of a category's stack and its total label.
    /// </summary>
    private const double c_totalLabelMargin = 2;

    private Stacked100AreaVerticalPlotComponent() { }

    public PlotVectorArrangePackage Arrange( PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage )
    {
        // Any other kind of space or vector is returned unchanged, with nothing arranged.
        if( vectorPackage.Space is not VerticalCategoricalPlotSpace space ) { return vectorPackage; }
        if( vectorPackage.PlotVector is not PlotVectorVertical vector ) { return vectorPackage; }
        Rectangle bounds = space.Bounds;
        var plotGuides = new PlotGuides( bounds.Left, space.Origo.X, bounds.Right, PlotCutAway.FromSpace( space ) );
        double originThickness = AxisModule.GetOriginThickness( plotGuides, vector.CategoryAxis, vector.OrigoLine );
        // Points are computed once here and reused below for segments, markers, labels and
        // auxiliaries.
        ValuePointContainerStacked<AreaPoint> allDataPoints = CalculateAllDataPoints( vector, space, plotPackage.Info );
        ImmutableArray<AxisBreakVisual> axisBreakVisuals = vector.GetAxisBreakVisuals();
        ImmutableArray<ImmutableArray<SeriesSegmentData>> seriesSegments = AreaModule.CreateSeries( allDataPoints, space, originThickness, ChartDirection.Vertical );
        // The area element and markers go into a copy of the incoming map. That copy is merged
        // into the new map only after the labels are laid out.
        IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap.Add( new AreaPlotMapElement( seriesSegments, allDataPoints, bounds, plotGuides ) );
        arrangeMap = ArrangeMarkers( arrangeMap, allDataPoints );
        // The result map starts empty so that value labels and data-point elements go in before
        // full series labels. Those series labels are then offset against the labels already
        // placed.
        IPlotArrangeMap map = PlotArrangeMap.Empty;
        IPlotArrangeMap labelMap = SeriesLabelModule.CreateVerticalSeriesLabels( allDataPoints, axisBreakVisuals, plotPackage.Info );
        map = map.Merge( labelMap );
        IPlotArrangeMap essentialMap = allDataPoints.ArrangeMap;
        map = map.Merge( essentialMap );
        map = LayoutFullSeriesLabels( map, seriesSegments, vector, space );
        map = map.Merge( arrangeMap );
        // Total labels are pushed right only after every other element has been merged.
        map = SeriesLabelModule.PushTotalLabels( map, Vector.Right );
        // Auxiliaries run last so they see the complete map.
        map = ArrangeAuxiliaries( map, plotPackage, vectorPackage, allDataPoints );
        return vectorPackage with { ArrangeMap = map };
    }

    /// <summary>
    /// Tracks running sums of signed shares, starting from 0, across each category. For example,
    /// values 3, -1, 2 have an absolute total of 6, giving running sums 0.5, 0.333 and 0.667, so
    /// min stays 0 and max is 0.667. Values -2, -2 give -0.5 and -1, so min is -1 and max is 0.
    /// </summary>
    public (double, double) CalculateMinMax( ICategoricalPlotVector vector )
    {
        double max = 0;
        double min = 0;
        foreach( Category category in vector.Categories )
        {
            double categoryTotal = category.DataPoints.Sum( x => Math.Abs( x.DataPoint ?? 0 ) );
            double accumulated = 0;
            foreach( ChartDataPoint dataPoint in category.DataPoints )
            {
                // Categories whose absolute total is close to zero add nothing, which avoids
                // dividing by zero.
                if( dataPoint.DataPoint.HasValue && !categoryTotal.IsCloseTo( 0 ) )
                {
                    accumulated += dataPoint.DataPoint.Value / categoryTotal;
                    min = Math.Min( min, accumulated );
                    max = Math.Max( max, accumulated );
                }
            }
        }
        // When every category adds nothing, the range falls back to 0..1 so it is never empty.
        if( max.IsCloseTo( 0 ) && min.IsCloseTo( 0 ) ) { max = 1; }
        return (min, max);
    }

    private static IPlotArrangeMap ArrangeAuxiliaries( IPlotArrangeMap arrangeMap, PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage, ValuePointContainerStacked<AreaPoint> valuePoints )
    {
        if( vectorPackage.PlotVector is not ICategoricalPlotVector categoricalVector ) { return arrangeMap; }
        foreach( System.Collections.Generic.IEnumerable<IPlotAuxiliary> auxiliaryCluster in AuxiliaryModule.OrderAndClusterAuxiliaries( categoricalVector ) )
        {
            // Only the first auxiliary of each cluster is dispatched. Types other than the two
            // handled leave the map as it is.
            IPlotAuxiliary element = auxiliaryCluster.FirstOrDefault();
            arrangeMap = element switch
            {
                ValueLineAuxiliary x => ValueLineVerticalComponent.Instance.Arrange( x, plotPackage, vectorPackage, arrangeMap ),
                LevelDifferenceAuxiliary x => LevelDifferenceVerticalComponent.FromAreaPoint( valuePoints ).Arrange( x, plotPackage, vectorPackage, arrangeMap ),
                _ => arrangeMap
            };
        }
        // The container's label map is replaced with the final map, since the function ignores its
        // input.
        valuePoints.ApplyLabelMapChange( _ => arrangeMap );
        return arrangeMap;
    }

    private static IPlotArrangeMap ArrangeMarkers( IPlotArrangeMap arrangeMap, ValuePointContainerStacked<AreaPoint> valuePoints )
    {
        // The first series in the container is skipped. Markers are drawn only for points that are
        // not clipped on the value axis and whose style asks for a marker.
        foreach( SeriesData<AreaPoint> serie in valuePoints.Series.Skip( 1 ) )
        {
            foreach( AreaPoint valuePoint in serie.Values )
            {
                if( valuePoint.ValueClipping == ClippingLocation.None && valuePoint.Style.MarkerKind != MarkerKind.None )
                {
                    arrangeMap = arrangeMap.Add( new AreaMarkerMapElement( valuePoint.Location, valuePoint.Style, valuePoint.NodeKey ) );
                }
            }
        }
        return arrangeMap;
    }

    private static ValuePointContainerStacked<AreaPoint> CalculateAllDataPoints( PlotVectorVertical vector, VerticalCategoricalPlotSpace space, IMatrixInfoProvider info )
    {
        // Points are ordered by their vertical position.
        var container = new ValuePointContainerStacked<AreaPoint>( ValuePointOrderingMode.PositionY );
        // Every category must be a CategoryStacked100, because Cast throws on any other type.
        CategoryStacked100[] categories = vector.Categories.Cast<CategoryStacked100>().ToArray();
        foreach( CategoryStacked100 category in categories )
        {
            int categoryIndex = category.Index;
            double rowTop = info.GetRowTop( categoryIndex );
            double rowBottom = info.GetRowBottom( categoryIndex );
            var cellGuide = new VerticalCellGuides( rowTop, rowBottom, vector.CellMargin );
            // Categories whose row gives invalid cell guides, or that have no position on the
            // category axis, are left out entirely.
            if( !cellGuide.IsValid ) { continue; }
            ClippedPosition? position = space.CategoryAxis.GetUnclippedPosition( categoryIndex );
            if( position is null ) { continue; }
            // The first category anchors its total label at the top and the last at the bottom, so
            // edge labels stay inside the rows. Every other category centres its label.
            VerticalAnchorPoint totalLabelAnchor = VerticalAnchorPoint.Middle;
            if( categoryIndex == 0 ) { totalLabelAnchor = VerticalAnchorPoint.Top; }
            else if( categoryIndex + 1 == categories.Length ) { totalLabelAnchor = VerticalAnchorPoint.Bottom; }
            container = CalculatePointsForCategory( space, position, category, container, totalLabelAnchor );
        }
        return container;
    }

    private static ClippingLocation CalculateClipping( double xPosition, double min, double max )
    {
        // With Left 10 and Right 110, an x of 110.0000005 is not clipped, while 110.01 is clipped
        // at Maximum.
        if( xPosition > max + c_clippingThreshold )
        {
            return ClippingLocation.Maximum;
        }
        if( xPosition < min - c_clippingThreshold )
        {
            return ClippingLocation.Minimum;
        }
        return ClippingLocation.None;
    }

    private static (double xPosition, ClippingLocation) CalculateDataPointLocation( double value, double proportion, double totalWidth, VerticalCategoricalPlotSpace space, SingleValueStack stack )
    {
        // The offset of this point's own share, taken from the value axis.
        var position = (double)space.ValueAxis.CalculateClippedPosition( proportion );
        // The stack mark is read before the push, so the point sits where the earlier shares end.
        // totalWidth converts that mark into a distance.
        double xPosition = space.Origo.X + ( stack.Mark * totalWidth ) + position;
        if( value >= 0 )
        {
            stack.Push( proportion );
        }
        else
        {
            stack.Push( proportion );
        }
        // Clipping is judged against the horizontal bounds of the space, not against the value
        // axis range.
        ClippingLocation clipping = CalculateClipping( xPosition, space.Bounds.Left, space.Bounds.Right );
        return (xPosition, clipping);
    }

    private static ValuePointContainerStacked<AreaPoint> CalculatePointsForCategory( VerticalCategoricalPlotSpace space, ClippedPosition categoryPosition, CategoryStacked100 category, ValuePointContainerStacked<AreaPoint> container, VerticalAnchorPoint totalLabelAnchor )
    {
        // A category with no data points adds nothing, not even the baseline point.
        if( !category.DataPoints.Any() ) { return container; }
        // Shares use the sum of absolute values. For 30, 10 and -20 the total is 60, giving
        // proportions 0.5, 0.167 and -0.333.
        double categoryTotal = category.DataPoints.Sum( v => Math.Abs( v.DataPoint ?? 0 ) );
        var stack = new SingleValueStack();
        // The distance that a share of 1 (100%) spans, used to scale the stack mark.
        double totalWidth = space.ValueAxis.CalculateUnclippedPosition( 1 );
        double dataPoint = 0;
        // A zero-valued baseline point comes first. It has a transparent style, no marker, series
        // and point index -1, and borrows the first data point's syntax path.
        double proportion = categoryTotal.IsCloseTo( 0 ) ? 0 : ( dataPoint / categoryTotal );
        (double xPosition, ClippingLocation valueClipping) = CalculateDataPointLocation( dataPoint, proportion, totalWidth, space, stack );
        var startLocation = new Point( xPosition, categoryPosition.Position );
        var firstStyle = new AreaPlotElementStyle( global::Grunt.Chromatics.Colors.Transparent, MarkerKind.None, global::Grunt.Chromatics.Colors.Transparent, 0, 0, 4 );
        var first = new AreaPoint( startLocation, firstStyle, null, valueClipping, categoryPosition.ClippingLocation, category.Index, -1, -1, category.DataPoints[0].SeriesSyntaxNodePath, 0 );
        container.Add( first );
        IValueAxis valueAxis = space.ValueAxis;
        int pointIndex = 0;
        foreach( ChartDataPoint dataPoint1 in category.DataPoints )
        {
            // Points with no value or without an area style are skipped. They do not advance
            // pointIndex or the stack.
            if( !dataPoint1.DataPoint.HasValue ) { continue; }
            if( dataPoint1.Style is not AreaPlotElementStyle elementStyle ) { continue; }
            dataPoint = dataPoint1.DataPoint.Value;
            proportion = categoryTotal.IsCloseTo( 0 ) ? 0 : ( dataPoint / categoryTotal );
            // Visibility is checked against the mark from before this point's push.
            bool labelIsVisible = SeriesLabelModule.LabelIsVisible( proportion, stack.Mark, valueAxis, dataPoint1.CategoryIndex, space.CategoryAxis );
            (xPosition, valueClipping) = CalculateDataPointLocation( dataPoint, proportion, totalWidth, space, stack );
            ChartLabel? label = labelIsVisible ? dataPoint1.Label : null;
            var point = new AreaPoint( new Point( xPosition, categoryPosition.Position ), elementStyle, label, valueClipping, categoryPosition.ClippingLocation, dataPoint1.CategoryIndex, dataPoint1.SeriesIndex, pointIndex, dataPoint1.SeriesSyntaxNodePath, dataPoint );
            container.Add( point );
            pointIndex++;
        }
        // The final mark gives where the whole stack ends. Dividing by Resolution turns that
        // distance back into value units, so it can be checked against the axis range.
        double x = stack.Mark * totalWidth;
        double v1 = x / valueAxis.Resolution;
        if( category.PositiveTotalChartLabel != null && v1 < valueAxis.MaxValue + c_clippingThreshold && v1 > valueAxis.MinValue - c_clippingThreshold )
        {
            // On a continuous category axis, a category out of bounds gets no total label. Other
            // axis kinds always pass this check.
            if( space.CategoryAxis is not IContinuousCategoryAxis axis || axis.CategoryIsInBounds( category.Index ) )
            {
                ChartLabel totalLabel = category.PositiveTotalChartLabel;
                Size totalSize = totalLabel.Size;
                double totalPositionX = space.Origo.X + x + c_totalLabelMargin;
                double totalPositionY = categoryPosition.Position;
                // A Top anchor keeps the category position as the label's top edge. For a label 12
                // high, Middle raises it by 6 and Bottom by 12.
                switch( totalLabelAnchor )
                {
                    case VerticalAnchorPoint.Middle:
                        totalPositionY -= totalSize.Height / 2;
                        break;
                    case VerticalAnchorPoint.Bottom:
                        totalPositionY -= totalSize.Height;
                        break;
                }
                var totalBounds = new Rectangle( totalPositionX, totalPositionY, totalSize.Width, totalSize.Height );
                LabelMapElement totalLabelMapElement = LabelMapElement.Create( totalLabel, totalBounds );
                container.Add( totalLabelMapElement );
            }
        }
        return container;
    }

    private static IPlotArrangeMap LayoutFullSeriesLabels( IPlotArrangeMap map, ImmutableArray<ImmutableArray<SeriesSegmentData>> seriesSegments, PlotVectorVertical vector, VerticalCategoricalPlotSpace space )
    {
        // Zip pairs each series' segments with the vector's series label and stops at the shorter
        // of the two. Series with no segments or no label are dropped. Labels are placed in
        // descending Bounds.Y order, and each one is added before the next is handled.
        return seriesSegments.Zip( vector.Series, ( a, b ) => (a, b.Label) ).Where( x => x.a.Any() && x.Label != null ).Select( x => (x.a, x.Label) ).Select( x => AreaModule.PlaceFullSeriesLabelVertical( x.a, x.Label, space ) ).OrderByDescending( x => x.Bounds.Y ).Aggregate( map, ( a, x ) =>
            {
                // Labels that are not manual move Up until they clear every LabelMapElement
                // already in the map, including labels placed earlier in this fold.
                if( !x.IsManual ) { x = x.Offset( CollisionModule.OffsetToAvoidCollisions( a, Vector.Up, y => y is LabelMapElement, x.BoundingBox ) ); }
                return a.Add( x );
            } );
    }
}
