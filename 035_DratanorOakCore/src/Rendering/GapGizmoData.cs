using System;
using System.Linq;
using System.Runtime.InteropServices;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Rendering;

/// <summary>
///   The <see cref="GapGizmoData"/> structure holds the
///   data for a gap gizmo.
/// </summary>
/// <remarks>
///   This is for the thingy that can be dragged to change the
///   gap between bars/columns in a clustered or other scenario.
/// </remarks>
public sealed class GapGizmoData
{
  /// <summary>
  /// An automatic gap makes the bar fill 75% of the safe size, so 80 gives 60.
  /// </summary>
  private const double c_automaticRelative = 0.75; // Column fills this much of available space when gap is Automatic.
  private const double c_defaultHeight = 60;
  private const double c_defaultWidth = 60;

  public static GapGizmoData TryCreate( PlotArrangePackage plotData, IPlotVector vector, ICategoryAxis categoryAxis )
  {
    // With no placed categories there is no cell to measure, so no gizmo is made. Date axes are
    // checked the same way below.
    if ( categoryAxis is CategoryAxis axis && !axis.AxisPositioningResult.CategoryPositions.Any(c => c.HasValue) )
      return null;

    if ( categoryAxis is DateCategoryAxis dateAxis && !dateAxis.CategoryValues.Any(x => x.HasValue) )
      return null;

    return vector switch 
    {
      PlotVectorHorizontal h => TryCreateHorizontal(plotData, h, categoryAxis),
      PlotVectorVertical v => TryCreateVertical(plotData, v, categoryAxis),
      _ => null
    };
  }

  private GapGizmoData( PlotDefinitionKey plotKey, double originalColumnWidth, double maxColumnWidth, double gizmo1Position, double gizmo2Position )
  {
    PlotKey             = plotKey;
    InitialCategorySize = originalColumnWidth;
    MaxCategorySize     = maxColumnWidth;
    Gizmo1Position      = gizmo1Position;
    Gizmo2Position      = gizmo2Position;
    GizmoMidPosition    = ( gizmo1Position + gizmo2Position ) / 2;
  }

  /// <summary>
  /// This position is in layout space that matches the plot's data.
  /// </summary>
  public double Gizmo1Position { get; }

  /// <summary>
  /// This position is in layout space that matches the plot's data.
  /// </summary>
  public double Gizmo2Position { get; }

  /// <summary>
  /// This position is in layout space that matches the plot's data.
  /// </summary>
  public double GizmoMidPosition { get; }

  public double InitialCategorySize { get; }
  public double MaxCategorySize { get; }
  public PlotDefinitionKey PlotKey { get; }

  /// <summary>
  /// An absolute length is capped at the safe height. Fit-to-content ignores the cell and uses a
  /// fixed 60. Relative lengths are in percent.
  /// </summary>
  private static double GetHeight( ModableLength size, VerticalCellGuides verticalGuides )
  {
    return size.State switch
    {
      ModableLengthState.Automatic    => c_automaticRelative * verticalGuides.HeightSafe,
      ModableLengthState.Absolute     => Math.Min(size.Length, verticalGuides.HeightSafe),
      ModableLengthState.FitToSize    => verticalGuides.HeightSafe,
      ModableLengthState.FitToContent => c_defaultHeight,
      ModableLengthState.Relative     => size.Length / 100 * verticalGuides.HeightSafe,
      _ => throw new InvalidOperationException("State must be set")
    };
  }

  private static double GetWidth( ModableLength size, HorizontalCellGuides horizontalGuides )
  {
    return size.State switch
    {
      ModableLengthState.Automatic    => c_automaticRelative * horizontalGuides.WidthSafe,
      ModableLengthState.Absolute     => Math.Min(size.Length, horizontalGuides.WidthSafe),
      ModableLengthState.FitToSize    => horizontalGuides.WidthSafe,
      ModableLengthState.FitToContent => c_defaultWidth,
      ModableLengthState.Relative     => size.Length / 100 * horizontalGuides.WidthSafe,
      _ => throw new InvalidOperationException("State must be set")
    };
  }

  private static GapGizmoData TryCreateHorizontal( PlotArrangePackage plotData, PlotVectorHorizontal vector, ICategoryAxis categoryAxis )
  {
    // Only the first category and its first data point are measured. Every bar is taken to share
    // that style's size.
    var   category  = vector.Categories.FirstOrDefault();
    var   dataPoint = category?.DataPoints.FirstOrDefault();
    if ( category == null || dataPoint == null )
      return null;
    if ( dataPoint.Style is not BarPlotElementStyle { Size: var size } )
      return null;

    var   columnRange       = categoryAxis.GetCell(category.Index);
    if ( columnRange == null )
      return null;
    var   columnMin         = columnRange.Start;
    var   columnMax         = columnRange.End;
    var   verticalGuides    = new HorizontalCellGuides(columnMin, columnMax, category.Margin);
    if ( !verticalGuides.IsValid ) // If there isn't enough space, we don't create the manipulator at all
      return null;

    var   maxColumnWidth    = columnMax - columnMin;
    var   columnWidth       = GetWidth(size, verticalGuides); // Find out how wide the column is supposed to be
    // Centres the bar in the safe span, which excludes the margin. The first handle sits at the
    // bar's far edge, measured from the cell start.
    var   halfAvailableSize = (verticalGuides.RightSafe - verticalGuides.LeftSafe - columnWidth) / 2;
    // The second handle is placed a whole unused cell width past the first. With a cell of 100 and
    // a bar of 60, the handles are at 80 and 120.
    var   availableSizeBetween = maxColumnWidth - columnWidth;

    return new GapGizmoData(plotData.Plot.PlotDefinitionKey, columnWidth, maxColumnWidth, halfAvailableSize + columnWidth, halfAvailableSize + columnWidth + availableSizeBetween);
  }

  private static GapGizmoData TryCreateVertical( PlotArrangePackage plotPackage, PlotVectorVertical vector, ICategoryAxis categoryAxis )
  {
    var   category  = vector.Categories.FirstOrDefault();
    var   dataPoint = category?.DataPoints.FirstOrDefault();
    if ( category == null || dataPoint == null )
      return null;
    if ( dataPoint.Style is not BarPlotElementStyle { Size: var size } )
      return null;

    var   rowRange          = categoryAxis.GetCell(category.Index);
    if ( rowRange == null )
      return null;
    var   rowMin            = rowRange.Start;
    var   rowMax            = rowRange.End;
    var   maxRowHeight      = rowMax - rowMin;

    // The guides are built before the range is measured, so a cell too small for its margins
    // returns null before any size is worked out.
    var   verticalGuides    = new VerticalCellGuides(rowMin, rowMax, category.Margin);
    if ( !verticalGuides.IsValid ) // If there isn't enough space, we don't create the manipulator at all
      return null;

    var   rowHeight             = GetHeight(size, verticalGuides);  // Find out how tall the row is supposed to be
    // With a safe span of 90 and a row height of 60, there is 15 on each side, so the first handle
    // sits at 75.
    var   halfAvailableSize     = (verticalGuides.BottomSafe - verticalGuides.TopSafe - rowHeight) / 2; // space available on either side of row (min height)
    var   availableSizeBetween  = maxRowHeight - rowHeight;

    return new GapGizmoData(plotPackage.Plot.PlotDefinitionKey, rowHeight, maxRowHeight, halfAvailableSize + rowHeight, halfAvailableSize + rowHeight + availableSizeBetween);
  }
}
