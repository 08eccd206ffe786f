/*
 * Checks the migration that gives a loaded Gantt column list a plot column. It goes right after
 * the description column, or first when there is none, and a list that already has one comes back
 * as the same instance.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Gantt;
using Dratanor.Oak.Core.Migrators;
using Xunit;

namespace Dratanor.Tests.OakCore.Plot;

public sealed class GanttPlotColumnMigrationTests
{
    [Fact]
    public void A_loaded_gantt_without_a_plot_column_gets_one_after_the_description_or_first()
    {
        var description = GanttColumn.CreateActivityDescriptionColumn();
        var comment = GanttColumn.CreateActivityCommentColumn();

        // Only the plot column is added; the comment column keeps its place after it.
        Assert.Equal([GanttColumn.DescriptionColumnKey, GanttColumn.PlotColumnKey, GanttColumn.CommentColumnKey],
            GanttMissingPlotColumnMigration.Migrate([description, comment]).Select(x => x.StructureKey));
        Assert.Equal([GanttColumn.PlotColumnKey, GanttColumn.CommentColumnKey],
            GanttMissingPlotColumnMigration.Migrate([comment]).Select(x => x.StructureKey));

        ImmutableList<GanttColumn> complete = [GanttColumn.CreatePlotColumn(), description];
        Assert.Same(complete, GanttMissingPlotColumnMigration.Migrate(complete));
    }
}
