using Dratanor.Foundation;
using Dratanor.Oak.Core.Gantt;
using System.Collections.Immutable;
using System.Linq;


namespace Dratanor.Oak.Core.Migrators;

public sealed class GanttMissingPlotColumnMigration
{
	public static ImmutableList<GanttColumn> Migrate(ImmutableList<GanttColumn> columns)
	{
		// An empty list is returned as is, without a plot column.
		if (!columns.Any())
			return columns;

		// If columns already has plot column
		if (columns.Any(x => x.StructureKey == GanttColumn.PlotColumnKey))
			return columns;

		// The plot column goes after the description column when one exists, so a list
		// [Description, A] becomes [Description, Plot, A]; otherwise it goes first.
		var index = 1;
		// Insert in position 1, after the description column; if it's not present then index is 0
		if (!columns.Any(x => x.StructureKey == GanttColumn.DescriptionColumnKey))
			index = 0;

		columns = columns.Insert(index, GanttColumn.CreatePlotColumn());

		return columns;
	}
}
