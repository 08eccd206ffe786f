/*
 * Turns a plot definition's label settings and a waterfall plot's own settings into interchange
 * records, and reads a donut label text from a syntax package. ExportDataLabels first takes
 * segment and total label placement from the plot's declared placement properties. Where those
 * give nothing, it falls back to style visibility and placement customizations, then reads label
 * calculation customizations into inside and outside content strings. ExportWaterfallPlot builds
 * series-key and category-key index lookups and passes them to the segment and connector helpers,
 * which write keys as integer indices and drop entries whose keys do not resolve. All methods are
 * static and share no state; lookups travel only as arguments.
 */
using Dratanor.Dynamic.Settings;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Collections;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Collections;
using Dratanor.Oak.Core.Threading;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.Data;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.StateMachine;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Exports an <see cref="IOakDocument"/> to an interchange <see cref="Grunt.Interchange.V1.ContentModel.Definitions.ChartDefinition"/>.
/// SRA-1: Interchange Serialization Completeness.
/// </summary>
public sealed partial class ContentModelExporter
{
    // SRA-1.7: DataLabels from plot style customizations.
    // Builds a DataLabels record by scanning plot definition and style customizations for
    // visibility/placement/calculation values.
    private static DataLabels? ExportDataLabels(Dratanor.Oak.Core.Chart.IPlotDefinition plotDef)
    {
        // SRA-1.7.9/1.7.10: Label visibility + placement.
        string? segmentLabels = null;
        // Plots that declare a label placement export it directly; if that export yields null, the
        // style-based fallback below still runs for segment labels.
        if (plotDef is ILabelPlotDefinition labelPlotDef)
            segmentLabels = ExportLabelPlacement(labelPlotDef.LabelPlacement);

        // Total labels follow the same pattern, with their own declared placement and their own
        // style fallback further down.
        string? totalLabels = null;
        if (plotDef is ITotalLabelPlotDefinition totalLabelPlotDef)
            totalLabels = ExportLabelPlacement(totalLabelPlotDef.TotalLabelPlacement);

        // SRA-1.7.9/1.7.10: Fallback — derive from style visibility customizations when
        // the plot definition doesn't declare labelPlacement (e.g. pie, donut).
        if (segmentLabels is null && plotDef is IStaticStylePlotDefinition styleDefSeg)
        {
            // labelValue holds the visibility and labelExplicit records whether any customization
            // set it, so an absent setting leaves segmentLabels null while an explicit false
            // becomes "none".
            bool labelValue = false;
            bool labelExplicit = false;

            // For radar, use shared default-level resolution: SeriesLabels > AllLabels.
            if (plotDef is RadarPlotDefinition)
            {
                // Radar resolves the default with last-match-wins over Series and All level
                // targets; a null result leaves both flags false, so segmentLabels stays null.
                bool? radarDefault = GetRadarDefaultLabelVisibility(styleDefSeg.Style);
                labelValue = radarDefault ?? false;
                labelExplicit = radarDefault.HasValue;
            }
            else
            {
                // For other plots the first matching customization in list order wins because of
                // the break, unlike the radar path, which scans from the end.
                foreach (var cust in styleDefSeg.Style.Visibility.Customizations)
                {
                    if (cust.Target is SeriesLabelOfTypeCustomizationTarget
                        or SeriesLabelsWithPlotKindCustomizationTarget
                        or StackedBarAutomaticSegmentLabelCustomizationTarget
                        or AllSeriesLabelCustomizationTarget)
                    {
                        // cust.Value is a Boolean here and becomes the visibility; the match also
                        // counts as explicit even when the value is true.
                        labelValue = cust.Value;
                        labelExplicit = true;
                        break;
                    }
                }
            }

            // When labels are visible, placement is looked up first under the plot-kind target and
            // then under the series-of-type target, and the first non-null result is used. Only
            // radar falls back to "outside"; other plot types keep segmentLabels null when neither
            // lookup finds a placement.
            if (labelValue)
            {
                // SRA-1.12.5: Resolve placement from the style customizations.
                segmentLabels = ExportLabelFromStyle(styleDefSeg.Style, typeof(SeriesLabelsWithPlotKindCustomizationTarget))
                    ?? ExportLabelFromStyle(styleDefSeg.Style, typeof(SeriesLabelOfTypeCustomizationTarget));

                // Radar falls back to outside placement when no placement was found.
                if (segmentLabels is null && plotDef is RadarPlotDefinition)
                    segmentLabels = "outside";
            }
            else if (labelExplicit)
            {
                // Visibility is explicitly false.
                segmentLabels = "none";
            }
        }

        // Reached only when no declared total placement was exported; the fallback combines
        // AllTotalLabels visibility with its placement customization.
        if (totalLabels is null && plotDef is IStaticStylePlotDefinition styleDefTotal)
        {
            // SRA-1.7.10: Fallback from AllTotalLabels visibility and placement customizations.
            bool? allTotalVisibility = null;
            // The first AllTotalLabels visibility customization in list order decides; later ones
            // are ignored.
            foreach (var cust in styleDefTotal.Style.Visibility.Customizations)
            {
                if (cust.Target is AllTotalLabelsCustomizationTarget)
                {
                    allTotalVisibility = cust.Value;
                    break;
                }
            }

            // Resolve placement using the shared LabelPlacement-first fallback chain.
            var placement = ExportLabelFromStyle(styleDefTotal.Style, typeof(AllTotalLabelsCustomizationTarget));

            // An explicit false wins over any placement. True or absent visibility uses the
            // placement if one was found. For example, visibility true with no placement
            // customization leaves totalLabels null.
            if (allTotalVisibility == false)
                totalLabels = "none";
            else if (placement is not null)
                totalLabels = placement;
            // Otherwise totalLabels stays null.
        }

        // SRA-1.8: LabelCalculationType — read from LabelCalculation customizations,
        // split into inside (segment label) and outside (link outside) content.
        string? insideLabelContent = null;
        string? outsideLabelContent = null;
        // Label calculation content is read for every style-bearing plot, independent of whether
        // visibility or placement was found above.
        if (plotDef is IStaticStylePlotDefinition calcStyleDef)
        {
            // Calculation kinds that ExportLabelCalculationType does not map return null and are
            // skipped, so they never claim a slot.
            foreach (var cust in calcStyleDef.Style.LabelCalculation.Customizations)
            {
                var v = ExportLabelCalculationType(cust.Value);
                if (v is null) continue;

                // Classify as inside (segment) vs outside (link) based on target.
                if (cust.Target is SeriesLabelsWithPlotKindCustomizationTarget
                    or AllSeriesLabelCustomizationTarget
                    or DataPointLabelCustomizationTarget
                    || (cust.Target is SeriesLabelOfTypeCustomizationTarget svt && svt.Type == SeriesLabelType.Default))
                {
                    // The ??= keeps the first mapped value among the inside targets. A
                    // SeriesLabelOfType target counts as inside only for the Default label type.
                    insideLabelContent ??= v;
                }
                else if (cust.Target is SeriesLabelOfTypeCustomizationTarget sot && sot.Type == SeriesLabelType.External)
                {
                    // Only the External series label type feeds outside content. Targets matching
                    // neither branch, such as other SeriesLabelType values, are dropped.
                    outsideLabelContent ??= v;
                }
            }
        }

        // Only emit DataLabels if at least one field was derived.
        if (segmentLabels is null && totalLabels is null
            && insideLabelContent is null && outsideLabelContent is null)
            return null;

        // At this point at least one of the four fields is non-null; the others are written as
        // null.
        return new DataLabels
        {
            SegmentLabels = segmentLabels,
            TotalLabels = totalLabels,
            InsideLabelContent = insideLabelContent,
            OutsideLabelContent = outsideLabelContent
        };
    }

