using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.ChartConverters
{
    /// <summary>
    /// Copies gridlines, label fonts and the axis line from a PowerPoint value axis onto the value
    /// axis of a ChartObject at the given position.
    /// </summary>
    public class ChartValueAxisConverter
    {
        readonly ChartColorConverter _chartColorConverter;
        readonly ChartLabelsConverter _chartLabelsConverter;

        public ChartValueAxisConverter( ChartLabelsConverter chartLabelsConverter, ChartColorConverter chartColorConverter )
        {
            _chartLabelsConverter = chartLabelsConverter;
            _chartColorConverter = chartColorConverter;
        }

        /// <summary>
        /// A chart without this axis (no secondary axis, say), or an object with no value axis at
        /// the position, is returned unchanged.
        /// </summary>
        public ChartObject UpdateValueAxis( IAxis axis, ChartObject chartObject, IPlotPreferenceConfiguration plotPreferenceConfiguration, Position position )
        {
            if ( axis == null )
                return chartObject;

            var plotDefinition = chartObject.Structure.PlotDefinition;
            var valueAxisSettings = plotDefinition.ValueAxisSettings.FirstOrDefault( x => x.Position == position );
            if ( valueAxisSettings == null )
                return chartObject;

            // Gridlines of the value axis run along the chart's own direction, unlike the category
            // axis's, which belong to the opposite one.
            plotDefinition = ChartAxisConverter.UpdateMajorGridlines( plotDefinition, axis, plotPreferenceConfiguration.GridlineThickness, chartObject.ChartDirection, _chartColorConverter );
            plotDefinition = ChartAxisConverter.SetLabelStyle( plotDefinition, valueAxisSettings.Key, axis, _chartLabelsConverter );
            plotDefinition = ChartAxisConverter.UpdateAxisLineProperties( plotDefinition, axis, new SingleValueAxisCustomizationTarget( valueAxisSettings.Key ), _chartColorConverter, plotPreferenceConfiguration.ValueAxisThickness );

            return plotDefinition
                .Pipe( chartObject.Structure.WithPlotDefinition )
                .Pipe( chartObject.WithStructure );
        }
    }
}
