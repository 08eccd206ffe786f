/*
 * Widens a plot selection by one level for a select-all action. SelectAll examines the current
 * plot selection and sends a series selection to SelectAllFromSeriesSelection. Any label selection
 * other than none goes to SelectAllFromLabelSelection. It returns null when neither applies, and
 * the caller must handle that null.
 */
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

public static class UnionSelection
{
    public static PlotSelection SelectAll(PlotSelectionResult plotSelectionResult)
    {
        var selection = plotSelectionResult.PlotSelection;

        // A series selection takes precedence over any label selection.
        if (selection.SeriesSelection != null)
        {
            return SelectAllFromSeriesSelection(plotSelectionResult);
        }

        if (selection.LabelSelection is not NoneLabelSelection)
        {
            return SelectAllFromLabelSelection(plotSelectionResult);
        }

        return null;
    }

    private static PlotSelection SelectAllFromLabelSelection(PlotSelectionResult plotSelectionResult)
    {
        // Each label level steps up one. A data point label becomes all labels of its series, a
        // series label becomes the plot's labels, and plot labels become the plot, total and
        // category labels together.
        switch (plotSelectionResult.PlotSelection.LabelSelection)
        {
            case DataPointLabelSelection d:
            {
                var labelSelection = new SeriesLabelSelection(d.SeriesKey);

                return PlotSelection.Create(plotSelectionResult.PlotDefinitionKey, labelSelection);
            }

            case SeriesLabelSelection sls:
            {
                var labelSelection = new PlotLabelSelection();

                return PlotSelection.Create(plotSelectionResult.PlotDefinitionKey, labelSelection);
            }

            case PlotLabelSelection pls:
            {
                var labelSelection = CompositeLabelSelection.Create([
                    new PlotLabelSelection(),
                    new AllTotalLabelsSelection(),
                    new PlotCategoryLabelSelection()
                ]);

                return PlotSelection.Create(plotSelectionResult.PlotDefinitionKey, labelSelection);
            }

        }

        // Any other label selection kind gives null.
        return null;
    }

    private static PlotSelection SelectAllFromSeriesSelection(PlotSelectionResult plotSelectionResult)
    {
        switch (plotSelectionResult.PlotSelection.SeriesSelection)
        {
            case SingleSeriesSelection sss:
            {
                break;
            }

        }

        return null;
    }
}