    // SRA-1.12.4: Resolve default label visibility from Series/All levels only.
    // Returns the Boolean value from the last Series/All default level customization, or null when
    // no default is present.
    private static bool? GetRadarDefaultLabelVisibility(Dratanor.Oak.Core.Modification.Modifiers.Settings.StaticPlotStyle style)
    {
        // Walking backwards makes the last matching customization win. For example, AllLabels true
        // at index 0 and SeriesLabelOfType Default false at index 2 returns false from index 2
        // without reaching index 0.
        for (int i = style.Visibility.Customizations.Length - 1; i >= 0; i--)
        {
            var cust = style.Visibility.Customizations[i];
            // Because && binds tighter than ||, this matches a Default-type series label target,
            // or any AllSeriesLabel target, or any AllLabels target.
            if (cust.Target is SeriesLabelOfTypeCustomizationTarget sot
                && sot.Type == SeriesLabelType.Default
                || cust.Target is AllSeriesLabelCustomizationTarget
                || cust.Target is AllLabelsCustomizationTarget)
            {
                return cust.Value;
            }

            // A plot-kind target counts only when its label type is Default and its plot kinds
            // include Radar; targets for other plot kinds are passed over.
            if (cust.Target is SeriesLabelsWithPlotKindCustomizationTarget swp
                && swp.LabelType == SeriesLabelType.Default
                && swp.PlotKinds.Contains(PlotKind.Radar))
            {
                return cust.Value;
            }
        }

        // Null means no default-level customization exists, which the caller treats as not
        // explicit.
        return null;
    }

