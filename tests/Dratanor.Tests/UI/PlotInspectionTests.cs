/*
 * Lays out a clustered column chart through the project pipeline and checks what PlotInspection
 * reports about it. LayOutColumnChart builds a one-page project around a single chart object. It
 * reads the pipeline's last result and returns it with the key of the chart's only plot. The test
 * then asks the inspection for that page object's plot info, takes the single vector package it
 * arranged, and compares the origin of the vector's value axis with the bottom of every column's
 * bar. An unknown vector index or plot key must come back as null.
 */
using System.Collections.Immutable;
using Dratanor.Analytics;
using Dratanor.Data.DataServices;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Data.Readers;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Text;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Analytics;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior;
using Dratanor.History;
using Dratanor.Library.Geometry;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Logging;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Evaluators;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Designs;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Pipelines;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Tests.PowerPoint;
using Dratanor.WebApi.Models;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Services;
using Dratanor.Oak.Core.CalcEngine;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using SimpleInjector;
using SimpleInjector.Lifestyles;
using Xunit;
using IFontRepository = Dratanor.Oak.Core.Resources.IFontRepository;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.UI.Gizmos.Common;

namespace Dratanor.Tests.UI;

/// <summary>
/// The gizmos read a chart's layout through the plot inspection: the plot laid out in the page object's
/// result, and the origin of a vector's value axis, where the columns stand.
/// </summary>
public sealed class PlotInspectionTests
{
    // Text is measured as 6 points a character, so layouts do not need WPF.
    private sealed class FixedWidthTextMeasurer : ITextMeasurer
    {
        /// <summary>
        /// Both span overloads copy the text to a string and defer to the string overloads, so
        /// every call measures text the same way.
        /// </summary>
        public TextMeasureResult Measure(ReadOnlySpan<char> text, ImmutableFont font) => Measure(text.ToString(), font);
        /// <summary>
        /// Width is 6 per character whatever the font, and the other values are 0.8 and 0.2 of the
        /// font size and 0; for example a five-letter word in a 10-point font is 30 wide with 8 and
        /// 2.
        /// </summary>
        public TextMeasureResult Measure(string text, ImmutableFont font) => new(text.Length * 6, font.Size * 0.8, font.Size * 0.2, 0);
        public Size MeasureText(ReadOnlySpan<char> text, ImmutableFont font) => MeasureText(text.ToString(), font);
        public Size MeasureText(string text, ImmutableFont font) => new(text.Length * 6, font.Size);
        /// <summary>
        /// The available size, wrapping and trimming are ignored, so the measured size is always
        /// the single-line size from the overload above.
        /// </summary>
        public Size MeasureText(string text, Size availableSize, ImmutableFont font, TextWrapping wrapping, TextTrimming textTrimming) => MeasureText(text, font);
    }

