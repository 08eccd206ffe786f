/*
 * Holds a chart's selection together with its computed chart result and plot selection result. It
 * exposes them through the generic page-object interface so that page-level code can filter by
 * key.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public class ChartObjectSelectionResult : IPageObjectSelectionResult
{
    public ChartObjectSelectionResult(ChartObjectSelection chartObjectSelection, ChartObjectResult chartObjectResult, PlotSelectionResult plotSelectionResult)
    {
        ChartObjectSelection = chartObjectSelection;
        // Only the chart result is null-checked, because PageObjectKey and PageObjectResult read
        // through it; the other two values are stored as given.
        ChartObjectResult = chartObjectResult ?? throw new ArgumentNullException(nameof(chartObjectResult));
        PlotSelectionResult = plotSelectionResult;
    }

    public ChartObjectResult ChartObjectResult { get; }

    public ChartObjectSelection ChartObjectSelection { get; }

    public PageObjectKey PageObjectKey => PageObjectResult.PageObject.Key;

    public IPageObjectResult PageObjectResult => ChartObjectResult;

    public IPageObjectSelection PageObjectSelection => ChartObjectSelection;

    public PlotSelectionResult PlotSelectionResult { get; }
}
