/*
 * Turns a chart modifier into a ChartRule for the interchange content model. ExportChartRule reads
 * the plot definition's color key, border, type-specific layout fields, category and value axes,
 * explicit series and the chart's number format settings, then packs them with filter domains,
 * include/exclude targets and annotations into one rule. Resource color schemes are looked up in
 * _resources and stored in _exportedColorSchemes under their hex identifier, so several charts
 * pointing at the same scheme share one definition. Most settings are exported only when their
 * mode is Manual; otherwise the field stays null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelExporter
{
    /// <summary>
    /// While this is null, resource color schemes are skipped without any diagnostic, and charts
    /// that use them get no ColorSchemeId.
    /// </summary>
    private ResourceCollection? _resources;

    /// <summary>
    /// Returns the scheme's hex identifier once a definition for it exists in
    /// _exportedColorSchemes, or null when there are no resources or the key matches neither a
    /// custom nor a gradient scheme.
    /// </summary>
    private string? ExportColorSchemeResource(IResourceColorSchemePointer pointer)
    {
        if (_resources is null)
            return null;

        // This identifier is both the cache key and the Id written into the definition, so the
        // rule's ColorSchemeId can refer back to it.
        var resourceId = pointer.Key.ToHexIdentifier();

        // A scheme already exported by an earlier chart is not looked up or rebuilt again.
        if (_exportedColorSchemes.ContainsKey(resourceId))
            return resourceId;

        // A custom scheme is tried before a gradient one. Each color becomes #RRGGBB with two
        // uppercase hex digits per channel, so R=255, G=8, B=0 gives "#FF0800". Any alpha channel
        // is not written.
        if (_resources.FindItem<CustomColorScheme>(pointer.Key) is { HasValue: true, Value: var custom })
        {
            _exportedColorSchemes[resourceId] = new DiscreteColorSchemeDefinition
            {
                Id     = resourceId,
                Name   = custom.Name,
                Colors = [.. custom.Colors.Select(static c => $"#{c.R:X2}{c.G:X2}{c.B:X2}")],
            };
            return resourceId;
        }

        if (_resources.FindItem<GradientColorScheme>(pointer.Key) is { HasValue: true, Value: var gradient })
        {
            // Gradient stops keep their offset next to the same #RRGGBB color string.
            _exportedColorSchemes[resourceId] = new GradientColorSchemeDefinition
            {
                Id     = resourceId,
                Name   = gradient.Name,
                Colors = [.. gradient.Colors.Select(static c =>
                    new GradientColorStop
                    {
                        Color  = $"#{c.Color.R:X2}{c.Color.G:X2}{c.Color.B:X2}",
                        Offset = c.Offset,
                    })],
            };
            return resourceId;
        }

        // A key that matches neither scheme type is reported as a warning rather than an error,
        // and the null result leaves the rule without a ColorSchemeId.
        _diagnostics.Add(new ConversionDiagnostic(
            DiagnosticSeverity.Warning,
            $"Color scheme resource '{resourceId}' could not be found in resource collection",
            nameof(ExportColorSchemeResource)));

        return null;
    }

    /// <summary>
    /// Reads the plot definition in several independent passes, each filling local values that are
    /// assembled into the ChartRule at the end.
    /// </summary>
    private ChartRule ExportChartRule(ChartModifier chart, RuleExportContext ctx)
    {
        var           core = chart.ModifierCore;
        IPlotDefinition def  = chart.PlotDefinition;

        string?     colorScheme       = null;
        string?     colorSchemeId     = null;
        RuleColor?  fillColor         = null;

        // At most one of colorScheme, colorSchemeId and fillColor is set here. A color key of any
        // other type leaves all three null.
        switch (def.ColorKey)
        {
            case PageColorSchemePointer:
                colorScheme = "page";
                break;
            case SingleColorSchemePointer single:
                colorScheme = "single";
                fillColor   = ExportColor(single.ColorPointer);
                break;
            case IResourceColorSchemePointer resource:
                if (_resources is not null)
                    colorSchemeId = ExportColorSchemeResource(resource);
                break;
        }

        RuleColor? borderColor     = null;
        double?    borderThickness = null;
        // Border values from this general interface may be replaced further down for waterfall
        // plots.
        if (def is IBorderedPlotDefinition bordered)
        {
            borderColor     = ExportColor(bordered.BorderColor);
            borderThickness = bordered.BorderThickness;
        }

        // Each helper returns the same sixteen-element tuple, and fields that do not apply to a
        // plot type come back from it as needed. The switch arms are tried in order, so the first
        // matching type wins. An unlisted definition type throws NotSupportedException and aborts
        // this rule's export.
        var (plotType, direction, height, heightMode, margin, gap,
             insideLabelPlacement, totalLabelPlacement,
             lineThickness, markerKind, markerSize, useSmoothLines,
             donutHoleSize, waterfallDirection, width, widthMode) = def switch
        {
            StackedBarPlotDefinition       p => ExportStackedBar(p),
            ClusteredBarPlotDefinition     p => ExportClusteredBar(p),
            ClusteredColumnPlotDefinition  p => ExportClusteredColumn(p),
            StackedColumnPlotDefinition    p => ExportStackedColumn(p),
            Stacked100BarPlotDefinition    p => ExportStacked100Bar(p),
            Stacked100ColumnPlotDefinition p => ExportStacked100Column(p),
            LinePlotDefinition             p => ExportLine(p),
            PiePlotDefinition              p => ExportPie(p),
            WaterfallFlexPlotDefinition    p => ExportWaterfallFlex(p),
            WaterfallPlotDefinition        p => ExportWaterfall(p),
            StackedAreaPlotDefinition      p => ExportStackedArea(p),
            Stacked100AreaPlotDefinition   p => ExportStacked100Area(p),
            MekkoPlotDefinition            p => ExportMekko(p),
            Mekko100PlotDefinition         p => ExportMekko100(p),
            ScatterPlotDefinition          p => ExportScatter(p),
            DumbbellPlotDefinition         p => ExportDumbbell(p),
            ClusteredBarWithLinePlotDefinition p => ExportClusteredBarWithLine(p),
            StackedBarWithLinePlotDefinition   p => ExportStackedBarWithLine(p),
            _ => throw new NotSupportedException($"Unsupported chart plot definition: {def.GetType().Name}"),
        };

        // This runs after the IBorderedPlotDefinition check, so for waterfall definitions these
        // border values win over any set earlier.
        if (def is WaterfallFlexPlotDefinition wff)
        {
            borderColor     = ExportColor(wff.BorderColor);
            borderThickness = wff.BorderThickness;
        }
        else if (def is WaterfallPlotDefinition wf)
        {
            borderColor     = ExportColor(wf.BorderColor);
            borderThickness = wf.BorderThickness;
        }

        ChartCategoryAxisSettings? categoryAxis = null;
        // Only definitions that expose a category axis get one. An unknown tickmark position maps
        // to "none", while an unknown placement maps to null. Label and line colors are exported
        // only in Manual mode.
        if (def is IPlotDefinitionWithCategoryAxis withAxis)
        {
            var ax = withAxis.CategoryAxis;
            categoryAxis = new ChartCategoryAxisSettings
            {
                ShowAxis         = ax.ShowAxis,
                ShowLabels       = ax.ShowLabels,
                TickmarkPosition = ax.TickmarkPosition switch
                {
                    Enums.TickmarkPosition.Inside  => "inside",
                    Enums.TickmarkPosition.Outside => "outside",
                    Enums.TickmarkPosition.Cross   => "cross",
                    _                              => "none",
                },
                Placement = ax.Placement switch
                {
                    Dratanor.Oak.Core.Plotting.AxisPlacement.Outside => "outside",
                    Dratanor.Oak.Core.Plotting.AxisPlacement.Origo   => "origo",
                    _                                             => null,
                },
                LabelColor = ax.LabelColor.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual ? ExportColor(ax.LabelColor.Value) : null,
                LineColor  = ax.LineColor.Mode  == Dratanor.Dynamic.Settings.LinkedColorMode.Manual ? ExportColor(ax.LineColor.Value) : null,
            };
        }

        // When the definition has no value axes, ValueAxes stays null rather than becoming an
        // empty list.
        List<ChartValueAxisSettings>? valueAxes = null;
        if (def.ValueAxisSettings.Length > 0)
        {
            valueAxes = [];
            foreach (var va in def.ValueAxisSettings)
            {
                ChartAxisBreak? axisBreak = null;
                // Only the first RatioAxisBreak is kept. Other break kinds and any later ratio
                // breaks are ignored.
                foreach (var breakDef in va.AxisBreakSetting.AxisBreaks)
                {
                    if (breakDef is Dratanor.Oak.Core.Plotting.RatioAxisBreak ratioBreak)
                    {
                        axisBreak = new ChartAxisBreak { AxisRatio = ratioBreak.AxisRatio, SizeRatio = ratioBreak.SizeRatio };
                        break;
                    }
                }

                // Min and max values are written only in Manual mode. Their mode strings are
                // "automatic", "manual" or null for any other mode, so an automatic minimum yields
                // MinValue null with MinValueMode "automatic".
                valueAxes.Add(new ChartValueAxisSettings
                {
                    ShowAxis         = va.ShowAxis,
                    ShowGridlines    = va.ShowGridlines,
                    ShowLabels       = va.ShowMajorLabels,
                    TickmarkPosition = va.TickPosition switch
                    {
                        Enums.TickmarkPosition.Inside  => "inside",
                        Enums.TickmarkPosition.Outside => "outside",
                        Enums.TickmarkPosition.Cross   => "cross",
                        _                              => "none",
                    },
                    Position = va.Position switch
                    {
                        Position.Left  => "left",
                        Position.Up    => "up",
                        Position.Right => "right",
                        Position.Down  => "down",
                        _              => null,
                    },
                    MinValue     = va.MinValue.Mode is Dratanor.Dynamic.Settings.AxisValueMode.Manual ? va.MinValue.Value : null,
                    MinValueMode = va.MinValue.Mode is Dratanor.Dynamic.Settings.AxisValueMode.Automatic ? "automatic"
                                                    : va.MinValue.Mode is Dratanor.Dynamic.Settings.AxisValueMode.Manual    ? "manual"
                                                    : null,
                    MaxValue     = va.MaxValue.Mode is Dratanor.Dynamic.Settings.AxisValueMode.Manual ? va.MaxValue.Value : null,
                    MaxValueMode = va.MaxValue.Mode is Dratanor.Dynamic.Settings.AxisValueMode.Automatic ? "automatic"
                                                    : va.MaxValue.Mode is Dratanor.Dynamic.Settings.AxisValueMode.Manual    ? "manual"
                                                    : null,
                    LabelColor = va.LabelColor.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual ? ExportColor(va.LabelColor.Value) : null,
                    LineColor  = va.LineColor.Mode  == Dratanor.Dynamic.Settings.LinkedColorMode.Manual ? ExportColor(va.LineColor.Value) : null,
                    LineThickness = va.LineThickness.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual ? va.LineThickness.Value : null,
                    Interval     = va.MajorValue.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual ? va.MajorValue.Value : null,
                    AxisBreak    = axisBreak,
                });
            }
        }

        // Series are exported only when they are set manually and have at least one item.
        // Otherwise Series is null.
        SeriesDefinition? series = null;
        var seriesMod = def.Series;
        if (seriesMod.Mode is Dratanor.Dynamic.Settings.SettingMode.Manual && seriesMod.Items.Length > 0)
        {
            var items   = new List<SeriesItem>(seriesMod.Items.Length);
            // Series data keys are resolved through the column map for column-direction series and
            // through the row map for every other direction.
            var dataMap = seriesMod.Direction is Tables.DimensionDirection.Column
                        ? ctx.ColDataKeyMap
                        : ctx.RowDataKeyMap;

            for (var i = 0; i < seriesMod.Items.Length; i++)
            {
                var s = seriesMod.Items[i];
                // A series gets a single color only when its color is Manual and ExportColor
                // returns a SolidColor. Any other color kind, or an automatic color, becomes
                // SeriesColorAuto.
                SeriesColor colorSpec = s.ColorPointer.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual
                    ? ExportColor(s.ColorPointer.Value) is SolidColor sc
                        ? new SeriesColorSingle { Color = sc.Hex }
                        : new SeriesColorAuto()
                    : new SeriesColorAuto();

                // The lookup result is not checked, so a data key missing from the map leaves Key
                // at its default. RecordIndex keeps the item's position in the source list either
                // way.
                dataMap.TryGetValue(s.DataKey, out var seriesItemKey);

                items.Add(new SeriesItem
                {
                    Key         = seriesItemKey,
                    RecordIndex = i,
                    Visible     = s.IsVisible,
                    Color       = colorSpec,
                    Name        = s.SeriesName.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual ? s.SeriesName.Value.ToPlainText() : null,
                });
            }

            series = new SeriesDefinitionExplicit { Items = items };
        }

        var nfs = chart.NumberFormatSettings;
        // Each number format field is exported only in Manual mode. Prefix and postfix also need a
        // non-empty value, so a manual empty prefix exports as null.
        var thousandSeparator = nfs.ThousandSeparator.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual ? nfs.ThousandSeparator.Value.GetValueOrDefault() : null;
        var decimalSymbol     = nfs.DecimalSymbol.Mode     == Dratanor.Dynamic.Settings.SettingMode.Manual ? nfs.DecimalSymbol.Value     : null;
        int?    decimalCount  = nfs.DecimalCount.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual ? nfs.DecimalCount.Value : null;
        int?    magnitude     = nfs.Magnitude.Mode    == Dratanor.Dynamic.Settings.SettingMode.Manual ? nfs.Magnitude.Value    : null;
        var prefix            = nfs.Prefix.Mode  == Dratanor.Dynamic.Settings.SettingMode.Manual && !string.IsNullOrEmpty(nfs.Prefix.Value)  ? nfs.Prefix.Value  : null;
        var postfix           = nfs.Postfix.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual && !string.IsNullOrEmpty(nfs.Postfix.Value) ? nfs.Postfix.Value : null;
        // Negative display modes map to camel-case names. An unrecognised mode gives null even
        // when the setting is Manual.
        var negativeDisplay   = nfs.NegativeDisplay.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual ? nfs.NegativeDisplay.Value switch
        {
            Dratanor.Data.NumberFormatting.NegativeDisplayMode.MinusSign   => "minusSign",
            Dratanor.Data.NumberFormatting.NegativeDisplayMode.Parentheses => "parentheses",
            Dratanor.Data.NumberFormatting.NegativeDisplayMode.Absolute    => "absolute",
            _ => null,
        } : null;
        // Zero display follows the same pattern, with unmapped modes becoming null.
        var zeroDisplay = nfs.ZeroDisplay.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual ? nfs.ZeroDisplay.Value switch
        {
            Dratanor.Data.NumberFormatting.ZeroDisplayMode.Zero  => "zero",
            Dratanor.Data.NumberFormatting.ZeroDisplayMode.Empty => "empty",
            Dratanor.Data.NumberFormatting.ZeroDisplayMode.Dash  => "dash",
            _ => null,
        } : null;

        // Include and Exclude both go through ExportRuleTargets with the same context that
        // supplied the series key maps. Annotations are exported last, from the plot definition.
        return new ChartRule
        {
            FilterDomains      = ExportMode(core.ActiveDomains),
            Include            = ExportRuleTargets(core.Include, ctx),
            Exclude            = ExportRuleTargets(core.Exclude, ctx),
            PlotType           = plotType,
            Direction          = direction,
            BorderColor        = borderColor,
            BorderThickness    = borderThickness,
            Height             = height,
            HeightMode         = heightMode,
            Margin             = margin,
            Gap                = gap,
            InsideLabelPlacement = insideLabelPlacement,
            TotalLabelPlacement  = totalLabelPlacement,
            LineThickness      = lineThickness,
            MarkerKind         = markerKind,
            MarkerSize         = markerSize,
            UseSmoothLines     = useSmoothLines,
            DonutHoleSize      = donutHoleSize,
            WaterfallDirection = waterfallDirection,
            Width              = width,
            WidthMode          = widthMode,
            ColorScheme        = colorScheme,
            ColorSchemeId      = colorSchemeId,
            FillColor          = fillColor,
            CategoryAxis       = categoryAxis,
            ValueAxes          = valueAxes,
            Series             = series,
            ThousandSeparator  = thousandSeparator,
            DecimalSymbol      = decimalSymbol,
            DecimalCount       = decimalCount,
            Magnitude          = magnitude,
            Prefix             = prefix,
            Postfix            = postfix,
            NegativeDisplay    = negativeDisplay,
            ZeroDisplay        = zeroDisplay,
            Annotations        = ExportInlineChartAnnotations(def, ctx),
        };
    }
}
