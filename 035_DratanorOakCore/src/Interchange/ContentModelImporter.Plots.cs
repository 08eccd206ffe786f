/*
 * Converts interchange chart and plot definitions into runtime plot definitions, and can pair a
 * chart with an embedded data service built from the first sheet of a referenced workbook.
 * ConvertChartWithDataConnection stores the canvas color schemes in a field before calling
 * ConvertChart, and ResolveCanvasColorScheme falls back to that field; the code never clears it.
 * ConvertPlot picks a runtime plot type from the interchange plot's shape, then layers factory
 * defaults, donut label, pie rotation, radar style, axes, data labels and visibility in a fixed
 * order. Resolved canvas color schemes are added to the imported resources under fresh unique
 * keys.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Grunt.Interchange.V1.ContentModel;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Dratanor.Oak.Core.Enums;
using IStaticStylePlotDefinition = Dratanor.Oak.Core.Chart.IStaticStylePlotDefinition;
using PiePlotDefinition = Dratanor.Oak.Core.Chart.PiePlotDefinition;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
{
  /// <summary>
  /// Converts a Chart definition with a WorkbookDataConnection into a ChartObject
  /// plus an embedded <see cref="Dratanor.Data.DataServices.IDataService"/>, ready to hydrate.
  /// </summary>
  public (ChartObject Chart, Dratanor.Data.DataServices.IDataService? DataService) ConvertChartWithDataConnection(
    global::Grunt.Interchange.V1.ContentModel.Definitions.Chart chartDef,
    IReadOnlyList<global::Grunt.Interchange.V1.ContentModel.Definitions.Workbook>? canvasWorkbooks,
    IReadOnlyList<global::Grunt.Interchange.V1.ContentModel.Definitions.ColorSchemeDefinition>? canvasColorSchemes = null)
  {
    // This is set before ConvertChart so that ResolveCanvasColorScheme, when called without an
    // explicit list, sees the schemes for this chart.
    _canvasColorSchemes = canvasColorSchemes;
    var result = ConvertChart(chartDef);

    // Without a data connection the converted chart is returned on its own, with no data service.
    if (chartDef.DataConnection is null)
      return (result, null);

    // Only a workbook connection with a supplied workbook list can yield a service; any other case
    // falls through to the final return with a null service.
    if (chartDef.DataConnection is global::Grunt.Interchange.V1.ContentModel.Definitions.WorkbookDataConnection wbConn
        && canvasWorkbooks is not null)
    {
      // If several workbooks share the key, only the first match is used.
      var targetWorkbook = canvasWorkbooks.FirstOrDefault(wb => wb.Key == wbConn.WorkbookKey);
      if (targetWorkbook is null)
      {
        // A missing workbook becomes a warning rather than an exception, and the chart is still
        // returned without data.
        _diagnostics.Add(new ConversionDiagnostic(
          DiagnosticSeverity.Warning,
          $"Workbook '{wbConn.WorkbookKey}' referenced by data connection not found in canvas workbooks",
          nameof(ConvertChartWithDataConnection)));
        return (result, null);
      }

      // Only the first sheet is read, and only dense cells are supported; an empty sheet list or
      // any other cell layout returns no service and adds no diagnostic.
      var firstSheet = targetWorkbook.Sheets.FirstOrDefault();
      if (firstSheet?.Cells is not global::Grunt.Interchange.V1.ContentModel.Definitions.DenseCells dense)
        return (result, null);

      // The chart's own converted column and row layout drives the conversion, so the embedded
      // data lines up with the chart's data definition.
      var embedded = ConvertDenseCellsToEmbeddedData(dense, result.Data.Columns, result.Data.Rows);

      // The service key is derived from the workbook key rather than created fresh with
      // CreateUnique.
      var dataKey = AsKey<DataServiceKey>(DeterministicGuid(wbConn.WorkbookKey));

      var service = EmbeddedDataService.Create(dataKey, embedded);
      // The chart is rebound to the new key so that it refers to the service returned alongside
      // it.
      result = (ChartObject)((IDataDrivenPageObject)result).WithDataSourceKey(dataKey);
      // The radar start angle is applied again now that the embedded data is available.
      result = ReapplyRadarStartAngleWithResolvedData(result, chartDef, embedded);
      return (result, service);
    }

    // Non-workbook data connections
    return (result, null);
  }

  /// <summary>
  /// Returns a pointer to a newly registered discrete or gradient scheme. It returns null despite
  /// the non-nullable type when the id or list is null, no scheme matches, or the scheme is of
  /// another kind. Each successful call registers a new resource under a fresh key, even for an id
  /// already seen.
  /// </summary>
  private IColorSchemePointer ResolveCanvasColorScheme(string? colorSchemeId,
    IReadOnlyList<global::Grunt.Interchange.V1.ContentModel.Definitions.ColorSchemeDefinition>? canvasColorSchemes = null)
  {
    // An explicitly passed list takes precedence over the stored field.
    canvasColorSchemes ??= _canvasColorSchemes;
    if (colorSchemeId is null || canvasColorSchemes is null) return null!;

    var canvasScheme = canvasColorSchemes.FirstOrDefault(s => s.Id == colorSchemeId);
    if (canvasScheme is DiscreteColorSchemeDefinition discrete)
    {
      // Colors keep their interchange order and are parsed by Color.FromString.
      var schemeColors = discrete.Colors.Select(c => Color.FromString(c)).ToImmutableArray();
      var schemeKey = ResourceItemKey.CreateUnique();
      // A scheme without a name is stored as "Imported".
      _importedResources.Add(new CustomColorScheme(schemeKey, discrete.Name ?? "Imported", schemeColors));
      return new CustomColorSchemePointer(schemeKey);
    }

    if (canvasScheme is global::Grunt.Interchange.V1.ContentModel.Definitions.GradientColorSchemeDefinition gradient)
    {
      // Each gradient stop keeps its offset alongside its parsed color.
      var schemeColors = gradient.Colors
        .Select(s => new GradientColorSchemeDataColor(Color.FromString(s.Color), s.Offset))
        .ToImmutableArray();
      var schemeKey = ResourceItemKey.CreateUnique();
      _importedResources.Add(new GradientColorScheme(schemeKey, gradient.Name ?? "Imported", schemeColors));
      return new GradientColorSchemePointer(schemeKey);
    }

    return null!;
  }

  /// <summary>
  /// The null returned for an unresolved scheme is what lets the page color scheme act as the
  /// fallback here.
  /// </summary>
  private IColorSchemePointer ResolvePlotColorScheme(global::Grunt.Interchange.V1.ContentModel.Definitions.Plot plot) =>
    ResolveCanvasColorScheme(plot.ColorSchemeId) ?? PageColorSchemePointer.Create();

  private (IPlotDefinition Plot, DimensionDirection Direction) ConvertPlot(
    global::Grunt.Interchange.V1.ContentModel.Definitions.Plot plot)
  {
    var colorScheme = ResolvePlotColorScheme(plot);
    // Both key generators are created fresh for each plot conversion.
    var globalValueAxisKeys = UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique);
    var auxiliaryKeyGenerator = UniqueKeyGenerator.Create(ModifierAuxiliaryKey.CreateUnique);

    // Arms are tested top to bottom. For example, InnerRadius 0.5 gives a donut with hole size
    // 0.5, while 0 or null gives a full pie. Mekko plots with any ExternalCategories group become
    // Mekko100, and null groups count as none. An unmatched plot type throws
    // NotSupportedException.
    IPlotDefinition plotDef = plot switch
    {
      PlotStandard standard => ConvertStandardPlot(standard, colorScheme, globalValueAxisKeys, auxiliaryKeyGenerator),
      PlotNumeric => ScatterPlotDefinition.Create(colorScheme, globalValueAxisKeys),
      // Radial convention: InnerRadius > 0 = Donut, otherwise a full pie.
      PlotRadial { InnerRadius: > 0 } radial => PiePlotDefinition.CreateHorizontalDonut(colorScheme)
        .WithDonutHoleSize(radial.InnerRadius!.Value),
      PlotRadial => PiePlotDefinition.CreateHorizontalPie(colorScheme),
      PlotRadar radar => RadarPlotDefinition.Create(colorScheme, globalValueAxisKeys).Pipe(p => p.WithNormalize(radar.Normalize ?? true)).Pipe(r => ApplyRadarStyle(r, radar)),
      PlotMekko { PrimaryOrientation: PrimaryOrientation.Horizontal } mekko
        when mekko.Groups?.Any(g => g.Mode == GroupMode.ExternalCategories) != true
          => MekkoPlotDefinition.CreateHorizontal(colorScheme, globalValueAxisKeys),
      PlotMekko { PrimaryOrientation: PrimaryOrientation.Horizontal } mekko
        when mekko.Groups?.Any(g => g.Mode == GroupMode.ExternalCategories) == true
          => Mekko100PlotDefinition.CreateHorizontal(colorScheme, globalValueAxisKeys),
      PlotMekko mekko
        when mekko.Groups?.Any(g => g.Mode == GroupMode.ExternalCategories) != true
          => MekkoPlotDefinition.CreateVertical(colorScheme, globalValueAxisKeys),
      PlotMekko mekko
        when mekko.Groups?.Any(g => g.Mode == GroupMode.ExternalCategories) == true
          => Mekko100PlotDefinition.CreateVertical(colorScheme, globalValueAxisKeys),
      PlotWaterfall { PrimaryOrientation: PrimaryOrientation.Horizontal } w
        => WaterfallFlexPlotDefinition.CreateHorizontal(colorScheme, globalValueAxisKeys),
      PlotWaterfall w
        => WaterfallFlexPlotDefinition.CreateVertical(colorScheme, globalValueAxisKeys),
      _ => throw new NotSupportedException($"Plot type '{plot.GetType().Name}' is not yet supported.")
    };

    // Apply factory style defaults.
    plotDef = ApplyFactoryStyleDefaults(plotDef);

    // Apply donut label if present
    string? donutLabel = plot is PlotRadial { DonutLabel: not null } r ? r.DonutLabel : null;
    // The donut label is applied only when the converted plot is a PiePlotDefinition.
    if (donutLabel is not null && plotDef is PiePlotDefinition pv)
    {
      // Three customizations are pushed for the chart title label: its text, a centered placement
      // inside the donut, and forced visibility.
      var style = pv.Style
        .WithLabelData(pv.Style.LabelData.Push(
          new StaticCustomization<Dratanor.Data.Infrastructure.Text>(
            new AllChartTitleLabelCustomizationTarget(),
            Dratanor.Data.Infrastructure.Text.FromString(donutLabel))))
        .WithLabelPlacement(pv.Style.LabelPlacement.Push(
          new StaticCustomization<ILabelPlacement>(
            new AutomaticDonutChartTitleCustomizationTarget(),
            LabelPlacementInside.Center)))
        .WithVisibility(pv.Style.Visibility.Push(
          new StaticCustomization<bool>(
            new AllChartTitleLabelCustomizationTarget(),
            true)));
      plotDef = pv.WithStyle(style);
    }

    // Apply pie rotation from radial properties (Pie charts only)
    if (plot is PlotRadial r2
        && plotDef is PiePlotDefinition pieWithRotation
        && (r2.RotationSeriesIndex != null || r2.RotationPosition != null || r2.RotationAnchor != null))
    {
      // Missing rotation values default to series 0, Start and N. The strings are parsed
      // case-insensitively by Enum.Parse, which throws on a name that matches no member.
      var resolvedSeriesIndex = r2.RotationSeriesIndex ?? 0;
      var position = r2.RotationPosition is not null
        ? Enum.Parse<PieRotationPosition>(r2.RotationPosition, ignoreCase: true)
        : PieRotationPosition.Start;
      var anchor = r2.RotationAnchor is not null
        ? Enum.Parse<PieRotationAnchor>(r2.RotationAnchor, ignoreCase: true)
        : PieRotationAnchor.N;

      plotDef = pieWithRotation.WithRotationData(new PieRotationData(resolvedSeriesIndex, position, anchor));
    }

    // Apply radar-specific style from interchange
    if (plot is PlotRadar { } rPlot && plotDef is RadarPlotDefinition radarDef)
    {
      // Line thickness is seeded with the default value before the interchange style is applied on
      // top.
      radarDef = radarDef.WithStyle(RadarWebStyle.Seed(radarDef.Style, RadarWebStyle.DefaultThickness, RadarWebStyle.DefaultThickness));
      // Normalize is set again here and defaults to false when absent; this value replaces the one
      // set in the switch.
      radarDef = radarDef.WithNormalize(rPlot.Normalize ?? false);
      plotDef = ApplyRadarStyle(radarDef, rPlot);
    }

    // Apply explicit value axis definitions from interchange format
    plotDef = ApplyPlotAxes(plot, plotDef);

    // Apply data label definitions from interchange format
    plotDef = ApplyDataLabels(plot, plotDef);

    // Apply style visibility (hidden chart/plot/gridlines) from interchange format
    plotDef = ApplyStyleVisibility(plot, plotDef);

    // A null or unrecognized series direction defaults to Row.
    var dimensionDirection = plot.SeriesDirection switch
    {
      SeriesDirection.Row => DimensionDirection.Row,
      SeriesDirection.Column => DimensionDirection.Column,
      _ => DimensionDirection.Row
    };

    return (plotDef, dimensionDirection);
  }

  /// <summary>
  /// Applies Radar-specific line/marker style from interchange to runtime style stacks.
  /// Handles outline visibility, width, marker visibility/shape/size.
  /// </summary>
  private static IPlotDefinition ApplyRadarStyle(RadarPlotDefinition radar, PlotRadar plot)
  {
    // Each adjustment pushes a customization onto the relevant style stack, then rebuilds the
    // style with it.
    var style = radar.Style;

    // Outline -> LineThickness
    var outline = plot.Outline;
    if (outline is not null)
    {
      var target = new AllSeriesCustomizationTarget();
      // An outline with Visible false sets thickness 0 and ignores Width. Otherwise only a
      // positive finite width is applied; for example, Width 2 pushes 2, while 0 or NaN leaves the
      // style unchanged.
      if (outline.Visible == false)
      {
        style = style.LineThickness.Push(new StaticCustomization<double>(target, 0d))
          .Pipe(style.WithLineThickness);
      }
      else if (outline.Width is double w && w > 0 && IsFiniteNumber(w))
      {
        style = style.LineThickness.Push(new StaticCustomization<double>(target, w))
          .Pipe(style.WithLineThickness);
      }
    }

    // Markers -> MarkerKind and MarkerSize
    var markers = plot.Markers;
    if (markers is not null)
    {
      var target = new AllSeriesMarkerCustomizationTarget();
      // Visible false gives None. Visible true without a shape gives Ring. A shape with Visible
      // null or true is parsed, and an unknown shape string leaves the marker kind unchanged.
      if (markers.Visible == false)
      {
        style = style.MarkerKind.Push(new StaticCustomization<MarkerKind>(target, MarkerKind.None))
          .Pipe(style.WithMarkerKind);
      }
      else if (markers.Visible == true || markers.Shape is not null)
      {
        if (markers.Shape is null)
        {
          style = style.MarkerKind.Push(new StaticCustomization<MarkerKind>(target, MarkerKind.Ring))
            .Pipe(style.WithMarkerKind);
        }
        else if (TryParseRadarMarkerShape(markers.Shape, out var parsedKind))
        {
          style = style.MarkerKind.Push(new StaticCustomization<MarkerKind>(target, parsedKind))
            .Pipe(style.WithMarkerKind);
        }
      }
      // Marker size is applied independently of visibility, so it is pushed even when markers are
      // hidden.
      if (markers.Size is double s && s > 0 && IsFiniteNumber(s))
      {
        style = style.MarkerSize.Push(new StaticCustomization<double>(target, s))
          .Pipe(style.WithMarkerSize);
      }
    }

    return radar.WithStyle(style);
  }

  private static bool IsFiniteNumber(double value) =>
    !double.IsNaN(value) && !double.IsInfinity(value);

  /// <summary>
  /// Matching is exact and case-sensitive, so "Circle" fails and the caller skips it.
  /// </summary>
  private static bool TryParseRadarMarkerShape(string shape, out MarkerKind kind)
  {
    switch (shape)
    {
      case "circle": kind = MarkerKind.Circle; return true;
      case "square": kind = MarkerKind.Square; return true;
      case "triangle": kind = MarkerKind.Triangle; return true;
      case "diamond": kind = MarkerKind.Diamond; return true;
      case "star": kind = MarkerKind.Star; return true;
      case "ring": kind = MarkerKind.Ring; return true;
      default: kind = MarkerKind.None; return false;
    }
  }

  /// <summary>
  /// Applies factory defaults (full series labels far outside, visible auxiliary labels)
  /// to plots with a static style.
  /// </summary>
  private static IPlotDefinition ApplyFactoryStyleDefaults(IPlotDefinition plotDef)
  {
    // Plots without a static style are returned unchanged.
    if (plotDef is not IStaticStylePlotDefinition staticStyle)
      return plotDef;

    var style = staticStyle.Style;

    // Factory default: full labels placed far outside the series
    style = style.WithLabelPlacement(style.LabelPlacement.Push(
      new StaticCustomization<ILabelPlacement>(
        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
        LabelPlacementSeriesOutside.Far)));

    // Make all auxiliary labels visible
    style = style.WithVisibility(style.Visibility.Push(
      new StaticCustomization<bool>(
        new AllAuxiliaryLabelCustomizationTarget(),
        true)));

    // Both defaults are pushed before any interchange-specific customizations, which ConvertPlot
    // layers on afterwards.
    return staticStyle.WithStyle(style);
  }
}
