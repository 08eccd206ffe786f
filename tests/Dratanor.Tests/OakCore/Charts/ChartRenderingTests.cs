using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Elements;
using Dratanor.Elements.Artifacts;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Elements.Text;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Renderers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PlotHarvest;
using Dratanor.Oak.Core.Processes.PlotDefinitionProcesses;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Xunit;

namespace Dratanor.Tests.OakCore.Charts;

/// <summary>
/// A chart's data goes through its plot definition into the syntax tree, is harvested into plots and
/// rendered: the bars drawn follow the values of a small table.
/// </summary>
public sealed class ChartRenderingTests
{
    private sealed class ChartOwner : ISyntaxNodeProducer;

    // Text is measured as 6 points a character and the font size high, so layouts do not need WPF.
    private sealed class FixedWidthTextMeasurer : ITextMeasurer
    {
        public TextMeasureResult Measure(ReadOnlySpan<char> text, ImmutableFont font) => Measure(text.ToString(), font);
        public TextMeasureResult Measure(string text, ImmutableFont font) => new(text.Length * 6, font.Size * 0.8, font.Size * 0.2, 0);
        public Size MeasureText(ReadOnlySpan<char> text, ImmutableFont font) => MeasureText(text.ToString(), font);
        public Size MeasureText(string text, ImmutableFont font) => new(text.Length * 6, font.Size);
        public Size MeasureText(string text, Size availableSize, ImmutableFont font, TextWrapping wrapping, TextTrimming textTrimming) => MeasureText(text, font);
    }

    // The page's theme: every theme colour grey. The charts here take their colours from a single-colour scheme.
    private sealed class GreyTheme : IThemeColorCollection
    {
        public Color BackgroundColor => Colors.White;
        public ThemeColor this[ThemeBaseIndex baseIndex, ThemeVariationIndex variationIndex] => new(Color.FromRgb(128, 128, 128), baseIndex, variationIndex, 0);
    }

    // The host's page and theme colours: all white.
    private sealed class WhitePage : ISyntaxExternalReferenceResolver<IExternalColorPointer, Color>
    {
        public Color ResolveReference(IExternalColorPointer key) => Colors.White;
        public bool ValidateReference(IExternalColorPointer key) => true;
    }

    // The host's fonts: every theme font is the default family.
    private sealed class DefaultFonts : ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily>
    {
        public ImmutableFontFamily ResolveReference(FontFamilyKey key) => ImmutableFontFamily.Default;
        public bool ValidateReference(FontFamilyKey key) => true;
    }

    private static readonly Color s_blue = Color.FromRgb(0, 0, 200);

    // One column of category names and one column a series; a row a category (its chart category key
    // in Categories). A null value leaves its cell empty.
    private sealed record Table(DataDimensionKey Names, ImmutableArray<DataDimensionKey> SeriesColumns, ImmutableArray<DataDimensionKey> Rows, PipelineData Data,
        ImmutableArray<StructureDimensionKey> Categories)
    {
        public static Table Of(string[] categories, params double?[][] series)
        {
            var names = DataDimensionKey.CreateUnique();
            var columns = series.Select(_ => DataDimensionKey.CreateUnique()).ToImmutableArray();
            var rows = categories.Select(_ => DataDimensionKey.CreateUnique()).ToImmutableArray();
            var storage = new DenseDataStorage(
                [new DataDimensionDefinition(names, "Name", true), .. columns.Select((c, i) => new DataDimensionDefinition(c, $"S{i}", true))],
                [.. rows.Select((r, i) => new DataDimensionDefinition(r, categories[i], true))],
                ImmutableDictionary<CellDataKey, ContentCell>.Empty);
            for (var row = 0; row < rows.Length; row++)
            {
                storage = storage.SetCell(new CellDataKey(names, rows[row]), new ContentCell(Text.FromString(categories[row]), InteriorStyle.Empty, null));
                for (var column = 0; column < columns.Length; column++)
                {
                    if (series[column][row] is not double value)
                        continue;
                    var number = new NumberRun(new Number(value, CompositeNumberFormat.Default), TextStyle.Empty);
                    storage = storage.SetCell(new CellDataKey(columns[column], rows[row]), new ContentCell(Text.FromInline(number), InteriorStyle.Empty, null));
                }
            }
            return new Table(names, columns, rows, new PipelineData(new ExternalData(storage, DateTime.UtcNow)),
                [.. rows.Select(_ => StructureDimensionKey.CreateUnique())]);
        }

        public SeriesStructure Series(ValueAxisKey valueAxisKey) => SeriesStructure.Create(DimensionDirection.Column)
            .WithItems([.. SeriesColumns.Select(c => SeriesDefinition.Create(SeriesKey.CreateUnique(), valueAxisKey, c))])
            .WithCategoryDimension(Names);
    }

