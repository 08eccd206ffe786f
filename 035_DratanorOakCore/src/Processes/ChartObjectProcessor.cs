/*
 * Builds the syntax package that renders a chart. It creates a root node with one plot-category
 * child per category and pushes it into a fresh builder. It then registers the resolvers and
 * collections that nodes look up through the ambient context, and sets page-object and chart-wide
 * default properties. Only after all of this does it convert the builder to a package and pass
 * that package to the plot definition. Waterfall flex definitions apply their structure to the
 * exact root node; every other definition appends to nodes carrying a plot-category annotation.
 */
namespace Dratanor.Oak.Core.Processes;

using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Oak.Core.DocumentModel;
using static Dratanor.Oak.Core.DocumentModel.ChartStructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Selectors.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using global::Grunt.Chromatics;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Services;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.SyntaxStructure.Calculations;

/// <summary>
/// Has no fields, so calls share no state; each call to CreateSyntaxPackage works on its own
/// builder.
/// </summary>
public static class ChartObjectProcessor
{
    /// <summary>
    /// Creates a package of syntax trees using the provided chart object, data, and snapshot.
    /// </summary>
    /// <param name="chartObject">The chart object that defines the elements of the plot.</param>
    /// <param name="data">The pipeline data for plot-categories and series.</param>
    /// <param name="snapshot">The snapshot containing the chart's structure.</param>
    /// <returns>The syntax package that applies the data, calculations, and modifications to the chart.</returns>
    public static ISyntaxPackage CreateSyntaxPackage(ChartObject chartObject, PipelineData data, Snapshot snapshot, ModifierCollection modifiers, TagCollection tagCollection, ResourceCollection resources, ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver, ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver, ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver, INumberRunCache numberRunCache)
    {
        var builder = new SyntaxPackageBuilder();

        builder.SetNumberRunCache(numberRunCache);

        // Every category annotation is given this producer as its owner, which ties the category
        // nodes to the chart's plot definition key.
        var plotOwner = new PlotDefinitionProducer(chartObject.Structure.PlotDefinition.Key, chartObject);
        // Categories run across the dimension the series do not use. Column series give Row
        // categories, and any other series direction gives Column categories.
        var categoryDirection = chartObject.Structure.SeriesDirection == DimensionDirection.Column
                ? DimensionDirection.Row
                : DimensionDirection.Column;

        var isScatter = chartObject.Structure.PlotDefinition is ScatterPlotDefinition;

        // Scatter charts get a single category node taken from the full category list, whether or
        // not it is visible; indexing [0] throws if that list is empty. Other charts get one node
        // per visible category.
        var visibleCategories = !isScatter
            ? snapshot.Categories.VisibleCategories()
            : [snapshot.Categories.Categories[0]];

        // The query is deferred; NodeForCategory runs once per category when ToImmutableList
        // materializes it below.
        var categoryNodes = visibleCategories
            .Select(category => NodeForCategory(plotOwner, category, categoryDirection));

        // The root annotation carries the chart direction, the overflow flag and the first day of
        // the week from the date-format localization, alongside the chart object itself.
        var rootNode = new SyntaxNode(
            new ChartAnnotation(chartObject, chartObject.ChartDirection, chartObject.AllowOverflow, chartObject.LocalizationInfo.DateFormatLocalizationInfo.FirstDayOfWeek),
            categoryNodes.ToImmutableList());

        builder.PushRootNode(rootNode);

        // For non-scatter charts the snapshot's series go into the ambient context unchanged.
        var series = snapshot.PlotDefinition.Series;
        if (isScatter)
        {
            // Scatter plot definitions - group the series into scatter data points for the first value axis
            var valueAxisKey = snapshot.PlotDefinition.ValueAxisSettings[0].Key;

            // The grouped items replace the series items through WithItems, giving a new series
            // structure that is used from here on.
            series = Chart.Modules.ScatterDataPointsModule.GroupScatterDataPoints(series.Items, valueAxisKey, false)
                .Pipe(series.WithItems);
        }

        // The series passed here is the regrouped one for scatter charts, so the series resolver
        // sees the grouped data points.
        ApplyAmbientContext(builder, data, modifiers, tagCollection, resources, fontResolver, colorSchemeResolver, colorResolver, series);

        // Page-object defaults go in at base z-order 0, before the chart-specific defaults below.
        PageObjectProcessor.ApplyPageObjectDefaults(builder, baseZOrder: 0);

        ApplyDefaultChartProperties(builder, chartObject);

        var plotConfiguration = PlotConfiguration.FromChartObject(chartObject);

        // The package is taken only after the root node, ambient context and all default
        // properties have been added to the builder.
        var package = builder.ToPackage();

        // Used only by the non-flex branch, where the plot definition appends its content to nodes
        // with a plot-category annotation.
        var categoryFilter = new AnnotationTypeSelector<PlotCategoryAnnotation>();

        package = snapshot.PlotDefinition is WaterfallFlexPlotDefinition flexDefinition
            ? flexDefinition.ApplyWithStructure(package, chartObject, snapshot, plotConfiguration, new ExactNodeSelector(rootNode))
            : snapshot.PlotDefinition.Apply(package, chartObject, plotConfiguration, categoryFilter, InjectionMode.Append);

        return package;
    }