    // SRA-1.8.10: LabelCalculationType per chart type.
    private static string? ExportLabelCalculationType(ILabelCalculation calc) => calc switch
    {
        PercentageLabelCalculation => "percentage",
        RadarShareOfCategoryMaxLabelCalculation => "percentage", // SRA-1.12.2: share of category maximum.
        ActualValueLabelCalculation => "value",
        SeriesNameLabelCalculation => "seriesName",
        ActualValueWithPercentLabelCalculation => "valueAndPercentage",
        PercentWithActualValueLabelCalculation => "percentageAndValue",
        SeriesNameWithActualValueLabelCalculation => "seriesNameAndValue",
        SeriesNameWithPercentLabelCalculation => "seriesNameAndPercentage",
        ScatterPointLabelCalculation => "pointLabel",
        _ => null,
    };

    // SRA-1.6.3a: Waterfall-specific PlotWaterfall record.
    private static PlotWaterfall ExportWaterfallPlot(
        Dratanor.Oak.Core.Chart.WaterfallFlexPlotDefinition wf,
        global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDirection seriesDir,
        global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDefinition seriesDef,
        global::Grunt.Interchange.V1.ContentModel.Definitions.CategoryDefinition categories,
        System.Collections.Generic.List<global::Grunt.Interchange.V1.ContentModel.Definitions.ChartAnnotation> annotations,
        global::Grunt.Interchange.V1.ContentModel.Definitions.PrimaryOrientation orientation,
        global::Grunt.Interchange.V1.ContentModel.Definitions.DataLabels? dataLabels,
        Dratanor.Data.Infrastructure.EmbeddedOverridableData chartData,
        Dratanor.Oak.Core.DocumentModel.ChartStructure? chartStructure = null,
        string? colorScheme = null,
        string? colorSchemeId = null)
    {
        // Only the first element of the axis tuple is used, and only its Category and Value axes
        // are copied into WaterfallAxes below.
        var (stdAxes, _) = ExportPlotAxes(wf);

        // Direction: rightToLeft | leftToRight | null when inherit/default.
        string? dir = wf.WaterfallDirection.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual
            ? wf.WaterfallDirection.Value == Dratanor.Oak.Core.Plotting.ChartFlowDirection.RightToLeft
                ? "rightToLeft"
                : "leftToRight"
            : null;

        // An Inherit width is written as null; any other mode writes the stored width value.
        double? barWidth = wf.Width.Mode == SizeSettingMode.Inherit ? null : wf.Width.Value;
        // Only a SolidColor result exports a border color, as its hex string; any other result of
        // ExportColor, including null, gives null.
        string? borderColor = ExportColor(wf.BorderColor) is SolidColor sc
            ? sc.Hex.Value : null;
        // A thickness of zero or below is omitted as null rather than written as a value.
        double? borderThickness = wf.BorderThickness > 0 ? wf.BorderThickness : null;

        // Build SeriesKey→index lookup from the series definition (canonical order).
        var allSeries = wf.Series.Items;
        // A series index is its position in wf.Series.Items. If two items share a key, the later
        // position overwrites the earlier one.
        var seriesKeyToIndex = new Dictionary<Dratanor.Oak.Core.Modification.SeriesKey, int>();
        for (int i = 0; i < allSeries.Length; i++)
            seriesKeyToIndex[allSeries[i].Key] = i;

        // Collect the category keys referenced by glue, gravity and connectors.
        var referencedCategoryKeys = new HashSet<StructureDimensionKey>();
        foreach (var segKey in wf.DisabledGlue)
            referencedCategoryKeys.Add(segKey.CategoryKey);
        foreach (var segKey in wf.ForcedGravity)
            referencedCategoryKeys.Add(segKey.CategoryKey);
        foreach (var conn in wf.CustomConnectors)
        {
            AddCategoryKeyFromTarget(conn.Left, referencedCategoryKeys);
            AddCategoryKeyFromTarget(conn.Right, referencedCategoryKeys);
        }
        foreach (var conn in wf.DeletedConnectors)
        {
            AddCategoryKeyFromTarget(conn.Left, referencedCategoryKeys);
            AddCategoryKeyFromTarget(conn.Right, referencedCategoryKeys);
        }

        // Build CategoryKey→index lookup from the data.
        var categoryKeyToIndex = new Dictionary<StructureDimensionKey, int>();
        // With null chart data this lookup stays empty, so every glue or gravity reference and
        // every connector fails to resolve and is dropped.
        if (chartData is not null)
        {
            // Categories lie on the axis opposite the series: column-direction series take the
            // data rows as categories, otherwise the columns. A category's index is its position
            // in that sequence.
            var dataCategories = wf.Series.Direction == DimensionDirection.Column
                ? chartData.Rows
                : chartData.Columns;
            for (int i = 0; i < dataCategories.Length; i++)
            {
                // Each data item's key passes through GenerateDeterministicCategoryKey before it
                // is stored, and segment keys are later looked up against these generated keys.
                var key = ChartStructure.GenerateDeterministicCategoryKey(dataCategories[i].Key);
                categoryKeyToIndex[key] = i;
            }
        }

        // DisabledGlue / ForcedGravity: convert SegmentKey → WaterfallSegmentRef.
        var disabledGlue = wf.DisabledGlue.Count > 0
            ? wf.DisabledGlue
                .Select(s => ExportSegmentRef(s, categoryKeyToIndex, seriesKeyToIndex))
                .Where(r => r is not null).ToList()
            : null;
        // As with disabled glue, the Select and Where steps drop references whose category or
        // series key does not resolve; an empty source list skips the work and yields null.
        var forcedGravity = wf.ForcedGravity.Count > 0
            ? wf.ForcedGravity
                .Select(s => ExportSegmentRef(s, categoryKeyToIndex, seriesKeyToIndex))
                .Where(r => r is not null).ToList()
            : null;

        // Suppress empty lists.
        if (disabledGlue?.Count == 0) disabledGlue = null;
        // When every reference failed to resolve, the filtered list is empty and is replaced by
        // null, so an empty list is never written.
        if (forcedGravity?.Count == 0) forcedGravity = null;

        // Custom/deleted connectors.
        IReadOnlyList<WaterfallConnector>? connectors = null;
        if (wf.CustomConnectors.Count > 0 || wf.DeletedConnectors.Count > 0)
        {
            var connList = new List<WaterfallConnector>();
            foreach (var conn in wf.CustomConnectors)
            {
                // Connectors whose left or right category cannot be resolved come back null and
                // are not added.
                var wc = ExportWaterfallConnector(conn, categoryKeyToIndex, seriesKeyToIndex);
                if (wc is not null) connList.Add(wc);
            }
            // An empty connector list is written as null, matching the treatment of glue and
            // gravity.
            connectors = connList.Count > 0 ? connList : null;
        }

        // Fields that came out null here, such as direction, width, border and the segment lists,
        // are written as null.
        return new PlotWaterfall
        {
            SeriesDirection = seriesDir,
            Series = seriesDef,
            Categories = categories,
            Annotations = annotations,
            ColorScheme = colorScheme,
            ColorSchemeId = colorSchemeId,
            DataLabels = dataLabels,
            PrimaryOrientation = orientation,
            Axes = new WaterfallAxes
            {
                Category = stdAxes.Category,
                Value = stdAxes.Value
            },
            Direction = dir,
            BarWidth = barWidth,
            BorderColor = borderColor,
            BorderThickness = borderThickness,
            DisabledGlue = disabledGlue,
            ForcedGravity = forcedGravity,
            Connectors = connectors
        };
    }