    // A presentation the host has open with a page holding a clustered column chart over the static
    // sample data, laid out by the session's project pipeline.
    private static (ProjectResult Result, PlotDefinitionKey Plot) LayOutColumnChart(PageObjectKey key)
    {
        // The project is initialized from the host deck's presentation, with an empty list of
        // color schemes given to the color environment.
        IPresentation presentation = new HostDeck(HostDeck.Slide(256, 1)).Presentation;
        var project = new ProjectInitializer(FakeHost.Create<ILegacyMigration>(),
            FakeHost.Create<IColorEnvironment>(("ColorSchemes", new List<IResourceColorScheme>()))).Initialize(presentation);
        // Calibri is the one system font: ResolveReference returns it for its own key and Empty
        // for any other key.
        var calibri = new SystemFontFamilyReference(ImmutableFontFamily.Default, FontFamilyKey.Create(ImmutableFontFamily.Default), "Calibri");
        var systemFonts = FakeHost.Create<IFontRepository>(("Fonts", ImmutableArray.Create(calibri)),
            ("ResolveReference", new Func<FontFamilyKey, Maybe<SystemFontFamilyReference>>(x => x == calibri.Key ? calibri : Maybe<SystemFontFamilyReference>.Empty)));
        var fonts = new PresentationSessionFontRepositoryFactory(systemFonts).Create(presentation);
        var flags = new FlagRepository();
        // The renderer and the process factory share one flag repository, and the renderer
        // measures text only through the fixed-width measurer.
        var processes = new ProjectPipelineProcessFactory2(flags, new SyntaxTreeRenderer(new FixedWidthTextMeasurer(), flags),
            new ThemeColorVariationGenerator(), FakeHost.Create<Dratanor.Oak.Core.Configuration.IConfiguration>(), new DesignFactory());

        // The chart's data is the static sample set, read into dense storage and embedded under a
        // fresh service key; the chart refers to it only through service.Key.
        var service = StaticDataService.Create(DataServiceKey.CreateUnique(),
            new EmbeddedData(StaticChartDataReader.Instance.Read().ToDenseDataStorage(), 1, 1));
        // A default clustered column plot in one fixed color, with a unique value-axis key
        // generator and then its own plot key.
        var plot = ClusteredColumnPlotDefinition.CreateDefault(new SingleColorSchemePointer(ColorPointer.FromRgb(0, 0, 200)),
            UniqueKeyGenerator.Create(ValueAxisKey.CreateUnique)).WithKey(PlotDefinitionKey.CreateUnique());
        // The chart takes the key the test passes in, so the test can find its result again, and
        // sits at custom position 100, 80, 400, 300 with no modifiers and its structure laid out
        // by rows.
        var chart = ChartObject.Create(key, service.Key, CustomPositionDefinition.Create(100, 80, 400, 300),
            ModifierCollection.Empty, ChartStructure.Create(plot, DimensionDirection.Row), TagCollection.Create(), LocalizationInfo.Invariant);
        var settings = new PageSettings(960, 540, new FontFamilyKey("Calibri"), PageSettingsMigrator.CreateDefaultPageColors(), null);
        // The document is replaced with a single page holding only this chart, and the sample data
        // service is added to the project.
        project = project.WithDocument(Document.Create([Page.Create(PageKey.CreateUnique(), settings, chart)])).WithDataServices(service);

        // The external reference resolver gets the session font repository built above, which
        // wraps the stubbed system fonts.
        var pipeline = new ProjectPipeline(project, processes.CreateProcess(new ExternalReferenceResolverFactory(fonts)));
        // LastResult is read right after construction, with no separate run call.
        var result = pipeline.LastResult;
        // Single throws unless the chart's result holds exactly one plot definition, and Value
        // assumes the page object result was found.
        return (result, result.FindPageObjectResult<ChartObjectResult>(key).Value.PlotDefinitions.Single().PlotDefinitionKey);
    }

    [Fact]
    public void The_origin_of_a_column_charts_value_axis_is_the_baseline_its_columns_stand_on()
    {
        var key = PageObjectKey.CreateUnique();
        var (result, plot) = LayOutColumnChart(key);
        // The inspection is built over a fresh ResultInspection, so each call depends only on the
        // result and keys it is given.
        var inspection = new PlotInspection(new ResultInspection());

        var info = inspection.GetPlotInfo(result, key, plot);

        // The chart's plot as its element laid it out, within the page object's bounds.
        Assert.NotNull(info);
        Assert.Equal(plot, info.PlotControl.Plot!.PlotDefinitionKey);
        // One plot over the sample data must give exactly one vector package; its arrange map
        // holds the series elements whose bars are the columns.
        var vector = info.PlotControlArrangeData.VectorPackages.Single();
        var columns = vector.ArrangeMap.OfType<ISeriesMapElement>().ToArray();
        Assert.NotEmpty(columns);

        // GetOrigo takes the vector index, plot key, page object key and result in that order,
        // while GetPlotInfo takes the result first.
        var origo = inspection.GetOrigo(vector.PlotVector.PrimaryIndex, plot, key, result);

        // The sample data is positive: every column rises from zero, which the axis shows unclipped.
        Assert.NotNull(origo);
        Assert.Equal(ClippingLocation.None, origo.Value.ClippingLocation);
        // Compared to one decimal place, so small rounding in layout does not fail the test.
        Assert.All(columns, x => Assert.Equal(origo.Value.Value, x.BarPoint.Bounds.Bottom, 1));
        // A vector the plot does not have, or a plot the object does not hold, has no origin.
        Assert.Null(inspection.GetOrigo(vector.PlotVector.PrimaryIndex + 1, plot, key, result));
        // A fresh unique plot key cannot match the chart's plot.
        Assert.Null(inspection.GetPlotInfo(result, key, PlotDefinitionKey.CreateUnique()));
    }
}
