/*
 * Base for selection processes that rewrite a page selection one page object at a time. Resolve
 * walks each per-object result, sends it to a virtual visit method chosen by its kind, and swaps
 * in any replacement. Subclasses override the table or chart visit to return a new selection. The
 * defaults return the existing one, so a process that overrides nothing gives back the input
 * selection unchanged.
 */
using System;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes;

public abstract class SelectionVisitorProcess : ISelectionProcess
{
    #region Methods

    public PageSelection Resolve(PageSelectionResult input)
    {
        var output = input.Selection;

        foreach (var po in input.PageObjectSelections)
        {
            var newPo = VisitPageObjectSelection(po);

            // This is a reference comparison. Returning the same instance leaves the output alone,
            // while any different instance, even an equal one, causes a replacement.
            if (!ReferenceEquals(po.PageObjectSelection, newPo))
            {
                // Each replacement builds on the latest output, so earlier replacements made in
                // the loop are kept.
                output = new PageSelection(output.PageObjectSelections.Replace(po.PageObjectSelection, newPo));
            }
        }

        return output;
    }

    protected virtual IPageObjectSelection VisitChartObjectSelection(ChartObjectSelectionResult chartObjectSelection) =>
        chartObjectSelection.ChartObjectSelection;

    protected virtual IPageObjectSelection VisitPageObjectSelection(IPageObjectSelectionResult po)
    {
        // Results that are neither table nor chart results pass through as their existing
        // selection.
        return po switch
        {
            TableObjectSelectionResult tableObjectSelection => VisitTableObjectSelection(tableObjectSelection),
            ChartObjectSelectionResult chartObjectSelection => VisitChartObjectSelection(chartObjectSelection),
            _ => po.PageObjectSelection
        };
    }

    protected virtual IPageObjectSelection VisitTableObjectSelection(
        TableObjectSelectionResult tableObjectSelection) => tableObjectSelection.TableObjectSelection;

    #endregion
}
