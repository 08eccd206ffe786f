/*
 * Wraps a series-specific component for vertical plot vectors and adds the shared parts around it.
 * Arrange merges the value-axis layout into the series layout. Auxiliary width, axis break and
 * min/max are forwarded only when the wrapped component implements the matching interface.
 * Otherwise they return AuxiliarySpacing.Empty, null, or (0, 0). Render layers gridlines, series,
 * category axis, value axis and clipping in that order, then adds axis-break artifacts for the
 * vertical direction.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Foundation.Ranges;
using Dratanor.Library;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class VerticalPlotComponent : IPlotComponentVertical, IAuxiliaryProviderVertical, IPlotValueProvider, IAxisBreakProviderVertical
    {
        private readonly IPlotComponentVertical _seriesComponent;
        
        public VerticalPlotComponent(IPlotComponentVertical seriesRenderer)
        {
            // The wrapped component is mandatory, because Arrange and Render call it without
            // checks.
            _seriesComponent = seriesRenderer ?? throw new ArgumentNullException(nameof(seriesRenderer));
        }
        
        public IPlotArrangeMap Arrange(PlotVectorArrangePackage package, PlotVectorVertical plotVector)
        {
            // The series map is the base of the merge, and the value-axis map is merged into it.
            IPlotArrangeMap valueMap = ValueAxisVerticalComponent.Instance.Arrange(package, plotVector);
            IPlotArrangeMap seriesMap = _seriesComponent.Arrange(package, plotVector);
            
            return seriesMap.Merge(valueMap);
        }
        public AuxiliarySpacing CalculateAuxiliaryWidth(PlotVectorVertical vector, IValueAxis axis)
        {
            // Series kinds that need no side space get an empty spacing.
            return (_seriesComponent as IAuxiliaryProviderVertical)?.CalculateAuxiliaryWidth(vector, axis) ?? AuxiliarySpacing.Empty;
        }

        public AxisBreak? CalculateAxisBreak(PlotVectorVertical vector, double resolution,
                                             IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
        {
            // Null means no axis break for this vector.
            return (_seriesComponent as IAxisBreakProviderVertical)?.CalculateAxisBreak(vector, resolution, matrixInfoProvider, dataMinValue, dataMaxValue);
        }

        public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
        {
            // A series component without value reporting yields (0, 0).
            return (_seriesComponent as IPlotValueProvider)?.CalculateMinMax(vector) ?? (0, 0);
        }
        
        public void Render(PlotRenderingPackage plotData, PlotVectorVerticalRenderingPackage vectorData)
        {
            // Later calls draw over earlier ones when z orders tie. Clipping comes after the
            // series so it can use the tracker the series shares in vectorData.
            GridlineComponent.Instance.Render(plotData, vectorData);
            _seriesComponent.Render(plotData, vectorData);
            CategoryAxisVerticalComponent.Instance.Render(plotData, vectorData);
            ValueAxisVerticalComponent.Instance.Render(plotData, vectorData);
            ClippingVerticalComponent.Instance.Render(plotData, vectorData);

            AxisBreakResources.RenderAxisBreakArtifacts(plotData, vectorData.ArrangeData, vectorData.PlotGuides, ChartDirection.Vertical);
        }
    }
}
