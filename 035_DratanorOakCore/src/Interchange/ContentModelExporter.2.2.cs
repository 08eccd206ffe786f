/*
 * Converts one chart plot definition into an interchange content-model plot, choosing the plot
 * shape (standard, numeric, radial, radar, mekko or waterfall) from the definition's runtime type.
 * Pieces that several shapes share are computed first: axes, data labels, categories, the
 * colour-scheme reference and the primary orientation. Each shape then copies only the subset it
 * carries. Series, annotations and groups arrive already built from the caller, flexible waterfall
 * plots are handed to ExportWaterfallPlot, and any unmatched plot type yields null.
 */
namespace Dratanor.Oak.Core.Interchange;

using System;
using System.Collections.Generic;
using Dratanor.Oak.Core.Chart;
using static Dratanor.Oak.Core.DocumentModel.ChartStructure;

public sealed partial class ContentModelExporter
{
    /// <summary>
    /// Snapshot and data are optional; when either is absent it reaches ExportCategories as null,
    /// and the flexible waterfall branch then receives a null original snapshot.
    /// </summary>
    private global::Grunt.Interchange.V1.ContentModel.Definitions.Plot ExportPlot(
        IPlotDefinition plotDef,
        global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDirection seriesDir,
        global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesDefinition seriesDef,
        List<global::Grunt.Interchange.V1.ContentModel.Definitions.ChartAnnotation> annotations,
        IReadOnlyList<global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesGroup> groups,
        Snapshot? snapshot = null,
        Dratanor.Data.Infrastructure.EmbeddedOverridableData? data = null,
        string? donutLabel = null)
    {
        // An empty group list becomes null, so standard and mekko plots carry null Groups rather
        // than an empty list.
        IReadOnlyList<global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesGroup>? sharedGroups = groups.Count > 0 ? groups : null;
        (global::Grunt.Interchange.V1.ContentModel.Definitions.StandardAxes axes, global::Grunt.Interchange.V1.ContentModel.Definitions.NumericAxes numericAxes) = ExportPlotAxes(plotDef);
        global::Grunt.Interchange.V1.ContentModel.Definitions.DataLabels dataLabels = ExportDataLabels(plotDef);
        global::Grunt.Interchange.V1.ContentModel.Definitions.CategoryDefinition categories = ExportCategories(snapshot, data);

        string? colorScheme = null;
        string? colorSchemeId = null;
        // Page pointers leave both colour fields null, single-colour pointers set only the scheme
        // name, and resource pointers set only the id; any other pointer type also leaves both
        // null.
        switch (plotDef.ColorKey)
        {
            case Dratanor.Oak.Core.Theming.PageColorSchemePointer:
                break;
            case Dratanor.Oak.Core.Theming.SingleColorSchemePointer:
                colorScheme = "single";
                break;
            case Dratanor.Oak.Core.Theming.IResourceColorSchemePointer resourcePointer:
                // Without a resource store the resource pointer is dropped, so both colour fields
                // stay null.
                if (_resources != null)
                {
                    colorSchemeId = ExportColorSchemeResource(resourcePointer);
                }
                break;
        }

        // Only Horizontal maps to horizontal; every other ChartDirection value is exported as
        // vertical.
        global::Grunt.Interchange.V1.ContentModel.Definitions.PrimaryOrientation primaryOrientation = plotDef.ChartDirection == Dratanor.Oak.Core.Plotting.ChartDirection.Horizontal
            ? global::Grunt.Interchange.V1.ContentModel.Definitions.PrimaryOrientation.Horizontal
            : global::Grunt.Interchange.V1.ContentModel.Definitions.PrimaryOrientation.Vertical;

        // The standard shape covers twelve bar, column, line, area and dumbbell variants; the rest
        // map one type (or one pair) to one shape.
        return plotDef switch
        {
            StackedColumnPlotDefinition or ClusteredColumnPlotDefinition or Stacked100ColumnPlotDefinition or StackedBarPlotDefinition or ClusteredBarPlotDefinition or Stacked100BarPlotDefinition or LinePlotDefinition or StackedAreaPlotDefinition or Stacked100AreaPlotDefinition or DumbbellPlotDefinition or ClusteredBarWithLinePlotDefinition or StackedBarWithLinePlotDefinition
                => new global::Grunt.Interchange.V1.ContentModel.Definitions.PlotStandard
                {
                    // Both bar-with-line combos default to Bar here; their line series are marked
                    // one by one through each series item's SeriesType.
                    SeriesDirection = seriesDir,
                    DefaultSeriesType = plotDef switch
                    {
                        LinePlotDefinition => global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Line,
                        StackedAreaPlotDefinition or Stacked100AreaPlotDefinition => global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Area,
                        DumbbellPlotDefinition => global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Dumbbell,
                        _ => global::Grunt.Interchange.V1.ContentModel.Definitions.SeriesType.Bar,
                    },
                    PrimaryOrientation = primaryOrientation,
                    Series = seriesDef,
                    Groups = sharedGroups,
                    Categories = categories,
                    Axes = axes,
                    Annotations = annotations,
                    ColorScheme = colorScheme,
                    ColorSchemeId = colorSchemeId,
                    DataLabels = dataLabels,
                },
            ScatterPlotDefinition
                => new global::Grunt.Interchange.V1.ContentModel.Definitions.PlotNumeric
                {
                    // Scatter plots carry numeric axes but no groups, orientation or data labels.
                    SeriesDirection = seriesDir,
                    Series = seriesDef,
                    Categories = categories,
                    Axes = numericAxes,
                    Annotations = annotations,
                    ColorScheme = colorScheme,
                    ColorSchemeId = colorSchemeId,
                },
            PiePlotDefinition piePlotDef
                => new global::Grunt.Interchange.V1.ContentModel.Definitions.PlotRadial
                {
                    // Pie defaults are written as null: a hole size of 0 or less, rotation series
                    // index 0, position Start and anchor N. A hole size of 50 gives InnerRadius
                    // 50. A non-default position is exported as its lower-cased enum name, while
                    // the anchor keeps the enum name's casing.
                    SeriesDirection = seriesDir,
                    Series = seriesDef,
                    Categories = categories,
                    Annotations = annotations,
                    ColorScheme = colorScheme,
                    ColorSchemeId = colorSchemeId,
                    InnerRadius = piePlotDef.DonutHoleSize > 0 ? piePlotDef.DonutHoleSize : null,
                    RotationSeriesIndex = piePlotDef.RotationData.SeriesIndex == 0 ? null : piePlotDef.RotationData.SeriesIndex,
                    RotationPosition = piePlotDef.RotationData.Position != Plotting.PieRotationPosition.Start ? piePlotDef.RotationData.Position.ToString().ToLowerInvariant() : null,
                    RotationAnchor = piePlotDef.RotationData.Anchor != Plotting.PieRotationAnchor.N ? piePlotDef.RotationData.Anchor.ToString() : null,
                    DonutLabel = donutLabel,
                    DataLabels = dataLabels,
                },
            RadarPlotDefinition radarPlotDef
                => new global::Grunt.Interchange.V1.ContentModel.Definitions.PlotRadar
                {
                    // Each radar flag is exported as true or null, so false never appears. Outline
                    // and markers both derive from the same Style, and the start angle is computed
                    // from the step count together with the snapshot.
                    SeriesDirection = seriesDir,
                    Series = seriesDef,
                    Categories = categories,
                    Annotations = annotations,
                    ColorScheme = colorScheme,
                    ColorSchemeId = colorSchemeId,
                    DataLabels = dataLabels,
                    StartAngle = ExportRadarStartAngle(radarPlotDef.StartAngleSteps, snapshot),
                    TreatEmptyAsZero = radarPlotDef.TreatEmptyAsZero ? true : null,
                    Inverted = radarPlotDef.Inverted ? true : null,
                    Normalize = radarPlotDef.Normalize ? true : null,
                    Outline = ExportRadarOutline(radarPlotDef.Style),
                    Markers = ExportRadarMarkers(radarPlotDef.Style),
                },
            MekkoPlotDefinition or Mekko100PlotDefinition
                => new global::Grunt.Interchange.V1.ContentModel.Definitions.PlotMekko
                {
                    // Mekko and 100% mekko share this shape with no field of their own that
                    // differs; the stacked or percent distinction is carried only by the Groups
                    // passed in.
                    SeriesDirection = seriesDir,
                    Series = seriesDef,
                    Categories = categories,
                    Annotations = annotations,
                    ColorScheme = colorScheme,
                    ColorSchemeId = colorSchemeId,
                    PrimaryOrientation = primaryOrientation,
                    Groups = sharedGroups,
                    DataLabels = dataLabels,
                },
            WaterfallFlexPlotDefinition flexPlotDef
                => ExportWaterfallPlot(flexPlotDef, seriesDir, seriesDef, categories, annotations, primaryOrientation, dataLabels, data, snapshot?.Original, colorScheme, colorSchemeId),
            WaterfallPlotDefinition
                => new global::Grunt.Interchange.V1.ContentModel.Definitions.PlotWaterfall
                {
                    // Plain waterfall plots get only the shared fields; the flexible variant above
                    // also passes the data and snapshot?.Original, which is null when no snapshot
                    // was given.
                    SeriesDirection = seriesDir,
                    Series = seriesDef,
                    Categories = categories,
                    Annotations = annotations,
                    ColorScheme = colorScheme,
                    ColorSchemeId = colorSchemeId,
                    PrimaryOrientation = primaryOrientation,
                    DataLabels = dataLabels,
                },
            _ => null,
        };
    }
}