    /// <summary>
    /// Registers eight entries: the series, pipeline data and modifiers are wrapped in resolver or
    /// collection types, and the remaining five arguments are added as given.
    /// </summary>
    private static void ApplyAmbientContext(SyntaxPackageBuilder builder, PipelineData data, ModifierCollection modifiers, TagCollection tagCollection, ResourceCollection resources, ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver, ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver, ISyntaxExternalReferenceResolver<IExternalColorPointer, Color> colorResolver, SeriesStructure series)
    {
        builder.AddToAmbientContext(new SeriesDefinitionReferenceResolver(series));
        builder.AddToAmbientContext(new DataReferenceCollection(data));
        builder.AddToAmbientContext(colorSchemeResolver);
        builder.AddToAmbientContext(colorResolver);
        builder.AddToAmbientContext(fontResolver);
        builder.AddToAmbientContext(resources);
        builder.AddToAmbientContext(new ModifierReferenceCollection(modifiers));
        builder.AddToAmbientContext(tagCollection);
    }

    private static void ApplyDefaultChartProperties(SyntaxPackageBuilder builder, ChartObject chartObject)
    {
        // Default properties for chart items
        string monthLabelFormat = chartObject.Version.IsEnabled(ObjectVersionFlag.LocalizedWeeks) ? "Mmm" : "mmm";

        // Font size 10 applies to descendants of every node, while plot annotations get zero
        // margin.
        builder.SetProperty<FontSizeProperty, double>(10, new DescendantsOfSelector(new AllSelector()));
        builder.SetProperty<MarginProperty, Thickness>(0d, new AnnotationTypeSelector<IPlotSyntaxAnnotation>());
        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(new DateFormatFromSourceValue(PropertyOrigin.Default), new AllSelector());
        // Labels with a fill get a 4 by 2 margin, which differs from the zero margin given to plot
        // annotations.
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(4, 2), new DescendantsOfSelector(new LabelWithFillSelector()));

        // Day, month and year label levels each get their own format on top of the source-derived
        // default set for all nodes.
        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(new DateTimeInvariantFormat("d"), new DescendantsOfSelector(new LabelLevelSelector(DateAxisLevel.Day)));
        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(new DateTimeInvariantFormat(monthLabelFormat), new DescendantsOfSelector(new LabelLevelSelector(DateAxisLevel.Month)));
        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(new DateTimeInvariantFormat("yyyy"), new DescendantsOfSelector(new LabelLevelSelector(DateAxisLevel.Year)));

        // Both axis kinds get a 0.75 line thickness, and gridlines get 0.
        builder.SetProperty<LineThicknessProperty, double>(0.75, new AnnotationTypeSelector<ValueAxisAnnotation>());
        builder.SetProperty<LineThicknessProperty, double>(0.75, new AnnotationTypeSelector<CategoryAxisAnnotation>());
        builder.SetProperty<LineThicknessProperty, double>(0, new AnnotationTypeSelector<GridlineAnnotation>());

        // Descendants of the four value-line, value-jump and level-difference auxiliaries share
        // one margin and one border color.
        var arrowSelector = new DescendantsOfSelector(AnySelector.Create([
            new AnnotationTypeSelector<ValueLineAuxiliaryAnnotation>(),
            new AnnotationTypeSelector<StackedValueJumpAuxiliaryAnnotation>(),
            new AnnotationTypeSelector<ClusteredValueJumpAuxiliaryAnnotation>(),
            new AnnotationTypeSelector<LevelDifferenceAuxiliaryAnnotation>(),
        ]));

        // The two CAGR auxiliaries get a wider horizontal margin of 6 rather than the 4 used for
        // the other arrows.
        var cagrArrowSelector = new DescendantsOfSelector(AnySelector.Create([
            new AnnotationTypeSelector<ClusteredCagrAuxiliaryAnnotation>(),
            new AnnotationTypeSelector<StackedCagrAuxiliaryAnnotation>(),
        ]));

        // The color is resolved through the auxiliary-arrow binding strategy rather than being
        // stored as a fixed value.
        var arrowBorderColor = new ColorPropertyValue(new BindingColorPointer(new AuxiliaryArrowBindingStrategy()), PropertyOrigin.Default);

        builder.SetProperty<MarginProperty, Thickness>(new Thickness(4, 2, 4, 2), arrowSelector);
        builder.SetProperty<MarginProperty, Thickness>(new Thickness(6, 2, 6, 2), cagrArrowSelector);
        builder.SetProperty<BorderColorProperty, Color>(arrowBorderColor, arrowSelector);

        var labelNodeSelector = new AnnotationTypeSelector<ILabelAnnotation>();

