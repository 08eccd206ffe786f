using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SelectionSystem;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// This process selects axis labels.
/// </summary>
/// <param name="PageObjectKey">The Gantt page object</param>
/// <param name="Granularity">The granularity for the Selected labels.</param>
public sealed class GanttAxisLabelSelectionProcess(PageObjectKey PageObjectKey, DateAxisLevel Granularity) : IProcess<PageSelectionResult, PageSelection>
{
    /// <summary>
    /// Resolves the page selection.
    /// </summary>
    public PageSelection Resolve(PageSelectionResult input)
    {
        // Replaces any previous selection of this Gantt object with just the labels of the given
        // granularity.
        IPageObjectSelection pageObjectSelection = GanttObjectSelection.Create(PageObjectKey) with
        {
            LabelSelection = new GanttAxisLabelSelection(Granularity)
        };

        // The result holds only this Gantt object, so other page objects lose their selection.
        return PageSelection.Create([pageObjectSelection]);
    }
}
