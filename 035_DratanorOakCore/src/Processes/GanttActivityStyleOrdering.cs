using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// The order in which a Gantt chart's activities lend their style to a new figure: the activity
/// itself first, then the others by their distance from it, the earlier of two equally distant
/// ones first (the offset the inspector's font size and milestone previews use). Without an
/// activity, the activities nearest the end come first.
/// </summary>
public static class GanttActivityStyleOrdering
{
    public static IEnumerable<GanttActivity> OrderByActivityIndex(GanttObject ganttObject, ActivityInfo? info)
    {
        var activities = ganttObject.Structure.Swimlanes.SelectMany(x => x.Activities).ToArray();
        var activityIndex = info?.GlobalActivityIndex ?? activities.Length;

        return activities
            .Select((x, i) => (x, Math.Abs(i - activityIndex + 0.25)))
            .OrderBy(x => x.Item2)
            .Select(x => x.Item1);
    }
}