        // Label annotations get a corner radius of 5, and connector auxiliaries a 0.75 line
        // thickness.
        builder.SetProperty<CornerRadiusProperty, Thickness>(new Thickness(5), labelNodeSelector);
        builder.SetProperty<LineThicknessProperty, double>(0.75, new AnnotationTypeSelector<ConnectorAuxiliaryAnnotation>());

        // Calculated values
        builder.SetProperty<DataProperty, Text>(new CalculatedLabelDataPropertyValue(TotalLabelNetCalculation.Instance), new AnnotationTypeSelector<TotalLabelSyntaxAnnotation>());
        builder.SetProperty<DataProperty, Text>(new CalculatedLabelDataPropertyValue(CategoryNameCalculation.Instance), new AnnotationTypeSelector<CategoryLabelAnnotation>());

        // Matches the shape-label annotation itself as well as the text inside it, so both receive
        // the calculated rectangle label data.
        AnySelector auxiliaryShapeLabelSelector = AnySelector.Create([

            new AnnotationTypeSelector<AuxiliaryShapeLabelAnnotation>(),
            new TextWithinSelector(new AnnotationTypeSelector<AuxiliaryShapeLabelAnnotation>()),

        ]);

        builder.SetProperty<DataProperty, Text>(new CalculatedLabelDataPropertyValue(RectangleAuxiliaryShapeLabelCalculation.Instance), auxiliaryShapeLabelSelector);

        var counterAnnotationSelector = new AnnotationTypeSelector<CounterAuxiliaryShapeAnnotation>();
        var counterTextWithin = new TextWithinSelector(counterAnnotationSelector);

        // Counter label data goes to the counter node, to shape labels whose parent is a counter,
        // and to text within a counter.
        var selectorForLabelsOfCounters = AnySelector.Create([counterAnnotationSelector, AllSelector.Create([new AnnotationTypeSelector<AuxiliaryShapeLabelAnnotation>(), new ChildOfSelector(counterAnnotationSelector)]), counterTextWithin]);

        builder.SetProperty<DataProperty, Text>(new CounterLabelDataPropertyValue(), selectorForLabelsOfCounters);

        // Counter text never wraps, and text inside fixed-size auxiliary shapes is never trimmed.
        builder.SetProperty<TextWrappingProperty, TextWrapping>(TextWrapping.NoWrap, counterTextWithin);
        builder.SetProperty<TextTrimmingProperty, TextTrimming>(TextTrimming.None, new TextWithinSelector(new AuxiliaryShapeFixedSizeSelector()));
        
        // Fill
        var textAccent1 = new ColorPropertyValue(new PageColorPointer(ThemeBaseIndex.Accent1, ThemeVariationIndex.BaseColor), PropertyOrigin.Default);
        var rectangleTransparent = new ColorPropertyValue(ColorPointer.FromColor(Colors.Transparent), PropertyOrigin.Default);

        builder.SetProperty<FillProperty, Color>(textAccent1, new AnnotationTypeSelector<TextboxAuxiliaryShapeAnnotation>());
        builder.SetProperty<FillProperty, Color>(textAccent1, new AnnotationTypeSelector<CounterAuxiliaryShapeAnnotation>());
        builder.SetProperty<FillProperty, Color>(rectangleTransparent, new AnnotationTypeSelector<RectangleAuxiliaryShapeAnnotation>());

        // Border
        builder.SetProperty<BorderThicknessProperty, double>(1.5, new AnnotationTypeSelector<ArrowAuxiliaryShapeAnnotation>());
        builder.SetProperty<BorderThicknessProperty, double>(0, new AnnotationTypeSelector<CounterAuxiliaryShapeAnnotation>());
        builder.SetProperty<BorderThicknessProperty, double>(1, new AnnotationTypeSelector<RectangleAuxiliaryShapeAnnotation>());

        builder.SetProperty<BorderColorProperty, Color>(textAccent1, new AnnotationTypeSelector<RectangleAuxiliaryShapeAnnotation>());
        // Arrow shapes take their border color from the automatic auxiliary color rather than the
        // theme accent.
        builder.SetProperty<BorderColorProperty, Color>(new ColorPropertyValue(ChartConstants.AutomaticAuxiliaryColor, PropertyOrigin.Default), new AnnotationTypeSelector<ArrowAuxiliaryShapeAnnotation>());

        // Arrow shapes get their contrast background from the page.
        builder.SetProperty<ContrastBackgroundProperty, ContrastBackground>(ContrastBackground.Page, new AnnotationTypeSelector<ArrowAuxiliaryShapeAnnotation>());
    }

    /// <summary>
    /// Returns a leaf node with no children; its annotation points at the category's data key along
    /// the given category direction.
    /// </summary>
    private static SyntaxNode NodeForCategory(ISyntaxNodeProducer plotOwner, ChartCategoryDefinitionResult category, DimensionDirection categoryDirection)
    {
        var categoryDataPointer = new PartialDataPointer(category.DataKey, categoryDirection);
        var plotCategory = new PlotCategoryAnnotation(plotOwner, category.StructureKey, categoryDataPointer);

        return new SyntaxNode(plotCategory);
    }
}
