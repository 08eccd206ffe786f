/*
 * Tests that ChartDataConverter turns a host chart's series into a grid of cells in a data
 * service, and that ChartConverter, resolved from a composed window, carries axis, line, colour
 * and label settings over to the converted chart. Series and Sery build fake charts from plain
 * arrays, and Cells reads a service back as text so each test compares the whole grid in one
 * assertion. The first five tests call the converter's static methods directly. The last four
 * register ChartConverter in a window with toolboxes, give each series a chart type, a format and
 * an empty point collection, and then call Convert. Three of those four put a series without
 * values first, to check that the series after it keep their own settings.
 */
using System.Collections;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.ChartConverters;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using SimpleInjector;
using Xunit;
using AxisGroup = Dratanor.PowerPoint.AxisGroup;
using AxisType = Dratanor.PowerPoint.AxisType;

namespace Dratanor.Tests.Adapter;

/// <summary>
/// A PowerPoint chart converted into the add-in's own chart: its series become the cells of an
/// embedded data service, as ChartConverter hands them to the chart template.
/// </summary>
public class ChartDataConverterTests
{
    /// <summary>
    /// Wraps a fixed list as an ISeriesCollection, so the order of the array literal is the order
    /// the converter reads the series in. Within this class, new Series means this nested type.
    /// </summary>
    private sealed class Series(IList<ISeries> items) : ISeriesCollection
    {
        public int Count => items.Count;
        public ISeries this[int index] => items[index];
        public IEnumerator<ISeries> GetEnumerator() => items.GetEnumerator();
        /// <summary>
        /// The non-generic enumerator goes through the generic one, so both enumerate the list in
        /// the same order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Builds one fake series from a name, its values and its category or x values, on the primary
    /// axis group, with a label collection whose Count is 0, so it shows no labels unless a test
    /// replaces DataLabels. A null element marks a missing point, and the tests pass null for both
    /// arrays to make a series with no values.
    /// </summary>
    private static ISeries Sery(string name, object?[] values, object?[] xValues) =>
        FakeHost.Create<ISeries>(
            ("Name", name),
            ("Values", (Maybe<object[]>)values!),
            ("XValues", (Maybe<object[]>)xValues!),
            ("AxisGroup", global::Dratanor.PowerPoint.AxisGroup.Primary),
            ("DataLabels", FakeHost.Create<IDataLabelCollection>(("Count", 0))));

    /// <summary>
    /// Returns the grid as result[row][column], reading each cell by its column key and row key.
    /// Cells with no value come back as empty strings, as the expected grids show.
    /// </summary>
    private static string[][] Cells(IDataService service)
    {
        // The cast throws InvalidCastException if the service's data does not implement
        // IReadableData.
        var data = (IReadableData)service.Data;
        return data.Rows.Select(row => data.Columns
                .Select(column => data.GetCell(new CellDataKey(column.Key, row.Key)).Content.ToPlainText()).ToArray())
            .ToArray();
    }

    /// <summary>
    /// Shared categories become the header row, with an empty corner cell, and each series becomes
    /// a row made of its name and then its values. A value of 10.0 reads back as "10".
    /// </summary>
    [Fact]
    public void A_column_charts_series_become_rows_of_values_under_their_categories()
    {
        var chart = new Series([
            Sery("Sales", [10.0, 20.0, 30.0], ["Q1", "Q2", "Q3"]),
            Sery("Costs", [5.0, 15.0, 25.0], ["Q1", "Q2", "Q3"])]);

        // GetChartDataPack collects the series, and GetDataService lays them out under a fresh
        // unique key.
        var service = ChartDataConverter.GetDataService(ChartDataConverter.GetChartDataPack(chart), DataServiceKey.CreateUnique());

        Assert.Equal(
            [
                ["", "Q1", "Q2", "Q3"],
                ["Sales", "10", "20", "30"],
                ["Costs", "5", "15", "25"]
            ],
            Cells(service));
    }

    /// <summary>
    /// Each scatter point becomes one row, with the series name as both Label and Group, XValues as
    /// X, Values as Y and Size left empty. B's second point has a null Y, so three rows remain out
    /// of four points.
    /// </summary>
    [Fact]
    public void A_scatter_charts_points_become_rows_of_label_x_y_size_and_group_and_a_point_without_y_is_dropped()
    {
        var chart = new Series([
            Sery("A", [1.0, 2.0], [10.0, 20.0]),
            Sery("B", [3.0, null], [30.0, 40.0])]);

        var service = ChartDataConverter.GetDataService(ChartDataConverter.GenerateRawDataScatter(chart), DataServiceKey.CreateUnique());

        Assert.Equal(
            [
                ["Label", "X", "Y", "Size", "Group"],
                ["A", "10", "1", "", "A"],
                ["A", "20", "2", "", "A"],
                ["B", "30", "3", "", "B"]
            ],
            Cells(service));
    }

