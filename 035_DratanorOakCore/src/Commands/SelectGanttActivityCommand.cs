using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Commands
{
    /// <summary>
    /// Command for selecting an activity.
    /// </summary>
    /// <param name="PageObjectKey">The selected Gantt's page object</param>
    /// <param name="ActivityKey">The selected Activity</param>
    /// <param name="SelectionMode">The selection mode to use</param>
    public sealed record SelectGanttActivityCommand(
        PageObjectKey PageObjectKey,
        StructureDimensionKey ActivityKey,
        SelectionMode SelectionMode);
}
