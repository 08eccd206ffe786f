/*
 * Converts a chart structure snapshot, its embedded data and a plot's settings and static style
 * into interchange V1 definitions for categories, radar start angle, outline and markers, and
 * axes. Style values are read through GetStyleValue and GetStyleValueType, which scan a
 * customization stack in order and return the value of the first entry whose target matches the
 * requested target type. ExportPlotAxes builds the category axis itself and hands each value axis
 * to ExportValueAxis, passing along gridlines, label colour, title and line thickness taken from
 * the style.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using HexColor = global::Grunt.Interchange.V1.ContentModel.Definitions.HexColor;
using TickmarkPosition = Dratanor.Oak.Core.Enums.TickmarkPosition;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelExporter
{
    /// <summary>
    /// Maps processed categories onto the interchange V1 category shape.
    ///
    /// - <c>auto</c> when no snapshot or data is provided, when the snapshot has invalid
    ///   structure, when no visible category resolves to a record, or when every category
    ///   is retained in input order and no name sort is applied.
    /// - <c>explicit</c> when a filter has hidden categories, when the visible order differs
    ///   from the input order, or when a by-name <c>ChartSortingDefinition</c> is applied.
    ///   <c>items</c> are emitted in that final order, each keyed by its
    ///   <see cref="StructureDimensionKey"/> GUID.
    /// </summary>
    private static CategoryDefinition ExportCategories(ChartStructure.Snapshot? snapshot, EmbeddedOverridableData data)
    {
        if (snapshot == null || data == null || snapshot.HasInvalidStructure)
            return new CategoryDefinitionAuto();

        // Categories lie on the dimension opposite the series: rows when series run along columns,
        // columns otherwise. The order check and the name sort below both read this list, and the
        // sort indexes it with RecordIndex.
        var catDimensions = snapshot.SeriesDirection == DimensionDirection.Column ? data.Rows : data.Columns;
        var recordIndexByKey = InterchangeIdentityMap.BuildCategoryRecordIndex(snapshot, data.Columns, data.Rows);

        var allCategories = snapshot.Categories.Categories;
        var visibleCategories = allCategories.Where(c => c.IsVisible).ToList();

        var orderedItems = new List<CategoryItem>();
        foreach (var category in visibleCategories)
        {
            // A visible category with no record index is dropped rather than failing the export;
            // if all are dropped the result is auto.
            if (!recordIndexByKey.TryGetValue(category.StructureKey, out var index))
                continue;
            // The "N" format writes the GUID as 32 hex digits without hyphens.
            orderedItems.Add(new CategoryItem { Key = category.StructureKey.Id.ToString("N"), RecordIndex = index });
        }

        if (orderedItems.Count == 0)
            return new CategoryDefinitionAuto();

        // Hidden categories are detected by count alone, e.g. 5 categories with 3 visible means a
        // filter is active.
        var filterActive = visibleCategories.Count < allCategories.Count;
        var sortedByName = snapshot.Original.Categories.SortingDefinition is not null;
        var alreadyAppliedName = false;

        // The order check runs only when nothing is hidden. With a filter active the flag stays
        // false, so a by-name sort is always applied below.
        if (!filterActive)
        {
            var snapshotDataKeys = visibleCategories.Select(c => c.DataKey).ToList();
            // Input keys are filtered down to the visible ones but keep input order. For input
            // A,B,C and snapshot order C,A,B the two lists differ, so the snapshot is taken as
            // already reordered and is emitted as is.
            var inputOrderedVisibleDataKeys = catDimensions.Select(d => d.Key).Where(snapshotDataKeys.Contains).ToList();
            alreadyAppliedName = !snapshotDataKeys.SequenceEqual(inputOrderedVisibleDataKeys);
        }

        // The name sort is applied here only when the snapshot order still matches the input
        // order, so an existing reordering is never sorted a second time.
        if (sortedByName && !alreadyAppliedName)
        {
            var sortingDefinition = snapshot.Original.Categories.SortingDefinition!;
            // Sorting types other than by-name are not applied here. With no filter the result
            // then stays auto.
            if (sortingDefinition.SortingType == SortingType.ByName)
            {
                var valueDimensions = snapshot.SeriesDirection == DimensionDirection.Column ? data.Columns : data.Rows;
                // The sort label of each category is the cell where the category meets the first
                // value dimension. With no value dimension there is no label, so no sort is
                // applied.
                if (valueDimensions.Length > 0)
                {
                    var headerKey = valueDimensions[0].Key;
                    var pairs = orderedItems.Select(item =>
                    {
                        var catKey = catDimensions[item.RecordIndex].Key;
                        // CellDataKey takes its two keys in an order that follows the series
                        // direction, so the category key goes in the slot for the category
                        // dimension.
                        var cellKey = snapshot.SeriesDirection == DimensionDirection.Column
                            ? new CellDataKey(catKey, headerKey)
                            : new CellDataKey(headerKey, catKey);
                        // A missing cell sorts as an empty string, so it comes first when
                        // ascending.
                        var cellContent = data.TryGetCell(cellKey)?.Content.ToPlainText() ?? "";
                        return (item, cellContent);
                    });

                    // OrderBy is stable, so equal labels keep their current relative order.
                    // InvariantCulture is a culture-aware comparison, not an ordinal one.
                    var ordered = sortingDefinition.Direction == SortingDirection.Ascending
                        ? pairs.OrderBy(x => x.cellContent, StringComparer.InvariantCulture)
                        : pairs.OrderByDescending(x => x.cellContent, StringComparer.InvariantCulture);

                    orderedItems = ordered.Select(x => x.item).ToList();
                    // Setting the flag forces the explicit form, so the sorted order is emitted.
                    alreadyAppliedName = true;
                }
            }
        }

        var needsExplicit = filterActive || alreadyAppliedName;
        if (!needsExplicit)
            return new CategoryDefinitionAuto();

        return new CategoryDefinitionExplicit { Items = orderedItems };
    }

    /// <summary>
    /// Maps a rotation step count to the interchange start angle in degrees.
    /// Returns <c>null</c> when there is no snapshot or when the angle is 0.
    /// </summary>
    private static double? ExportRadarStartAngle(int startAngleSteps, ChartStructure.Snapshot? snapshot)
    {
        if (snapshot == null) return null;
        // Only visible categories count, since the step size passed to AngleDegrees depends on how
        // many spokes are drawn.
        var categoryCount = snapshot.Categories.VisibleCategories().Count();
        var degrees = RadarRotationSteps.AngleDegrees(startAngleSteps, categoryCount);
        // A zero angle returns null so the default is left implicit.
        return degrees == 0.0 ? null : degrees;
    }

    /// <summary>
    /// Reads the all-series line thickness. Unset gives null, a positive value gives the outline
    /// width, and zero or a negative value hides the outline.
    /// </summary>
    private static RadarOutline? ExportRadarOutline(StaticPlotStyle style)
    {
        var outlineWidth = GetStyleValueType<AllSeriesCustomizationTarget, double>(style.LineThickness);
        if (outlineWidth is null) return null;
        if (outlineWidth > 0)
            return new RadarOutline { Width = outlineWidth };

        return new RadarOutline { Visible = false };
    }

    /// <summary>
    /// Reads marker kind and size for all series. If neither is set the result is null. A kind
    /// other than None makes markers visible with the enum member name in lower case as the shape.
    /// A size alone is emitted without any visibility flag. None hides the markers but still
    /// carries the size.
    /// </summary>
    private static RadarMarkers? ExportRadarMarkers(StaticPlotStyle style)
    {
        var markerKind = GetStyleValueType<AllSeriesMarkerCustomizationTarget, MarkerKind>(style.MarkerKind);
        var markerSize = GetStyleValueType<AllSeriesMarkerCustomizationTarget, double>(style.MarkerSize);

        if (!markerKind.HasValue && !markerSize.HasValue) return null;
        if (markerKind.HasValue && markerKind.Value != MarkerKind.None)
            return new RadarMarkers { Visible = true, Shape = markerKind.Value.ToString().ToLowerInvariant(), Size = markerSize };
        if (!markerKind.HasValue)
            return new RadarMarkers { Size = markerSize };

        return new RadarMarkers { Visible = false, Size = markerSize };
    }

    private static (StandardAxes Axes, NumericAxes HAxes) ExportPlotAxes(IPlotDefinition plotDef)
    {
        // These defaults apply to plots without a category axis: axis shown, labels unspecified,
        // no gridlines, no line colour.
        var showAxis = true;
        bool? showLabels = null;
        var showGridlines = false;
        HexColor? lineColorHex = null;

        if (plotDef is IPlotDefinitionWithCategoryAxis pwca)
        {
            showAxis = pwca.CategoryAxis.ShowAxis;
            // ShowLabels is emitted only when it differs from ShowAxis; otherwise it is null.
            showLabels = pwca.CategoryAxis.ShowLabels == pwca.CategoryAxis.ShowAxis ? null : pwca.CategoryAxis.ShowLabels;
            if (pwca.CategoryAxis is CategoryAxisSettings cas)
            {
                showGridlines = cas.GridLines.ShowGridlines;
                // Only a manually set line colour is exported, and only when ExportColor yields a
                // solid colour. Other colour kinds are dropped.
                if (cas.LineColor.Mode == LinkedColorMode.Manual)
                {
                    var c = ExportColor(cas.LineColor.Value);
                    if (c is SolidColor sc)
                        lineColorHex = sc.Hex;
                }
            }
        }

        // Style is null for plots without a static style. Each helper below then returns null or
        // hidden gridlines.
        var style = (plotDef as IStaticStylePlotDefinition)?.Style;
        var styleGridlines = ExportStyleGridlines(style);
        var styleLabelColor = ExportStyleFontColor<AllValueAxisLabelCustomizationTarget>(style);
        // The category axis label colour comes from the category label target, while value axes
        // use the value-axis label target.
        var styleTitleColor = ExportStyleFontColor<AllCategoryLabelCustomizationTarget>(style);
        var styleLineThickness = style is null ? null : GetStyleValueType<AllValueAxisCustomizationTarget, double>(style.LineThickness);
        var yAxisTitleText = style is not null ? GetStyleValue<AllValueAxisTitleLabelCustomizationTarget, Text>(style.LabelData)?.ToPlainText() : null;
        var categoryAxisTitleText = style is not null ? GetStyleValue<CategoryAxisTitleCustomizationTarget, Text>(style.LabelData)?.ToPlainText() : null;

        // Only the primary value axis gets the style title. If there are no value axis settings, a
        // plain visible LinearAxis is used.
        var exportedVa = ExportValueAxis(plotDef.ValueAxisSettings.Length > 0 ? plotDef.ValueAxisSettings[0] : null,
            styleGridlines, styleLabelColor, yAxisTitleText, styleLineThickness);
        var exportedVa2 = plotDef.ValueAxisSettings.Length > 1 ? ExportValueAxis(plotDef.ValueAxisSettings[1],
            styleGridlines, styleLabelColor, null, styleLineThickness) : null;

        // Gridlines turned on by the style also switch on category axis gridlines.
        if (styleGridlines.Visible && !showGridlines) showGridlines = true;

        var axes = new StandardAxes
        {
            Category = new CategoryAxis
            {
                Visible = showAxis,
                ShowLabels = showLabels,
                Gridlines = new AxisGridlines { Visible = showGridlines },
                LabelColor = styleTitleColor,
                LineColor = lineColorHex,
                Title = categoryAxisTitleText is not null ? new AxisTitle { Text = categoryAxisTitleText } : null,
            },
            Value = exportedVa,
            Value1 = exportedVa2,
        };

        // For the numeric layout, Y is the primary value axis and X is the second one, or a
        // default visible LinearAxis when only one exists.
        var hAxes = new NumericAxes
        {
            X = exportedVa2 ?? new LinearAxis { Visible = true },
            Y = exportedVa,
            X1 = null,
            Y1 = null,
        };

        return (axes, hAxes);
    }

    private static AxisGridlines ExportStyleGridlines(StaticPlotStyle? style)
    {
        if (style is null) return new AxisGridlines { Visible = false };

        // A thickness set for value-axis gridlines takes precedence over one set for all
        // gridlines.
        var thickness = GetStyleValueType<ValueAxisGridlinesCustomizationTarget, double>(style.LineThickness)
                     ?? GetStyleValueType<AllGridlinesCustomizationTarget, double>(style.LineThickness);

        // The pattern "is not > 0" catches both an unset thickness and a zero or negative one, and
        // both mean gridlines are hidden.
        if (thickness is not > 0) return new AxisGridlines { Visible = false };

        HexColor? colorHex = null;
        if (GetStyleValue<AllGridlinesCustomizationTarget, IColorPointer>(style.FillColor) is { } colorPointer
            && ExportColor(colorPointer) is SolidColor sc)
            colorHex = sc.Hex;

        return new AxisGridlines { Visible = true, Style = new AxisGridlineStyle { Color = colorHex, Thickness = thickness.Value } };
    }

    private static HexColor? ExportStyleFontColor<TTarget>(StaticPlotStyle? style) where TTarget : IStaticCustomizationTarget
    {
        if (style is null) return null;
        // Unlike GetStyleValue, a matching target whose value is not an actual font colour, or
        // whose colour is not solid, is skipped and the search goes on.
        foreach (var c in style.FontColor.Customizations)
        {
            if (c.Target is TTarget && c.Value is ActualFontColorValue { FontColor: var pointer }
                && ExportColor(pointer) is SolidColor sc)
                return sc.Hex;
        }
        return null;
    }

    private static T? GetStyleValue<TTarget, T>(StaticCustomizationStack<T> stack)
        where TTarget : IStaticCustomizationTarget where T : class
    {
        foreach (var c in stack.Customizations)
        {
            if (c.Target is TTarget) return c.Value;
        }
        return null;
    }

    /// <summary>
    /// A separate struct overload is needed because T? gives a Nullable&lt;T&gt; only under a
    /// struct constraint. With the class constraint it is a nullable reference.
    /// </summary>
    private static T? GetStyleValueType<TTarget, T>(StaticCustomizationStack<T> stack)
        where TTarget : IStaticCustomizationTarget where T : struct
    {
        foreach (var c in stack.Customizations)
        {
            if (c.Target is TTarget) return c.Value;
        }
        return null;
    }

    private static LinearAxis ExportValueAxis(ValueAxisSettings? va,
        AxisGridlines? styleGridlines = null, HexColor? labelColor = null, string? titleText = null,
        double? lineThickness = null)
    {
        if (va == null) return new LinearAxis { Visible = true };

        var showAxis = va.ShowAxis;
        // ShowLabels is null unless the major labels setting differs from the axis visibility.
        var showLabels = va.ShowMajorLabels == va.ShowAxis ? null : (bool?)va.ShowMajorLabels;

        // Any mode other than Manual exports as auto. The major tick below is checked against
        // SettingMode, a different enum.
        AxisExtent labelMin = va.MinValue.Mode != AxisValueMode.Manual
            ? new AxisExtentAuto()
            : new AxisExtentFixed { Value = va.MinValue.Value };
        AxisExtent labelMax = va.MaxValue.Mode != AxisValueMode.Manual
            ? new AxisExtentAuto()
            : new AxisExtentFixed { Value = va.MaxValue.Value };

        TickInterval tickMajor = va.MajorValue.Mode != SettingMode.Manual
            ? new TickIntervalAuto()
            : new TickIntervalFixed { Step = va.MajorValue.Value };

        var exportedNf = ExportAxisNumberFormat(va.NumberFormatSettings);

        var exportedBreaks = new List<AxisBreak>();
        foreach (var break_ in va.AxisBreakSetting.AxisBreaks)
        {
            // Only ratio breaks are exported. Other break kinds are skipped.
            if (break_ is not RatioAxisBreak rab) continue;
            // Coverage is the removed share as a percentage rounded to two decimals, e.g.
            // SizeRatio 0.25 gives 75.
            var coverage = (1.0 - rab.SizeRatio) * 100.0;
            exportedBreaks.Add(new AxisBreak
            {
                Anchor = "belowAll",
                BreakCoverage = Math.Round(coverage, 2),
            });
        }

        var titleDef = titleText is not null ? new AxisTitle { Text = titleText } : null;

        return new LinearAxis
        {
            Visible = showAxis,
            ShowLabels = showLabels,
            LabelColor = labelColor,
            LineThickness = lineThickness,
            Tickmarks = new AxisTickmarks
            {
                Visible = va.TickPosition != TickmarkPosition.None,
                Position = va.TickPosition switch
                {
                    TickmarkPosition.Inside => global::Grunt.Interchange.V1.ContentModel.Definitions.TickmarkPosition.Inside,
                    TickmarkPosition.Outside => global::Grunt.Interchange.V1.ContentModel.Definitions.TickmarkPosition.Outside,
                    TickmarkPosition.Cross => global::Grunt.Interchange.V1.ContentModel.Definitions.TickmarkPosition.Cross,
                    _ => global::Grunt.Interchange.V1.ContentModel.Definitions.TickmarkPosition.Outside,
                },
            },
            Scale = new LinearScale
            {
                Minimum = labelMin,
                Maximum = labelMax,
                MajorTick = tickMajor,
                Breaks = exportedBreaks.Count > 0 ? exportedBreaks : Array.Empty<AxisBreak>(),
            },
            Gridlines = styleGridlines is { Visible: true } ? styleGridlines : new AxisGridlines { Visible = va.ShowGridlines },
            NumberFormat = exportedNf,
            Title = titleDef,
        };
    }
}
