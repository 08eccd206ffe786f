/*
 * Turns the modifier tree and static table customizations into interchange content-model records.
 * ExportSingleModifier picks an exporter by each modifier's runtime type, and for gauge and chart
 * modifiers also by the type of their definition. It returns null for anything it does not
 * recognise. Groups recurse back through it, so nested modifiers become nested rule collections,
 * and IsExportableModifier tests the same type list as a predicate. Static borders and cell styles
 * come from walking every row and column pair of a structure snapshot, where the last matching
 * customization wins, and each cell is addressed as "rowKey_colKey" through caller-supplied key
 * maps.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Interchange;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Grunt.Interchange.V1.ContentModel.Definitions;
namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelExporter
{
    /// <summary>
    /// Switch arms are tried from top to bottom and the first match wins. A modifier with no
    /// matching arm falls to default and yields null, which ExportRuleCollectionRule drops. The set
    /// of arms here must stay in step with IsExportableModifier, so adding a modifier type means
    /// editing both.
    /// </summary>
    private Rule? ExportSingleModifier(IModifier modifier, RuleExportContext ctx)
    {
        switch (modifier)
        {
            case ModifierGroup group:
                return ExportRuleCollectionRule(group, ctx);

            case BorderModifier border:
                return ExportBorderRule(border, ctx);

            case MergeCellModifier merge:
                return ExportMergeRule(merge, ctx);

            case AlignmentModifier alignment:
                return ExportAlignmentRule(alignment, ctx);

            case MarginModifier margin:
                return ExportMarginRule(margin, ctx);

            case CharacterStyleModifier characterStyle:
                return ExportCharacterStyleRule(characterStyle, ctx);

            case NumberFormatModifier numberFormat:
                return ExportNumberFormatRule(numberFormat, ctx);

            case IconModifier iconConditional:
                return ExportIconConditionalRule(iconConditional, ctx);

            case ShapeModifier shape:
                return ExportShapeRule(shape, ctx);

            case HarveyBallModifier harveyBall:
                return ExportHarveyBallRule(harveyBall, ctx);

            case RatingGaugeModifier rating:
                return ExportRatingGaugeRule(rating, ctx);

            // A GaugeModifier is routed by its GaugeDefinition: bar, pie and donut definitions
            // each have their own exporter. A gauge with any other definition matches none of
            // these three arms and reaches default, so it exports as null.
            case GaugeModifier { GaugeDefinition: BarGaugeDefinition } gauge when gauge.GaugeDefinition is BarGaugeDefinition:
                return ExportBarGaugeRule(gauge, ctx);

            case GaugeModifier { GaugeDefinition: PieGaugeDefinition } gauge when gauge.GaugeDefinition is PieGaugeDefinition:
                return ExportPieGaugeRule(gauge, ctx);

            case GaugeModifier { GaugeDefinition: DonutGaugeDefinition } gauge when gauge.GaugeDefinition is DonutGaugeDefinition:
                return ExportDonutGaugeRule(gauge, ctx);

            case SimpleIconModifier simpleIcon:
                return ExportSimpleIconRule(simpleIcon, ctx);

            case FillModifier fill:
                return ExportFillRule(fill, ctx);

            case FillConditionalDiscreteModifier fillConditionalDiscrete:
                return ExportFillConditionalDiscreteRule(fillConditionalDiscrete, ctx);

            case FontColorConditionalDiscreteModifier fontColorConditionalDiscrete:
                return ExportFontColorConditionalDiscreteRule(fontColorConditionalDiscrete, ctx);

            case HeaderUnderlinedModifier headerUnderlined:
                return ExportHeaderUnderlinedRule(headerUnderlined, ctx);

            case FlagModifier flag:
                return ExportFlagRule(flag, ctx);

            case FillAlternatingModifier fillAlternating:
                return ExportFillAlternatingRule(fillAlternating, ctx);

            case ParagraphStyleModifier paragraphStyle:
                return ExportParagraphStyleRule(paragraphStyle, ctx);

            case FillConditionalContinuousModifier fillConditionalContinuous:
                return ExportFillConditionalContinuousRule(fillConditionalContinuous, ctx);

            case SizeModifier size:
                return ExportSizeRule(size, ctx);

            case FunnelPlotModifier funnel:
                return ExportFunnelPlotRule(funnel, ctx);

            case FillLightnessModifier fillLightness:
                return ExportFillLightnessRule(fillLightness, ctx);

            case ChevronModifier chevron:
                return ExportChevronRule(chevron, ctx);

            case TextRotationModifier textRotation:
                return ExportTextRotationRule(textRotation, ctx);

            case FillDarknessModifier fillDarkness:
                return ExportFillDarknessRule(fillDarkness, ctx);

            case TransparencyModifier transparency:
                return ExportTransparencyRule(transparency, ctx);

            // Variables cannot be declared inside an "or" pattern, so the trailing "and
            // ChartModifier chart" binds the variable once any listed plot kind matches. A
            // ChartModifier whose PlotDefinition is not in this list falls through to default and
            // is dropped.
            case (ChartModifier { PlotDefinition: StackedBarPlotDefinition }
                or ChartModifier { PlotDefinition: ClusteredBarPlotDefinition }
                or ChartModifier { PlotDefinition: ClusteredColumnPlotDefinition }
                or ChartModifier { PlotDefinition: StackedColumnPlotDefinition }
                or ChartModifier { PlotDefinition: Stacked100BarPlotDefinition }
                or ChartModifier { PlotDefinition: Stacked100ColumnPlotDefinition }
                or ChartModifier { PlotDefinition: LinePlotDefinition }
                or ChartModifier { PlotDefinition: PiePlotDefinition }
                or ChartModifier { PlotDefinition: WaterfallPlotDefinition }
                or ChartModifier { PlotDefinition: StackedAreaPlotDefinition }
                or ChartModifier { PlotDefinition: Stacked100AreaPlotDefinition }
                or ChartModifier { PlotDefinition: MekkoPlotDefinition }
                or ChartModifier { PlotDefinition: Mekko100PlotDefinition }
                or ChartModifier { PlotDefinition: ScatterPlotDefinition }
                or ChartModifier { PlotDefinition: DumbbellPlotDefinition }
                or ChartModifier { PlotDefinition: ClusteredBarWithLinePlotDefinition }
                or ChartModifier { PlotDefinition: StackedBarWithLinePlotDefinition }) and ChartModifier chart:
                return ExportChartRule(chart, ctx);

            // Unrecognised modifiers are not an error; they simply produce no rule.
            default:
                return null;
        }
    }

    /// <summary>
    /// The group's children go back through ExportSingleModifier, so a group nested in a group
    /// becomes a RuleCollectionRule inside a RuleCollectionRule, to any depth. The filter domains
    /// and include/exclude targets come only from this group's own ModifierCore.
    /// </summary>
    private RuleCollectionRule ExportRuleCollectionRule(ModifierGroup group, RuleExportContext ctx)
    {
        ModifierCore core = group.ModifierCore;
        var childRules = new List<Rule>();
        foreach (var child in group.Modifiers)
        {
            var childRule = ExportSingleModifier(child, ctx);
            // Children that export as null are left out. For example, a group holding a
            // BorderModifier and an unsupported modifier ends up with a single child rule.
            if (childRule is not null) childRules.Add(childRule);
        }

        // Rules is set to null rather than an empty list when no child survived export, including
        // when the group has no children at all.
        return new RuleCollectionRule
        {
            FilterDomains = ExportMode(core.ActiveDomains),
            Include = ExportRuleTargets(core.Include, ctx),
            Exclude = ExportRuleTargets(core.Exclude, ctx),
            Rules = childRules.Count > 0 ? childRules : null
        };
    }

    /// <summary>
    /// True exactly when ExportSingleModifier has an arm for the modifier, including the same
    /// gauge-definition and plot-definition restrictions. It says nothing about whether that
    /// exporter then returns a non-null rule.
    /// </summary>
    private static bool IsExportableModifier(IModifier modifier) =>
    modifier is ModifierGroup or BorderModifier or MergeCellModifier or AlignmentModifier
             or MarginModifier or CharacterStyleModifier or NumberFormatModifier
             or IconModifier or ShapeModifier or HarveyBallModifier or RatingGaugeModifier
             or GaugeModifier { GaugeDefinition: BarGaugeDefinition }
                or GaugeModifier { GaugeDefinition: PieGaugeDefinition }
                or GaugeModifier { GaugeDefinition: DonutGaugeDefinition }
             or SimpleIconModifier or FillModifier or FillConditionalDiscreteModifier
             or FontColorConditionalDiscreteModifier or HeaderUnderlinedModifier
             or FlagModifier or FillAlternatingModifier or ParagraphStyleModifier
             or FillConditionalContinuousModifier or SizeModifier or FunnelPlotModifier
             or FillLightnessModifier or ChevronModifier or TextRotationModifier
             or FillDarknessModifier or TransparencyModifier
             or ChartModifier { PlotDefinition: StackedBarPlotDefinition }
                or ChartModifier { PlotDefinition: ClusteredBarPlotDefinition }
                or ChartModifier { PlotDefinition: ClusteredColumnPlotDefinition }
                or ChartModifier { PlotDefinition: StackedColumnPlotDefinition }
                or ChartModifier { PlotDefinition: Stacked100BarPlotDefinition }
                or ChartModifier { PlotDefinition: Stacked100ColumnPlotDefinition }
                or ChartModifier { PlotDefinition: LinePlotDefinition }
                or ChartModifier { PlotDefinition: PiePlotDefinition }
                or ChartModifier { PlotDefinition: WaterfallPlotDefinition }
                or ChartModifier { PlotDefinition: StackedAreaPlotDefinition }
                or ChartModifier { PlotDefinition: Stacked100AreaPlotDefinition }
                or ChartModifier { PlotDefinition: MekkoPlotDefinition }
                or ChartModifier { PlotDefinition: Mekko100PlotDefinition }
                or ChartModifier { PlotDefinition: ScatterPlotDefinition }
                or ChartModifier { PlotDefinition: DumbbellPlotDefinition }
                or ChartModifier { PlotDefinition: ClusteredBarWithLinePlotDefinition }
                or ChartModifier { PlotDefinition: StackedBarWithLinePlotDefinition };

    // ── Static customization export ──

    private static List<StaticBorder> ExportStaticBorders(
        TableBorderCustomization borderCustomization,
        Core.Tables.Structure.Snapshot structure,
        Dictionary<StructureDimensionKey, string> rowKeyMap,
        Dictionary<StructureDimensionKey, string> colKeyMap)
    {
        // Every cell in the full rows × columns grid is checked, so the cost grows with the
        // product of the two counts. A cell produces an entry only if it has a non-empty border
        // set and both its row and column keys appear in the supplied maps. Cells missing from
        // either map are skipped without notice.
        var result = new List<StaticBorder>();
        ImmutableArray<Core.Processes.StructureProcesses.StructureDimensionResult> rows = structure.AllRows;
        ImmutableArray<Core.Processes.StructureProcesses.StructureDimensionResult> columns = structure.AllColumns;

        foreach (var rowResult in rows)
        {
            foreach (var colResult in columns)
            {
                // CellStructureKey takes the column key first and the row key second.
                var cellKey = new CellStructureKey(colResult.StructureKey, rowResult.StructureKey);
                if (borderCustomization.TryGetBorders(cellKey, out var borders)
                    && !borders.IsEmpty
                    && rowKeyMap.TryGetValue(rowResult.StructureKey, out var rowKey)
                    && colKeyMap.TryGetValue(colResult.StructureKey, out var colKey))
                {
                    // The address joins the mapped keys with an underscore. A row mapped to "r1"
                    // and a column mapped to "c2" give "r1_c2", the same format ExportStaticStyles
                    // uses.
                    var cellAddress = $"{rowKey}_{colKey}";
                    result.Add(new StaticBorder
                    {
                        Cell = cellAddress,
                        Left = ExportStaticBorderEdge(borders.Left),
                        Top = ExportStaticBorderEdge(borders.Top),
                        Right = ExportStaticBorderEdge(borders.Right),
                        Bottom = ExportStaticBorderEdge(borders.Bottom)
                    });
                }
            }
        }

        return result;
    }

    /// <summary>
    /// This uses the same grid walk and key-map filtering as ExportStaticBorders, but resolves
    /// eight style properties for each cell. A cell is emitted only if at least one of them
    /// resolved to a value.
    /// </summary>
    private static List<StaticCellStyle> ExportStaticStyles(
        IStaticTableObjectStyle style,
        Core.Tables.Structure.Snapshot structure,
        Dictionary<StructureDimensionKey, string> rowKeyMap,
        Dictionary<StructureDimensionKey, string> colKeyMap)
    {
        var result = new List<StaticCellStyle>();
        ImmutableArray<Core.Processes.StructureProcesses.StructureDimensionResult> rows = structure.AllRows;
        ImmutableArray<Core.Processes.StructureProcesses.StructureDimensionResult> columns = structure.AllColumns;

        foreach (var rowResult in rows)
        {
            foreach (var colResult in columns)
            {
                var cellKey = new CellStructureKey(colResult.StructureKey, rowResult.StructureKey);
                if (rowKeyMap.TryGetValue(rowResult.StructureKey, out var rowKey)
                    && colKeyMap.TryGetValue(colResult.StructureKey, out var colKey))
                {
                    // Background
                    var background = FindCellValue(style.Background, cellKey);
                    // Text properties: resolve from both per-cell and cell-text-range customizations
                    var fontColor = FindCellOrTextValue(style.FontColor, cellKey);
                    // The font properties go through FindCellOrTextValue, so text-range targets
                    // can set them. Background and paragraph spacing use FindCellValue, so they
                    // only respond to cell, row, column and all-cell targets.
                    var fontSize = FindCellOrTextValue(style.FontSize, cellKey);
                    var fontWeight = FindCellOrTextValue(style.FontWeight, cellKey);
                    var fontStyle = FindCellOrTextValue(style.FontStyle, cellKey);
                    var fontUnderline = FindCellOrTextValue(style.FontUnderline, cellKey);
                    // Horizontal alignment is a value type, so it uses the struct lookup and is
                    // tested with HasValue instead of a null check.
                    var horizontalAlignment = FindCellValueType(style.HorizontalAlignment, cellKey);
                    var paragraphSpacing = FindCellValue(style.ParagraphSpacing, cellKey);

                    // A cell where every lookup came back empty produces no entry at all, rather
                    // than an entry whose properties are all null.
                    if (background is not null || fontColor is not null || fontSize is not null || fontWeight is not null || fontStyle is not null || fontUnderline is not null || horizontalAlignment.HasValue || paragraphSpacing is not null)
                    {
                        var cellAddress = $"{rowKey}_{colKey}";
                        // Most font and spacing properties are copied only when the resolved value
                        // is the matching "Actual…" variant. Any other variant exports as null,
                        // exactly like no customization. Bold is true for any weight at or above
                        // FontWeights.Bold, so heavier weights count as bold too. Italic is true
                        // only for FontStyles.Italic.
                        result.Add(new StaticCellStyle
                        {
                            Cell = cellAddress,
                            BackgroundColor = background is not null ? ExportColor(background) : null,
                            FontColor = fontColor is ActualFontColorValue fc ? ExportColor(fc.FontColor) : null,
                            FontSize = fontSize is ActualFontSizeValue fs ? fs.FontSize : null,
                            Bold = fontWeight is ActualFontWeightValue fw ? fw.FontWeight >= FontWeights.Bold : null,
                            Italic = fontStyle is ActualFontStyleValue fst ? fst.FontStyle == FontStyles.Italic : null,
                            Underline = fontUnderline is ActualFontUnderlineValue fu ? fu.IsUnderline : null,
                            HorizontalAlignment = horizontalAlignment.HasValue ? ExportHorizontalAlignment(horizontalAlignment.Value) : null,
                            ParagraphSpacing = paragraphSpacing is ActualParagraphSpacingValue ps ? ps.ParagraphSpacing : null
                        });
                    }
                }
            }
        }

        return result;
    }

    private static T? FindCellValue<T>(StaticCustomizationStack<T> stack, CellStructureKey cellKey)
        where T : class
    {
        // The scan runs from the last customization to the first, so later entries override
        // earlier ones. For example, with [AllCells → red, Rows{r1} → blue], a cell in row r1 gets
        // blue and a cell in r2 gets red. The result is null when nothing matches or the stack is
        // empty.
        for (var i = stack.Customizations.Length - 1; i >= 0; i--)
        {
            var customization = stack.Customizations[i];
            if (TargetMatchesCell(customization.Target, cellKey))
                return customization.Value;
        }
        return null;
    }

    private static T? FindCellValueType<T>(StaticCustomizationStack<T> stack, CellStructureKey cellKey)
        where T : struct
    {
        // This is the struct counterpart of FindCellValue: it returns a nullable T, so "no
        // matching customization" stays distinct from a default value.
        for (var i = stack.Customizations.Length - 1; i >= 0; i--)
        {
            var customization = stack.Customizations[i];
            if (TargetMatchesCell(customization.Target, cellKey))
                return customization.Value;
        }
        return null;
    }

    private static T? FindCellOrTextValue<T>(StaticCustomizationStack<T> stack, CellStructureKey cellKey)
        where T : class
    {
        // Precedence is last-wins, as in FindCellValue. The difference is that a customization
        // also matches when TargetMatchesCellText accepts its target for this cell.
        for (var i = stack.Customizations.Length - 1; i >= 0; i--)
        {
            var customization = stack.Customizations[i];
            if (TargetMatchesCell(customization.Target, cellKey) || TargetMatchesCellText(customization.Target, cellKey))
                return customization.Value;
        }
        return null;
    }

    /// <summary>
    /// AllCells matches every cell, and SpecificCells needs the exact column-and-row key. Columns
    /// and Rows targets compare only the matching half of the key. Any other target type returns
    /// false, so the two cell-only lookups ignore it and only FindCellOrTextValue can still pick it
    /// up.
    /// </summary>
    private static bool TargetMatchesCell(IStaticCustomizationTarget target, CellStructureKey cellKey) => target switch
    {
        AllCellsCustomizationTarget => true,
        SpecificCellsCustomizationTarget t => t.CellKeys.Contains(cellKey),
        ColumnsCustomizationTarget t => t.ColumnKeys.Contains(cellKey.ColumnKey),
        RowsCustomizationTarget t => t.RowKeys.Contains(cellKey.RowKey),
        _ => false
    };
}
