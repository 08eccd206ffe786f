/*
 * Checks the starting data ChartExampleDataFactory gives three plot types. It reads every cell as
 * plain text, row by row, and compares shapes and a few rows.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Services;
using Xunit;

namespace Dratanor.Tests.OakCore.Charts;

/// <summary>
/// The example data a new chart of a plot type starts with, from the chart example data factory the add-in registers.
/// </summary>
public sealed class ChartExampleDataTests
{
    /// <summary>
    /// Rows form the outer array and columns the inner one, so scatter[0] is the first row, which
    /// holds the column titles.
    /// </summary>
    private static string[][] Texts(IReadableData data)
        => data.Rows.Select(row => data.Columns.Select(column => data.GetCell(new CellDataKey(column.Key, row.Key)).Content.ToPlainText()).ToArray()).ToArray();

    [Fact]
    public void A_scatter_chart_gets_points_by_their_roles_a_pie_one_series_and_a_column_chart_three()
    {
        IChartExampleDataFactory factory = new ChartExampleDataFactory();

        var scatter = Texts(factory.CreateData(PlotType.Scatter));
        var pie = Texts(factory.CreateData(PlotType.Pie));
        var columns = factory.CreateDataService(PlotType.ClusteredColumn);

        Assert.Equal(["Label", "X", "Y", "Size", "Group"], scatter[0]);
        Assert.Equal(5, scatter.Length);
        Assert.Equal(["Series 1", "40", "30", "20", "10"], pie[1]);
        Assert.Equal(2, pie.Length);
        Assert.IsType<EmbeddedDataService>(columns);
        Assert.Equal(4, Texts((IReadableData)columns.Data).Length);
        // A second call produces a service with a different key, so two new charts get separate
        // example data.
        Assert.NotEqual(columns.Key, factory.CreateDataService(PlotType.ClusteredColumn).Key);
    }
}
