/*
 * Checks that the Gantt structure cloner gives a structure the same content under fresh keys.
 * Cloner assembles the per-part cloners, with one structure-key generator shared by the column and
 * activity cloners. Structure builds one lane holding one activity and its one process, plus a
 * milestone placed on that activity by its structure key. The tests clone that structure and
 * compare content, keys and the milestone's activity reference, then clone twice to show that each
 * call draws new keys.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;
using Xunit;

namespace Dratanor.Tests.OakCore.Content;

/// <summary>
/// A Gantt chart's structure cloned as a duplicated Gantt object is: the same content under new
/// keys, its references pointing into the clone.
/// </summary>
public sealed class GanttCloningTests
{
    // The Gantt cloners as the composition registers them.
    private static GanttStructureUniqueCloner Cloner()
    {
        // Shared by the column and activity cloners, so both draw their structure keys from one
        // source.
        var structureKeys = UniqueKeyGenerator.Create(StructureDimensionKey.CreateUnique);
        var activities = new GanttActivityUniqueCloner(new GanttProcessUniqueCloner(UniqueKeyGenerator.Create(GanttProcessKey.CreateUnique)), structureKeys);
        return new GanttStructureUniqueCloner(
            new GanttColumnUniqueCloner(structureKeys),
            new GanttMilestoneUniqueCloner(new GanttMilestonePositionUniqueCloner(), UniqueKeyGenerator.Create(GanttMilestoneKey.CreateUnique)),
            new GanttSwimlaneUniqueCloner(UniqueKeyGenerator.Create(GanttSwimlaneKey.CreateUnique), activities));
    }

    // One lane with the activity "Design" and its process "Draft", and a milestone on that activity.
    private static GanttStructure Structure()
    {
        var start = new DateTime(2026, 3, 2);
        // One process of ten days, no bars, and 0 as the last argument.
        var activity = new GanttActivity(StructureDimensionKey.CreateUnique(), Text.FromString("Design"), Text.Empty, Text.FromString("Ada"),
            FunctionalList.Create(new GanttProcess(GanttProcessKey.CreateUnique(), start, start.AddDays(10), Text.FromString("Draft"))),
            FunctionalList<GanttBar>.Empty, 0);
        // The milestone refers to the activity only through its structure key, which the clone
        // must rewrite to the cloned activity's key.
        var milestone = new GanttMilestone(GanttMilestoneKey.CreateUnique(), start.AddDays(10),
            new GanttActivityMilestonePosition(activity.StructureKey, GanttMilestoneLocation.Center), Text.FromString("Review"));
        // All five granularity levels are hidden, and the axis start and end are automatic.
        var hidden = new DateAxisGranularityLevel(Show: false, Separator: false, Shade: false);
        var dateAxis = new DateAxisSettings(
            ModableValue.Create(start, AxisValueMode.Automatic),
            ModableValue.Create(start, AxisValueMode.Automatic),
            new DateAxisGranularity(hidden, hidden, hidden, hidden, hidden, AutomaticSeparators: true, AutomaticShades: true),
            ShadeWeekends: false, ShowWeekends: true);
        return new GanttStructure(
            ImmutableList.Create(GanttColumn.CreateActivityDescriptionColumn(), GanttColumn.CreatePlotColumn()),
            ImmutableList.Create(GanttSwimlane.Create(GanttSwimlaneKey.CreateUnique(), ImmutableList.Create(activity))),
            ImmutableList.Create(milestone),
            ImmutableList<GanttBracket>.Empty,
            dateAxis);
    }

    [Fact]
    public void A_cloned_gantt_keeps_its_content_under_new_keys_and_its_milestone_follows_the_cloned_activity()
    {
        var original = Structure();

        var clone = Cloner().Clone(original);

        var (lane, cloneLane) = (original.Swimlanes[0], clone.Swimlanes[0]);
        var (activity, cloneActivity) = (lane.Activities[0], cloneLane.Activities[0]);
        var (process, cloneProcess) = (activity.Processes[0], cloneActivity.Processes[0]);
        var (milestone, cloneMilestone) = (original.Milestones[0], clone.Milestones[0]);

        // Equal content.
        Assert.True(cloneActivity.Description.IsDataEqual(activity.Description, ContentConfig.All));
        Assert.True(cloneActivity.Responsible.IsDataEqual(activity.Responsible, ContentConfig.All));
        Assert.Equal((process.StartDate, process.EndDate), (cloneProcess.StartDate, cloneProcess.EndDate));
        Assert.Equal(milestone.DateTime, cloneMilestone.DateTime);
        // The date axis settings carry no keys, so they must come out equal.
        Assert.Equal(original.DateAxisSettings, clone.DateAxisSettings);

        // Independent: no key is shared with the original.
        Assert.NotEqual(lane.Key, cloneLane.Key);
        Assert.NotEqual(activity.StructureKey, cloneActivity.StructureKey);
        Assert.NotEqual(process.Key, cloneProcess.Key);
        Assert.NotEqual(milestone.Key, cloneMilestone.Key);

        // The clone's milestone stands on the clone's activity; the original's still on its own.
        Assert.Equal(cloneActivity.StructureKey, Assert.IsType<GanttActivityMilestonePosition>(cloneMilestone.Position).ActivityKey);
        Assert.Equal(activity.StructureKey, Assert.IsType<GanttActivityMilestonePosition>(milestone.Position).ActivityKey);
    }

    [Fact]
    public void Two_clones_of_one_gantt_get_keys_of_their_own()
    {
        var original = Structure();
        var cloner = Cloner();

        // Each call draws from the cloner's generators again, so the second clone gets keys unlike
        // the first.
        var first = cloner.Clone(original);
        var second = cloner.Clone(original);

        Assert.NotEqual(first.Swimlanes[0].Activities[0].StructureKey, second.Swimlanes[0].Activities[0].StructureKey);
        Assert.NotEqual(first.Milestones[0].Key, second.Milestones[0].Key);
    }
}
