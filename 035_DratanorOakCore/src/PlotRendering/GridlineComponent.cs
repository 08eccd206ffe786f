/*
 * Adds gridlines for a categorical plot vector to its arrange map. It reads the value and category
 * gridline visuals, collects tick positions from the plot space, and picks the elements each kind
 * of gridline must avoid. It then creates horizontal and vertical gridline map elements and drops
 * any whose bounding box meets one of those elements. Chart direction decides which ticks become
 * horizontal lines and which become vertical ones, and which extent each line spans.
 */
using System.Linq;

using Dratanor.Library.Extensions;

using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Mapping;

namespace Dratanor.Oak.Core.PlotRendering;
/// <summary>
/// Arrange component that draws gridlines.
/// </summary>
public static class GridlineComponent
{
  /// <summary>
  /// Arranges gridlines between provided axis ticks that do not overlap the provided child plot elements.
  /// </summary>
  public static PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
  {
    // Validate 1: verify that the vector has a categorical plot space, to guarantee ToAxisSpace-translation.
    if (vectorPackage.Space is not ICategoricalPlotSpace vectorSpace || vectorPackage.PlotVector is not ICategoricalPlotVector vector)
    {
      // A non-categorical space or vector cannot give gridline positions, so the package is
      // returned unchanged.
      return vectorPackage;
    }

    IMatrixInfoProvider matrixInfo = plotPackage.Info;
    IPlotArrangeMap arrangeMap = vectorPackage.ArrangeMap;

    // A null visual leaves its ticks null, and the create methods then return the map unchanged,
    // so that kind of gridline is skipped.
    GridlineVisual? valueGridlineVisual = GetValueGridlineVisual(vector);
    IEnumerable<double>? valueTicks = null;
    if(valueGridlineVisual != null)
    {
      // The Select is deferred: positions are read only when the tick sequence is enumerated while
      // the map elements are built.
      valueTicks = vectorSpace.GetValueGridlines().Select(x => x.Position);
    }

    GridlineVisual? categoryGridlineVisual = GetCategoryGridlineVisual(vector);
    IEnumerable<double>? categoryTicks = null;
    if(categoryGridlineVisual != null)
    {
      categoryTicks = vectorSpace.GetCategoryGridlines().Select(x => x.Position);
    }

    // Gets all elements that possibly could clip with a category gridline
    ICollidablePlotElement[] horizontalChecks = arrangeMap.OfType<ICollidablePlotElement>().Where(x => ShouldBeAvoidedByCategoryGridlines(x, vector)).ToArray();
    // Gets all elements that possibly could clip with a value gridline
    ICollidablePlotElement[] verticalChecks = arrangeMap.OfType<ICollidablePlotElement>().Where(x => ShouldBeAvoidedByValueGridlines(x, vector)).ToArray();

    // Create gridlines.
    if (vector.ChartDirection == Vector.Right)
    {
      // Create horizontal ticks in space.
      double left = matrixInfo.GetColumnLeft(0);
      // With a rightward chart direction, value gridlines run horizontally from the left edge of
      // the first column to the right edge of the last column.
      double right = matrixInfo.GetColumnRight(vector.Categories.Length - 1);
      arrangeMap = CreateHorizontalGridlinePlotElements(valueTicks, vector.Categories, verticalChecks, arrangeMap, valueGridlineVisual, left, right);

      // Create vertical ticks in space.
      double bottom = vectorSpace.ValueUnclippedPosition(vectorSpace.ValueAxis.MinValue);
      // Category gridlines span the value axis range, from the unclipped position of its minimum
      // to that of its maximum.
      double top = vectorSpace.ValueUnclippedPosition(vectorSpace.ValueAxis.MaxValue);

      // Category gridlines are paired with horizontalChecks, the value axis elements, because they
      // must not cross those axes.
      arrangeMap = CreateVerticalGridlinePlotElements(categoryTicks, vector.Categories, horizontalChecks, arrangeMap, categoryGridlineVisual, bottom, top);
    }
    else
    {
      // Create horizontal gridlines in space.
      double left = vectorSpace.ValueUnclippedPosition(vectorSpace.ValueAxis.MinValue);
      double right = vectorSpace.ValueUnclippedPosition(vectorSpace.ValueAxis.MaxValue);
      // In the other direction the roles swap: category ticks become horizontal lines spanning the
      // value axis range.
      arrangeMap = CreateHorizontalGridlinePlotElements(categoryTicks, vector.Categories, horizontalChecks, arrangeMap, categoryGridlineVisual, left, right);

      // Create vertical gridlines in space.
      double top = matrixInfo.GetRowTop(0);
      double bottom = matrixInfo.GetRowBottom(vector.Categories.Length - 1);
      // Value ticks become vertical lines from the top of the first row to the bottom of the last
      // row.
      arrangeMap = CreateVerticalGridlinePlotElements(valueTicks, vector.Categories, verticalChecks, arrangeMap, valueGridlineVisual, top, bottom);
    }

    // The with-expression returns a new package that differs from the input only in its arrange
    // map.
    return vectorPackage with { ArrangeMap = arrangeMap };
  }

