/*
 * Turns one interchange chart rule into a chart modifier. ConvertChartRule first builds the
 * include and exclude filters and a modifier core, then resolves the color scheme and hands the
 * rule to a per-plot-type import method that fills in defaults for missing fields. After that it
 * layers the category-axis, value-axis, annotation and number-format settings from the rule over
 * the returned plot definition, and only at the end does it attach the core. Problems such as
 * unknown plot types, missing canvas schemes or unresolved series are recorded as diagnostics and
 * conversion continues.
 */
using Dratanor.Dynamic.Settings;
using System.Collections.Immutable;

using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Factories;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Upgrades;
using Grunt.Chromatics;
using Grunt.Interchange;
using Grunt.Interchange.V1.ContentModel;
using Grunt.Interchange.V1.ContentModel.Definitions;

using TickmarkPosition = Dratanor.Oak.Core.Enums.TickmarkPosition;


namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter(
    IPageObjectUpgrader upgrader,
    IVisualGridPreferencesApplicator visualGridPreferencesApplicator,
    IRuntimeConfiguration runtimeConfiguration)
{
    private const uint c_keyHashSeed = 14762u;

    private readonly List<IResourceItem> _importedResources = [];
    /// <summary>
    /// ResolveChartColorScheme and ConvertChartRule append Info and Warning entries here. Because
    /// the list is an instance field, entries from every rule converted by the same importer
    /// collect together.
    /// </summary>
    private readonly List<ConversionDiagnostic> _diagnostics = [];
    /// <summary>
    /// Starts empty. ConvertChartRule does not read this field; it takes its canvas schemes from
    /// ctx.CanvasColorSchemes.
    /// </summary>
    private IReadOnlyList<ColorSchemeDefinition> _canvasColorSchemes = [];

    /// <summary>
    /// Tries three sources in order: the canvas scheme named by ColorSchemeId, then a single-color
    /// scheme, then the page scheme. A canvas match wins even when the rule also says "single". For
    /// example, id "brand" missing from the canvas with ColorScheme "single" and a FillColor gives
    /// one Info diagnostic and a single-color pointer built from that fill.
    /// </summary>
    private IColorSchemePointer ResolveChartColorScheme(
        ChartRule rule,
        IReadOnlyList<ColorSchemeDefinition> canvasColorSchemes)
    {
        IColorSchemePointer? resolved = ResolveCanvasColorScheme(rule.ColorSchemeId, canvasColorSchemes);

        if (resolved is not null)
        {
            return resolved;
        }

        // A diagnostic is logged only when an id was actually requested. A null ColorSchemeId
        // falls through silently to the rule's own scheme.
        if (rule.ColorSchemeId is not null)
        {
            _diagnostics.Add(new ConversionDiagnostic(
                DiagnosticSeverity.Info,
                $"Color scheme '{rule.ColorSchemeId}' not found in canvas, using page scheme",
                nameof(ResolveChartColorScheme)));
        }

        // Both conditions must hold: ColorScheme must equal "single" and FillColor must be
        // present. A "single" rule without a fill gets the page scheme.
        return rule is { ColorScheme: "single", FillColor: not null }
            ? new SingleColorSchemePointer(ConvertColor(rule.FillColor))
            : PageColorSchemePointer.Create();
    }

    /// <summary>
    /// The order matters. The core is built first but attached last, and each later block replaces
    /// plotDef with a modified copy, so a step placed before the dispatch switch would be lost.
    /// </summary>
    private ChartModifier ConvertChartRule(ChartRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> includes = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> excludes = ConvertRuleTargets(rule.Exclude, ctx);
        // Cells is passed to ParseMode as the fallback domain for this rule's FilterDomains.
        FilterDomain domain = ParseMode(rule.FilterDomains, FilterDomain.Cells);

        // Every imported chart gets a freshly generated key, so importing the same rule twice
        // yields two distinct modifiers.
        ModifierCore core = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            domain,
            includes,
            excludes);

        IColorSchemePointer colorKey = ResolveChartColorScheme(rule, ctx.CanvasColorSchemes);
        // A missing border color becomes black and a missing thickness becomes 0. These values
        // reach only the bar, column and waterfall importers.
        IColorPointer borderColor = rule.BorderColor is not null ? ConvertColor(rule.BorderColor) : ColorPointer.FromColor(Colors.Black);
        double borderThickness = rule.BorderThickness ?? 0;
        // An explicit margin is stored as a manual value. Otherwise the margin inherits a
        // Thickness converted from 4.
        ModableValue<Thickness> margin = rule.Margin is not null
            ? ModableValue<Thickness>.Manual(new Thickness(
                rule.Margin.Left,
                rule.Margin.Top,
                rule.Margin.Right,
                rule.Margin.Bottom))
            : ModableValue<Thickness>.Inherit((Thickness)4d);

        // Dispatch to plotdef class based on PlotType.
        IPlotDefinition plotDef;

        // Only the exact lowercase string "horizontal" selects horizontal. Null or any other
        // spelling yields vertical.
        bool isHorizontal = rule.Direction == "horizontal";
        // An invisible default value axis with its own unique key is given to the bar and column
        // importers. The value-axis block further down replaces it whenever the rule carries
        // ValueAxes.
        ValueAxisSettings axisSettings = (isHorizontal ? ValueAxisSettings.InvisibleHorizontal : ValueAxisSettings.InvisibleVertical)
            .WithKey(ValueAxisKey.CreateUnique());

        // The default branch covers null, "stackedBar" and every unrecognised string. The second
        // switch below is what separates the intended stacked-bar cases from the fallback.
        switch (rule.PlotType)
        {
            case "clusteredBar":
                plotDef = ImportClusteredBar(rule, colorKey, borderColor, borderThickness, axisSettings, margin, ctx);
                break;

            case "clusteredColumn":
                plotDef = ImportClusteredColumn(rule, colorKey, borderColor, borderThickness, axisSettings, margin, ctx);
                break;

            case "stackedColumn":
                plotDef = ImportStackedColumn(rule, colorKey, borderColor, borderThickness, axisSettings, margin, ctx);
                break;

            case "stacked100Bar":
                plotDef = ImportStacked100Bar(rule, colorKey, borderColor, borderThickness, axisSettings, margin, ctx);
                break;

            case "stacked100Column":
                plotDef = ImportStacked100Column(rule, colorKey, borderColor, borderThickness, axisSettings, margin, ctx);
                break;

            case "line":
                plotDef = ImportLine(rule, colorKey, isHorizontal, margin, ctx);
                break;

            case "pie":
                plotDef = ImportPie(rule, colorKey, ctx);
                break;

            case "waterfall":
                plotDef = ImportWaterfall(rule, colorKey, isHorizontal, margin, borderColor, borderThickness, ctx);
                break;

            case "stackedArea":
                plotDef = ImportStackedArea(rule, colorKey, isHorizontal, margin, ctx);
                break;

            case "stacked100Area":
                plotDef = ImportStacked100Area(rule, colorKey, isHorizontal, margin, ctx);
                break;

            case "mekko":
                // The mekko, scatter, dumbbell and combined bar-with-line importers take no ctx.
                // They therefore get no series resolved from the rule's data columns here.
                plotDef = ImportMekko(rule, colorKey, isHorizontal, margin);
                break;

            case "mekko100":
                plotDef = ImportMekko100(rule, colorKey, isHorizontal, margin);
                break;

            case "scatter":
                plotDef = ImportScatter(colorKey, margin);
                break;

            case "dumbbell":
                plotDef = ImportDumbbell(colorKey, isHorizontal);
                break;

            case "clusteredBarWithLine":
                plotDef = ImportClusteredBarWithLine(rule, colorKey, isHorizontal, margin);
                break;

            case "stackedBarWithLine":
                plotDef = ImportStackedBarWithLine(rule, colorKey, isHorizontal, margin);
                break;

            default:
                plotDef = ImportStackedBar(rule, colorKey, borderColor, borderThickness, axisSettings, margin, ctx);
                break;
        }

        // Warn about any unsupported plot type.
        switch (rule.PlotType)
        {
            // This list must match the cases of the dispatch switch above. A type added there but
            // not here would convert correctly yet still log a false "unsupported" warning.
            case null:
            case "stackedBar":
            case "clusteredBar":
            case "clusteredColumn":
            case "stackedColumn":
            case "stacked100Bar":
            case "stacked100Column":
            case "line":
            case "pie":
            case "waterfall":
            case "stackedArea":
            case "stacked100Area":
            case "mekko":
            case "mekko100":
            case "scatter":
            case "dumbbell":
            case "clusteredBarWithLine":
            case "stackedBarWithLine":
                break;
            // Reached only for non-null strings the dispatcher did not recognise, which were
            // turned into stacked bars.
            default:
                _diagnostics.Add(new ConversionDiagnostic(
                    DiagnosticSeverity.Warning,
                    $"Unsupported plot type '{rule.PlotType}', falling back to stackedBar",
                    nameof(ConvertChartRule)));
                break;
        }

        // Only explicit series lists are checked. If the rule lists 5 items and the plot
        // definition resolved 3, one warning reports "2 chart series item(s)…".
        if (rule.Series is SeriesDefinitionExplicit explicitSeries
            && explicitSeries.Items.Count > 0
            && plotDef.Series.Items.Length < explicitSeries.Items.Count)
        {
            int dropped = explicitSeries.Items.Count - plotDef.Series.Items.Length;
            _diagnostics.Add(new ConversionDiagnostic(
                DiagnosticSeverity.Warning,
                $"{dropped} chart series item(s) could not be resolved to data columns",
                nameof(ConvertChartRule)));
        }

        // Apply the round-tripped category-axis settings when the imported plot def supports them.  Falls
        // back to the per-type defaults above when CategoryAxis is null (back-compat import).
        if (rule.CategoryAxis is { } categorySettings)
        {
            // Plot definitions without a category axis ignore these settings silently, with no
            // diagnostic.
            if (plotDef is IPlotDefinitionWithCategoryAxis withCategoryAxis)
            {
                // Only "outside" selects Outside. Null or any other value gives Origo.
                AxisPlacement placement = categorySettings.Placement == "outside"
                    ? AxisPlacement.Outside
                    : AxisPlacement.Origo;

                // Unknown or null tick strings map to None rather than keeping the plot's default.
                TickmarkPosition tickPos = categorySettings.TickmarkPosition switch
                {
                    "inside" => TickmarkPosition.Inside,
                    "outside" => TickmarkPosition.Outside,
                    "cross" => TickmarkPosition.Cross,
                    _ => TickmarkPosition.None
                };

                // This dark gray is the inherited fallback for both the label color and the line
                // color when the rule leaves them out.
                ColorPointer fallbackColor = ColorPointer.FromRgb(0x50, 0x50, 0x50);

                ModableValue<IColorPointer> labelColor = categorySettings.LabelColor is not null
                    ? ModableValue<IColorPointer>.Manual(ConvertColor(categorySettings.LabelColor))
                    : ModableValue<IColorPointer>.Inherit(fallbackColor);

                ModableValue<IColorPointer, LinkedColorMode> lineColor = categorySettings.LineColor is not null
                    ? ModableValue<IColorPointer, LinkedColorMode>.Create(ConvertColor(categorySettings.LineColor), LinkedColorMode.Manual)
                    : ModableValue<IColorPointer, LinkedColorMode>.Create(fallbackColor, LinkedColorMode.Inherit);

                // Gridlines are always off, and the point distribution resets to automatic using
                // the plot's own default. ShowAxis defaults to true here, unlike the showAxis:
                // false that the per-type importers set.
                plotDef = withCategoryAxis.WithCategoryAxis(new CategoryAxisSettings(
                    categorySettings.ShowAxis ?? true,
                    new GridLines(false),
                    withCategoryAxis.AvailablePointDistributions,
                    ModableValue<PointDistribution>.Automatic(withCategoryAxis.DefaultPointDistribution),
                    tickPos,
                    categorySettings.ShowLabels ?? false,
                    labelColor,
                    lineColor,
                    placement));
            }
        }

        // Apply value axis settings from the round-trip.
        if (rule.ValueAxes is { Count: > 0 })
        {
            // The built list replaces every value axis on the plot, including the invisible one
            // from the dispatch. Axes keep the order in which the rule lists them.
            var valueAxes = ImmutableArray.CreateBuilder<ValueAxisSettings>();

            for (int i = 0; i < rule.ValueAxes.Count; i++)
            {
                ChartValueAxisSettings va = rule.ValueAxes[i];

                // Null or unrecognised positions fall to Down.
                Position position = va.Position switch
                {
                    "left" => Position.Left,
                    "right" => Position.Right,
                    "up" => Position.Up,
                    _ => Position.Down
                };

                // The axis and its labels default to hidden when the rule omits them.
                ValueAxisSettings axisSetting = ValueAxisSettings.CreateDefault(
                    position,
                    va.ShowAxis ?? false,
                    va.ShowLabels ?? false);

                // Only an explicit true changes anything. A false or null value keeps whatever
                // gridline setting CreateDefault produced.
                if (va.ShowGridlines == true)
                {
                    axisSetting = axisSetting.WithShowGridlines(true);
                }

                if (va.TickmarkPosition is not null)
                {
                    TickmarkPosition tickmarkPosition = va.TickmarkPosition switch
                    {
                        "inside" => TickmarkPosition.Inside,
                        "outside" => TickmarkPosition.Outside,
                        "cross" => TickmarkPosition.Cross,
                        _ => TickmarkPosition.None
                    };

                    axisSetting = axisSetting.WithTickMarkPosition(tickmarkPosition);
                }

                // Any mode other than "manual" becomes Automatic. A missing MinValue becomes 0, so
                // MinValueMode "manual" with no MinValue pins the minimum at 0.
                if (va.MinValueMode is not null)
                {
                    var mode = va.MinValueMode == "manual" ? AxisValueMode.Manual : AxisValueMode.Automatic;

                    axisSetting = axisSetting.WithMinValue(ModableValue<double, AxisValueMode>.Create(va.MinValue ?? 0, mode));
                }

                // Same rule as the minimum: "manual" is kept, everything else is automatic, and a
                // missing MaxValue becomes 0.
                if (va.MaxValueMode is not null)
                {
                    var mode = va.MaxValueMode == "manual" ? AxisValueMode.Manual : AxisValueMode.Automatic;

                    axisSetting = axisSetting.WithMaxValue(ModableValue<double, AxisValueMode>.Create(va.MaxValue ?? 0, mode));
                }

                if (va.LabelColor is not null)
                {
                    axisSetting = axisSetting.WithLabelColor(ModableValue<IColorPointer>.Manual(ConvertColor(va.LabelColor)));
                }

                if (va.LineColor is not null)
                {
                    axisSetting = axisSetting.WithLineColor(
                        ModableValue<IColorPointer, LinkedColorMode>.Create(
                            ConvertColor(va.LineColor),
                            LinkedColorMode.Manual));
                }

                if (va.LineThickness is { } thickness)
                {
                    axisSetting = axisSetting.WithLineThickness(ModableValue<double>.Manual(thickness));
                }

                if (va.Interval is { } interval)
                {
                    axisSetting = axisSetting.WithMajorValue(ModableValue<double>.Manual(interval));
                }

                // At most one axis break per axis is restored, built from the two ratios and given
                // a fresh key.
                if (va.AxisBreak is { } ab)
                {
                    var axisBreak = new RatioAxisBreak(
                        AxisBreakKey.CreateUnique(),
                        ab.AxisRatio,
                        ab.SizeRatio);

                    axisSetting = axisSetting.WithAxisBreakSetting(
                        new AxisBreakSetting([axisBreak]));
                }

                valueAxes.Add(axisSetting);
            }

            plotDef = plotDef.WithValueAxisSettings(valueAxes.ToImmutable());
        }

        // Restore chart annotations from dimension-based coordinates.
        if (rule.Annotations is { Count: > 0 })
        {
            (ImmutableArray<IModifierAuxiliary> ia, ImmutableArray<IAuxiliaryShape> isa) =
                ConvertChartAnnotationsFromDimensions(rule.Annotations, ctx.DataColumns, ctx.DataRows);

            // Each collection is applied only when non-empty, so the plot definition is rebuilt
            // only when there is something to attach.
            if (!ia.IsEmpty)
            {
                plotDef = plotDef.WithAuxiliaries(ia);
            }

            if (!isa.IsEmpty)
            {
                plotDef = plotDef.WithAuxiliaryShapes(isa);
            }
        }

        var chart = ChartModifier.Create(plotDef);

        // Apply number format settings.
        NumberFormatSettingsContainer numFmt = NumberFormatSettingsContainer.Default;
        // Set by every number-format field that is present. If none are present, the container is
        // never applied and the chart keeps what ChartModifier.Create gave it.
        bool hasNumFmt = false;

        if (rule.ThousandSeparator is not null)
        {
            // The separator is wrapped in Maybe before being stored as a manual value.
            numFmt = numFmt.WithThousandSeparator(ModableValue<Maybe<string>>.Manual(new Maybe<string>(rule.ThousandSeparator)));
            hasNumFmt = true;
        }

        if (rule.DecimalSymbol is not null)
        {
            numFmt = numFmt.WithDecimalSymbol(ModableValue<string>.Manual(rule.DecimalSymbol));
            hasNumFmt = true;
        }

        if (rule.DecimalCount is { } decCount)
        {
            numFmt = numFmt.WithDecimals(ModableValue<int>.Manual(decCount));
            hasNumFmt = true;
        }

        if (rule.Magnitude is { } magVal)
        {
            numFmt = numFmt.WithMagnitude(ModableValue<int>.Manual(magVal));
            hasNumFmt = true;
        }

        if (rule.Prefix is not null)
        {
            numFmt = numFmt.WithPrefix(ModableValue<string>.Manual(rule.Prefix));
            hasNumFmt = true;
        }

        if (rule.Postfix is not null)
        {
            numFmt = numFmt.WithPostfix(ModableValue<string>.Manual(rule.Postfix));
            hasNumFmt = true;
        }

        if (rule.NegativeDisplay is not null)
        {
            // Unknown strings map to MinusSign, but they still count as a manual override and set
            // hasNumFmt.
            Dratanor.Data.NumberFormatting.NegativeDisplayMode mode = rule.NegativeDisplay switch
            {
                "minusSign" => Dratanor.Data.NumberFormatting.NegativeDisplayMode.MinusSign,
                "parentheses" => Dratanor.Data.NumberFormatting.NegativeDisplayMode.Parentheses,
                "absolute" => Dratanor.Data.NumberFormatting.NegativeDisplayMode.Absolute,
                _ => Dratanor.Data.NumberFormatting.NegativeDisplayMode.MinusSign,
            };

            numFmt = numFmt.WithNegativeDisplay(ModableValue<Dratanor.Data.NumberFormatting.NegativeDisplayMode>.Manual(mode));
            hasNumFmt = true;
        }

        if (rule.ZeroDisplay is not null)
        {
            // Unknown strings map to Zero and still count as a manual override.
            Dratanor.Data.NumberFormatting.ZeroDisplayMode mode = rule.ZeroDisplay switch
            {
                "zero" => Dratanor.Data.NumberFormatting.ZeroDisplayMode.Zero,
                "empty" => Dratanor.Data.NumberFormatting.ZeroDisplayMode.Empty,
                "dash" => Dratanor.Data.NumberFormatting.ZeroDisplayMode.Dash,
                _ => Dratanor.Data.NumberFormatting.ZeroDisplayMode.Zero,
            };

            numFmt = numFmt.WithZeroDisplay(ModableValue<Dratanor.Data.NumberFormatting.ZeroDisplayMode>.Manual(mode));
            hasNumFmt = true;
        }

        if (hasNumFmt)
        {
            chart = chart.WithNumberFormatSettings(numFmt);
        }

        // The core from the top of the method is attached last. The cast is needed because
        // WithModifierCore's static return type is not ChartModifier.
        chart = (ChartModifier)chart.WithModifierCore(core);

        return chart;
    }

    /// <summary>
    /// Builds a clustered bar. Height defaults to 20 (Automatic) and gap to 10 (Automatic). Series
    /// are resolved in the Column direction.
    /// </summary>
    private static ClusteredBarPlotDefinition ImportClusteredBar(
        ChartRule rule,
        IColorSchemePointer colorKey,
        IColorPointer borderColor,
        double borderThickness,
        ValueAxisSettings axisSettings,
        ModableValue<Thickness> margin,
        RuleConversionContext ctx)
    {
        // An explicit height takes its mode from ParseSizeMode(HeightMode), while an explicit gap
        // is always Absolute whatever mode the rule states.
        ModableValue<double, SizeSettingMode> height = rule.Height is not null
            ? ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, ParseSizeMode(rule.HeightMode))
            : ModableValue<double, SizeSettingMode>.Create(20, SizeSettingMode.Automatic);

        ModableValue<double, SizeSettingMode> gap = rule.Gap is not null
            ? ModableValue<double, SizeSettingMode>.Create(rule.Gap.Value, SizeSettingMode.Absolute)
            : ModableValue<double, SizeSettingMode>.Create(10, SizeSettingMode.Automatic);

        return new ClusteredBarPlotDefinition(
            PlotDefinitionKey.Empty,
            colorKey,
            borderColor,
            borderThickness,
            new ClusteredBarLabelSettingsContainer(ParseLabelPlacement(rule.InsideLabelPlacement)),
            [axisSettings],
            ConvertSeries(rule.Series, DimensionDirection.Column, ctx.ColKeyToIndex, ctx.DataColumns),
            [],
            [],
            height,
            margin,
            gap,
            CategoryAxisSettings.Create(
                PointDistribution.Center,
                PointDistribution.Center,
                AxisPlacement.Origo,
                showAxis: false));
    }

    /// <summary>
    /// Same shape as the clustered bar, except the default height is 60 and series are resolved in
    /// the Row direction.
    /// </summary>
    private static ClusteredColumnPlotDefinition ImportClusteredColumn(
        ChartRule rule,
        IColorSchemePointer colorKey,
        IColorPointer borderColor,
        double borderThickness,
        ValueAxisSettings axisSettings,
        ModableValue<Thickness> margin,
        RuleConversionContext ctx)
    {
        ModableValue<double, SizeSettingMode> height = rule.Height is not null
            ? ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, ParseSizeMode(rule.HeightMode))
            : ModableValue<double, SizeSettingMode>.Create(60, SizeSettingMode.Automatic);

        // An explicit gap is always Absolute. A missing gap is 10 in Automatic mode.
        ModableValue<double, SizeSettingMode> gap = rule.Gap is not null
            ? ModableValue<double, SizeSettingMode>.Create(rule.Gap.Value, SizeSettingMode.Absolute)
            : ModableValue<double, SizeSettingMode>.Create(10, SizeSettingMode.Automatic);

        return new ClusteredColumnPlotDefinition(
            PlotDefinitionKey.Empty,
            colorKey,
            borderColor,
            borderThickness,
            new ClusteredColumnLabelSettingsContainer(ParseLabelPlacement(rule.InsideLabelPlacement)),
            [axisSettings],
            ConvertSeries(rule.Series, DimensionDirection.Row, ctx.ColKeyToIndex, ctx.DataColumns),
            [],
            [],
            height,
            margin,
            gap,
            CategoryAxisSettings.Create(
                PointDistribution.Center,
                PointDistribution.Center,
                AxisPlacement.Origo,
                showAxis: false));
    }

    /// <summary>
    /// Unlike the clustered importers, this one takes no gap. Its labels combine the inside
    /// placement with the total-label placement through BuildStackedColumnLabels.
    /// </summary>
    private static StackedColumnPlotDefinition ImportStackedColumn(
        ChartRule rule,
        IColorSchemePointer colorKey,
        IColorPointer borderColor,
        double borderThickness,
        ValueAxisSettings axisSettings,
        ModableValue<Thickness> margin,
        RuleConversionContext ctx)
    {
        // A missing height defaults to 60 in Automatic mode. An explicit height uses the mode
        // parsed from HeightMode.
        ModableValue<double, SizeSettingMode> height = rule.Height is not null
            ? ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, ParseSizeMode(rule.HeightMode))
            : ModableValue<double, SizeSettingMode>.Create(60, SizeSettingMode.Automatic);

        return new StackedColumnPlotDefinition(
            PlotDefinitionKey.Empty,
            colorKey,
            borderColor,
            borderThickness,
            BuildStackedColumnLabels(rule.InsideLabelPlacement, rule.TotalLabelPlacement),
            [axisSettings],
            ConvertSeries(rule.Series, DimensionDirection.Row, ctx.ColKeyToIndex, ctx.DataColumns),
            [],
            [],
            height,
            margin,
            CategoryAxisSettings.Create(
                PointDistribution.Center,
                PointDistribution.Center,
                AxisPlacement.Origo,
                showAxis: false));
    }
}
