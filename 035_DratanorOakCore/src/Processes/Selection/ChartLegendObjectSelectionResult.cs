/*
 * Pairs a page object's selection with its chart-legend result and a plot selection result,
 * exposing them through IPageObjectSelectionResult. The page object key is not stored but read
 * from the result's page object on each access.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class ChartLegendObjectSelectionResult : IPageObjectSelectionResult
{
    public ChartLegendObjectSelectionResult(IPageObjectSelection pageObjectSelection, ChartLegendObjectResult chartLegendObjectResult, PlotSelectionResult plotSelectionResult)
    {
        PageObjectSelection = pageObjectSelection ?? throw new ArgumentNullException(nameof(pageObjectSelection));
        ChartLegendObjectResult = chartLegendObjectResult ?? throw new ArgumentNullException(nameof(chartLegendObjectResult));
        // Unlike the other two arguments, the plot selection result is stored without a null
        // check.
        PlotSelectionResult =  plotSelectionResult;
    }

    public ChartLegendObjectResult ChartLegendObjectResult { get; }

    public PageObjectKey PageObjectKey => PageObjectResult.PageObject.Key;

    public IPageObjectResult PageObjectResult => ChartLegendObjectResult;

    public IPageObjectSelection PageObjectSelection { get; }

    public PlotSelectionResult PlotSelectionResult {get;}
}
