using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;
using Dratanor.Foundation;
using Dratanor.Library.Functional;

namespace Dratanor.Oak.Core.Processes.Selection
{
	/// <summary>
	/// A selection change that causes the 
	/// specified series to be the only one selected.
	/// </summary>
	public class SelectOnlyChartSeriesProcess : SelectionVisitorProcess
	{
		/// <summary>
		/// The category key.
		/// </summary>
		private readonly StructureDimensionKey _categoryKey;

		/// <summary>
		/// Indicates whether, each time the chart is selected, it will cycle to a new series selection.
		/// </summary>
		private readonly bool _cycle;

		/// <summary>
		/// The page object key.
		/// </summary>
		private readonly PageObjectKey _pageObjectKey;

		/// <summary>
		/// The plot definition key.
		/// </summary>
		private readonly PlotDefinitionKey _plotDefinitionKey;

		/// <summary>
		/// The plot kind.
		/// </summary>
		private readonly PlotKind _plotKind;

		/// <summary>
		/// The series key.
		/// </summary>
		private readonly SeriesKey _seriesKey;

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectOnlyChartSeriesProcess"/> class.
		/// </summary>
		/// <param name="pageObjectKey">
		/// The page object key.
		/// </param>
		/// <param name="seriesKey">
		/// The series key.
		/// </param>
		/// <param name="plotDefinitionKey">
		/// The plot definition key.
		/// </param>
		/// <param name="categoryKey">
		/// The category key.
		/// </param>
		/// <param name="plotKind">
		/// The plot kind.
		/// </param>
		/// <param name="cycle">
		/// <c>true</c>, to cycle; otherwise <c>false</c>.
		/// </param>
		public SelectOnlyChartSeriesProcess(PageObjectKey pageObjectKey, SeriesKey seriesKey, PlotDefinitionKey plotDefinitionKey, StructureDimensionKey categoryKey, PlotKind plotKind, bool cycle)
		{
			_pageObjectKey = pageObjectKey;
			_seriesKey = seriesKey;
			_plotDefinitionKey = plotDefinitionKey;
			_categoryKey = categoryKey;
			_plotKind = plotKind;
			_cycle = cycle;
		}

		/// <summary>
		/// Generates from a plot kind series selection.
		/// </summary>
		/// <param name="plotKindSelection">
		/// The plot kind selection.
		/// </param>
		/// <returns>
		/// The selection.
		/// </returns>
		private ISeriesSelection GenerateFromPlotKindSeriesSelection(PlotKindSeriesSelection plotKindSelection)
		{
			// When cycling, a click on a chart whose whole plot kind is selected narrows the
			// selection back to the single clicked series. A click on a series of another plot
			// kind also selects that single series.
			if (_cycle || plotKindSelection.PlotKind != _plotKind)
			{
				return new SingleSeriesSelection(_seriesKey, _plotDefinitionKey);
			}
			
			return plotKindSelection;
		}

		/// <summary>
		/// Generates from a series segment selection.
		/// </summary>
		/// <param name="segmentSelection">
		/// The segment selection.
		/// </param>
		/// <returns>
		/// The newly generated selection.
		/// </returns>
		private ISeriesSelection GenerateFromSeriesSegmentSelection(SeriesSegmentSelection segmentSelection)
		{
			// A click on a different series or category replaces the segment selection, whatever
			// the cycle setting.
			if (segmentSelection.SeriesKey != _seriesKey || segmentSelection.CategoryKey != _categoryKey)
			{
				return new SeriesSegmentSelection(_seriesKey, _categoryKey, _plotDefinitionKey);
			}

			// Clicking the same segment again while cycling widens the selection to every series
			// of the plot kind, which completes the cycle of single series, segment and plot kind.
			if (_cycle)
			{
				return new PlotKindSeriesSelection(_plotKind, _plotDefinitionKey);
			}

			return segmentSelection;
		}

		/// <summary>
		/// Generates from a single series selection.
		/// </summary>
		/// <param name="singleSeriesSelection">
		/// The single series selection.
		/// </param>
		/// <returns>
		/// The selection.
		/// </returns>
		private ISeriesSelection GenerateFromSingleSeriesSelection(SingleSeriesSelection singleSeriesSelection)
		{
			// A different series always starts over at single series selection, so cycling only
			// advances on repeated clicks of the same series.
			if (singleSeriesSelection.SeriesKey != _seriesKey)
			{
				return new SingleSeriesSelection(_seriesKey, _plotDefinitionKey);
			}

			// A second click on the already selected series narrows the selection to the clicked
			// category segment.
			if (_cycle)
			{
				return new SeriesSegmentSelection(_seriesKey, _categoryKey, _plotDefinitionKey);
			}

			return singleSeriesSelection;
		}

		/// <summary>
		/// Generates the series selection.
		/// </summary>
		/// <param name="seriesSelection">
		/// The series selection.
		/// </param>
		/// <returns>
		/// The new selection.
		/// </returns>
		private ISeriesSelection GenerateSelection(ISeriesSelection seriesSelection)
		{
			// Any selection type not matched below falls through to a fresh single series
			// selection.
			switch (seriesSelection)
			{
			case SingleSeriesSelection singleSeriesSelection:
				return GenerateFromSingleSeriesSelection(singleSeriesSelection);

			case SeriesSegmentSelection segmentSelection:
				return GenerateFromSeriesSegmentSelection(segmentSelection);

			case PlotKindSeriesSelection plotKindSelection:
				return GenerateFromPlotKindSeriesSelection(plotKindSelection);
			}

			return new SingleSeriesSelection(_seriesKey, _plotDefinitionKey);
		}

		/// <summary>
		/// Generates the selection.
		/// </summary>
		/// <param name="seriesSelection">
		/// The series selection.
		/// </param>
		/// <returns>
		/// The generated selection.
		/// </returns>
		private ISeriesSelection GenerateSelection(Maybe<ISeriesSelection> seriesSelection)
		{
			// With no current series selection, the first click selects just the clicked series.
			if (seriesSelection.HasValue)
			{
				return GenerateSelection(seriesSelection.Value);
			}

			return new SingleSeriesSelection(_seriesKey, _plotDefinitionKey);
		}

		/// <summary>
		/// Visits a chart object selection.
		/// </summary>
		/// <param name="chartObjectSelection">
		/// The chart object selection.
		/// </param>
		/// <returns>
		/// The result of calling the base implementation of
		/// this virtual method.
		/// </returns>
		protected override IPageObjectSelection VisitChartObjectSelection(ChartObjectSelection chartObjectSelection)
		{
			// Charts other than the target keep their selection as the base visitor leaves it.
			if (chartObjectSelection.PageObjectKey != _pageObjectKey)
			{
				return base.VisitChartObjectSelection(chartObjectSelection);
			}

			var selection = GenerateSelection(chartObjectSelection.SeriesSelection);
			return chartObjectSelection.WithSeriesSelection(selection);
		}
	}
}