    /// <summary>
    /// The grid is as wide as the longest series, which has three categories here. Costs has only
    /// two values, so its Q3 cell is empty.
    /// </summary>
    [Fact]
    public void A_series_shorter_than_the_others_leaves_its_missing_cells_empty()
    {
        var chart = new Series([
            Sery("Sales", [10.0, 20.0, 30.0], ["Q1", "Q2", "Q3"]),
            Sery("Costs", [5.0, 15.0], ["Q1", "Q2"])]);

        var service = ChartDataConverter.GetDataService(ChartDataConverter.GetChartDataPack(chart), DataServiceKey.CreateUnique());

        Assert.Equal(
            [
                ["", "Q1", "Q2", "Q3"],
                ["Sales", "10", "20", "30"],
                ["Costs", "5", "15", ""]
            ],
            Cells(service));
    }

    /// <summary>
    /// InvertDataPack transposes the first test's grid, so the series names become the header row
    /// and each category becomes a row.
    /// </summary>
    [Fact]
    public void A_doughnut_charts_two_series_are_inverted_into_one_series_a_point()
    {
        var chart = new Series([
            Sery("Sales", [10.0, 20.0, 30.0], ["Q1", "Q2", "Q3"]),
            Sery("Costs", [5.0, 15.0, 25.0], ["Q1", "Q2", "Q3"])]);

        var pack = ChartDataConverter.InvertDataPack(ChartDataConverter.GetChartDataPack(chart));
        var service = ChartDataConverter.GetDataService(pack, DataServiceKey.CreateUnique());

        Assert.Equal(
            [
                ["", "Sales", "Costs"],
                ["Q1", "10", "5"],
                ["Q2", "20", "15"],
                ["Q3", "30", "25"]
            ],
            Cells(service));
    }

    /// <summary>
    /// The series has two values but only one x value. Its second point has no X, so only the first
    /// point becomes a row.
    /// </summary>
    [Fact]
    public void A_scatter_point_without_an_x_value_is_dropped()
    {
        var chart = new Series([Sery("A", [1.0, 2.0], [10.0])]);

        var service = ChartDataConverter.GetDataService(ChartDataConverter.GenerateRawDataScatter(chart), DataServiceKey.CreateUnique());

        Assert.Equal(
            [
                ["Label", "X", "Y", "Size", "Group"],
                ["A", "10", "1", "", "A"]
            ],
            Cells(service));
    }

    /// <summary>
    /// In a horizontal bar chart the value axis runs along the bottom, so the source's value-axis
    /// settings must arrive on the value axis at Position.Bottom.
    /// </summary>
    [Fact]
    public void A_stacked_100_percent_bar_charts_value_axis_settings_land_on_its_bottom_value_axis()
    {
        // The using statement disposes the window at the end of the test. Edit is the only licence
        // capability given.
        using var window = new ComposedWindow(LicenseCapability.Edit);
        window.UseToolboxes();
        // The converter as 004's PowerPointCompositionRegistrator registers it.
        window.Container.Register<IChartConverter, ChartConverter>(Lifestyle.Scoped);
        var series = new[] { Sery("Sales", [10.0, 20.0], ["Q1", "Q2"]), Sery("Costs", [5.0, 15.0], ["Q1", "Q2"]) };
        foreach (var sery in series)
        {
            // Chart type, format and points are set on the series after Sery creates them, through
            // the fake's member table. The point collection enumerates nothing.
            FakeHost.Of(sery).Members["ChartType"] = ChartType.xlBarStacked100;
            FakeHost.Of(sery).Members["Format"] = FakeHost.Create<IChartFormat>(("Fill", FakeHost.Create<IFillFormat>()));
            FakeHost.Of(sery).Members["Points"] = FakeHost.Create<IPointCollection>(
                ("GetEnumerator", (Func<IEnumerator<IPoint>>)(() => Enumerable.Empty<IPoint>().GetEnumerator())));
        }
        // The source's value axis shows no tick labels and no line.
        var valueAxis = FakeHost.Create<IAxis>();
        // GetAxis returns null for any group other than Primary, returns the shared valueAxis for
        // the value axis, and returns a fresh fake for every other axis type. The plot area's
        // inside size is 300 by 200.
        var chart = FakeHost.Create<IChart>(("ChartType", ChartType.xlBarStacked100), ("SeriesCollection", new Series(series)),
            ("Axes", FakeHost.Create<IAxisCollection>(("GetAxis", (Func<AxisType, AxisGroup, IAxis?>)((type, group) =>
                group != AxisGroup.Primary ? null : type == AxisType.Value ? valueAxis : FakeHost.Create<IAxis>())))),
            ("ChartArea", FakeHost.Create<IChartArea>()),
            ("PlotArea", FakeHost.Create<IPlotArea>(("InsideWidth", 300.0), ("InsideHeight", 200.0))));

        // Convert returns a pair, and only the converted chart is kept.
        var (converted, _) = window.Get<IChartConverter>().Convert(chart);

        // The cast gives access to Style, where the visibility customizations are stored.
        var plot = (IStaticStylePlotDefinition)converted.Structure.PlotDefinition;
        // Assert.Single fails unless exactly one value-axis setting sits at the bottom, and it
        // returns that setting so its Key can be used below.
        var bottom = Assert.Single(converted.Structure.PlotDefinition.ValueAxisSettings, x => x.Position == Position.Bottom);
        Assert.Contains(plot.Style.Visibility.Customizations, x => x.Target.Equals(new ValueAxisLabelCustomizationTarget(bottom.Key)) && !x.Value);
    }