    // SRA-1.6.3a: Helpers for waterfall segment/connector serialization.

    /// <summary>
    /// Extracts the category dimension key from a waterfall interaction target and
    /// adds it to <paramref name="keys"/> if present. Used to collect the categories
    /// referenced by connectors.
    /// </summary>
    private static void AddCategoryKeyFromTarget(
        Dratanor.Oak.Core.PlotRendering.IWaterfallInteractionTarget target,
        System.Collections.Generic.HashSet<StructureDimensionKey> keys)
    {
        // Each stack-level target carries its category key directly, and a segment target carries
        // it inside its segment key. Unknown target types map to the default key.
        StructureDimensionKey catKey = target switch
        {
            WaterfallAtStackBase sb => sb.CategoryKey,
            WaterfallAtStackTop st => st.CategoryKey,
            WaterfallAtStackBottom sb2 => sb2.CategoryKey,
            WaterfallAtStackNet sn => sn.CategoryKey,
            WaterfallAtSegment seg => seg.Key.CategoryKey,
            _ => default
        };
        // The default key is treated as no key, so unknown targets add nothing; a real key equal
        // to default would also be skipped.
        if (catKey != default)
            keys.Add(catKey);
    }

    private static WaterfallSegmentRef? ExportSegmentRef(
        Dratanor.Oak.Core.Chart.WaterfallSegmentKey segKey,
        Dictionary<StructureDimensionKey, int> categoryKeyToIndex,
        Dictionary<Dratanor.Oak.Core.Modification.SeriesKey, int> seriesKeyToIndex)
    {
        // Both lookups must succeed. A miss on either returns null, and the callers filter these
        // nulls out.
        if (!categoryKeyToIndex.TryGetValue(segKey.CategoryKey, out int catIdx))
            return null;
        if (!seriesKeyToIndex.TryGetValue(segKey.SeriesKey, out int serIdx))
            return null;

        return new WaterfallSegmentRef
        {
            CategoryIndex = catIdx,
            SeriesIndex = serIdx
        };
    }

