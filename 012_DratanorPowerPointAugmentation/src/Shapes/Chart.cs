/*
 * Wraps the chart of a PowerPoint shape, fetching the core chart from the shape only on first use
 * and then reusing it. Every member except ChartType builds a fresh wrapper around the matching
 * core object on each read, so two reads give two distinct wrapper instances.
 */
using System;
using Dratanor.Library;
using Dratanor.Office.Augmentation;
using Dratanor.PowerPoint.Augmentation.Tags;

namespace Dratanor.PowerPoint.Augmentation.Shapes
{
    internal class Chart : ObjectBase, IChart
    {
        readonly Lazy<PowerPoint.IChart> _coreChart;

        internal Chart( PowerPoint.IShape coreShape, ITagsSynchronizer tagsSynchronizer )
            : base( coreShape, tagsSynchronizer )
        {
            _coreChart = new Lazy<PowerPoint.IChart>( () => coreShape.Chart );
        }

        #region IChart Members

        public IAxisCollection Axes => new AxisCollection( _coreChart.Value.Axes );

        public IChartArea ChartArea => new ChartArea( _coreChart.Value.ChartArea );

        public IChartGroups ChartGroups => new ChartGroups( _coreChart.Value.ChartGroups );

        public ChartType ChartType => _coreChart.Value.ChartType;
        public IPlotArea PlotArea => new PlotArea( _coreChart.Value.PlotArea );

        public ISeriesCollection SeriesCollection => new SeriesCollection( _coreChart.Value.SeriesCollection );

        #endregion
    }
}
