/*
 * Turns the interchange content model's rules, colors and table settings into the core modifier,
 * color-pointer and table-border types. Rule conversion runs in two passes over the same tree:
 * PreAssignFlatKeys first fills a rule-index-to-key map in depth-first pre-order, then
 * ConvertRuleList walks the tree in the same order and threads a shared flat index so each rule,
 * nested ones included, picks up its own key from that map through the conversion context. Colors
 * go through ConvertColor, which hands hex strings to ParseHexColor and theme references to
 * ConvertThemeColor. Static borders are matched to cells through key-to-index maps like those
 * BuildDimensionKeyToIndexMap builds. Most unrecognized strings fall back to a default value,
 * while an unknown theme base name throws.
 */
using System.Collections.Immutable;
using System.Drawing;
using System.Globalization;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Grunt.Interchange;
using Grunt.Interchange.V1.ContentModel.Definitions;
using ThemeColor = Grunt.Interchange.V1.ContentModel.Definitions.ThemeColor;
using Dratanor.Dynamic.Settings;


namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
{
    /// <summary>
    /// Pre-assigns a unique <see cref="ModifierKey"/> to every rule in the tree (depth-first,
    /// pre-order) so that a <see cref="RuleCollectionRule"/> parent is assigned its key
    /// before its children. The resulting dictionary maps rule index to key and is
    /// consumed by <see cref="ConvertRuleList"/> during conversion.
    /// </summary>
    private static void PreAssignFlatKeys(IReadOnlyList<Rule> rules, Dictionary<int, ModifierKey> ruleIndexToModifierKey)
    {
        // The next index is always the dictionary's current count, so starting from an empty map
        // gives indices 0..n-1 in pre-order; for [A, Group(B, C), D] the keys land at A=0,
        // Group=1, B=2, C=3, D=4.
        foreach (var rule in rules)
        {
            ruleIndexToModifierKey[ruleIndexToModifierKey.Count] = ModifierKey.CreateUnique();

            // A collection with null Rules gets a key but no child entries; ConvertRuleList skips
            // the recursion in that same case, so the two walks stay in step.
            if (rule is RuleCollectionRule group && group.Rules is not null)
                PreAssignFlatKeys(group.Rules, ruleIndexToModifierKey);
        }
    }

    /// <summary>
    /// Converts a flat DTO rule list into an immutable array of IR modifiers,
    /// recursing into <see cref="RuleCollectionRule"/> nodes. Threads the pre-assigned
    /// flat index so collections consume their keys in correct pre-order.
    /// </summary>
    private ImmutableArray<IModifier> ConvertRuleList(
        IReadOnlyList<Rule> rules,
        RuleConversionContext ctx,
        ref int flatIndex)
    {
        // The capacity is only a hint: rules skipped as null leave fewer items, which ToImmutable
        // accepts.
        var builder = ImmutableArray.CreateBuilder<IModifier>(rules.Count);

        for (var i = 0; i < rules.Count; i++)
        {
            var rule = rules[i];
            // flatIndex must point at this rule's pre-order position, which holds as long as the
            // map was built by PreAssignFlatKeys over the same tree and the walk starts at 0.
            var modifierKey = ctx.RuleIndexToModifierKey[flatIndex];
            // The index moves on before any recursion, so a collection's children read the entries
            // after their parent's, and it moves on even when a rule is later skipped, keeping
            // every later lookup aligned.
            flatIndex = flatIndex + 1;

            IModifier converted;

            if (rule is RuleCollectionRule collectionRule)
                converted = ConvertRuleCollectionRule(collectionRule, ctx, ref flatIndex);
            else
                converted = ConvertSingleRule(rule, ctx);

            if (converted is not null)
            {
                // The core is rebuilt around the pre-assigned key, keeping the converter's
                // domains, include and exclude; this replaces any key the converter created, such
                // as the one ConvertRuleCollectionRule makes.
                converted = converted.WithModifierCore(
                    ModifierCore.Create(
                        modifierKey,
                        converted.ModifierCore.ActiveDomains,
                        converted.ModifierCore.Include,
                        converted.ModifierCore.Exclude));
                builder.Add(converted);
            }
        }

        return builder.ToImmutable();
    }

    private IModifier? ConvertSingleRule(Rule rule, RuleConversionContext ctx)
    {
        // RuleCollectionRule has no arm here because ConvertRuleList sends it to
        // ConvertRuleCollectionRule; any other unmatched type falls to the null arm.
        IModifier? converted = rule switch
        {
            BorderRule r => ConvertBorderRule(r, ctx),
            MergeRule r => ConvertMergeRule(r, ctx),
            AlignmentRule r => ConvertAlignmentRule(r, ctx),
            MarginRule r => ConvertMarginRule(r, ctx),
            CharacterStyleRule r => ConvertCharacterStyleRule(r, ctx),
            NumberFormatRule r => ConvertNumberFormatRule(r, ctx),
            IconConditionalRule r => ConvertIconConditionalRule(r, ctx),
            ShapeRule r => ConvertShapeRule(r, ctx),
            HarveyBallRule r => ConvertHarveyBallRule(r, ctx),
            RatingGaugeRule r => ConvertRatingGaugeRule(r, ctx),
            BarGaugeRule r => ConvertBarGaugeRule(r, ctx),
            SimpleIconRule r => ConvertSimpleIconRule(r, ctx),
            FillRule r => ConvertFillRule(r, ctx),
            FillConditionalDiscreteRule r => ConvertFillConditionalDiscreteRule(r, ctx),
            FontColorConditionalDiscreteRule r => ConvertFontColorConditionalDiscreteRule(r, ctx),
            HeaderUnderlinedRule r => ConvertHeaderUnderlinedRule(r, ctx),
            FlagRule r => ConvertFlagRule(r, ctx),
            FillAlternatingRule r => ConvertFillAlternatingRule(r, ctx),
            ParagraphStyleRule r => ConvertParagraphStyleRule(r, ctx),
            FillConditionalContinuousRule r => ConvertFillConditionalContinuousRule(r, ctx),
            SizeRule r => ConvertSizeRule(r, ctx),
            PieGaugeRule r => ConvertPieGaugeRule(r, ctx),
            DonutGaugeRule r => ConvertDonutGaugeRule(r, ctx),
            FunnelPlotRule r => ConvertFunnelPlotRule(r, ctx),
            FillLightnessRule r => ConvertFillLightnessRule(r, ctx),
            ChevronRule r => ConvertChevronRule(r, ctx),
            TextRotationRule r => ConvertTextRotationRule(r, ctx),
            FillDarknessRule r => ConvertFillDarknessRule(r, ctx),
            TransparencyRule r => ConvertTransparencyRule(r, ctx),
            ChartRule r => ConvertChartRule(r, ctx),
            _ => null,
        };

        // Any null result, from the default arm or from a converter, is reported with the same
        // warning and left out of the output instead of stopping the import.
        if (converted is null)
        {
            _diagnostics.Add(
                new ConversionDiagnostic(
                    DiagnosticSeverity.Warning,
                    $"Unknown rule type '{rule.GetType().Name}' was skipped",
                    nameof(ConvertSingleRule)));
        }

        return converted;
    }

    private ModifierGroup ConvertRuleCollectionRule(RuleCollectionRule rule, RuleConversionContext ctx, ref int flatIndex)
    {
        var include = ConvertRuleTargets(rule.Include, ctx);
        var exclude = ConvertRuleTargets(rule.Exclude, ctx);

        // Absent, empty or wholly unrecognized domain strings leave the group with
        // FilterDomain.None.
        var domain = ParseMode(rule.FilterDomains, FilterDomain.None);

        // This key is a placeholder; the calling ConvertRuleList swaps it for the group's
        // pre-assigned key.
        var core = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            domain,
            include,
            exclude);

        // The ref index is passed on so the children use the entries right after the group's own.
        var innerRules = rule.Rules is not null
            ? ConvertRuleList(rule.Rules, ctx, ref flatIndex)
            : ImmutableArray<IModifier>.Empty;

        return new ModifierGroup(core, innerRules);
    }

    /// <summary>
    /// Unmatched color kinds get the same fixed opaque color that ParseHexColor falls back to.
    /// </summary>
    private static IColorPointer ConvertColor(RuleColor color) => color switch
    {
        SolidColor solid => ParseHexColor(solid.Hex.Value),
        ThemeColor theme => ConvertThemeColor(theme),
        NoneColor => new NoneColorPointer(),
        _ => ColorPointer.FromArgb(255, 70, 70, 70),
    };

    private static IColorPointer ConvertThemeColor(ThemeColor theme)
    {
        var basePointer = new PageColorPointer(
            ThemeBaseNameToIndex(theme.Base),
            (ThemeVariationIndex)theme.Variation);
        // A missing or NaN transparency keeps the base pointer with no alpha wrapper.
        if (theme.Transparency is not double transparency || double.IsNaN(transparency))
            return basePointer;

        // Transparency is clamped to 0..1 and inverted into alpha: 0.25 gives 255 × 0.75 = 191.25,
        // so 191; 0.5 gives 127.5, rounded away from zero to 128; 1.5 clamps to 1, giving 0.
        var alpha = (byte)Math.Round(255d * (1d - Math.Clamp(transparency, 0d, 1d)), MidpointRounding.AwayFromZero);
        return AlphaColorPointer.Create(basePointer, alpha);
    }

    /// <summary>
    /// Matching is exact and case-sensitive; any other name throws ArgumentException, so one bad
    /// theme reference fails the whole conversion that uses it.
    /// </summary>
    private static ThemeBaseIndex ThemeBaseNameToIndex(string name) => name switch
    {
        "text1" => ThemeBaseIndex.Text1,
        "background1" => ThemeBaseIndex.Background1,
        "text2" => ThemeBaseIndex.Text2,
        "background2" => ThemeBaseIndex.Background2,
        "accent1" => ThemeBaseIndex.Accent1,
        "accent2" => ThemeBaseIndex.Accent2,
        "accent3" => ThemeBaseIndex.Accent3,
        "accent4" => ThemeBaseIndex.Accent4,
        "accent5" => ThemeBaseIndex.Accent5,
        "accent6" => ThemeBaseIndex.Accent6,
        _ => throw new ArgumentException($"Unknown theme base name: '{name}'", nameof(name)),
    };

    private static ColorPointer ParseHexColor(string hex)
    {
        var span = hex.AsSpan();
        // One leading '#' is optional and is stripped before the length check.
        if (span.Length > 0 && span[0] == '#')
            span = span[1..];

        // Eight digits are read as AARRGGBB, so "#80FF0000" gives alpha 128, red 255, green 0,
        // blue 0.
        if (span.Length == 8)
        {
            // byte.Parse throws FormatException on non-hex characters; only a wrong length reaches
            // the fallback.
            var a = byte.Parse(span[0..2], NumberStyles.HexNumber);
            var r = byte.Parse(span[2..4], NumberStyles.HexNumber);
            var g = byte.Parse(span[4..6], NumberStyles.HexNumber);
            var b = byte.Parse(span[6..8], NumberStyles.HexNumber);
            return ColorPointer.FromArgb(a, r, g, b);
        }

        // Six digits are read as RRGGBB, and FromRgb is used without an alpha byte.
        if (span.Length == 6)
        {
            var r = byte.Parse(span[0..2], NumberStyles.HexNumber);
            var g = byte.Parse(span[2..4], NumberStyles.HexNumber);
            var b = byte.Parse(span[4..6], NumberStyles.HexNumber);
            return ColorPointer.FromRgb(r, g, b);
        }

        // Fallback for unrecognized hex strings.
        return ColorPointer.FromArgb(255, 70, 70, 70);
    }

    private static ColorPointer ParseHexColorPointer(HexColor hex) => ParseHexColor(hex.Value);

    private static Dictionary<string, int> BuildDimensionKeyToIndexMap(
        IReadOnlyList<DimensionDefinition>? definitions)
    {
        // A fresh empty map is returned so callers can always do lookups without null checks.
        if (definitions is null || definitions.Count == 0)
            return new Dictionary<string, int>(StringComparer.Ordinal);

        var map = new Dictionary<string, int>(definitions.Count, StringComparer.Ordinal);
        for (var i = 0; i < definitions.Count; i++)
            map[definitions[i].Key] = i;
        return map;
    }

    private static FilterDomain ParseMode(IReadOnlyList<string>? mode, FilterDomain fallback)
    {
        if (mode is null || mode.Count == 0)
            return fallback;

        var result = FilterDomain.None;
        foreach (var flag in mode)
        {
            // Flags are ORed together, so ["cells", "text"] gives Cells | Text; unknown strings
            // add nothing.
            result |= flag switch
            {
                "cells" => FilterDomain.Cells,
                "graphics" => FilterDomain.Graphics,
                "text" => FilterDomain.Text,
                "canvas" => FilterDomain.Canvas,
                _ => FilterDomain.None,
            };
        }

        // If no flag was recognized, ["foo"] for example, the caller's fallback is used instead of
        // None.
        return result == FilterDomain.None ? fallback : result;
    }

    /// <summary>
    /// Matching is case-sensitive, and any unlisted value, null included, maps to Content.
    /// </summary>
    private static DimensionType ParseDimensionType(string value) => value switch
    {
        "content" => DimensionType.Content,
        "header" => DimensionType.Header,
        "footer" => DimensionType.Footer,
        "status" => DimensionType.Status,
        "progress" => DimensionType.Progress,
        "category" => DimensionType.Category,
        "ganttPlotArea" => DimensionType.GanttPlotArea,
        "subheader" => DimensionType.Subheader,
        "total" => DimensionType.Total,
        "subTotal" => DimensionType.SubTotal,
        "kpi" => DimensionType.KPI,
        "current" => DimensionType.Current,
        "deviation" => DimensionType.Deviation,
        "map" => DimensionType.Map,
        _ => DimensionType.Content,
    };

    /// <summary>
    /// There is no "absolute" arm: every string not listed, including that one, maps to Absolute.
    /// </summary>
    private static SizeSettingMode ParseSizeMode(string value) => value switch
    {
        "automatic" => SizeSettingMode.Automatic,
        "fitToSize" => SizeSettingMode.FitToSize,
        "fitToContent" => SizeSettingMode.FitToContent,
        "relative" => SizeSettingMode.Relative,
        _ => SizeSettingMode.Absolute,
    };

    private static TableBorderCustomization ConvertStaticBorders(
        IReadOnlyList<StaticBorder> staticBorders,
        Dictionary<string, int> rowKeyToIndex,
        Dictionary<string, int> colKeyToIndex,
        ImmutableArray<DataDimensionDefinition> dataRows,
        ImmutableArray<DataDimensionDefinition> dataColumns)
    {
        var builder = ImmutableDictionary.CreateBuilder<CellStructureKey, StaticCellBorders>();

        // Entries with no cell key, or a key that does not resolve, are dropped silently; a later
        // entry for the same cell overwrites an earlier one.
        foreach (var border in staticBorders)
        {
            var cellKey = border.Cell;
            if (cellKey is null)
                continue;

            if (!TryParseCellKey(cellKey, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns, out var structureKey))
                continue;

            var left = ConvertStaticBorderEdge(border.Left);
            var top = ConvertStaticBorderEdge(border.Top);
            var right = ConvertStaticBorderEdge(border.Right);
            var bottom = ConvertStaticBorderEdge(border.Bottom);

            var cellBorders = new StaticCellBorders(left, top, right, bottom);
            // Cells whose four edges give an empty border set are not stored.
            if (!cellBorders.IsEmpty)
                builder[structureKey] = cellBorders;
        }

        return new TableBorderCustomization(builder.ToImmutable());
    }

    private static bool TryParseCellKey(
        string cellKey,
        Dictionary<string, int> rowKeyToIndex,
        Dictionary<string, int> colKeyToIndex,
        ImmutableArray<DataDimensionDefinition> dataRows,
        ImmutableArray<DataDimensionDefinition> dataColumns,
        out CellStructureKey structureKey)
    {
        structureKey = default;

        const string separator = "_col_";
        // The split uses the first ordinal occurrence of the separator; a key without it is
        // rejected.
        var pivotPos = cellKey.IndexOf(separator, StringComparison.Ordinal);
        if (pivotPos < 0)
            return false;

        // The row part is everything before the separator and is looked up as a row definition
        // key.
        var rowKeyString = cellKey[..pivotPos];
        var colKeyString = cellKey[(pivotPos + 1)..];

        // An index found in the map must still be inside dataRows, otherwise the cell is rejected;
        // the column check below does the same for dataColumns.
        if (!rowKeyToIndex.TryGetValue(rowKeyString, out int rowIdx) || rowIdx >= dataRows.Length)
            return false;
        if (!colKeyToIndex.TryGetValue(colKeyString, out int colIdx) || colIdx >= dataColumns.Length)
            return false;

        // Structure keys are derived from the data-dimension keys at the resolved indices, not
        // from the strings in the cell key.
        var rowStructureKey = Structure.GenerateDeterministicStructureKey(dataRows[rowIdx].Key);
        var colStructureKey = Structure.GenerateDeterministicStructureKey(dataColumns[colIdx].Key);

        // The column key comes first in the CellStructureKey constructor, then the row key.
        structureKey = new CellStructureKey(colStructureKey, rowStructureKey);
        return true;
    }

    private static StaticBorderStyle? ConvertStaticBorderEdge(StaticBorderEdge? edge)
    {
        // A missing edge stays null, which means no border on that side.
        if (edge is null)
            return null;

        // An edge without a color is drawn opaque black.
        var color = edge.Color is not null
            ? ConvertColor(edge.Color)
            : ColorPointer.FromArgb(255, 0, 0, 0);

        // Unknown or missing line styles fall back to Solid; the thickness is passed on unchanged.
        var style = edge.LineStyle switch
        {
            "solid" => BorderLineStyle.Solid,
            "spacedDot" => BorderLineStyle.SpacedDot,
            "dash" => BorderLineStyle.Dash,
            "mediumDash" => BorderLineStyle.MediumDash,
            "longDash" => BorderLineStyle.LongDash,
            "dot" => BorderLineStyle.Dot,
            "double" => BorderLineStyle.Double,
            "dashDot" => BorderLineStyle.DashDot,
            "dashDotDot" => BorderLineStyle.DashDotDot,
            _ => BorderLineStyle.Solid,
        };

        return new StaticBorderStyle(color, edge.Thickness, style);
    }
}
