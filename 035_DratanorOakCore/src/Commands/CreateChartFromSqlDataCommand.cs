/*
 * Names a SQL import definition and the plot type for a chart.
 */
using Dratanor.Data.Primitives.SqlDatabase;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Commands;

public record CreateChartFromSqlDataCommand(ISqlImportDefinition Definition, PlotType PlotType);
