/*
 * Wraps a series-specific component for horizontal plot vectors and adds the shared parts around
 * it. Arrange merges the value-axis layout into the series layout. Auxiliary height, axis break
 * and min/max are forwarded only if the wrapped component implements the matching interface.
 * Otherwise they fall back to AuxiliarySpacing.Empty, null, or (0, 0). Render draws layers in a
 * fixed order: gridlines, series, category axis, value axis, clipping, then axis-break artifacts.
 */
using System;
using Dratanor.Foundation.Ranges;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.PlotRendering
{
    public sealed class HorizontalPlotComponent: IPlotComponentHorizontal, IAuxiliaryProviderHorizontal, IPlotValueProvider, IAxisBreakProviderHorizontal
    {
        private readonly IPlotComponentHorizontal _seriesComponent;
        
        public HorizontalPlotComponent(IPlotComponentHorizontal seriesRenderer)
        {
            // The wrapped component is required, because Arrange and Render call it
            // unconditionally.
            _seriesComponent = seriesRenderer ?? throw new ArgumentNullException(nameof(seriesRenderer));
        }
        
        public IPlotArrangeMap Arrange(PlotVectorArrangePackage package, PlotVectorHorizontal plotVector)
        {
            // The value axis is arranged first, but its map is merged into the series map, so the
            // series map is the base of the merge.
            var valueMap = ValueAxisHorizontalComponent.Instance.Arrange(package, plotVector);
            var seriesMap = _seriesComponent.Arrange(package, plotVector);

            return seriesMap.Merge(valueMap);
        }
        public AuxiliarySpacing CalculateAuxiliaryHeight(PlotVectorHorizontal vector, IValueAxis axis)
        {
            // Series kinds without auxiliary needs reserve no extra height.
            return (_seriesComponent as IAuxiliaryProviderHorizontal)?.CalculateAuxiliaryHeight(vector, axis) ?? AuxiliarySpacing.Empty;
        }

        public AxisBreak? CalculateAxisBreak(PlotVectorHorizontal vector, double resolution, 
                                             IMatrixInfoProvider matrixInfoProvider, double dataMinValue, double dataMaxValue)
        {
            // A null result means no axis break, either because the series component cannot
            // provide one or because it chose none.
            return (_seriesComponent as IAxisBreakProviderHorizontal)?.CalculateAxisBreak(vector, resolution, matrixInfoProvider, dataMinValue, dataMaxValue);
        }

        public (double minValue, double maxValue) CalculateMinMax(ICategoricalPlotVector vector)
        {
            // A series component that cannot report values yields the range (0, 0).
            return (_seriesComponent as IPlotValueProvider)?.CalculateMinMax(vector) ?? (0, 0);
        }
        
        public void Render(PlotRenderingPackage plotData, PlotVectorHorizontalRenderingPackage vectorData)
        {
            // Order sets stacking when z orders tie. Gridlines go behind the series, axes are
            // drawn over it, and clipping runs after the series has rendered with the same package
            // and tracker.
            GridlineComponent.Instance.Render(plotData, vectorData);
            _seriesComponent.Render(plotData, vectorData);
            CategoryAxisHorizontalComponent.Instance.Render(plotData, vectorData);
            ValueAxisHorizontalComponent.Instance.Render(plotData, vectorData);
            ClippingHorizontalComponent.Instance.Render(plotData, vectorData);

            AxisBreakResources.RenderAxisBreakArtifacts(plotData, vectorData.ArrangeData, vectorData.PlotGuides, ChartDirection.Horizontal);
        }
    }
}