    [Fact]
    public void A_combination_chart_with_a_series_without_values_draws_its_line_series_and_not_the_next_one_as_a_line()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        window.UseToolboxes();
        // The converter as 004's PowerPointCompositionRegistrator registers it.
        window.Container.Register<IChartConverter, ChartConverter>(Lifestyle.Scoped);
        // The types zipped onto these series below, in order, are column, line and column.
        var series = new[] { Sery("Budget", null!, null!), Sery("Trend", [12.0, 18.0], ["Q1", "Q2"]), Sery("Sales", [10.0, 20.0], ["Q1", "Q2"]) };
        // Zip pairs each series with the chart type at the same position.
        foreach (var (sery, type) in series.Zip([ChartType.xlColumnClustered, ChartType.xlLine, ChartType.xlColumnClustered]))
        {
            FakeHost.Of(sery).Members["ChartType"] = type;
            FakeHost.Of(sery).Members["Format"] = FakeHost.Create<IChartFormat>(("Fill", FakeHost.Create<IFillFormat>()),
                ("Line", FakeHost.Create<ILineFormat>()));
            FakeHost.Of(sery).Members["Points"] = FakeHost.Create<IPointCollection>(
                ("GetEnumerator", (Func<IEnumerator<IPoint>>)(() => Enumerable.Empty<IPoint>().GetEnumerator())));
        }
        var chart = FakeHost.Create<IChart>(("ChartType", ChartType.xlCombination), ("SeriesCollection", new Series(series)),
            ("Axes", FakeHost.Create<IAxisCollection>(("GetAxis", (Func<AxisType, AxisGroup, IAxis?>)((type, group) =>
                group != AxisGroup.Primary ? null : FakeHost.Create<IAxis>())))),
            ("ChartArea", FakeHost.Create<IChartArea>()),
            ("PlotArea", FakeHost.Create<IPlotArea>(("InsideWidth", 300.0), ("InsideHeight", 200.0))));

        var (converted, _) = window.Get<IChartConverter>().Convert(chart);

        // Budget has no values, so Trend and Sales are the chart's two series.
        Assert.IsType<CombineAsLinePlotSeriesSettings>(converted.Structure.Series[0].Settings);
        // Budget is skipped, so Series[0] is Trend, the line series, and Series[1] is Sales. If
        // types were taken by the original positions, Sales would wrongly pick up Trend's line
        // type.
        Assert.IsNotType<CombineAsLinePlotSeriesSettings>(converted.Structure.Series[1].Settings);
    }

