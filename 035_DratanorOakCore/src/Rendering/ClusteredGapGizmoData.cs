using System;
using System.Linq;
using System.Runtime.InteropServices;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;

namespace Dratanor.Oak.Core.Rendering;

/// <summary>
///   The <see cref="ClusteredGapGizmoData"/> structure holds the
///   data for a clustered gap gizmo.
/// </summary>
/// <remarks>
///   This is for the thingy that can be dragged to change the
///   gap between bars/columns in a clustered scenario.
/// </remarks>
public sealed class ClusteredGapGizmoData
{
  /// <summary>
  /// An automatic gap is taken as 10% of one bar's size, the same scale as a relative gap given in
  /// percent.
  /// </summary>
  private const double c_automaticGap = 0.1;

  public static ClusteredGapGizmoData TryCreate( PlotArrangePackage plotPackage, IPlotVector vector, GapGizmoData gapGizmoSource )
  {
    // Only clustered bar and column plots get this gizmo, and it also needs the base category
    // gizmo to size the cluster.
    if ( vector.PlotKind != PlotKind.ClusteredBar && vector.PlotKind != PlotKind.ClusteredColumn || gapGizmoSource == null )
      return null;

    return vector switch 
    {
      PlotVectorHorizontal h => TryCreateHorizontal(plotPackage, h, gapGizmoSource),
      PlotVectorVertical v => TryCreateVertical(plotPackage, v, gapGizmoSource),
      _ => null
    };
  }

  private ClusteredGapGizmoData( PlotDefinitionKey plotKey, double originalSize, double gizmo1Position, double gizmo2Position, double seriesBarSize, int barCount )
  {
    PlotKey           = plotKey;
    OriginalSize      = originalSize;
    Gizmo1Position    = gizmo1Position;
    Gizmo2Position    = gizmo2Position;
    SeriesBarSize     = seriesBarSize;
    BarCount          = barCount;
    GizmoMidPosition  = ( gizmo1Position + gizmo2Position ) / 2;
  }

  public int BarCount { get; }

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

  public double OriginalSize { get; }
  public PlotDefinitionKey PlotKey { get; }
  public double SeriesBarSize { get; }

  /// <summary>
  /// A relative gap is given in percent of a bar's size, so 25 becomes 0.25. Any other state
  /// throws.
  /// </summary>
  private static double GetGap( ModableLength gap )
  {
    return gap.State switch
    {
      ModableLengthState.Automatic => c_automaticGap,
      ModableLengthState.Relative => gap.Length / 100d,
      _ => throw new ArgumentException( "Illegal argument state", nameof(gap) )
    };
  }

  private static ClusteredGapGizmoData TryCreateHorizontal( PlotArrangePackage plotData, PlotVectorHorizontal vector, GapGizmoData gapGizmoSource )
  {
    if ( vector.ClusteredGap == null )
      throw new InvalidOperationException("Plot vector is missing the clustered gap attribute.");

    var gap = GetGap(vector.ClusteredGap.Value);
    // The bar count is read from the first category alone, so every category is expected to hold
    // the same number of data points.
    var barCount = vector.Categories.FirstOrDefault()?.DataPoints.Length ?? 0;
    if ( barCount < 2 )
      return null; // It's not clustered if there's only one bar.

    // Solves cluster = n*bar + gap*bar*(n-1) for bar. With a category of 100, 3 bars and a gap of
    // 0.1, that gives 100 / 3.2 = 31.25.
    var seriesBarSizeMax      = gapGizmoSource.InitialCategorySize / ( barCount + gap * ( barCount - 1 ) ); // Math says ( clusterWidth = barCount*barWidth + gap*(barCount-1) )
    // This centres the cluster in the full cell. With a max of 140 and an initial size of 100, the
    // offset on each side is 20.
    var halfAvailableSize     = ( gapGizmoSource.MaxCategorySize - gapGizmoSource.InitialCategorySize ) / 2;
    var clusteredBarsSize     = seriesBarSizeMax * barCount;
    var availableSizeBetween  = gapGizmoSource.InitialCategorySize - clusteredBarsSize;
    var seriesCount           = barCount - 1;
    // The barCount < 2 check keeps this divisor above zero. In the example, (100 - 93.75) / 2 =
    // 3.125, which is gap times bar size.
    var seriesGap             = availableSizeBetween / seriesCount;

    // The handles sit on either side of the first gap: after the first bar and after the gap, both
    // measured from the cell start. OriginalSize holds the gap, not the bar.
    return new ClusteredGapGizmoData(plotData.Plot.PlotDefinitionKey, seriesGap, halfAvailableSize + seriesBarSizeMax, halfAvailableSize + seriesBarSizeMax + seriesGap, seriesBarSizeMax, barCount);
  }

  private static ClusteredGapGizmoData TryCreateVertical( PlotArrangePackage plotPackage, PlotVectorVertical vector, GapGizmoData gapGizmoSource )
  {
    if ( vector.ClusteredGap == null )
      throw new InvalidOperationException("Plot vector is missing the clustered gap attribute.");

    // The vertical path uses the same math as the horizontal one. Any change to either must be
    // made to both.
    var gap = GetGap(vector.ClusteredGap.Value);
    var barCount = vector.Categories.FirstOrDefault()?.DataPoints.Length ?? 0;
    if ( barCount < 2 )
      return null; // It's not clustered if there's only one bar.

    var seriesBarSizeMax      = gapGizmoSource.InitialCategorySize / ( barCount + gap * ( barCount - 1 ) ); // Math says ( clusterWidth = barCount*barWidth + gap*(barCount-1) )
    var halfAvailableSize     = ( gapGizmoSource.MaxCategorySize - gapGizmoSource.InitialCategorySize ) / 2;
    var clusteredBarsSize     = seriesBarSizeMax * barCount;
    var availableSizeBetween  = gapGizmoSource.InitialCategorySize - clusteredBarsSize;
    var seriesCount           = barCount - 1;
    var seriesGap             = availableSizeBetween / seriesCount;

    return new ClusteredGapGizmoData(plotPackage.Plot.PlotDefinitionKey, seriesGap, halfAvailableSize + seriesBarSizeMax, halfAvailableSize + seriesBarSizeMax + seriesGap, seriesBarSizeMax, barCount);
  }
}