    // The chart's syntax package as ChartObjectProcessor builds it: a category node a row, the data and
    // series in the ambient context, the page object defaults (the data each node reads among them),
    // the plot definition applied under the root.
    private static ISyntaxPackageResult Package(IPlotDefinition definition, Table table, params ISyntaxModifier[] modifiers)
    {
        var chart = new ChartOwner();
        var plotOwner = new PlotDefinitionProducer(definition.Key, chart);
        var builder = new SyntaxPackageBuilder();
        builder.PushRootNode(new SyntaxNode(
            new ChartAnnotation(chart, definition.ChartDirection, AllowOverflow: false),
            [.. table.Rows.Select((row, i) => new SyntaxNode(new PlotCategoryAnnotation(plotOwner, table.Categories[i], new PartialDataPointer(row, DimensionDirection.Row))))]));
        builder.AddToAmbientContext(new SeriesDefinitionReferenceResolver(definition.Series));
        builder.AddToAmbientContext(new DataReferenceCollection(table.Data));
        builder.AddToAmbientContext<IColorSchemePointer, IColorScheme>(new ColorSchemeResolver(ResourceCollection.Empty, new GreyTheme()));
        builder.AddToAmbientContext<IExternalColorPointer, Color>(new WhitePage());
        builder.AddToAmbientContext<FontFamilyKey, ImmutableFontFamily>(new DefaultFonts());
        builder.AddToAmbientContext(ResourceCollection.Empty);
        PageObjectProcessor.ApplyPageObjectDefaults(builder, baseZOrder: 0);
        var package = builder.ToPackage();
        package = definition.Apply(package, chart, PlotConfiguration.Default, new AnnotationTypeSelector<PlotCategoryAnnotation>(), InjectionMode.Append);
        foreach (var modifier in modifiers)
            package = modifier.Apply(package);
        return package.ToResult();
    }

    private static RectangleArtifact[] Render(ISyntaxPackageResult result, double width = 400, double height = 300)
    {
        var renderer = new SyntaxTreeRenderer(new FixedWidthTextMeasurer(), null!);
        var plots = PlotHarvester.Harvest(result, renderer).Plots;
        var root = new SyntaxNodePath(result.SyntaxTree.RootNode);
        var element = ChartObjectSyntaxRenderer.Render(root, SyntaxPropertyResolver.From(result), plots)!;

        static IEnumerable<IRenderArtifact> Collect(RenderResult r) => r.Artifacts.Concat(r.ChildResults.SelectMany(Collect));
        // The bars are the rectangles filled with the series' colour (the chart's background and labels are not),
        // from left to right.
        return Collect(RenderingProcessor.Render(element, width, height)).OfType<RectangleArtifact>()
        // Each bar stands on a thin stub of its colour at the baseline; those are not bars.
            .Where(x => Equals(x.Fill, new SolidColorBrush(s_blue)) && x.Bounds.Height > 1).OrderBy(x => x.Bounds.X).ToArray();
    }

