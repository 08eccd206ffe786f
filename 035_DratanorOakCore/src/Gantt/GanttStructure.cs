using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.StructureProcesses;
using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Gantt;

/// <summary>
/// Content of a Gantt chart: its columns, its swimlanes of activities (one row each, below the
/// header row), its milestones and brackets, and the settings of its date axis. A hidden column is
/// one that is not in Columns.
/// </summary>
public sealed record GanttStructure(
    ImmutableList<GanttColumn> Columns,
    ImmutableList<GanttSwimlane> Swimlanes,
    ImmutableList<GanttMilestone> Milestones,
    ImmutableList<GanttBracket> Brackets,
    DateAxisSettings DateAxisSettings)
{
    /// <summary>
    /// The row that holds the column headers and the date axis.
    /// </summary>
    public static StructureDimensionKey HeaderRowKey { get; } = new(Guid.Parse("6f2b4f4e-93c1-4d0b-9a6e-0d3c5e8a7b21"));

    /// <summary>
    /// The footer row that holds the milestones and brackets of the whole chart.
    /// </summary>
    public static StructureDimensionKey GlobalMilestoneRowKey { get; } = new(Guid.Parse("b3a1d7c2-5e84-4f69-8c0a-7d2e91f4a6c3"));

    /// <summary>
    /// The order the standard columns keep when they are shown again.
    /// </summary>
    private static readonly ImmutableArray<(StructureDimensionKey Key, Func<GanttColumn> Create)> s_standardColumns =
    [
        (GanttColumn.DescriptionColumnKey, GanttColumn.CreateActivityDescriptionColumn),
        (GanttColumn.PlotColumnKey, GanttColumn.CreatePlotColumn),
        (GanttColumn.ResponsibleColumnKey, GanttColumn.CreateActivityResponsibleColumn),
        (GanttColumn.CommentColumnKey, GanttColumn.CreateActivityCommentColumn),
    ];

    public IEnumerable<GanttActivity> Activities => Swimlanes.SelectMany(x => x.Activities);

    public int GetActivitiesCount() => Swimlanes.Sum(x => x.Activities.Count);

    /// <summary>
    /// The index of the activity across all swimlanes, or -1 when no activity has the key.
    /// </summary>
    public int GetGlobalActivityIndex(StructureDimensionKey activityKey) =>
        GetActivityInfo(activityKey)?.GlobalActivityIndex ?? -1;

    public ActivityInfo? GetActivityInfo(StructureDimensionKey activityKey)
    {
        var globalIndex = 0;
        for (var swimlaneIndex = 0; swimlaneIndex < Swimlanes.Count; swimlaneIndex++)
        {
            var activities = Swimlanes[swimlaneIndex].Activities;
            for (var localIndex = 0; localIndex < activities.Count; localIndex++, globalIndex++)
            {
                if (activities[localIndex].StructureKey == activityKey)
                {
                    return new ActivityInfo(swimlaneIndex, localIndex, globalIndex, activities[localIndex].IndentationLevel);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The activity at an index across all swimlanes with the index of its swimlane, or null when
    /// the index is outside the chart.
    /// </summary>
    public (int Swimlane, GanttActivity Activity)? ActivityFromIndex(int globalActivityIndex)
    {
        if (globalActivityIndex < 0)
        {
            return null;
        }

        var remaining = globalActivityIndex;
        for (var swimlaneIndex = 0; swimlaneIndex < Swimlanes.Count; swimlaneIndex++)
        {
            var activities = Swimlanes[swimlaneIndex].Activities;
            if (remaining < activities.Count)
            {
                return (swimlaneIndex, activities[remaining]);
            }

            remaining -= activities.Count;
        }

        return null;
    }

    /// <summary>
    /// Puts the named columns, in their present order, in front of the column keyed beforeKey; with
    /// no such column (or none named) they go to the end.
    /// </summary>
    public GanttStructure MoveColumns(ImmutableArray<StructureDimensionKey> columnKeys, StructureDimensionKey? beforeKey)
    {
        var moved = Columns.Where(x => columnKeys.Contains(x.StructureKey)).ToList();
        var rest = Columns.RemoveAll(x => columnKeys.Contains(x.StructureKey));
        var insertAt = beforeKey.HasValue ? rest.FindIndex(x => x.StructureKey == beforeKey.Value) : -1;
        return this with { Columns = rest.InsertRange(insertAt < 0 ? rest.Count : insertAt, moved) };
    }

    public GanttStructure HideColumn(StructureDimensionKey columnKey) =>
        this with { Columns = Columns.RemoveAll(x => x.StructureKey == columnKey) };

    /// <summary>
    /// Adds a standard column that is hidden back at its standard place; other keys change nothing.
    /// </summary>
    public GanttStructure ShowColumn(StructureDimensionKey columnKey)
    {
        var standardIndex = s_standardColumns.IndexOf(s_standardColumns.FirstOrDefault(x => x.Key == columnKey));
        if (standardIndex < 0 || Columns.Any(x => x.StructureKey == columnKey))
        {
            return this;
        }

        var before = s_standardColumns.Take(standardIndex).Select(x => x.Key).ToHashSet();
        var insertAt = Columns.FindLastIndex(x => before.Contains(x.StructureKey)) + 1;
        return this with { Columns = Columns.Insert(insertAt, s_standardColumns[standardIndex].Create()) };
    }

    public ImmutableArray<StructureDimensionResult> GenerateColumns() =>
        Columns
            .Select((column, index) => new StructureDimensionResult(
                new StructureDimensionDefinition(
                    column.StructureKey,
                    new DataDimensionKey(column.StructureKey.Id),
                    column.Size,
                    column.StructureKey == GanttColumn.PlotColumnKey ? DimensionType.GanttPlotArea : DimensionType.Content),
                index,
                true))
            .ToImmutableArray();

    /// <summary>
    /// The header row, then one row per activity in swimlane order.
    /// </summary>
    public ImmutableArray<StructureDimensionResult> GenerateRows() =>
        Activities
            .Select(x => (x.StructureKey, DimensionType.Content))
            .Prepend((HeaderRowKey, DimensionType.Header))
            .Select((row, index) => new StructureDimensionResult(
                new StructureDimensionDefinition(row.Item1, new DataDimensionKey(row.Item1.Id), GridLength.Auto, row.Item2),
                index,
                true))
            .ToImmutableArray();

    public bool Equals(GanttStructure? other) =>
        other is not null &&
        other.Columns.SequenceEqual(Columns) &&
        other.Swimlanes.SequenceEqual(Swimlanes) &&
        other.Milestones.SequenceEqual(Milestones) &&
        other.Brackets.SequenceEqual(Brackets) &&
        other.DateAxisSettings.Equals(DateAxisSettings);

    public override int GetHashCode()
    {
        var hash = new HashCode();
        foreach (var item in Columns.Cast<object>().Concat(Swimlanes).Concat(Milestones).Concat(Brackets))
        {
            hash.Add(item);
        }

        hash.Add(DateAxisSettings);
        return hash.ToHashCode();
    }

    public sealed class Serializer : CompositeSerializer<GanttStructure>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<ImmutableList<GanttColumn>>(0, nameof(Columns));
            RegisterMember<ImmutableList<GanttSwimlane>>(1, nameof(Swimlanes));
            RegisterMember<ImmutableList<GanttMilestone>>(2, nameof(Milestones));
            RegisterMember<ImmutableList<GanttBracket>>(3, nameof(Brackets));
            RegisterMember<DateAxisSettings>(4, nameof(DateAxisSettings));
        }

        /// <summary>
        /// Charts saved without a plot column get one after the description column.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(2, ImmutableList<GanttMilestone>.Empty);
            message.SetMigrationDefaultValue(3, ImmutableList<GanttBracket>.Empty);
            if (message.IsExplicitlySet(0))
            {
                message.OverwriteValue(0, GanttMissingPlotColumnMigration.Migrate(message.GetMemberValue<ImmutableList<GanttColumn>>(0)));
            }
        }
    }
}
