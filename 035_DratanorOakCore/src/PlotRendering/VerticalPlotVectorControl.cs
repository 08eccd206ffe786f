/*
 * Pairs a vertical plot vector with a plot component chosen from its plot kind, and forwards
 * arrangement, spacing, axis-break, value-range and rendering requests to that component.
 * Horizontal space comes from the matrix columns covered from the vector's primary index across
 * its narrowest category span. Rendering derives cell guides from those columns and the table
 * bounds, turns them into absolute plot guides within the safe width, and hands both to the
 * component in one package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Elements;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering
{

public sealed class VerticalPlotVectorControl : IArrangablePlotVectorControl
{
   private readonly IPlotComponentVertical _plotComponent;

   /// <summary>
   /// The component is fixed by plot kind here; kinds GetRenderer does not map throw
   /// NotSupportedException.
   /// </summary>
   public static VerticalPlotVectorControl Create(PlotVectorVertical vector)
   {
      return new VerticalPlotVectorControl(vector, GetRenderer(vector.PlotKind));
   }

   public VerticalPlotVectorControl(PlotVectorVertical plotVector, IPlotComponentVertical plotComponent)
   {
      PlotVector = plotVector;
      _plotComponent = plotComponent;
   }

   ICategoricalPlotVector IArrangableVector.PlotVector => PlotVector;

   public IPlotComponentVertical PlotComponent => _plotComponent;

   public PlotVectorVertical PlotVector { get; }

   public ValueAxisKey ValueAxisKey => PlotVector.ValueAxisKey;

   private static HorizontalCellGuides CalculateCellGuides(PlotVectorVertical vector, Library.Geometry.Rectangle tableBounds, IMatrixInfoProvider info)
   {
      int leftIndex = vector.PrimaryIndex;
      // Only the narrowest category's columns count, and Categories must be non-empty because Min
      // throws on an empty sequence. Example: PrimaryIndex 2 and narrowest span 3 cover columns 2
      // to 4.
      int minSpan = vector.Categories.Min(x => x.Span);
      double left = tableBounds.Left + info.GetColumnLeft(leftIndex);
      double right = tableBounds.Left + info.GetColumnRight(vector.PrimaryIndex + minSpan - 1);

      return new HorizontalCellGuides(left, right, vector.CellMargin);
   }

   private static PlotGuides CalculatePlotGuides(PlotVectorArrangeData vectorArrangeData, ref HorizontalCellGuides cellGuides)
   {
      var plotGuides = PlotControlResources.CalculatePlotGuides(cellGuides.WidthSafe, vectorArrangeData);
      // The plot guides are computed within the safe width starting at zero, so adding LeftSafe
      // moves them to absolute positions.
      return cellGuides.LeftSafe + plotGuides;
   }

   private static IPlotComponentVertical GetRenderer(PlotKind plotKind)
   {
      switch (plotKind)
      {
         case PlotKind.LinePlot:
            return new VerticalPlotComponent(LineVerticalPlotComponent.Instance);
         case PlotKind.Bar:
            return new VerticalPlotComponent(BarStackedVerticalPlotComponent.Instance);
         case PlotKind.Stacked100Bar:
            return new VerticalPlotComponent(Stacked100BarVerticalPlotComponent.Instance);
         case PlotKind.Stacked100AreaPlot:
            return new VerticalPlotComponent(Stacked100AreaVerticalPlotComponent.Instance);
         case PlotKind.FunnelPlot:
            // The funnel component is returned directly; every other kind wraps a shared instance
            // in VerticalPlotComponent.
            return FunnelVerticalPlotComponent.Instance;
         case PlotKind.AreaPlot:
            return new VerticalPlotComponent(AreaStackedVerticalPlotComponent.Instance);
         case PlotKind.ClusteredBar:
            return new VerticalPlotComponent(BarClusteredVerticalPlotComponent.Instance);
         case PlotKind.Waterfall:
            return new VerticalPlotComponent(WaterfallVerticalPlotComponent.Instance);
         default:
            throw new NotSupportedException($"Unrecognized plot kind: [{plotKind}]");
      }
   }

   public IPlotArrangeMap Arrange(PlotVectorArrangePackage plotData)
   {
      return _plotComponent.Arrange(plotData, PlotVector);
   }

   public AuxiliarySpacing CalculateAuxiliarySpacing(IValueAxis primaryAxis)
   {
      // Optional abilities are found by type tests on the component; without them these methods
      // yield AuxiliarySpacing.Empty, no axis break, or a (0,0) range.
      if (_plotComponent is IAuxiliaryProviderVertical auxiliaryProvider)
      {
         return auxiliaryProvider.CalculateAuxiliaryWidth(PlotVector, primaryAxis);
      }

      return AuxiliarySpacing.Empty;
   }

   public double CalculateAvailableSpace(IMatrixInfoProvider info)
   {
      int minSpan = PlotVector.Categories.Min(x => x.Span);
      int leftIndex = PlotVector.PrimaryIndex + minSpan - 1;
      // Measures the same columns as CalculateCellGuides but without the table offset; e.g. 120
      // units of column width minus margins 4 and 6 leaves 110, and a negative result is clamped
      // to 0.
      double availAxisWidth = info.GetColumnRight(leftIndex) - info.GetColumnLeft(PlotVector.PrimaryIndex);

      availAxisWidth -= PlotVector.CellMargin.Left + PlotVector.CellMargin.Right;

      return Math.Max(0, availAxisWidth);
   }

   public AxisBreak? CalculateAxisBreak(double resolution, IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
   {
      if (_plotComponent is IAxisBreakProviderVertical axisBreakProvider)
      {
         return axisBreakProvider.CalculateAxisBreak(PlotVector, resolution, matrixInfoProvider, dataMinValue, dataMaxValue);
      }

      return null;
   }

   public (double min, double max) CalculateMinMax()
   {
      if (_plotComponent is IPlotValueProvider minMaxProvider)
      {
         return minMaxProvider.CalculateMinMax(PlotVector);
      }

      return (0, 0);
   }

   public IEnumerable<IRenderArtifact> Render(PlotRenderingPackage plotPackage, PlotVectorArrangeData arrangeData)
   {
      if (arrangeData == null)
      {
         throw new ArgumentNullException(nameof(arrangeData));
      }

      PlotVectorVertical vector = PlotVector;
      PlotVectorArrangeData vectorArrangeData = arrangeData;

      HorizontalCellGuides cellGuides = CalculateCellGuides(vector, plotPackage.TableBounds, plotPackage.Info);
      var rendering = Enumerable.Empty<IRenderArtifact>();
      // Both guard exits return the empty sequence before anything is rendered.
      if (!cellGuides.IsValid)
      {
         return rendering;
      }

      PlotGuides plotGuides = CalculatePlotGuides(vectorArrangeData, ref cellGuides);
      if (double.IsNaN(plotGuides.AbsoluteLength))
      {
         return rendering;
      }

      var clippingTracker = new ClippingTracker();
      var package = new PlotVectorVerticalRenderingPackage(vector, vectorArrangeData, cellGuides, plotGuides, clippingTracker);
      // The component receives everything through the package and a clipping tracker created fresh
      // for each call; the method returns the same empty sequence here too.
      _plotComponent.Render(plotPackage, package);
      return rendering;
   }
}

}
