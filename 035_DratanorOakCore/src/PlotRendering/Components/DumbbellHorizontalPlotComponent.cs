/*
 * Lays out a horizontal dumbbell chart. Arrange checks the plot space and vector types, then
 * builds marker and connector points for each dumbbell category through CalculateElementSources
 * and CalculatePointsForCategory. It adds those points to the arrange map, then the axis clipping
 * elements, labels and auxiliary shapes. One ClippingTracker is passed through point creation and
 * read afterwards by ArrangeAxisClipping, so clipping must be registered before that step runs.
 * The component also reports how much room marker extents need beyond the value axis, chooses an
 * axis break by mode and delegates min/max calculation; it holds no instance state.
 */
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering.Axes;
using Dratanor.Oak.Core.PlotRendering.ChartElementStyles;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.Plotting;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.PlotRendering.Components;

public sealed class DumbbellHorizontalPlotComponent : IPlotVectorComponent, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
{
	/// <summary>
	/// Private so that callers use the shared Instance.
	/// </summary>
	private DumbbellHorizontalPlotComponent()
	{
	}

	/// <summary>
	/// Both containers and the tracker are filled in place; only categories of type
	/// CategoryDumbbell are processed, so other category kinds produce no points.
	/// </summary>
	private static (ValuePointContainer<DumbbellPoint> MarkerContainer, ValuePointContainer<DumbbellConnector> ConnectorContainer, ClippingTracker ClippingTracker) CalculateElementSources(HorizontalCategoricalPlotSpace space, PlotVectorHorizontal vector)
	{
		ValuePointContainer<DumbbellPoint> markerContainer = new ValuePointContainer<DumbbellPoint>(ValuePointOrderingMode.Category);
		ValuePointContainer<DumbbellConnector> connectorContainer = new ValuePointContainer<DumbbellConnector>(ValuePointOrderingMode.Category);

		var categoryAxis = space.CategoryAxis;
		ClippingTracker clippingTracker = new ClippingTracker();

		foreach (var category in vector.Categories.OfType<CategoryDumbbell>())
		{
			var categoryIndex = category.Index;
			var cell = categoryAxis.GetCell(categoryIndex);
			// A category with no cell on the category axis is skipped entirely, including its
			// connector.
			if (cell == null)
				continue;

			var cellStart = cell.Start;
			var cellEnd = cell.End;
			HorizontalCellGuides cellGuides = new HorizontalCellGuides(cellStart, cellEnd, category.Margin);
			// A cell whose margins leave no usable span is skipped as well.
			if (!cellGuides.IsValid)
				continue;

			(markerContainer, connectorContainer, clippingTracker) = CalculatePointsForCategory(space, category, markerContainer, connectorContainer, cellGuides, clippingTracker);
		}
		return (markerContainer, connectorContainer, clippingTracker);
	}

	/// <summary>
	/// Returns null unless every valued point is positive. With no valued points, All is true and
	/// the border falls back to 0, so 0 * resolution never exceeds minSize and the result is null.
	/// Example: smallest value 40 at resolution 1 gives 40 &gt; 25, so a break from 0 to 40 with
	/// size 25 is returned.
	/// </summary>
	private static AxisBreak? CalculateLegacyAxisBreak(PlotVectorHorizontal vector, double resolution, Dratanor.Oak.Core.Plotting.AxisBreakKey key)
	{
		int minSize = 25;

		var borderPoints = vector.Categories.SelectMany(c => c.DataPoints).Where(x => x.DataPoint.HasValue);

		if (!borderPoints.All(x => x.DataPoint!.Value > 0))
			return null;

		// Takes the smallest valued point of each category, then the minimum of
		// those across categories.
		var borderValue = vector.Categories
			.Where(c => c.DataPoints.Any(p => p.DataPoint.HasValue))
			.Select(c => c.DataPoints.Where(x => x.DataPoint.HasValue).Select(x => x.DataPoint!.Value).Min())
			.DefaultIfEmpty(0)
			.Min();

		if (borderValue * resolution > minSize)
			return new AxisBreak(key, 0, borderValue, minSize);

		return null;
	}