  private static GridlineMapElement CreateHorizontalGridlineMapElement(double x1, double x2, double y, GridlineVisual visual)
  {
    var start = new Point(x1, y);
    var end = new Point(x2, y);
    return new GridlineMapElement(start, end, visual, ChartDirection.Horizontal);
  }

  private static IPlotArrangeMap CreateHorizontalGridlinePlotElements(IEnumerable<double>? ticks, System.Collections.Immutable.ImmutableArray<Category> categories, ICollidablePlotElement[] collidingElements, IPlotArrangeMap arrangeMap, GridlineVisual? visual, double x1, double x2)
  {
    if(ticks == null || visual == null)
    {
      return arrangeMap;
    }

    // The loop steps one whole streak at a time. For streaks of 2 disabled then 3 enabled
    // categories, i=0 is skipped, i=2 adds the ticks, and the loop stops. If no streak is enabled,
    // no gridlines are added.
    for (int i = 0; i < categories.Length; i += PlotComponentResources.GetCategoryStreak(categories, i).CategoryCount)
    {
      CategoryStreak streak = PlotComponentResources.GetCategoryStreak(categories, i);
      if (!streak.IsEnabled)
      {
        continue;
      }

      // Each tick y gives a line from x1 to x2 at that height. It is kept only if its bounding box
      // meets no colliding element's bounding box.
      var mapElements = ticks.Select(y => CreateHorizontalGridlineMapElement(x1, x2, y, visual)).Where(gridlineElement =>
        !collidingElements.Any(axisElement => axisElement.BoundingBox.IntersectsWith(gridlineElement.BoundingBox)));
      // The full tick set is added once, at the first enabled streak.
      arrangeMap = arrangeMap.AddRange(mapElements);
      break;
    }

    return arrangeMap;
  }

  private static GridlineMapElement CreateVerticalGridlineMapElement(double x, double y1, double y2, GridlineVisual visual)
  {
    var start = new Point(x, y1);
    var end = new Point(x, y2);
    return new GridlineMapElement(start, end, visual, ChartDirection.Vertical);
  }

  private static IPlotArrangeMap CreateVerticalGridlinePlotElements(IEnumerable<double>? ticks, System.Collections.Immutable.ImmutableArray<Category> categories, ICollidablePlotElement[] collidingElement, IPlotArrangeMap arrangeMap, GridlineVisual? visual, double y1, double y2)
  {
    if (ticks == null || visual == null)
    {
      return arrangeMap;
    }

    for (int i = 0; i < categories.Length; i += PlotComponentResources.GetCategoryStreak(categories, i).CategoryCount)
    {
      CategoryStreak streak = PlotComponentResources.GetCategoryStreak(categories, i);
      if (!streak.IsEnabled)
      {
        continue;
      }

      // This is the vertical counterpart: x is fixed per tick and the line runs from y1 to y2.
      // Tick selection and collision filtering work the same way.
      var mapElements = ticks.Select(x => CreateVerticalGridlineMapElement(x, y1, y2, visual)).Where(gridlineElement =>
        !collidingElement.Any(axisElement => axisElement.BoundingBox.IntersectsWith(gridlineElement.BoundingBox)));
      arrangeMap = arrangeMap.AddRange(mapElements);
      break;
    }

    return arrangeMap;
  }

  private static GridlineVisual? GetCategoryGridlineVisual(ICategoricalPlotVector vector)
  {
    // A visual with zero line thickness counts as absent, so no elements are created for it.
    if (vector.CategoryGridlines == null || vector.CategoryGridlines.LineThickness == 0.0)
    {
      return null;
    }

    return vector.CategoryGridlines;
  }

  private static GridlineVisual? GetValueGridlineVisual(ICategoricalPlotVector vector)
  {
    if (vector.ValueGridlines == null || vector.ValueGridlines.LineThickness == 0.0)
    {
      return null;
    }

    return vector.ValueGridlines;
  }

  private static bool ShouldBeAvoidedByCategoryGridlines(ICollidablePlotElement element, ICategoricalPlotVector plotVector)
  {
    // Category gridlines avoid axis elements that draw either the near or the far value axis of
    // this vector.
    return element is IAxisMapElement entry
      && (entry.AxisVisual == plotVector.NearValueAxis || entry.AxisVisual == plotVector.FarValueAxis);
  }

  private static bool ShouldBeAvoidedByValueGridlines(ICollidablePlotElement element, ICategoricalPlotVector plotVector)
  {
    // Arms are tried in order, and each match is final. A date axis element counts only if its
    // proxy wraps this vector's category axis. Other axis elements count if they draw the category
    // axis. Every origo line element is avoided.
    return element switch
    {
      DateAxisMapElement dateElement => dateElement.AxisVisual is Components.DateCategoryAxisVisualProxy visual && visual.CategoryAxisVisual == plotVector.CategoryAxis,
      IAxisMapElement entry => entry.AxisVisual == plotVector.CategoryAxis,
      OrigoLineMapElement => true,
      _ => false
    };
  }
}
