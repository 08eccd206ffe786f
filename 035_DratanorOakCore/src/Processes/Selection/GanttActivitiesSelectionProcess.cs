using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Tables;

using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes.Selection;

/// <summary>
/// This process resolve the Gantt object selection.
/// </summary>
/// <param name="ActivityKeys">The selected activity rows.</param>
/// <param name="PageObjectKey">The selected Gantt object.</param>
public sealed class GanttActivitiesSelectionProcess(PageObjectKey PageObjectKey, ImmutableHashSet<StructureDimensionKey> ActivityKeys) : ISelectionProcess
{
    /// <summary>
    /// Resolves the page selection.
    /// </summary>
    public PageSelection Resolve(PageSelectionResult input)
    {
        // The previous selection in input is ignored; the result holds only these activities, and
        // an empty set yields a Gantt selection with no activities.
        IPageObjectSelection pageObjectSelection = GanttObjectSelection.Create(PageObjectKey) with
        {
            Activities = [.. ActivityKeys.Select(x => new GanttActivitySelection(x))]
        };

        // The page selection always holds exactly this one Gantt object selection.
        return PageSelection.Create([pageObjectSelection]);
    }
}