	/// <summary>
	/// The point's value must already be non-null. A clipped point is still positioned at the
	/// clipped coordinate, but shouldRender is false, which callers use to drop its label.
	/// </summary>
	private static (bool shouldRender, ClippingLocation clippingLocation, double clippedPosition) CalculateMarkerPosition(ChartDataPoint dp, HorizontalCategoricalPlotSpace space, ClippingTracker clippingTracker)
	{
		var (clippedPosition, clippingLocation) = space.ValueClippedPosition(dp.DataPoint!.Value);
		if (clippingLocation != ClippingLocation.None)
			clippingTracker.RegisterClipping(clippingLocation);
		return (clippingLocation == ClippingLocation.None, clippingLocation, clippedPosition);
	}

	/// <summary>
	/// The connector is added only when both of its series resolve to styled points with values;
	/// markers are then added for every data point that has a DumbbellPlotElementStyle and a value.
	/// </summary>
	private static (ValuePointContainer<DumbbellPoint> markerContainer, ValuePointContainer<DumbbellConnector> connectorContainer, ClippingTracker clippingTracker) CalculatePointsForCategory(HorizontalCategoricalPlotSpace space, CategoryDumbbell category, ValuePointContainer<DumbbellPoint> markerContainer, ValuePointContainer<DumbbellConnector> connectorContainer, HorizontalCellGuides cellGuides, ClippingTracker clippingTracker)
	{
		var connector = category.Connector;
		if (connector != null)
		{
			var minDp = category.DataPoints.Where(x => x.SeriesSyntaxNodePath.Equals(connector.MaxSeries)).FirstOrDefault();
			var maxDp = category.DataPoints.Where(x => x.SeriesSyntaxNodePath.Equals(connector.MinSeries)).FirstOrDefault();

			var minPoint = minDp == null ? null : CreatePointFromChartDataPoint(minDp);
			var maxPoint = maxDp == null ? null : CreatePointFromChartDataPoint(maxDp);

			if (minPoint != null && maxPoint != null)
			{
				// The connector takes its style from the second endpoint.
				var conn = DumbbellConnector.Create(minPoint, maxPoint, maxPoint.Style, null, ClippingLocation.None, category.Index, connector.Path);
				connectorContainer.Add(conn);
			}
		}

		foreach (ChartDataPoint dp in category.DataPoints)
		{
			var point = CreatePointFromChartDataPoint(dp);
			if (point != null)
			{
				markerContainer.Add(point);
			}
		}
		return (markerContainer, connectorContainer, clippingTracker);

		// Returns null for unstyled or empty points, so such points produce neither a marker nor a
		// connector end.
		DumbbellPoint? CreatePointFromChartDataPoint(ChartDataPoint dp)
		{
			if (dp.Style is not DumbbellPlotElementStyle style || !dp.DataPoint.HasValue)
				return null;

			// Calculate position and check if visible in space
			(bool shouldRender, ClippingLocation clippingLocation, double clippedPosition) = CalculateMarkerPosition(dp, space, clippingTracker);

			// Calculate on/outside using clipped position
			ChartLabel? l = shouldRender ? dp.Label : null;

			// Markers sit at the middle of the safe span: LeftSafe 10 and RightSafe 30 give 20.
			var centerX = cellGuides.LeftSafe + (cellGuides.RightSafe - cellGuides.LeftSafe) / 2;

			return new DumbbellPoint(
				new Point(centerX, clippedPosition),
				style,
				l,
				clippingLocation,
				dp.CategoryIndex,
				dp.SeriesIndex,
				dp.SeriesSyntaxNodePath
			);
		}
	}