    private static ClusteredColumnPlotDefinition Columns(Table table)
    {
        var definition = ClusteredColumnPlotDefinition.CreateDefault(new SingleColorSchemePointer(ColorPointer.FromColor(s_blue)), UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));
        // A visible value axis on the left, its steps automatic.
        var axis = ValueAxisSettings.CreateDefault(Position.Left).WithKey(ValueAxisKey.CreateUnique());
        return definition.WithKey(PlotDefinitionKey.CreateUnique()).WithValueAxisSettings([axis]).WithSeries(table.Series(axis.Key));
    }

    [Fact]
    public void A_column_chart_draws_a_bar_a_category_in_order_with_heights_in_proportion_to_the_values()
    {
        var table = Table.Of(["North", "South", "East"], [10, 30, 20]);

        var bars = Render(Package(Columns(table), table));

        Assert.Equal(3, bars.Length);
        // From left to right, the categories in the table's order: the heights go as 10, 30, 20 (the bars'
        // border takes half a point off each).
        Assert.Equal(3.0, bars[1].Bounds.Height / bars[0].Bounds.Height, 0.02);
        Assert.Equal(2.0, bars[2].Bounds.Height / bars[0].Bounds.Height, 0.02);
        // Columns stand on one baseline.
        Assert.Equal(bars[0].Bounds.Bottom, bars[1].Bounds.Bottom, 3);
    }
    [Fact]
    public void A_waterfall_starts_each_bar_where_the_running_total_of_the_bars_before_it_ends()
    {
        var table = Table.Of(["Start", "Gain", "Loss"], [10, 5, -3]);
        var definition = WaterfallPlotDefinition.CreateHorizontal(new SingleColorSchemePointer(ColorPointer.FromColor(s_blue)), UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique), UniqueKeyGenerator.Create(ModifierAuxiliaryKey.CreateUnique));
        var axis = ValueAxisSettings.CreateDefault(Position.Left).WithKey(ValueAxisKey.CreateUnique());
        var waterfall = definition.WithKey(PlotDefinitionKey.CreateUnique()).WithValueAxisSettings([axis]).WithSeries(table.Series(axis.Key));

        var bars = Render(Package(waterfall, table));

        Assert.Equal(3, bars.Length);
        Assert.Equal(0.5, bars[1].Bounds.Height / bars[0].Bounds.Height, 0.02);
        Assert.Equal(0.3, bars[2].Bounds.Height / bars[0].Bounds.Height, 0.02);
        // The gain rises from the start's top; the loss falls from the gain's top.
        Assert.Equal(bars[0].Bounds.Top, bars[1].Bounds.Bottom, 1);
        Assert.Equal(bars[1].Bounds.Top, bars[2].Bounds.Top, 1);
    }

    [Fact]
    public void The_width_the_category_gap_handle_commits_sizes_each_column_as_that_share_of_its_category()
    {
        var table = Table.Of(["North", "South", "East"], [10, 30, 20]);
        // The gap handle sends the column's share of its category slot in percent, as a relative length.
        RectangleArtifact[] Bars(double percent) => Render(Package(
            new SetCategoryAxisGapValueProcess(ModableValue<double, SizeSettingMode>.Create(percent, SizeSettingMode.Relative)).Resolve(Columns(table)), table));

        var half = Bars(50);
        var full = Bars(100);

        Assert.Equal(3, half.Length);
        // The columns keep their places; only their width follows the share.
        Assert.Equal(full[1].Bounds.X + full[1].Bounds.Width / 2, half[1].Bounds.X + half[1].Bounds.Width / 2, 1);
        Assert.Equal(0.5, half[0].Bounds.Width / full[0].Bounds.Width, 0.02);
    }

    [Fact]
    public void A_stacked_growth_rate_to_a_category_without_values_is_a_no_values_error_not_a_fall_to_zero()
    {
        // The last category's cells are empty: its stack has no total.
        var table = Table.Of(["Start", "Middle", "End"], [10, 12, null], [5, 6, null]);
        var axis = ValueAxisSettings.CreateDefault(Position.Left).WithKey(ValueAxisKey.CreateUnique());
        var definition = StackedColumnPlotDefinition.CreateDefault(new SingleColorSchemePointer(ColorPointer.FromColor(s_blue)), UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            .WithKey(PlotDefinitionKey.CreateUnique()).WithValueAxisSettings([axis]).WithSeries(table.Series(axis.Key))
            .WithAuxiliaries([StackedCagrModifierAuxiliary.Create(ModifierAuxiliaryKey.CreateUnique(), table.Categories[0], table.Categories[2])]);

        var plots = PlotHarvester.Harvest(Package(definition, table), new SyntaxTreeRenderer(new FixedWidthTextMeasurer(), null!)).Plots;

        var cagr = plots.SelectMany(x => x.PlotVectors).OfType<ICategoricalPlotVector>().SelectMany(x => x.Auxiliaries).OfType<StackedCagrAuxiliary>().First();
        var error = Assert.IsType<CagrErrorCalculationResult>(cagr.Label.Element.Calculation);
        Assert.Equal(CagrCalculationError.NoValues, error.Error);
    }

    [Fact]
    public void Removing_the_value_jumps_of_a_stacked_chart_takes_an_older_files_value_jump_too_and_keeps_its_growth_rate()
    {
        var table = Table.Of(["Start", "Middle", "End"], [10, 12, 14]);
        var cagr = StackedCagrModifierAuxiliary.Create(ModifierAuxiliaryKey.CreateUnique(), table.Categories[0], table.Categories[2]);
#pragma warning disable CS0618 // an older file's value jump, as it is read before its migration
        var olderValueJump = new Dratanor.Oak.Core.MigrationTypes.LegacyValueJumpModifierAuxiliary(ModifierAuxiliaryKey.CreateUnique(), 0, 2);
#pragma warning restore CS0618
        var definition = StackedColumnPlotDefinition.CreateDefault(new SingleColorSchemePointer(ColorPointer.FromColor(s_blue)), UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            .WithKey(PlotDefinitionKey.CreateUnique()).WithAuxiliaries([cagr, olderValueJump]);

        var removed = new RemoveAuxiliariesOfTypeProcess(AuxiliaryType.StackedValueJump).Resolve(definition);

        Assert.Equal([cagr.Key], removed.Auxiliaries.Select(x => x.Key));
    }

    [Fact]
    public void A_clustered_growth_rate_to_a_bar_without_a_value_is_a_no_values_error_not_a_fall_to_zero()
    {
        var table = Table.Of(["Start", "Middle", "End"], [10, 12, null]);
        var columns = Columns(table);
        var series = columns.Series.Items[0].Key;
        var definition = columns.WithAuxiliaries([ClusteredCagrModifierAuxiliary.Create(ModifierAuxiliaryKey.CreateUnique(), table.Categories[0], table.Categories[2], series, series)]);

        var plots = PlotHarvester.Harvest(Package(definition, table), new SyntaxTreeRenderer(new FixedWidthTextMeasurer(), null!)).Plots;

        var cagr = plots.SelectMany(x => x.PlotVectors).OfType<ICategoricalPlotVector>().SelectMany(x => x.Auxiliaries).OfType<ClusteredCagrAuxiliary>().First();
        var error = Assert.IsType<CagrErrorCalculationResult>(cagr.Label.Element.Calculation);
        Assert.Equal(CagrCalculationError.NoValues, error.Error);
    }

    [Fact]
    public void A_series_subtotal_adds_every_category_its_connectors_lead_back_to_even_when_two_connectors_share_a_start()
    {
        var series = SeriesKey.CreateUnique();
        StructureDimensionKey[] categories = [.. Enumerable.Range(0, 4).Select(_ => StructureDimensionKey.CreateUnique())];
        WaterfallConnectorStructure Connector(IWaterfallInteractionTarget from, int fromIndex, IWaterfallInteractionTarget to, int toIndex) =>
            new(WaterfallConnectorDefinition.Create(from, fromIndex, to, toIndex), null!);
        WaterfallStackStructure Stack(int index, SumStatus sumStatus, double? value) =>
            new(categories[index], index, [new WaterfallStackletStructure(series, 0, false, false, sumStatus, value, null!)]);
        // 10, +5, +3 and then the series subtotal; the third category is reached from the second by two connectors
        // (its default one and a custom one).
        var data = WaterfallData.Create(
        [
            Connector(new WaterfallAtStackTop(categories[0]), 0, new WaterfallAtStackBase(categories[1]), 1),
            Connector(new WaterfallAtStackTop(categories[1]), 1, new WaterfallAtStackBase(categories[2]), 2),
            Connector(new WaterfallAtStackNet(categories[1]), 1, new WaterfallAtStackNet(categories[2]), 2),
            Connector(new WaterfallAtStackTop(categories[2]), 2, new WaterfallAtStackBase(categories[3]), 3),
        ], ChartFlowDirection.LeftToRight);

        data = new[] { Stack(0, SumStatus.None, 10), Stack(1, SumStatus.None, 5), Stack(2, SumStatus.None, 3), Stack(3, SumStatus.Series, null) }
            .Aggregate(data, (result, stack) => result.Analyze(stack));

        Assert.Equal(18, Assert.Single(data.Categories[3].Stacklets).Value);
    }

    [Fact]
    public void A_bar_cut_by_an_axis_break_and_ending_at_the_origin_stops_its_front_fill_short_of_the_origin()
    {
        // A bar from x 0 to 100 ending on the origin at 100 (its line 2 thick), across a break from x 40 to 60.
        var clipper = new VerticalOriginClipper(new PlotGuides(0, 100, 200, new PlotCutAway(40, 60)), 2);

        var artifacts = clipper.RenderClipped(new Rectangle(0, 10, 100, 20), 10, new SolidColorBrush(s_blue), 0, Colors.Black, default).ToArray();

        // The front fills (at the cut's z-order) stop the lift of 1 short of the origin; the fill behind them reaches it.
        double Right(PathArtifact x) => x.Position.X + x.PathGeometry.Width * x.Scale;
        var paths = artifacts.OfType<PathArtifact>().ToArray();
        Assert.Equal(99, paths.Where(x => x.ZOrder == 10 + OriginClipper.CutZOrderOffset).Max(Right), 6);
        Assert.Equal(100, paths.Where(x => x.ZOrder == 10 + OriginClipper.CutZOrderOffset + OriginClipper.BehindZOrderOffset).Max(Right), 6);
    }

    [Fact]
    public void A_donut_of_a_single_category_draws_its_full_ring_without_a_line_across_the_hole()
    {
        var table = Table.Of(["All"], [10]);
        var donut = PiePlotDefinition.CreateHorizontalDonut(new SingleColorSchemePointer(ColorPointer.FromColor(s_blue)));
        donut = donut.WithKey(PlotDefinitionKey.CreateUnique()).WithSeries(table.Series(donut.ValueAxisSettings[0].Key));
        var result = Package(donut, table);

        var plots = PlotHarvester.Harvest(result, new SyntaxTreeRenderer(new FixedWidthTextMeasurer(), null!)).Plots;
        var element = ChartObjectSyntaxRenderer.Render(new SyntaxNodePath(result.SyntaxTree.RootNode), SyntaxPropertyResolver.From(result), plots)!;
        static IEnumerable<IRenderArtifact> Collect(RenderResult r) => r.Artifacts.Concat(r.ChildResults.SelectMany(Collect));
        var ring = Assert.Single(Collect(RenderingProcessor.Render(element, 400, 300)).OfType<PathArtifact>(), x => Equals(x.Fill, new SolidColorBrush(s_blue)));

        // The ring's outline joins its outer and inner circles along a radius: no straight piece comes closer
        // to the centre than the inner circle (half the radius).
        var radius = ring.PathGeometry.Width / 2;
        var center = new Point(radius, radius);
        var lines = ring.PathGeometry.Figures.SelectMany(x => x.Segments).OfType<Dratanor.Elements.VectorPath.LineSegment>().ToArray();
        Assert.NotEmpty(lines);
        Assert.All(lines, line => Assert.True((line.StartPoint + (line.EndPoint - line.StartPoint) / 2 - center).Length() >= radius / 2 - 0.01,
            $"{line.StartPoint} to {line.EndPoint}"));
    }
}