    [Fact]
    public void A_combination_chart_with_a_series_without_values_gives_its_line_colour_to_the_line_series()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        window.UseToolboxes();
        // The converter as 004's PowerPointCompositionRegistrator registers it.
        window.Container.Register<IChartConverter, ChartConverter>(Lifestyle.Scoped);
        // Here the line series comes last, so after Budget is skipped it sits at index 1.
        var series = new[] { Sery("Budget", null!, null!), Sery("Sales", [10.0, 20.0], ["Q1", "Q2"]), Sery("Trend", [12.0, 18.0], ["Q1", "Q2"]) };
        foreach (var (sery, type) in series.Zip([ChartType.xlColumnClustered, ChartType.xlColumnClustered, ChartType.xlLine]))
        {
            FakeHost.Of(sery).Members["ChartType"] = type;
            // Every series gets the same line colour, given as OfficeRGB.FromRGB(200, 30, 30).
            FakeHost.Of(sery).Members["Format"] = FakeHost.Create<IChartFormat>(("Fill", FakeHost.Create<IFillFormat>()),
                ("Line", FakeHost.Create<ILineFormat>(("Color", (OfficeRGB?)OfficeRGB.FromRGB(200, 30, 30)))));
            FakeHost.Of(sery).Members["Points"] = FakeHost.Create<IPointCollection>(
                ("GetEnumerator", (Func<IEnumerator<IPoint>>)(() => Enumerable.Empty<IPoint>().GetEnumerator())));
        }
        var chart = FakeHost.Create<IChart>(("ChartType", ChartType.xlCombination), ("SeriesCollection", new Series(series)),
            ("Axes", FakeHost.Create<IAxisCollection>(("GetAxis", (Func<AxisType, AxisGroup, IAxis?>)((type, group) =>
                group != AxisGroup.Primary ? null : FakeHost.Create<IAxis>())))),
            ("ChartArea", FakeHost.Create<IChartArea>()),
            ("PlotArea", FakeHost.Create<IPlotArea>(("InsideWidth", 300.0), ("InsideHeight", 200.0))));

        var (converted, _) = window.Get<IChartConverter>().Convert(chart);

        // Budget has no values, so Sales and Trend are the chart's two series.
        var plot = (IStaticStylePlotDefinition)converted.Structure.PlotDefinition;
        // The fill-colour customization must target Series[1], which is Trend.
        Assert.Contains(plot.Style.FillColor.Customizations, x => x.Target.Equals(new SeriesCustomizationTarget(converted.Structure.Series[1].Key)));
    }

    [Fact]
    public void A_chart_with_a_series_without_values_shows_the_labels_of_the_series_that_shows_them()
    {
        using var window = new ComposedWindow(LicenseCapability.Edit);
        window.UseToolboxes();
        // The converter as 004's PowerPointCompositionRegistrator registers it.
        window.Container.Register<IChartConverter, ChartConverter>(Lifestyle.Scoped);
        // All three series are clustered columns, and only the labels differ between them.
        var series = new[] { Sery("Budget", null!, null!), Sery("Sales", [10.0, 20.0], ["Q1", "Q2"]), Sery("Costs", [5.0, 15.0], ["Q1", "Q2"]) };
        foreach (var sery in series)
        {
            FakeHost.Of(sery).Members["ChartType"] = ChartType.xlColumnClustered;
            FakeHost.Of(sery).Members["Format"] = FakeHost.Create<IChartFormat>(("Fill", FakeHost.Create<IFillFormat>()));
            FakeHost.Of(sery).Members["Points"] = FakeHost.Create<IPointCollection>(
                ("GetEnumerator", (Func<IEnumerator<IPoint>>)(() => Enumerable.Empty<IPoint>().GetEnumerator())));
        }
        // Only Sales shows its values.
        FakeHost.Of(series[1]).Members["DataLabels"] = FakeHost.Create<IDataLabelCollection>(("Count", 2),
            ("Item", (Func<int, IDataLabel>)(_ => FakeHost.Create<IDataLabel>(("ShowValue", true), ("Font", FakeHost.Create<IChartFont>())))));
        var chart = FakeHost.Create<IChart>(("ChartType", ChartType.xlColumnClustered), ("SeriesCollection", new Series(series)),
            ("Axes", FakeHost.Create<IAxisCollection>(("GetAxis", (Func<AxisType, AxisGroup, IAxis?>)((type, group) =>
                group != AxisGroup.Primary ? null : FakeHost.Create<IAxis>())))),
            ("ChartArea", FakeHost.Create<IChartArea>()),
            ("PlotArea", FakeHost.Create<IPlotArea>(("InsideWidth", 300.0), ("InsideHeight", 200.0))));

        // Sales was at position 1 among the host's series and is Series[0] after conversion.
        var (converted, _) = window.Get<IChartConverter>().Convert(chart);

        // Budget has no values, so Sales and Costs are the chart's two series.
        var plot = (IStaticStylePlotDefinition)converted.Structure.PlotDefinition;
        // The label-visibility customization for Series[0] must be present and set to true.
        Assert.Contains(plot.Style.Visibility.Customizations, x => x.Target.Equals(new SeriesLabelCustomizationTarget(converted.Structure.Series[0].Key)) && x.Value);
    }
}
