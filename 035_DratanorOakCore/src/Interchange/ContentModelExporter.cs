/*
 * Converts chart plot definitions into Interchange export values: annotation lists for a plot's
 * auxiliaries and shapes, and one PlotTypeExportProps per plot kind. ExportInlineChartAnnotations
 * turns the export context's column and row key maps into 0-based index lookups, then maps each
 * auxiliary to an annotation that refers to categories and series by those indices. The per-type
 * methods fill a fixed set of named fields, each set to a value or to null. The helpers convert
 * size settings, label placements and alignments into strings. Inherited or non-manual settings
 * come out as null, so only explicit choices reach the output.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using Grunt.Chromatics;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Foundation.Fields.Strings;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Exports Chart and Table content model objects to Interchange DTO format.
/// </summary>
public sealed partial class ContentModelExporter
{
    /// <summary>
    /// Returns null rather than an empty list when nothing can be exported, both up front and after
    /// filtering, so callers can treat null as "no annotations".
    /// </summary>
    private static List<ChartAnnotation>? ExportInlineChartAnnotations(IPlotDefinition plotDef, RuleExportContext ctx)
    {
        // IsDefaultOrEmpty also covers a default ImmutableArray, which cannot be enumerated, so
        // both collections are safe to loop over after this check.
        if (plotDef.Auxiliaries.IsDefaultOrEmpty && plotDef.AuxiliaryShapes.IsDefaultOrEmpty)
            return null;

        // Build category index lookup: struct key → 0-based category index
        var colIndexMap = new Dictionary<StructureDimensionKey, int>();
        {
            // Indices follow the order in which ctx.ColKeyMap enumerates. If that yields keys A,
            // B, C, the map becomes A→0, B→1, C→2, and a CAGR from A to C exports
            // FromCategoryIndex 0 and ToCategoryIndex 2.
            var idx = 0;
            foreach (var (key, _) in ctx.ColKeyMap)
                colIndexMap[key] = idx++;
        }

        // Build series index lookup: SeriesKey → 0-based series index
        var seriesIndexMap = new Dictionary<SeriesKey, int>();
        {
            // Each row key is rewrapped as a SeriesKey built from its Id, because auxiliaries
            // refer to series by SeriesKey. If two row keys share an Id, the later one overwrites
            // the earlier entry, so that key maps to the later index.
            var idx = 0;
            foreach (var (key, _) in ctx.RowKeyMap)
                seriesIndexMap[new SeriesKey(key.Id)] = idx++;
        }

        // Inline auxiliaries are added first and auxiliary shapes after them, so the output order
        // is every auxiliary annotation followed by every shape.
        var result = new List<ChartAnnotation>();

        // Inline auxiliaries
        if (!plotDef.Auxiliaries.IsDefaultOrEmpty)
        {
            // Auxiliaries keep their source order. Any auxiliary whose switch result is null is
            // left out, without an error.
            foreach (var aux in plotDef.Auxiliaries)
            {
                // For the CAGR and value-jump arms, both category keys must be in colIndexMap. If
                // either is missing, that arm does not match and the switch moves on, ending at
                // the discard arm's null. The clustered arms also take series indices, but those
                // are optional and become null when the series key is not found. Connector
                // auxiliaries produce an annotation with no indices at all.
                ChartAnnotation? annotation = aux switch
                {
                    Modification.Modifiers.StackedCagrModifierAuxiliary cagr
                        when colIndexMap.TryGetValue(cagr.FromCategory, out var from)
                        && colIndexMap.TryGetValue(cagr.ToCategory, out var to)
                        => new CagrChartAnnotation { FromCategoryIndex = from, ToCategoryIndex = to },

                    Modification.Modifiers.ClusteredCagrModifierAuxiliary cagr
                        when colIndexMap.TryGetValue(cagr.FromCategory, out var cf)
                        && colIndexMap.TryGetValue(cagr.ToCategory, out var ct)
                        => new CagrChartAnnotation
                        {
                            FromCategoryIndex = cf,
                            ToCategoryIndex = ct,
                            FromSeriesIndex = seriesIndexMap.TryGetValue(cagr.FromSeries, out var cfs) ? cfs : null,
                            ToSeriesIndex = seriesIndexMap.TryGetValue(cagr.ToSeries, out var cts) ? cts : null,
                        },

                    Modification.Modifiers.StackedValueJumpModifierAuxiliary vj
                        when colIndexMap.TryGetValue(vj.FromCategory, out var vjf)
                        && colIndexMap.TryGetValue(vj.ToCategory, out var vjt)
                        => new ValueJumpChartAnnotation { FromCategoryIndex = vjf, ToCategoryIndex = vjt },

                    Modification.Modifiers.ClusteredValueJumpModifierAuxiliary vj
                        when colIndexMap.TryGetValue(vj.FromCategory, out var vjcf)
                        && colIndexMap.TryGetValue(vj.ToCategory, out var vjct)
                        => new ValueJumpChartAnnotation
                        {
                            FromCategoryIndex = vjcf,
                            ToCategoryIndex = vjct,
                            FromSeriesIndex = seriesIndexMap.TryGetValue(vj.FromSeries, out var vjfs) ? vjfs : null,
                            ToSeriesIndex = seriesIndexMap.TryGetValue(vj.ToSeries, out var vjts) ? vjts : null,
                        },

                    ValueLineModifierAuxiliary vl => ExportValueLineAnnotation(vl),

                    LevelDifferenceModifierAuxiliary ld => ExportLevelDifferenceAnnotation(ld, colIndexMap, seriesIndexMap),

                    ConnectorModifierAuxiliary => new ConnectorChartAnnotation(),

                    _ => null,
                };

                // Filters out both unknown auxiliary kinds and CAGR or value-jump auxiliaries
                // whose categories did not resolve.
                if (annotation is not null)
                    result.Add(annotation);
            }
        }

        // Auxiliary shapes
        if (!plotDef.AuxiliaryShapes.IsDefaultOrEmpty)
        {
            // The shape exporter appends into the same result list and uses the same index maps,
            // so shapes share the category and series numbering of the inline annotations.
            ExportAuxiliaryShapes(plotDef.AuxiliaryShapes, result, colIndexMap, seriesIndexMap);
        }

        // An auxiliary list where nothing resolved still returns null here, just like the early
        // exit.
        return result.Count > 0 ? result : null;
    }
    // ── Per-Type Export Methods ──────────────────────────────

    private static PlotTypeExportProps ExportStackedBar(StackedBarPlotDefinition pd)
    {
        // Stacked bars size along their height. The out values carry the size and a mode string
        // that is null for inherited or absolute settings; see ExportSizeValue.
        ExportSizeValue(pd.Height, out var h, out var hm);
        // Orientation is the fixed string "vertical" and is not read from the definition. The
        // inside label becomes label and the total label becomes total_label; every field that
        // does not apply to stacked bars is null.
        return new("stackedBar", "vertical",
            size: h, size_kind: hm,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: ExportLabelPlacement(pd.LabelSettings.InsideLabel),
            total_label: ExportLabelPlacement(pd.LabelSettings.TotalLabel),
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);
    }

    private static PlotTypeExportProps ExportClusteredBar(ClusteredBarPlotDefinition pd)
    {
        // Clustered bars also size by height. Spacing comes from Gap, and only its value is
        // exported: an inherited gap gives null, and the gap's mode is dropped.
        ExportSizeValue(pd.Height, out var h, out var hm);
        // Clustered bars have a single label setting and no total label, so total_label stays
        // null.
        return new("clusteredBar", "vertical",
            size: h, size_kind: hm,
            margin: ExportIconMargin(pd.Margin),
            spacing: pd.Gap.Mode == Dratanor.Dynamic.Settings.SizeSettingMode.Inherit ? null : pd.Gap.Value,
            label: ExportLabelPlacement(pd.LabelSettings.Label),
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);
    }

    private static PlotTypeExportProps ExportClusteredColumn(ClusteredColumnPlotDefinition pd)
    {
        // Columns size along their width instead of height, and their orientation is the fixed
        // string "horizontal".
        ExportSizeValue(pd.Width, out var w, out var wm);
        // Same mapping as ExportClusteredBar apart from the type string, the orientation and the
        // width-based size.
        return new("clusteredColumn", "horizontal",
            size: w, size_kind: wm,
            margin: ExportIconMargin(pd.Margin),
            spacing: pd.Gap.Mode == Dratanor.Dynamic.Settings.SizeSettingMode.Inherit ? null : pd.Gap.Value,
            label: ExportLabelPlacement(pd.LabelSettings.Label),
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);
    }

    /// <summary>
    /// Mirrors ExportStackedBar with width in place of height and "horizontal" in place of
    /// "vertical"; inside and total labels are exported the same way.
    /// </summary>
    private static PlotTypeExportProps ExportStackedColumn(StackedColumnPlotDefinition pd)
    {
        ExportSizeValue(pd.Width, out var w, out var wm);
        return new("stackedColumn", "horizontal",
            size: w, size_kind: wm,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: ExportLabelPlacement(pd.LabelSettings.InsideLabel),
            total_label: ExportLabelPlacement(pd.LabelSettings.TotalLabel),
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);
    }

    private static PlotTypeExportProps ExportStacked100Bar(Stacked100BarPlotDefinition pd)
    {
        // Unlike the plain stacked charts, 100% stacked charts read their label placement from the
        // plot style instead of from LabelSettings.
        ExportSizeValue(pd.Height, out var h, out var hm);
        // The label is the first style customization whose target is exactly a
        // SeriesLabelOfTypeCustomizationTarget. total_label is always null for this kind.
        return new("stacked100Bar", "vertical",
            size: h, size_kind: hm,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: ExportLabelFromStyle(pd.Style, typeof(SeriesLabelOfTypeCustomizationTarget)),
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);
    }

    private static PlotTypeExportProps ExportStacked100Column(Stacked100ColumnPlotDefinition pd)
    {
        // Width-based counterpart of ExportStacked100Bar, using the same style lookup for the
        // label.
        ExportSizeValue(pd.Width, out var w, out var wm);
        return new("stacked100Column", "horizontal",
            size: w, size_kind: wm,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: ExportLabelFromStyle(pd.Style, typeof(SeriesLabelOfTypeCustomizationTarget)),
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);
    }

    /// <summary>
    /// Line plots take their orientation from ChartDirection: only Horizontal gives "horizontal",
    /// and every other value gives "vertical". The marker is the enum member's name in lower case,
    /// or null for MarkerKind.None. smooth_lines is either true or null and never false, so the
    /// setting only appears when turned on. Thickness and marker size are passed through without
    /// checks.
    /// </summary>
    private static PlotTypeExportProps ExportLine(LinePlotDefinition pd) =>
        new("line",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: null,
            total_label: null,
            thickness: pd.LineThickness,
            marker: pd.MarkerKind == Enums.MarkerKind.None ? null : pd.MarkerKind.ToString().ToLowerInvariant(),
            marker_size: pd.MarkerSize,
            smooth_lines: pd.UseSmoothLines ? true : null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);

    /// <summary>
    /// Pies export no margin or size. donut_hole_size is kept only when positive, so a value of 0
    /// (a full pie) or a negative value comes out as null.
    /// </summary>
    private static PlotTypeExportProps ExportPie(PiePlotDefinition pd) =>
        new("pie",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: null,
            spacing: null,
            label: null,
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: pd.DonutHoleSize > 0 ? pd.DonutHoleSize : null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);

    private static PlotTypeExportProps ExportWaterfall(WaterfallPlotDefinition pd)
    {
        // Both fixed-width fields start as null and stay null when the width is inherited.
        var fixedWidth = (double?)null;
        var fixedWidthMode = (string?)null;

        // Waterfalls send their width to fixed_width and fixed_width_mode instead of size and
        // size_kind, using the same rules as ExportSizeValue.
        if (pd.Width.Mode != Dratanor.Dynamic.Settings.SizeSettingMode.Inherit)
        {
            fixedWidth = pd.Width.Value;
            // An absolute width keeps its value with a null mode. For example, an Absolute width
            // of 20 exports fixed_width 20 and fixed_width_mode null, while other non-inherited
            // modes get their mapped mode string.
            fixedWidthMode = pd.Width.Mode != Dratanor.Dynamic.Settings.SizeSettingMode.Absolute ? MapSizeMode(pd.Width.Mode) : null;
        }

        // A direction is exported only when its mode is Manual. Then RightToLeft gives
        // "rightToLeft" and any other value gives "leftToRight"; non-manual modes give null.
        var waterfallDirection = pd.WaterfallDirection.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual
            ? pd.WaterfallDirection.Value == Plotting.ChartFlowDirection.RightToLeft ? "rightToLeft" : "leftToRight"
            : null;

        // Series labels and total labels both come from style customizations, matched by the exact
        // target types passed to ExportLabelFromStyle.
        return new PlotTypeExportProps("waterfall",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: ExportLabelFromStyle(pd.Style, typeof(SeriesLabelsWithPlotKindCustomizationTarget)),
            total_label: ExportLabelFromStyle(pd.Style, typeof(AllTotalLabelsCustomizationTarget)),
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: pd.UseSmoothLines ? true : null,
            donut_hole_size: null,
            waterfall_direction: waterfallDirection,
            fixed_width: fixedWidth,
            fixed_width_mode: fixedWidthMode);
    }

    /// <summary>
    /// Mirrors ExportWaterfall field for field, including the "waterfall" type string, so changes
    /// to either waterfall mapping should be kept in step.
    /// </summary>
    private static PlotTypeExportProps ExportWaterfallFlex(WaterfallFlexPlotDefinition pd)
    {
        var fixedWidth = (double?)null;
        var fixedWidthMode = (string?)null;

        if (pd.Width.Mode != Dratanor.Dynamic.Settings.SizeSettingMode.Inherit)
        {
            fixedWidth = pd.Width.Value;
            fixedWidthMode = pd.Width.Mode != Dratanor.Dynamic.Settings.SizeSettingMode.Absolute ? MapSizeMode(pd.Width.Mode) : null;
        }

        var waterfallDirection = pd.WaterfallDirection.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual
            ? pd.WaterfallDirection.Value == Plotting.ChartFlowDirection.RightToLeft ? "rightToLeft" : "leftToRight"
            : null;

        // The type string here is "waterfall", the same value that ExportWaterfall emits.
        return new PlotTypeExportProps("waterfall",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: ExportLabelFromStyle(pd.Style, typeof(SeriesLabelsWithPlotKindCustomizationTarget)),
            total_label: ExportLabelFromStyle(pd.Style, typeof(AllTotalLabelsCustomizationTarget)),
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: pd.UseSmoothLines ? true : null,
            donut_hole_size: null,
            waterfall_direction: waterfallDirection,
            fixed_width: fixedWidth,
            fixed_width_mode: fixedWidthMode);
    }

    /// <summary>
    /// Only the orientation and margin carry data for stacked areas. Labels, smoothing and sizing
    /// are all exported as null.
    /// </summary>
    private static PlotTypeExportProps ExportStackedArea(StackedAreaPlotDefinition pd) =>
        new("stackedArea",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: null,
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);

    /// <summary>
    /// Same mapping as ExportStackedArea, differing only in the type string.
    /// </summary>
    private static PlotTypeExportProps ExportStacked100Area(Stacked100AreaPlotDefinition pd) =>
        new("stacked100Area",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: null,
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);

    /// <summary>
    /// Mekko plots add the smoothing flag to the orientation and margin, and it is exported as true
    /// or null only.
    /// </summary>
    private static PlotTypeExportProps ExportMekko(MekkoPlotDefinition pd) =>
        new("mekko",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: null,
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: pd.UseSmoothLines ? true : null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);

    /// <summary>
    /// Same mapping as ExportMekko under the "mekko100" type string.
    /// </summary>
    private static PlotTypeExportProps ExportMekko100(Mekko100PlotDefinition pd) =>
        new("mekko100",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: null,
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: pd.UseSmoothLines ? true : null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);

    /// <summary>
    /// Scatter orientation is the fixed string "horizontal" and is not read from any direction
    /// setting. Only the margin carries data.
    /// </summary>
    private static PlotTypeExportProps ExportScatter(ScatterPlotDefinition pd) =>
        new("scatter", "horizontal",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: null,
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);

    /// <summary>
    /// Dumbbells export their orientation and margin, and nothing else.
    /// </summary>
    private static PlotTypeExportProps ExportDumbbell(DumbbellPlotDefinition pd) =>
        new("dumbbell",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: null,
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);

    /// <summary>
    /// The combined bar-and-line kind exports orientation, margin and the smoothing flag. Bar
    /// sizing and labels are not carried over here.
    /// </summary>
    private static PlotTypeExportProps ExportClusteredBarWithLine(ClusteredBarWithLinePlotDefinition pd) =>
        new("clusteredBarWithLine",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: null,
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: pd.UseSmoothLines ? true : null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);

    /// <summary>
    /// Same mapping as ExportClusteredBarWithLine under the "stackedBarWithLine" type string.
    /// </summary>
    private static PlotTypeExportProps ExportStackedBarWithLine(StackedBarWithLinePlotDefinition pd) =>
        new("stackedBarWithLine",
            (pd.ChartDirection == Plotting.ChartDirection.Horizontal) ? "horizontal" : "vertical",
            size: null,
            size_kind: null,
            margin: ExportIconMargin(pd.Margin),
            spacing: null,
            label: null,
            total_label: null,
            thickness: null,
            marker: null,
            marker_size: null,
            smooth_lines: pd.UseSmoothLines ? true : null,
            donut_hole_size: null,
            waterfall_direction: null,
            fixed_width: null,
            fixed_width_mode: null);

    // ── Helpers ───────────────────────────────────────────────

    /// <summary>
    /// Export a SizeSetting as separate value + mode fields.
    /// </summary>
    private static void ExportSizeValue(Modification.ModableValue<double, Dratanor.Dynamic.Settings.SizeSettingMode> size,
        out double? value, out string? mode)
    {
        // An inherited size exports no value. Any explicit mode keeps its value.
        value = size.Mode == Dratanor.Dynamic.Settings.SizeSettingMode.Inherit ? null : size.Value;
        // Absolute is left as a null mode, just like Inherit. For example, Inherit gives (null,
        // null), Absolute with 12 gives (12, null), and any other mode gives (value,
        // MapSizeMode(mode)).
        mode = size.Mode != Dratanor.Dynamic.Settings.SizeSettingMode.Inherit && size.Mode != Dratanor.Dynamic.Settings.SizeSettingMode.Absolute
            ? MapSizeMode(size.Mode)
            : null;
    }

    /// <summary>
    /// Export a label placement discriminated union to a string.
    /// </summary>
    private static string? ExportLabelPlacement(Plotting.ILabelPlacement? placement) => placement switch
    {
        Plotting.LabelPlacementInside => "inside",
        Plotting.LabelPlacementOutside => "outside",
        Plotting.LabelPlacementSeriesOutside => "seriesOutside",
        Plotting.LabelPlacementPointOuter => "outside",
        Plotting.LabelPlacementPointCenter => "center",
        Plotting.LabelPlacementNone => "none",
        _ => null,
    };

    /// <summary>
    /// Export label placement from a plot style's label placement customizations.
    /// Looks for a customization targeting the specified target type, returning its value.
    /// </summary>
    private static string? ExportLabelFromStyle(StaticPlotStyle style, Type targetType)
    {
        // Customizations are checked in enumeration order, and the first match wins. Later
        // customizations with the same target type are ignored.
        foreach (var customization in style.LabelPlacement.Customizations)
        {
            // This compares the runtime type exactly, so a customization whose target is a
            // subclass of targetType does not match.
            if (customization.Target.GetType() == targetType)
            {
                // A matching customization whose placement type is not recognised still ends the
                // search, and returns null through ExportLabelPlacement.
                return ExportLabelPlacement(customization.Value);
            }
        }
        // A style with no matching customization yields null, which leaves the label field out.
        return null;
    }

    /// <summary>
    /// Export horizontal alignment from a setting mode and value.
    /// </summary>
    private static string? ExportHorizontalAlignment(Modification.ModableValue<Dratanor.Elements.Primitives.HorizontalAlignment> alignment)
    {
        // Any mode other than Manual yields null, whatever the stored value is.
        if (alignment.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual)
            return null; // Only export when explicitly set
        // Each known alignment maps to a lowercase name. Enum values outside the four listed give
        // null instead of throwing.
        return alignment.Value switch
        {
            Dratanor.Elements.Primitives.HorizontalAlignment.Left => "left",
            Dratanor.Elements.Primitives.HorizontalAlignment.Center => "center",
            Dratanor.Elements.Primitives.HorizontalAlignment.Right => "right",
            Dratanor.Elements.Primitives.HorizontalAlignment.Stretch => "stretch",
            _ => null,
        };
    }

    /// <summary>
    /// Export vertical alignment from a setting mode and value.
    /// </summary>
    private static string? ExportVerticalAlignment(Modification.ModableValue<Dratanor.Elements.Primitives.VerticalAlignment> alignment)
    {
        // Same rule as ExportHorizontalAlignment: only manually set alignments are exported.
        if (alignment.Mode != Dratanor.Dynamic.Settings.SettingMode.Manual)
            return null; // Only export when explicitly set
        // Top, Center, Bottom and Stretch map to lowercase strings. Any other value gives null.
        return alignment.Value switch
        {
            Dratanor.Elements.Primitives.VerticalAlignment.Top => "top",
            Dratanor.Elements.Primitives.VerticalAlignment.Center => "center",
            Dratanor.Elements.Primitives.VerticalAlignment.Bottom => "bottom",
            Dratanor.Elements.Primitives.VerticalAlignment.Stretch => "stretch",
            _ => null,
        };
    }
}
