using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Upgrades;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
{
    /// <summary>
    /// Converts a table of the content model into a new table object: the first sheet's cells,
    /// the row and column definitions, tags, rules, static styles and borders and the position.
    /// Rules and tags find their rows and columns by the keys of the row and column definitions.
    /// </summary>
    public TableObject ConvertTable(Table tableDef)
    {
        var tableObject = TableObject.Create(PageObjectKey.CreateUnique(), CreateLocalizationInfo(tableDef.Locale));

        if (tableDef.Workbook?.Sheets is { Count: > 0 } sheets && sheets[0].Cells is { Values.Count: > 0 } cells)
            tableObject = tableObject.WithData(ConvertDenseCells(cells));

        tableObject = ApplyStructure(tableObject, tableDef.Rows, tableDef.Columns);
        // The preferences come before the table's own styles, so the imported styles win.
        tableObject = visualGridPreferencesApplicator.ApplyCustomPreferences(tableObject);

        var dataRows = tableObject.Data.Rows;
        var dataColumns = tableObject.Data.Columns;
        var rowKeyToIndex = BuildDimensionKeyToIndexMap(tableDef.Rows);
        var colKeyToIndex = BuildDimensionKeyToIndexMap(tableDef.Columns);

        var (tags, tagNameToKey) = ConvertTags(tableDef.Tags ?? [], rowKeyToIndex, colKeyToIndex, dataRows, dataColumns);
        tableObject = tableObject
            .WithTagCollection(tags)
            .WithModifiers(ConvertRules(tableDef.Rules ?? [], rowKeyToIndex, colKeyToIndex, dataRows, dataColumns, tagNameToKey));

        if (tableDef.StaticStyles is not null)
            tableObject = ApplyStaticStyles(tableObject, tableDef.StaticStyles, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns);

        if (tableDef.StaticBorders is not null)
            tableObject = tableObject.WithStaticStyle(tableObject.Style.WithBorder(
                ConvertStaticBorders(tableDef.StaticBorders, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns)));

        tableObject = tableObject.WithPosition(GetPosition(tableDef.Position, tableDef.Size));
        return (TableObject)upgrader.Upgrade(tableObject);
    }

    /// <summary>
    /// Converts a chart of the content model into a new chart object from its first plot: the
    /// plot definition, the series and categories the plot lists (by record index into the
    /// workbook's series and category records), the waterfall and radar settings and the
    /// position. A chart without plots cannot be converted.
    /// </summary>
    public ChartObject ConvertChart(global::Grunt.Interchange.V1.ContentModel.Definitions.Chart chartDef)
    {
        if (chartDef.Plots is not { Count: > 0 } plots)
            throw new NotSupportedException("A chart without plots cannot be imported.");

        var plot = plots[0];
        var data = chartDef.Workbook?.Sheets is { Count: > 0 } sheets && sheets[0].Cells is { Values.Count: > 0 } cells
            ? ConvertDenseCells(cells)
            : EmbeddedOverridableData.Empty;

        var (plotDef, direction) = ConvertPlot(plot);
        plotDef = ApplyWaterfallProperties(plot, plotDef);
        if (plotDef is WaterfallFlexPlotDefinition waterfall && plot is PlotWaterfall plotWaterfall)
            plotDef = ApplyWaterfallConnectors(waterfall, plotWaterfall, data, direction);

        var structure = ChartStructure.Create(plotDef, direction);
        var seriesDimensions = direction == DimensionDirection.Column ? data.Columns : data.Rows;
        if (plot.Series is SeriesDefinitionExplicit explicitSeries)
            structure = ConvertChartSeriesDefinitions(structure, explicitSeries, seriesDimensions, plotDef);
        if (plot.Categories is CategoryDefinitionExplicit explicitCategories)
            structure = ApplyExplicitCategories(structure, explicitCategories, data, direction);

        if (plot is PlotRadar { StartAngle: { } startAngle } && plotDef is RadarPlotDefinition radar)
            structure = structure.WithPlotDefinition(ApplyRadarStartAngle(radar, startAngle, structure, data));

        var chartObject = ChartObject.Create(PageObjectKey.CreateUnique(), structure, CreateLocalizationInfo(chartDef.Locale))
            .WithData(data)
            .WithPosition(GetPosition(chartDef.Position, chartDef.Size));
        return (ChartObject)upgrader.Upgrade(chartObject);
    }

    /// <summary>
    /// The document's default culture, in the component's language when it names one.
    /// </summary>
    private LocalizationInfo CreateLocalizationInfo(string? locale)
    {
        var localization = LocalizationInfo.FromCulture(runtimeConfiguration.DefaultCulture);
        return locale is not null ? localization.WithLanguage(locale) : localization;
    }

    /// <summary>
    /// A chart rule's waterfall: the exporter writes both waterfall kinds under "waterfall", and
    /// the flex waterfall is the current one. Width, flow direction, smooth lines and the segment
    /// and total label placements are read back as the exporter writes them.
    /// </summary>
    private static WaterfallFlexPlotDefinition ImportWaterfall(
        ChartRule rule, IColorSchemePointer colorKey, bool isHorizontal,
        ModableValue<Thickness> margin, IColorPointer borderColor, double borderThickness,
        RuleConversionContext ctx)
    {
        var direction = isHorizontal ? DimensionDirection.Column : DimensionDirection.Row;
        var plot = isHorizontal
            ? WaterfallFlexPlotDefinition.CreateHorizontal(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique))
            : WaterfallFlexPlotDefinition.CreateVertical(colorKey, UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique));

        plot = plot
            .WithSeries(ConvertSeries(rule.Series, direction, ctx.ColKeyToIndex, ctx.DataColumns))
            .WithBorderColor(borderColor)
            .WithBorderThickness(borderThickness)
            .WithMargin(margin);

        // A width without a mode is absolute, as the exporter leaves the absolute mode unwritten.
        if (rule.Width.HasValue)
            plot = plot.WithWidth(ModableValue<double, SizeSettingMode>.Create(rule.Width.Value,
                rule.WidthMode is null ? SizeSettingMode.Absolute : ParseSizeMode(rule.WidthMode)));

        if (rule.WaterfallDirection is not null)
            plot = plot.WithChartFlowDirection(ModableValue<ChartFlowDirection>.Manual(
                rule.WaterfallDirection == "rightToLeft" ? ChartFlowDirection.RightToLeft : ChartFlowDirection.LeftToRight));

        if (rule.UseSmoothLines == true)
            plot = plot.WithUseSmoothLines(true);

        var style = plot.Style;
        if (rule.InsideLabelPlacement is not null)
            style = style.WithLabelPlacement(style.LabelPlacement.Push(new StaticCustomization<ILabelPlacement>(
                new SeriesLabelsWithPlotKindCustomizationTarget(SeriesLabelType.Default, [PlotKind.WaterfallFlex]),
                ParseLabelPlacement(rule.InsideLabelPlacement))));
        if (rule.TotalLabelPlacement is not null)
            style = style.WithLabelPlacement(style.LabelPlacement.Push(new StaticCustomization<ILabelPlacement>(
                new AllTotalLabelsCustomizationTarget(),
                ParseLabelPlacement(rule.TotalLabelPlacement))));

        return plot.WithStyle(style);
    }

    /// <summary>
    /// A plot style whose series labels of the given target type take the placement the exporter
    /// read from it (see ExportLabelFromStyle); no placement leaves the style empty.
    /// </summary>
    private static StaticPlotStyle BuildLabelStyle(string? placement, Type targetType)
    {
        var style = StaticPlotStyle.Create();
        if (placement is null)
            return style;

        IStaticCustomizationTarget target = targetType == typeof(SeriesLabelOfTypeCustomizationTarget)
            ? new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full)
            : throw new NotSupportedException($"No label target of type {targetType.Name}.");

        return style.WithLabelPlacement(style.LabelPlacement.Push(
            new StaticCustomization<ILabelPlacement>(target, ParseLabelPlacement(placement))));
    }
}