    private static WaterfallConnector? ExportWaterfallConnector(
        Dratanor.Oak.Core.Chart.WaterfallConnectorDefinition conn,
        Dictionary<StructureDimensionKey, int> categoryKeyToIndex,
        Dictionary<Dratanor.Oak.Core.Modification.SeriesKey, int> seriesKeyToIndex)
    {
        // Both endpoints are resolved before any check, and an unresolved category comes back as
        // -1.
        var (leftTarget, leftCatIdx, leftSerIdx) = ExportConnectorTarget(
            conn.Left, categoryKeyToIndex, seriesKeyToIndex);
        var (rightTarget, rightCatIdx, rightSerIdx) = ExportConnectorTarget(
            conn.Right, categoryKeyToIndex, seriesKeyToIndex);

        // Skip connectors with unresolvable lookups.
        if (leftCatIdx < 0 || rightCatIdx < 0)
            return null;

        // Reached only when both category indices resolved. A segment endpoint whose series key
        // did not resolve still gets here, carrying a null series index.
        return new WaterfallConnector
        {
            LeftCategoryIndex = leftCatIdx,
            LeftTarget = leftTarget,
            LeftSeriesIndex = leftSerIdx,
            RightCategoryIndex = rightCatIdx,
            RightTarget = rightTarget,
            RightSeriesIndex = rightSerIdx
        };
    }

