/*
 * Turns parsed chart rules from the interchange content model into the plot definitions used for
 * rendering. Each Import method takes one ChartRule plus a color scheme, margin and, for some
 * chart kinds, border and axis settings resolved by its caller. Stacked bar and column kinds call
 * a plot constructor directly, while the other kinds start from a horizontal or vertical factory
 * and apply optional settings through chained With calls. Where a chart carries series,
 * ConvertSeries maps each series item to a data column through the RuleConversionContext's
 * key-to-index map and column list. ConvertChartAnnotations picks the row and column structures by
 * direction and hands them to a shared helper.
 */
using Dratanor.Dynamic.Settings;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation.ObjectPopulation.FixpointTree;
using Dratanor.Foundation.Structures.FixpointTree;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Grunt.Interchange.V1.ContentModel.Definitions;
using ContentSeriesDefinition = global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDefinition;
using SeriesDefinition = Dratanor.Oak.Core.Modification.SeriesDefinition;
using Thickness = Dratanor.Elements.Primitives.Thickness;
using ValueAxisSettings = Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings.ValueAxisSettings;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
{
    #region Chart rule converters

    /// <summary>
    /// Builds the plot in one constructor call, with no auxiliaries or shapes, series laid out
    /// along columns, and the single axis setting as its only value axis.
    /// </summary>
    private static Stacked100BarPlotDefinition ImportStacked100Bar(
        ChartRule rule, IColorSchemePointer colorKey, IColorPointer borderColor,
        double borderThickness, ValueAxisSettings axisSettings,
        ModableValue<Thickness> margin, RuleConversionContext ctx)
    {
        // With no height in the rule, the height falls back to 60 in automatic mode; with one, the
        // value is kept and the mode comes from parsing HeightMode, for example Height 30 becomes
        // 30 with the parsed mode.
        var heightMode = rule.Height.HasValue
            ? ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, ParseSizeMode(rule.HeightMode))
            : ModableValue<double, SizeSettingMode>.Create(60, SizeSettingMode.Automatic);

        // The collection expression creates a one-element array, and AsImmutableArray wraps it
        // without copying; the category axis is centered on both distributions and placed at the
        // origin.
        return new Stacked100BarPlotDefinition(
            PlotDefinitionKey.Empty, colorKey, borderColor, borderThickness,
            ImmutableCollectionsMarshal.AsImmutableArray([axisSettings]),
            ConvertSeries(rule.Series, DimensionDirection.Column, ctx.ColKeyToIndex, ctx.DataColumns),
            ImmutableArray<IModifierAuxiliary>.Empty,
            ImmutableArray<IAuxiliaryShape>.Empty,
            heightMode,
            margin,
            BuildLabelStyle(rule.InsideLabelPlacement, typeof(SeriesLabelOfTypeCustomizationTarget)),
            CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));
    }

    /// <summary>
    /// Same shape as ImportStacked100Bar, except that series are laid out along rows instead of
    /// columns.
    /// </summary>
    private static Stacked100ColumnPlotDefinition ImportStacked100Column(
        ChartRule rule, IColorSchemePointer colorKey, IColorPointer borderColor,
        double borderThickness, ValueAxisSettings axisSettings,
        ModableValue<Thickness> margin, RuleConversionContext ctx)
    {
        var heightMode = rule.Height.HasValue
            ? ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, ParseSizeMode(rule.HeightMode))
            : ModableValue<double, SizeSettingMode>.Create(60, SizeSettingMode.Automatic);

        return new Stacked100ColumnPlotDefinition(
            PlotDefinitionKey.Empty, colorKey, borderColor, borderThickness,
            ImmutableCollectionsMarshal.AsImmutableArray([axisSettings]),
            ConvertSeries(rule.Series, DimensionDirection.Row, ctx.ColKeyToIndex, ctx.DataColumns),
            ImmutableArray<IModifierAuxiliary>.Empty,
            ImmutableArray<IAuxiliaryShape>.Empty,
            heightMode,
            margin,
            BuildLabelStyle(rule.InsideLabelPlacement, typeof(SeriesLabelOfTypeCustomizationTarget)),
            CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));
    }

    /// <summary>
    /// A horizontal plot takes its series along columns and a vertical one along rows, and the flag
    /// also chooses the factory; each With call returns a new plot, so the result is reassigned
    /// every time.
    /// </summary>
    private static LinePlotDefinition ImportLine(
        ChartRule rule, IColorSchemePointer colorKey, bool isHorizontal,
        ModableValue<Thickness> margin, RuleConversionContext ctx)
    {
        var direction = isHorizontal ? DimensionDirection.Column : DimensionDirection.Row;

        // Marker names must match exactly in lower case; null, an unknown name or a different
        // casing such as "Circle" all map to None.
        var markerKind = rule.MarkerKind switch
        {
            "circle" => MarkerKind.Circle,
            "square" => MarkerKind.Square,
            "triangle" => MarkerKind.Triangle,
            "diamond" => MarkerKind.Diamond,
            "star" => MarkerKind.Star,
            "ring" => MarkerKind.Ring,
            _ => MarkerKind.None
        };

        var plot = isHorizontal
            ? LinePlotDefinition.CreateHorizontal(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            : LinePlotDefinition.CreateVertical(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));

        plot = plot.WithSeries(ConvertSeries(rule.Series, direction, ctx.ColKeyToIndex, ctx.DataColumns));

        if (rule.LineThickness.HasValue)
            plot = plot.WithLineThickness(rule.LineThickness.Value);

        // None is never applied, so an unmatched marker name leaves the factory's default marker
        // in place rather than clearing it.
        if (markerKind != MarkerKind.None)
            plot = plot.WithMarkerKind(markerKind);

        if (rule.MarkerSize.HasValue)
            plot = plot.WithMarkerSize((uint)rule.MarkerSize.Value);

        // UseSmoothLines is a nullable flag; only an explicit true changes the plot, and false or
        // null keep the default.
        if (rule.UseSmoothLines == true)
            plot = plot.WithUseSmoothLines(true);

        return plot.WithMargin(margin);
    }

    /// <summary>
    /// Pie plots always use the horizontal factory, take series along columns and receive no
    /// margin.
    /// </summary>
    private static PiePlotDefinition ImportPie(
        ChartRule rule, IColorSchemePointer colorKey, RuleConversionContext ctx)
    {
        // A missing hole size counts as 0. Any positive value such as 0.5 picks the donut factory
        // and sets that size, while 0 or a negative value gives a plain pie.
        var holeSize = rule.DonutHoleSize ?? 0;
        var plot = holeSize > 0
            ? PiePlotDefinition.CreateHorizontalDonut(colorKey).WithDonutHoleSize(holeSize)
            : PiePlotDefinition.CreateHorizontalPie(colorKey);

        return plot.WithSeries(ConvertSeries(rule.Series, DimensionDirection.Column, ctx.ColKeyToIndex, ctx.DataColumns));
    }

    /// <summary>
    /// Same orientation mapping as ImportLine: horizontal means column series, and series are set
    /// before the margin.
    /// </summary>
    private static StackedAreaPlotDefinition ImportStackedArea(
        ChartRule rule, IColorSchemePointer colorKey, bool isHorizontal,
        ModableValue<Thickness> margin, RuleConversionContext ctx)
    {
        var direction = isHorizontal ? DimensionDirection.Column : DimensionDirection.Row;
        var plot = isHorizontal
            ? StackedAreaPlotDefinition.CreateHorizontal(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            : StackedAreaPlotDefinition.CreateVertical(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));

        return plot
            .WithSeries(ConvertSeries(rule.Series, direction, ctx.ColKeyToIndex, ctx.DataColumns))
            .WithMargin(margin);
    }

    /// <summary>
    /// Mirrors ImportStackedArea with the 100% stacked area factories.
    /// </summary>
    private static Stacked100AreaPlotDefinition ImportStacked100Area(
        ChartRule rule, IColorSchemePointer colorKey, bool isHorizontal,
        ModableValue<Thickness> margin, RuleConversionContext ctx)
    {
        var direction = isHorizontal ? DimensionDirection.Column : DimensionDirection.Row;
        var plot = isHorizontal
            ? Stacked100AreaPlotDefinition.CreateHorizontal(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            : Stacked100AreaPlotDefinition.CreateVertical(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));

        return plot
            .WithSeries(ConvertSeries(rule.Series, direction, ctx.ColKeyToIndex, ctx.DataColumns))
            .WithMargin(margin);
    }

    /// <summary>
    /// No series are converted here; apart from orientation, the rule contributes only the
    /// smoothing flag, and the plot keeps whatever series its factory provides.
    /// </summary>
    private static MekkoPlotDefinition ImportMekko(
        ChartRule rule, IColorSchemePointer colorKey, bool isHorizontal,
        ModableValue<Thickness> margin)
    {
        var plot = isHorizontal
            ? MekkoPlotDefinition.CreateHorizontal(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            : MekkoPlotDefinition.CreateVertical(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));

        plot = plot.WithMargin(margin);

        if (rule.UseSmoothLines == true)
            plot = plot.WithUseSmoothLines(true);

        return plot;
    }

    /// <summary>
    /// Same steps as ImportMekko with the 100% Mekko factories.
    /// </summary>
    private static Mekko100PlotDefinition ImportMekko100(
        ChartRule rule, IColorSchemePointer colorKey, bool isHorizontal,
        ModableValue<Thickness> margin)
    {
        var plot = isHorizontal
            ? Mekko100PlotDefinition.CreateHorizontal(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            : Mekko100PlotDefinition.CreateVertical(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));

        plot = plot.WithMargin(margin);

        if (rule.UseSmoothLines == true)
            plot = plot.WithUseSmoothLines(true);

        return plot;
    }

    /// <summary>
    /// Scatter has no orientation, so it reads nothing from the rule and sets only the margin.
    /// </summary>
    private static ScatterPlotDefinition ImportScatter(
        IColorSchemePointer colorKey, ModableValue<Thickness> margin)
    {
        var plot = ScatterPlotDefinition.Create(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));

        return plot.WithMargin(margin);
    }

    /// <summary>
    /// Only orientation is applied; the dumbbell plot gets neither margin nor series from the rule.
    /// </summary>
    private static DumbbellPlotDefinition ImportDumbbell(
        IColorSchemePointer colorKey, bool isHorizontal)
    {
        return isHorizontal
            ? DumbbellPlotDefinition.CreateHorizontal(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            : DumbbellPlotDefinition.CreateVertical(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));
    }

    /// <summary>
    /// Follows the Mekko pattern: margin first, then smoothing only when the rule sets it to true.
    /// </summary>
    private static ClusteredBarWithLinePlotDefinition ImportClusteredBarWithLine(
        ChartRule rule, IColorSchemePointer colorKey, bool isHorizontal,
        ModableValue<Thickness> margin)
    {
        var plot = isHorizontal
            ? ClusteredBarWithLinePlotDefinition.CreateHorizontal(
                colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            : ClusteredBarWithLinePlotDefinition.CreateVertical(
                colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));

        plot = plot.WithMargin(margin);

        if (rule.UseSmoothLines == true)
            plot = plot.WithUseSmoothLines(true);

        return plot;
    }

    /// <summary>
    /// Identical in steps to ImportClusteredBarWithLine, using the stacked bar-with-line factories.
    /// </summary>
    private static StackedBarWithLinePlotDefinition ImportStackedBarWithLine(
        ChartRule rule, IColorSchemePointer colorKey, bool isHorizontal,
        ModableValue<Thickness> margin)
    {
        var plot = isHorizontal
            ? StackedBarWithLinePlotDefinition.CreateHorizontal(
                colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            : StackedBarWithLinePlotDefinition.CreateVertical(
                colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));

        plot = plot.WithMargin(margin);

        if (rule.UseSmoothLines == true)
            plot = plot.WithUseSmoothLines(true);

        return plot;
    }

    /// <summary>
    /// Unlike the 100% variants, the default height here is 20, and labels come from
    /// BuildStackedBarLabels, which covers both inside and total placement.
    /// </summary>
    private static StackedBarPlotDefinition ImportStackedBar(
        ChartRule rule, IColorSchemePointer colorKey, IColorPointer borderColor,
        double borderThickness, ValueAxisSettings axisSettings,
        ModableValue<Thickness> margin, RuleConversionContext ctx)
    {
        var heightMode = rule.Height.HasValue
            ? ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, ParseSizeMode(rule.HeightMode))
            : ModableValue<double, SizeSettingMode>.Create(20, SizeSettingMode.Automatic);

        var seriesStructure = ConvertSeries(rule.Series, DimensionDirection.Column, ctx.ColKeyToIndex, ctx.DataColumns);

        // This constructor takes the label container before the value axis array, an argument
        // order that differs from the 100% bar constructor.
        return new StackedBarPlotDefinition(
            PlotDefinitionKey.Empty, colorKey, borderColor, borderThickness,
            BuildStackedBarLabels(rule.InsideLabelPlacement, rule.TotalLabelPlacement),
            ImmutableCollectionsMarshal.AsImmutableArray([axisSettings]),
            seriesStructure,
            ImmutableArray<IModifierAuxiliary>.Empty,
            ImmutableArray<IAuxiliaryShape>.Empty,
            heightMode,
            margin,
            CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));
    }

    #endregion

    #region Label and series helpers

    /// <summary>
    /// Exact lower-case matching: "inside" gives a centered inside label that may overflow,
    /// "outside" gives an outside label, and null or any other text gives the shared none instance.
    /// </summary>
    private static ILabelPlacement ParseLabelPlacement(string? placement)
    {
        return placement switch
        {
            "inside" => new LabelPlacementInside(InsideLabelAlignment.Center, global::Dratanor.Oak.Core.PlotRendering.OverflowStrategy.Overflow),
            "outside" => new LabelPlacementOutside(),
            _ => LabelPlacementNone.Instance
        };
    }

    /// <summary>
    /// Inside and total placements are parsed independently, so one can be shown while the other
    /// stays none.
    /// </summary>
    private static StackedBarLabelSettingsContainer BuildStackedBarLabels(string? insidePlacement, string? totalPlacement)
    {
        return new StackedBarLabelSettingsContainer(
            ParseLabelPlacement(insidePlacement),
            ParseLabelPlacement(totalPlacement));
    }

    /// <summary>
    /// Same parsing as BuildStackedBarLabels, but it produces the column container type.
    /// </summary>
    private static StackedColumnLabelSettingsContainer BuildStackedColumnLabels(string? insidePlacement, string? totalPlacement)
    {
        return new StackedColumnLabelSettingsContainer(
            ParseLabelPlacement(insidePlacement),
            ParseLabelPlacement(totalPlacement));
    }

    #endregion

    #region Series: definition -> runtime

    /// <summary>
    /// Only an explicit series list with at least one item is converted; anything else yields the
    /// empty structure for the direction, with Empty for columns and EmptyRow for rows.
    /// </summary>
    private static SeriesStructure ConvertSeries(
        ContentSeriesDefinition seriesDef, DimensionDirection direction,
        Dictionary<string, int> colKeyToIndex, ImmutableArray<DataDimensionDefinition> dataColumns)
    {
        if (seriesDef is not SeriesDefinitionExplicit { Items.Count: > 0 } explicitSeries)
            return direction == DimensionDirection.Column ? SeriesStructure.Empty : SeriesStructure.EmptyRow;

        // Capacity is the item count, which is an upper bound because unresolved items are
        // skipped.
        var builder = ImmutableArray.CreateBuilder<SeriesDefinition>(explicitSeries.Items.Count);

        foreach (var item in explicitSeries.Items)
        {
            DataDimensionKey? dimKey = null;

            // The key lookup wins only when the key is present in the map and its index falls
            // inside dataColumns. Otherwise RecordIndex is tried, even when a key was supplied.
            // Example with three columns: key "b" mapped to 1 gives column 1; an unknown key with
            // RecordIndex 2 gives column 2; RecordIndex 5 resolves nothing.
            if (item.Key is not null && colKeyToIndex.TryGetValue(item.Key, out var colIdx) &&
                colIdx >= 0 && colIdx < dataColumns.Length)
            {
                dimKey = dataColumns[colIdx].Key;
            }
            else if (item.RecordIndex >= 0 && item.RecordIndex < dataColumns.Length)
            {
                dimKey = dataColumns[item.RecordIndex].Key;
            }

            // Items that resolve to no column are dropped without error.
            if (!dimKey.HasValue) continue;

            // Only a single-color setting becomes a manual color; any other color form, including
            // none, leaves the color automatic.
            ModableValue<IColorPointer> colorRef = item.Color is SeriesColorSingle singleColor
                ? ModableValue<IColorPointer>.Manual(ParseHexColor(singleColor.Color.Value))
                : ModableValue<IColorPointer>.Automatic();

            // The series key is derived from the dimension key. A missing name stays automatic, a
            // missing Visible counts as true, and no value axis is assigned yet.
            var seriesDefinition = SeriesDefinition.Create(
                Dratanor.Oak.Core.Tables.Structure.GenerateDeterministicSeriesKey(dimKey.Value),
                ValueAxisKey.Empty,
                item.Name is not null
                    ? ModableValue<Text>.Manual(Text.FromString(item.Name))
                    : ModableValue<Text>.Automatic(),
                dimKey.Value,
                item.Visible ?? true,
                colorRef,
                PlotSeriesSettings.Default);

            builder.Add(seriesDefinition);
        }

        // The builder is empty when every item was dropped, and this returns the same
        // direction-specific empty structure as an absent list.
        if (builder.Count == 0)
            return direction == DimensionDirection.Column ? SeriesStructure.Empty : SeriesStructure.EmptyRow;

        // Manual mode marks the structure as an explicit list built from the rule rather than one
        // derived automatically.
        return SeriesStructure.Create(direction)
            .WithItems(builder.ToImmutable())
            .WithMode(SettingMode.Manual);
    }

    #endregion

    #region Annotation converters

    /// <summary>
    /// For the column direction, rows serve as the data structure and columns as the categories;
    /// any other direction swaps them before delegating.
    /// </summary>
    internal static (ImmutableArray<IModifierAuxiliary> Auxiliaries, ImmutableArray<IAuxiliaryShape> Shapes)
        ConvertChartAnnotations(
            IReadOnlyList<ChartAnnotation> annotations,
            EmbeddedOverridableData data,
            DimensionDirection direction)
    {
        var dataStructure = direction == DimensionDirection.Column ? data.Rows : data.Columns;
        var dataCategoryStructure = direction == DimensionDirection.Column ? data.Columns : data.Rows;
        return ConvertChartAnnotationsFromDimensions(annotations, dataStructure, dataCategoryStructure);
    }

    #endregion
}
