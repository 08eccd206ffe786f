using System.Linq;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Office.Augmentation.Types;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.ChartConverters
{
    /// <summary>
    /// Copies label visibility and fonts read from a PowerPoint chart onto a plot definition. Every
    /// setter returns a new plot definition, so callers must keep the returned value.
    /// </summary>
    public sealed class ChartLabelsConverter
    {
        readonly ChartColorConverter _chartColorConverter;

        public ChartLabelsConverter( ChartColorConverter chartColorConverter )
        {
            _chartColorConverter = chartColorConverter;
        }

        /// <summary>
        /// Each font property the host leaves out keeps the label's current setting.
        /// </summary>
        public IPlotDefinition SetLabelFontStyle( IPlotDefinition plotDefinition, IChartFont font, IStaticCustomizationTarget target )
        {
            if ( font.Color.HasValue )
                plotDefinition = new SetLabelFontColorProcess( _chartColorConverter.GetColorPointer( font.Color.Value.ToColor() ), target ).Resolve( plotDefinition );

            if ( font.Size.HasValue )
                plotDefinition = new SetLabelFontSizeProcess( font.Size.Value, target ).Resolve( plotDefinition );

            if ( font.IsBold.HasValue || font.IsItalic.HasValue )
            {
                var fontStyle = ImmutableFontStyle.Normal
                    .WithWeight( font.IsBold == true ? FontWeights.Bold : FontWeights.Normal )
                    .WithStyle( font.IsItalic == true ? FontStyles.Italic : FontStyles.Normal );
                plotDefinition = new SetLabelFontStyleProcess( fontStyle, target ).Resolve( plotDefinition );
            }

            return plotDefinition;
        }

        public IPlotDefinition SetLabelVisibility( IPlotDefinition plotDefinition, bool visible, IStaticCustomizationTarget target )
        {
            return new SetLabelVisibilityProcess( visible, target ).Resolve( plotDefinition );
        }

        /// <summary>
        /// A series shows its labels when any of its data labels shows a value; the first data
        /// label's font stands for the series. Series without values, which the converted data
        /// leaves out, and series beyond the snapshot's are skipped.
        /// </summary>
        public ChartObject UpdateDataLabels( IChart chart, ChartObject chartObject, ChartStructure.Snapshot snapshot )
        {
            var seriesItems = snapshot.PlotDefinition.Series.Items;
            var plotDefinition = chartObject.Structure.PlotDefinition;
            var seriesIndex = 0;
            foreach ( var series in chart.SeriesCollection.Where( series => series.Values.HasValue ) )
            {
                if ( seriesIndex >= seriesItems.Length )
                    break;

                var target = new SeriesLabelCustomizationTarget( seriesItems[seriesIndex].Key );
                plotDefinition = SetLabels( plotDefinition, series.DataLabels, target );
                seriesIndex++;
            }

            return plotDefinition
                .Pipe( chartObject.Structure.WithPlotDefinition )
                .Pipe( chartObject.WithStructure );
        }

        /// <summary>
        /// Pie and doughnut data is inverted, so the first series' data label of each point stands
        /// for the series of that index, on the first category.
        /// </summary>
        public ChartObject UpdateTastyLabels( IChart chart, ChartObject chartObject, ChartStructure.Snapshot snapshot )
        {
            var seriesItems = snapshot.PlotDefinition.Series.Items;
            var categoryKey = snapshot.Categories.Categories.First().StructureKey;
            var dataLabels = chart.SeriesCollection.First().DataLabels;
            var plotDefinition = chartObject.Structure.PlotDefinition;

            for ( var index = 0; index < dataLabels.Count && index < seriesItems.Length; index++ )
            {
                var dataLabel = dataLabels[index];
                var target = new DataPointLabelCustomizationTarget( seriesItems[index].Key, categoryKey, SeriesLabelType.Default );
                plotDefinition = SetLabelVisibility( plotDefinition, dataLabel.ShowValue, target );
                if ( dataLabel.ShowValue )
                    plotDefinition = SetLabelFontStyle( plotDefinition, dataLabel.Font, target );
            }

            return plotDefinition
                .Pipe( chartObject.Structure.WithPlotDefinition )
                .Pipe( chartObject.WithStructure );
        }

        IPlotDefinition SetLabels( IPlotDefinition plotDefinition, IDataLabelCollection dataLabels, IStaticCustomizationTarget target )
        {
            var shownLabel = Enumerable.Range( 0, dataLabels.Count ).Select( index => dataLabels[index] ).FirstOrDefault( label => label.ShowValue );
            plotDefinition = SetLabelVisibility( plotDefinition, shownLabel != null, target );
            return shownLabel == null ? plotDefinition : SetLabelFontStyle( plotDefinition, shownLabel.Font, target );
        }
    }
}