	/// <summary>
	/// Leaves the package unchanged if the space or vector is not the horizontal categorical kind.
	/// </summary>
	public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
	{
		if (vectorPackage.Space is not HorizontalCategoricalPlotSpace space)
			return vectorPackage;

		if (vectorPackage.PlotVector is not PlotVectorHorizontal vector)
			return vectorPackage;

		HorizontalOriginClipper.Create(new PlotGuides(space.Bounds.Bottom, space.Origo.Y, space.Bounds.Top, PlotCutAway.FromSpace(space)), vector.CategoryAxis, vector.OrigoLine, vector.AxisBreakColor);

		vector.GetAxisBreakVisuals();

		var map = vectorPackage.ArrangeMap;

		var (markerContainer, connectorContainer, clippingTracker) = CalculateElementSources(space, vector);

		map = map.Merge(markerContainer.ArrangeMap);
		map = map.Merge(connectorContainer.ArrangeMap);

		var dumbbellConnectorMapElements = connectorContainer.Series.SelectMany(s => s.Values.Select(DumbbellConnectorMapElement.Create));
		map = map.AddRange(dumbbellConnectorMapElements);

		var dumbbellMarkerElements = markerContainer.Series.SelectMany(s => s.Values.Select(DumbbellMarkerMapElement.Create));
		map = map.AddRange(dumbbellMarkerElements);

		// Runs after markers and connectors are built, because the tracker only holds clipping
		// registered during that build.
		map = vector.ArrangeAxisClipping(map, clippingTracker, space.Bounds);

		// Labels are created after the marker and connector elements are in the map, since the
		// label module receives the map as input.
		var dumbbellLabels = DumbbellModule.CreateDataPointLabels(dumbbellMarkerElements, dumbbellConnectorMapElements, map);
		map = map.AddRange(dumbbellLabels);
		map = SeriesLabelModule.PushTotalLabels(map, Vector.Up);
		map = AuxiliaryShapeArrangeModule.ArrangeAuxiliaryShapes(map, vectorPackage);

		return vectorPackage with { ArrangeMap = map };
	}

	/// <summary>
	/// For each category, the lowest and highest valued points are extended by their marker spacing
	/// toward Down and Up respectively. Top and bottom are how far those extents pass the axis
	/// ends, floored at 0. Example: minPosition 0 and a low marker at 10 with spacing 15 give an
	/// extent of -5, so top is 5. With no valued points, both extents default to 0.
	/// </summary>
	public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
	{
		var minPosition = axis.CalculateUnclippedPosition(axis.MinValue);
		var maxPosition = axis.CalculateUnclippedPosition(axis.MaxValue);

		var minMarkerExtent = vector.Categories
			.Select(c => c.DataPoints.MinByWithTies(x => x.DataPoint).FirstOrDefault())
			.ExceptNulls()
			.Select(x => (point: x, val: DumbbellModule.CalculateSpacingForDumbbellPoint(Vector.Down, x)))
			.Where(x => x.point.DataPoint.HasValue && x.val.HasValue)
			.Select(x => (value: x.point.DataPoint!.Value, spacing: x.val!.Value))
			.Select(x => axis.CalculateUnclippedPosition(x.value) - x.spacing)
			.DefaultIfEmpty(0)
			.Min();

		var maxMarkerExtent = vector.Categories
			.Select(c => c.DataPoints.MaxByWithTies(x => x.DataPoint).FirstOrDefault())
			.ExceptNulls()
			.Select(x => (point: x, val: DumbbellModule.CalculateSpacingForDumbbellPoint(Vector.Up, x)))
			.Where(x => x.point.DataPoint.HasValue && x.val.HasValue)
			.Select(x => (value: x.point.DataPoint!.Value, spacing: x.val!.Value))
			.Select(x => axis.CalculateUnclippedPosition(x.value) + x.spacing)
			.DefaultIfEmpty(0)
			.Max();

		var top = System.Math.Max(0, minPosition - minMarkerExtent);
		var bottom = System.Math.Max(0, maxMarkerExtent - maxPosition);
		return new AuxiliarySpacing(top, bottom);
	}

	public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
	{
		// First throws if the vector has no axis breaks; only the first break is considered.
		var axisBreak = vector.AxisBreaks.First();
		switch (axisBreak.State)
		{
			case AxisBreakMode.Legacy:
				return CalculateLegacyAxisBreak(vector, resolution, axisBreak.AxisBreakKey);
			case AxisBreakMode.Manual:
				var minSize = AxisBreakSizeCalculator.CalculateMinimumSize(matrixInfoProvider, vector.Categories, axisBreak, ChartDirection.Horizontal);
				return DefaultAxisBreakResolver.Resolve(vector.Categories.OfType<CategoryStacked>().ToImmutableArray(), axisBreak, resolution, minSize, dataMinValue, dataMaxValue);
		}
		// Modes other than Legacy and Manual yield no break.
		return null;
	}

	public (double, double) CalculateMinMax(ICategoricalPlotVector vector) => PlotComponentResources.CalculateDumbbellMinMax(vector);

	/// <summary>
	/// Shared stateless instance used by callers.
	/// </summary>
	public static readonly DumbbellHorizontalPlotComponent Instance = new DumbbellHorizontalPlotComponent();
}
