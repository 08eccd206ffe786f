/*
 * Applies an Office category axis to a chart's plot definition: gridlines, tick-label font,
 * tick-mark position and the axis line. Each step returns a new plot definition that the next step
 * uses. The final definition is then put back into the chart object's structure. Shared line
 * helpers come from ChartAxisConverter, and colors and label fonts go through the injected
 * converters.
 */
using Dratanor.Foundation;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.ChartConverters
{
    public class ChartCategoryAxisConverter
    {
        /// <summary>
        /// Number format that, for automatic category types, marks an axis as a date axis.
        /// </summary>
        public const string c_DateFormat = "m/d/yyyy";
        readonly ChartColorConverter _chartColorConverter;
        readonly ChartLabelsConverter _chartLabelsConverter;

        /// <summary>
        /// Explicit category and time scales decide directly. Any other type falls back to
        /// comparing the tick-label number format with c_DateFormat, so an axis without tick labels
        /// is not a date axis.
        /// </summary>
        public static bool IsDateAxis( IAxis axis )
        {
            switch ( axis.CategoryType )
            {
                case CategoryType.CategoryScale:
                    return false;

                case CategoryType.TimeScale:
                    return true;

                default:
                    return axis.TickLabels?.NumberFormat == c_DateFormat;
            }
        }

        public ChartCategoryAxisConverter( ChartLabelsConverter chartLabelsConverter, ChartColorConverter chartColorConverter )
        {
            _chartLabelsConverter = chartLabelsConverter;
            _chartColorConverter = chartColorConverter;
        }

        /// <summary>
        /// Changes are made in a fixed order: gridlines, label font, tick marks, then the axis
        /// line.
        /// </summary>
        public ChartObject UpdateChartAxis( IAxis axis, ChartObject chartObject, IPlotPreferenceConfiguration plotPreferenceConfiguration )
        {
            var tickLabels = axis.TickLabels;


            var plotDefinition = chartObject.Structure.PlotDefinition;


            // Gridlines of the category axis belong to the opposite direction. A column chart
            // (horizontal direction) sets vertical gridlines, and a bar chart horizontal ones.
            var chartDirection = ( chartObject.ChartDirection == ChartDirection.Horizontal ) ? ChartDirection.Vertical : ChartDirection.Horizontal;

            var target = new CategoryAxisCustomizationTarget();

            // The configured gridline thickness is used whenever the gridline format has none.
            plotDefinition = ChartAxisConverter.UpdateMajorGridlines( plotDefinition, axis, plotPreferenceConfiguration.GridlineThickness, chartDirection, _chartColorConverter );


            // Missing tick labels leave the category labels as they are; nothing is hidden here.
            if ( tickLabels != null )
            {
                var labelTarget = new AllCategoryLabelCustomizationTarget();
                plotDefinition = _chartLabelsConverter.SetLabelFontStyle( plotDefinition, tickLabels.Font, labelTarget );
            }

            // The tick-mark process needs a plot definition with a category axis, so other plot
            // types skip this step.
            if ( plotDefinition is IPlotDefinitionWithCategoryAxis plotDefinitionWithCategoryAxis )
            {
                plotDefinition = new SetCategoryAxisTickmarkPositionProcess( ChartAxisConverter.GetTickmarkPosition( axis.MajorTickMark ) ).Resolve( plotDefinitionWithCategoryAxis );
            }

            // GridlineThickness also serves as the default thickness for the axis line itself.
            plotDefinition = ChartAxisConverter.UpdateAxisLineProperties( plotDefinition, axis, target, _chartColorConverter, plotPreferenceConfiguration.GridlineThickness );

            // The final plot definition is passed to Structure.WithPlotDefinition, and that result
            // is passed to chartObject.WithStructure.
            return plotDefinition
                .Pipe( chartObject.Structure.WithPlotDefinition )
                .Pipe( chartObject.WithStructure );
        }
    }
}