    /// <summary>
    /// Returns -1 as the category index when the key is missing from the lookup. The series index
    /// is set only for segment targets.
    /// </summary>
    private static (WaterfallConnectorTarget target, int categoryIndex, int? seriesIndex) ExportConnectorTarget(
        Dratanor.Oak.Core.PlotRendering.IWaterfallInteractionTarget target,
        Dictionary<StructureDimensionKey, int> categoryKeyToIndex,
        Dictionary<Dratanor.Oak.Core.Modification.SeriesKey, int> seriesKeyToIndex)
    {
        switch (target)
        {
            case WaterfallAtStackBase sb:
                // Stack-level endpoints (base, top, bottom, net) refer to a whole category stack,
                // so they carry no series index.
                return (WaterfallConnectorTarget.Base, categoryKeyToIndex.GetValueOrDefault(sb.CategoryKey, -1), null);
            case WaterfallAtStackTop st:
                return (WaterfallConnectorTarget.Top, categoryKeyToIndex.GetValueOrDefault(st.CategoryKey, -1), null);
            case WaterfallAtStackBottom sb2:
                return (WaterfallConnectorTarget.Bottom, categoryKeyToIndex.GetValueOrDefault(sb2.CategoryKey, -1), null);
            case WaterfallAtStackNet sn:
                return (WaterfallConnectorTarget.Net, categoryKeyToIndex.GetValueOrDefault(sn.CategoryKey, -1), null);
            case WaterfallAtSegment seg:
                // A segment endpoint needs both lookups. A missing series gives -1, which the
                // return statement below turns into null.
                int catIdx = categoryKeyToIndex.GetValueOrDefault(seg.Key.CategoryKey, -1);
                int serIdx = seriesKeyToIndex.GetValueOrDefault(seg.Key.SeriesKey, -1);
                return (WaterfallConnectorTarget.Segment, catIdx, serIdx < 0 ? null : serIdx);
            default:
                // An unrecognised target type reports Base with category -1, so
                // ExportWaterfallConnector drops the connector.
                return (WaterfallConnectorTarget.Base, -1, null);
        }
    }

    /// <summary>
    /// Extracts cached donut label text from the chart title label annotation in the package.
    /// </summary>
    public static string? ExtractDonutLabel(Dratanor.Oak.Core.SyntaxStructure.ISyntaxPackageResult package)
    {
        // The resolver is built from the same package whose syntax tree is walked, so every path
        // below can be resolved against it.
        var resolver = SyntaxPropertyResolver.From(package);
        // Paths are visited in the order FlattenToPaths yields them. The first chart-title-label
        // path with a resolvable value decides the result.
        foreach (var path in package.SyntaxTree.FlattenToPaths())
        {
            if (path.Current.Annotation is not ChartTitleLabelAnnotation) continue;
            // A null resolution moves on to the next matching path instead of ending the search.
            var val = resolver.ResolveValue<Text, DataProperty>(path);
            if (val is not null)
            {
                var text = val.ToPlainText();
                // Blank or whitespace-only text returns null immediately, without looking at later
                // title label paths.
                return string.IsNullOrWhiteSpace(text) ? null : text;
            }
        }
        // Null when no chart title label annotation resolves to a value.
        return null;
    }
}
