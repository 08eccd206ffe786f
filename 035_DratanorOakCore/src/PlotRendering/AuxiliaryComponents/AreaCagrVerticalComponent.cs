/*
 * Positions a CAGR line for a stacked auxiliary on a vertical categorical plot and adds it to the
 * arrange map. Arrange returns the map unchanged when the space, the vector or either category
 * doesn't match. It then takes one of two paths: a legacy one built from category-axis positions
 * and StackedCagrModule offsets, or a map-based one built from an area element already in the map.
 * Both paths pass their points through CagrArrangeModule.ArrangeRoots, which returns the final
 * line ends and an updated map.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Functional;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Modules;

namespace Dratanor.Oak.Core.PlotRendering.AuxiliaryComponents;

public sealed class AreaCagrVerticalComponent : IAuxiliaryComponentVertical<StackedCagrAuxiliary>
{
	public static readonly AreaCagrVerticalComponent Instance = new();

	/// <summary>
	/// Start X is origoHeight plus pushUp, and end X adds slope on top of that; e.g. origoHeight
	/// 100, pushUp 5 and slope 10 give (105, yStart) and (115, yEnd).
	/// </summary>
	private static (Point firstAuxPoint, Point secondAuxPoint) GetCagrRenderingPositions(double pushUp,
		double slope, double origoHeight, double yStart, double yEnd)
	{
		var startXPosition = origoHeight + pushUp;
		var endXPosition = slope + origoHeight + pushUp;
		var p = new Point(startXPosition, yStart);
		var w = new Point(endXPosition, yEnd);

		return (p, w);
	}

	/// <summary>
	/// Category positions on the category axis become the Y of both ends. X is the origin X plus
	/// offsets from StackedCagrModule, with the end tick shifted by both endOffset and offset.
	/// </summary>
	private IPlotArrangeMap LegacyArrange(ICategoricalPlotSpace space, IPlotArrangeMap arrangeMap,
		PlotVectorVertical vector, Category fromCategory, Category toCategory, StackedCagrAuxiliary auxiliary)
	{
		var categoryAxis = space.CategoryAxis;

		var fromPosition = CategoryAxisExtensions.GetCategoryPosition(categoryAxis, fromCategory);
		var toPosition = CategoryAxisExtensions.GetCategoryPosition(categoryAxis, toCategory);

		var (offset, endOffset, tickToStart, tickToEnd) = StackedCagrModule.LegacyCalculateCagrOffset(vector.Categories,
			space.ValueAxis, auxiliary);

		var firstX = space.Origo.X + offset;
		var secondX = space.Origo.X + endOffset + offset;

		var firstTickPoint = new Point(firstX, fromPosition);
		var secondTickPoint = new Point(secondX, toPosition);

		// The target points share the tick points' Y but sit at the tickToStart and tickToEnd
		// offsets; ArrangeRoots receives both pairs and returns the tick points that are drawn.
		var targetX = space.Origo.X + tickToStart;
		var firstPoint = new Point(targetX, firstTickPoint.Y);

		var targetToX = space.Origo.X + tickToEnd;
		var secondPoint = new Point(targetToX, secondTickPoint.Y);

		var (p, w, updatedAreaMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap, firstTickPoint,
			secondTickPoint, firstPoint, secondPoint, vector.ChartDirection);

		firstTickPoint = p;
		secondTickPoint = w;
		arrangeMap = updatedAreaMap;
		var bounds = new Rectangle(firstTickPoint, secondTickPoint);
		var element = CagrLineMapElement.Create(firstTickPoint, secondTickPoint, auxiliary);
		return arrangeMap.Add(element);
	}

	public IPlotArrangeMap Arrange(StackedCagrAuxiliary auxiliary, PlotArrangePackage plotPackage,
		PlotVectorArrangePackage vectorPackage, IPlotArrangeMap arrangeMap)
	{
		if (vectorPackage.Space is not ICategoricalPlotSpace space)
		{
			return arrangeMap;
		}

		if (vectorPackage.PlotVector is not PlotVectorVertical vector)
		{
			return arrangeMap;
		}

		var fromCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.FromCategoryIndex);
		var toCategory = vector.Categories.FirstOrDefault(x => x.Index == auxiliary.ToCategoryIndex);
		if (fromCategory == null || toCategory == null)
		{
			return arrangeMap;
		}

		if (!auxiliary.ArrangeMapBasedCagrPosition)
		{
			return LegacyArrange(space, arrangeMap, vector, fromCategory, toCategory, auxiliary);
		}

		// This path needs an AreaPlotMapElement to be in the map already, and only the first one
		// found is used.
		var label = arrangeMap.OfType<AreaPlotMapElement>().FirstOrDefault();
		if (label == null)
		{
			return arrangeMap;
		}

		// Maps each category index to the location with the largest X among its value points,
		// taking the first one on ties. Categories with no values are left out, and a repeated
		// index with a different location makes ImmutableDictionary.Add throw.
		var rightmostx = label.ValuePoints.Categories
			.Select(x => (x.CategoryIndex,
				Location: x.Values.MaxByWithTies(a => a.Location.X).FirstOrDefault()?.Location))
			.Aggregate(ImmutableDictionary<int, Point>.Empty,
				(a, x) => x.Location is { } location ? a.Add(x.CategoryIndex, location) : a);

		if (!(rightmostx.TryGetValue(fromCategory.Index, out var fromPoint) &&
		      rightmostx.TryGetValue(toCategory.Index, out var toPoint)))
		{
			return arrangeMap;
		}

		Point topPoint;
		Point bottomPoint;

		// The end with the smaller Y is taken as top; when both Y values are equal, the from point
		// counts as bottom.
		if (fromPoint.Y < toPoint.Y)
		{
			topPoint = fromPoint;
			bottomPoint = toPoint;
		}
		else
		{
			bottomPoint = fromPoint;
			topPoint = toPoint;
		}


		// Only points whose Y lies between the top and bottom ends are passed on, so the offset is
		// computed from the area edges inside that range.
		var xOffset = CagrArrangeModule.VerticalCalculatePushupPoint(
			rightmostx.Values.Where(x => x.Y >= topPoint.Y && x.Y <= bottomPoint.Y), topPoint, bottomPoint);
		var updatedFromPoint = new Point(fromPoint.X + xOffset, fromPoint.Y);
		var updatedToPoint = new Point(toPoint.X + xOffset, toPoint.Y);

		// Mirrors X against the right edge of the space bounds, e.g. right 500 and X 320 give 180.
		// These points go where the legacy path passes its target points.
		var invertedFrom = new Point(space.Bounds.Right - updatedFromPoint.X, updatedFromPoint.Y);
		var invertedTo = new Point(space.Bounds.Right - updatedToPoint.X, updatedToPoint.Y);

		var (firstTickPoint, secondTickPoint, updatedAreaMap) = CagrArrangeModule.ArrangeRoots(auxiliary, arrangeMap,
			updatedFromPoint,
			updatedToPoint, invertedFrom, invertedTo, vector.ChartDirection);

		updatedFromPoint = firstTickPoint;
		updatedToPoint = secondTickPoint;
		arrangeMap = updatedAreaMap;

		var element = CagrLineMapElement.Create(updatedFromPoint, updatedToPoint, auxiliary);
		arrangeMap = arrangeMap.Add(element);
		return arrangeMap;
	}

	public SpacingData MeasureSpacing(StackedCagrAuxiliary stackedCagrAuxiliary, PlotVectorVertical vector,
		IValueAxis axis)
	{
		return StackedCagrModule.CalculateCagrSpacing(stackedCagrAuxiliary, vector, axis);
	}
}
