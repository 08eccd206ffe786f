/*
 * Describes one immutable waterfall plot, whose flow direction is either fixed by the user or
 * worked out while building, and turns it into syntax nodes in a package. ApplyWithStructure is
 * the entry point. It gets plots from GeneratePlots and sends each one through ApplyPlot, either
 * to a plain line plot (series set to combine as lines) or to a waterfall plot. After that it adds
 * the value axes, slave axes, category axis, gridlines and static styling. The waterfall path
 * injects a plot node, one stacklet per visible category and series, and a collection of
 * connectors. Each connector links a category to the nearest earlier category that has values, and
 * total cells are joined net to net. Four sets of user edits (custom connectors, deleted
 * connectors, disabled glue, forced gravity) shape those nodes. Every change goes through a With*
 * method that returns a new copy, and a nested serializer stores the fields under numbered ids.
 */
using static Dratanor.Oak.Core.DocumentModel.ChartStructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Collections;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.PlotHarvest.Modules;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Dratanor.Serialization.Composites;
using System.Collections.Immutable;
using static Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;
using Dratanor.Oak.Core.Chart.Modules;
using System.Runtime.InteropServices;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// A combined waterfall plot that uses either a manually set flow direction
/// or one that is determined automatically
/// </summary>
public sealed partial class WaterfallFlexPlotDefinition :
    IStaticStylePlotDefinition, IPlotDefinition, IPlotDefinitionWithCategoryAxis, IWaterfallPlotDefinition,
    ILinePlotDefinition, IEquatable<WaterfallFlexPlotDefinition> {
    /// <summary>
    /// Shared readonly default, so every reader gets the same black color pointer.
    /// </summary>
    private static readonly ColorPointer s_defaultBorderColor = ColorPointer.FromColor(Colors.Black);
    /// <summary>
    /// The default margin is in Inherit mode and holds the value 4. ApplyWaterfall and ApplyLine
    /// write a margin property only when the mode is Manual, so an inherited margin adds nothing to
    /// the package.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(4);

    /// <summary>
    /// Left to right is the default flow. FindPreviousCategoryWithValuesIndex and
    /// TryCreateDefaultConnector treat every other flow value as right to left.
    /// </summary>
    private static readonly ChartFlowDirection s_defaultWaterfallDirection = ChartFlowDirection.LeftToRight;

    /// <summary>
    /// Creates a horizontal waterfall series
    /// </summary>
    public static WaterfallFlexPlotDefinition CreateHorizontal(
        IColorSchemePointer colorKey,
        IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator) =>
        Create(colorKey, ChartDirection.Horizontal, valueAxisKeyGenerator);

    /// <summary>
    /// Creates a vertical waterfall series
    /// </summary>
    public static WaterfallFlexPlotDefinition CreateVertical(
        IColorSchemePointer colorKey,
        IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator) =>
        Create(colorKey, ChartDirection.Vertical, valueAxisKeyGenerator);

    /// <summary>
    /// Gets the type of gridlines this definition is able to render from the plot chart direction
    /// </summary>
    public static PlotDefinitionGridlineSupport GetGridlineSupport() =>
    //Waterfall plots are special, since the chart direction is mostly determent by the flow direction.
    //We have no good way of knowing which gridlines to produce in the base class implementation.
    //We could use the auxiliaryNodes, but then waterfall plots in light mode would not get any.
        new(true, true);

    /// <summary>
    /// Chooses a plot kind for each series. Series whose settings are
    /// CombineAsLinePlotSeriesSettings go down the ApplyLine path, and all other series go down the
    /// ApplyWaterfall path. ApplyWithStructure passes this method to GeneratePlots.
    /// </summary>
    public static PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings)
    {
        return settings is CombineAsLinePlotSeriesSettings
            ? PlotKind.LinePlot
            : PlotKind.WaterfallFlex;
    }

    /// <summary>
    /// Gives the label types that ApplyWithStructure passes to ApplyStaticPlotStyle, in this order:
    /// Default, then Full.
    /// </summary>
    public static IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
    {
        yield return SeriesLabelType.Default;
        yield return SeriesLabelType.Full;
    }

    public const string ATTRIBUTE_WATERFALL_DIRECTION = "Attribute_Waterfall_Direction";
    /// <summary>
    /// Center is the only distribution offered and also the default, so AvailablePointDistributions
    /// and DefaultPointDistribution report the same value.
    /// </summary>
    private const PointDistribution c_availablePointDistributions = PointDistribution.Center;
    /// <summary>
    /// ApplyLine uses this axis type for its value axis, while ApplyWaterfall passes
    /// AxisType.Normal directly.
    /// </summary>
    private const AxisType c_defaultAxisType = AxisType.Normal;
    private const double c_defaultBorderThickness = 0;
    private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;

    /// <summary>
    /// Stores each argument as given, without null or range checks. Every With* method calls this
    /// constructor with all nineteen values. A new field therefore has to be added here, to every
    /// With* call, to Equals and to the serializer.
    /// </summary>
    public WaterfallFlexPlotDefinition(PlotDefinitionKey key,
        IColorSchemePointer colorKey, IColorPointer borderColor,
        double borderThickness, ModableValue<ChartFlowDirection> waterfallDirection,
        ImmutableArray<ValueAxisSettings> valueAxisSettings, SeriesStructure series,
        ImmutableArray<IModifierAuxiliary> auxiliaries,
        ImmutableArray<IAuxiliaryShape> auxiliaryShapes, ModableValue<double, SizeSettingMode> width,
        ModableValue<Thickness> margin, StaticPlotStyle style,
        ChartDirection chartDirection,
        ICategoryAxisSettings categoryAxis, bool useSmoothLines,
        ImmutableHashSet<WaterfallConnectorDefinition> customConnectors,
        ImmutableHashSet<WaterfallConnectorDefinition> deletedConnectors,
        ImmutableHashSet<WaterfallSegmentKey> disabledGlue,
        ImmutableHashSet<WaterfallSegmentKey> forcedGravity
    )
    {
        Key = key;
        ColorKey = colorKey;
        BorderColor = borderColor;
        BorderThickness = borderThickness;
        // When the mode is Automatic, ApplyWaterfall ignores the stored Value and works out the
        // direction while building.
        WaterfallDirection = waterfallDirection;
        ValueAxisSettings = valueAxisSettings;
        Series = series;
        Auxiliaries = auxiliaries;
        AuxiliaryShapes = auxiliaryShapes;
        Width = width;
        Margin = margin;
        Style = style;
        ChartDirection = chartDirection;
        CategoryAxis = categoryAxis;
        UseSmoothLines = useSmoothLines;
        // The four sets hold edits made on this definition: connectors added, default connectors
        // removed, segments with glue turned off, and segments with gravity turned on.
        CustomConnectors = customConnectors;
        DeletedConnectors = deletedConnectors;
        DisabledGlue = disabledGlue;
        ForcedGravity = forcedGravity;
    }

    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }

    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }

    public PointDistribution AvailablePointDistributions
    {
        get { return c_availablePointDistributions; }
    }

    public IColorPointer BorderColor { get; }

    public double BorderThickness { get; }

    public ICategoryAxisSettings CategoryAxis { get; }

    public ChartDirection ChartDirection { get; }

    public IColorSchemePointer ColorKey { get; }

    public ImmutableHashSet<WaterfallConnectorDefinition> CustomConnectors { get; }

    public AxisType DefaultAxisType
    {
        get { return c_defaultAxisType; }
    }

    public PointDistribution DefaultPointDistribution
    {
        get { return c_defaultPointDistributions; }
    }

    /// <summary>
    /// CreateConnectorNodes leaves out any default connector that equals a member of this set,
    /// using the set's equality for WaterfallConnectorDefinition.
    /// </summary>
    public ImmutableHashSet<WaterfallConnectorDefinition> DeletedConnectors { get; }
    /// <summary>
    /// InjectWaterfallNodes turns glueing off for segments listed here and leaves it on for every
    /// other segment.
    /// </summary>
    public ImmutableHashSet<WaterfallSegmentKey> DisabledGlue { get; }
    /// <summary>
    /// Works the opposite way to DisabledGlue: gravity stays off unless the segment is listed here.
    /// </summary>
    public ImmutableHashSet<WaterfallSegmentKey> ForcedGravity { get; }

    /// <summary>
    /// A horizontal chart shows the Waterfall_H icon, and any other direction shows Waterfall.
    /// </summary>
    public AbstractIcons Icon => ChartDirection == ChartDirection.Horizontal ? AbstractIcons.Waterfall_H : AbstractIcons.Waterfall;

    /// <summary>
    /// Key is the only field that GetHashCode uses, and it also goes into every
    /// PlotDefinitionProducer this definition creates.
    /// </summary>
    public PlotDefinitionKey Key { get; }

    public ModableValue<Thickness> Margin { get; }

    /// <summary>
    /// CreateDefaultSeries builds this structure so that it matches ChartDirection: columns for
    /// vertical charts, rows for horizontal charts.
    /// </summary>
    public SeriesStructure Series { get; }

    public StaticPlotStyle Style { get; }

    /// <summary>
    /// Fixed at false for every instance, whatever the value axis settings hold.
    /// </summary>
    public bool SupportsMultipleAxis => false;
    public bool UseSmoothLines { get; }
    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

    public ModableValue<ChartFlowDirection> WaterfallDirection { get; }

    public ModableValue<double, SizeSettingMode> Width { get; }

    /// <summary>
    /// These explicit interface members forward to the public With* methods. Interface callers
    /// therefore also get a new WaterfallFlexPlotDefinition, typed as the interface.
    /// </summary>
    IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) => WithAuxiliaries(auxiliaries);

    IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) => WithAuxiliaryShapes(auxiliaryShapes);

    IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(
        ICategoryAxisSettings categoryAxis) => WithCategoryAxis(categoryAxis);

    IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey) => WithColorKey(colorKey);

    IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key) => WithKey(key);

    IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series) => WithSeries(series);

    IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style) => WithStyle(style);

    ILinePlotDefinition ILinePlotDefinition.WithUseSmoothLines(bool useSmoothLines) => WithUseSmoothLines(useSmoothLines);

    IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) =>
        WithValueAxisSettings(valueAxisSettings);

    /// <summary>
    /// Switches on the kind that GetPlotKindForSeries gave the plot. Only the LinePlot path uses
    /// categoryNodeSelector. The waterfall path builds its own category selector and uses the
    /// snapshot and the chart node for its connectors.
    /// </summary>
    public ISyntaxPackage ApplyPlot(ISyntaxPackage package, PlotDefinitionProducer producer,
        ISyntaxNodeSelector chartNodeSelector, GeneratedPlot plot, Snapshot snapshot,
        InjectionMode injectionMode, PlotConfiguration plotConfiguration, AnnotationTypeSelector<PlotCategoryAnnotation> categoryNodeSelector)
    {
        // Any kind other than LinePlot or WaterfallFlex returns the package unchanged, with no
        // node added.
        return plot.PlotKind switch
        {
            PlotKind.LinePlot => ApplyLine(package, producer, categoryNodeSelector, injectionMode, plot, plotConfiguration),
            PlotKind.WaterfallFlex => ApplyWaterfall(package, producer, chartNodeSelector, plot, snapshot, injectionMode, plotConfiguration),
            _ => package
        };
    }

    /// <summary>
    /// Always throws NotSupportedException. The message points callers to ApplyWithStructure, which
    /// takes the snapshot and chart selector that this signature lacks.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner,
        PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector,
        InjectionMode injectionMode) =>
                throw new NotSupportedException("Use the ApplyWithStructure() method instead.");

    /// <summary>
    /// Builds one waterfall plot in a fixed order: plot node, calculation and z-order, bar size,
    /// axis clipping, stacklets for each series, connectors, margin, then auxiliaries. Later steps
    /// reach the plot node through plotNodeSelector, so that node has to be injected first.
    /// </summary>
    public ISyntaxPackage ApplyWaterfall(ISyntaxPackage package, PlotDefinitionProducer producer,
        ISyntaxNodeSelector chartNodeSelector, GeneratedPlot plot, Snapshot snapshot,
        InjectionMode injectionMode, PlotConfiguration plotConfiguration)
    {

        // A plot with no series adds nothing at all: no plot node, no stacklets and no connectors.
        if (plot.Series.IsEmpty)
        {
            return package; //Nothing to draw
        }

        // The value axis type is always Normal on this path, whatever c_defaultAxisType holds.
        var valueAxis = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis,
            AxisType.Normal,
            true);

        // Any mode other than Automatic passes the stored direction. Automatic gives null: the
        // annotation receives null, and InjectConnectors replaces null with the direction it works
        // out.
        var waterfallDirection = WaterfallDirection.Mode != SettingMode.Automatic ? WaterfallDirection.Value : default(ChartFlowDirection?);

        //Add waterfall annotation
        var annotation = new WaterfallFlexPlotSyntaxAnnotation(producer, ChartDirection, waterfallDirection, valueAxis, plotConfiguration);

        // The plot node goes in relative to category annotation nodes, using the caller's mode. In
        // ApplyWithStructure the first generated plot replaces and later plots append.
        var categorySelector = new AnnotationTypeSelector<PlotCategoryAnnotation>();
        var plotNode = new SyntaxNode(annotation);
        package = package.InjectNode(plotNode, categorySelector, injectionMode);
        // An exact selector pins the later property and child injections to this one plot node,
        // rather than to every waterfall node in the package.
        var plotNodeSelector = new ExactNodeSelector(plotNode);

        package = package.SetCalculation(WaterfallDataGlobalCalculation.Instance, plotNodeSelector);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);

        //Size
        package = ApplySizeToBar(package, plotNodeSelector);

        //Axis clipping
        package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, producer, plotNodeSelector, plot.ValueAxis);

        //Series
        var fullSelector = new PlotCrossSelector(
            producer.PlotDefinitionKey,
            annotation.PlotKind,
            valueAxis.ValueAxisKey);

        // Each series gets its stacklets under every visible category, plus one full series node
        // that is matched by definition key, plot kind and value axis.
        foreach (var series in plot.Series)
        {
            package = InjectWaterfallNodes(package, producer, plotNodeSelector, series, snapshot.Categories);
            package = PlotDefinitionResources.InjectFullSeriesNode(package, producer, fullSelector, series);
        }

        //Connectors
        package = InjectConnectors(package, producer, chartNodeSelector, plot.Series, snapshot, ChartDirection, waterfallDirection);

        //Margin
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value,
                plotNodeSelector, PropertyOrigin.StaticFormatting);
        }

        //Auxiliary
        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries,
            AuxiliaryShapes, producer, annotation, plotNodeSelector,
            Style, false, true);


        return package;
    }

    /// <summary>
    /// Wraps every connector node in a single collection node. That node is appended under the
    /// chart node, not under the plot node.
    /// </summary>
    private ISyntaxPackage InjectConnectors(ISyntaxPackage package,
        PlotDefinitionProducer producer,
        ISyntaxNodeSelector chartNodeSelector,
        ImmutableArray<GeneratedSeries> series,
        Snapshot snapshot, ChartDirection chartDirection,
        ChartFlowDirection? flowDirection)
    {
        var connectorsCollectionAnnotation = new WaterfallConnectorCollectionAnnotation(producer);

        // A manual direction is used as given. Otherwise WaterfallFlexPlotHarvestModule works out
        // the direction from the chart direction and the package built so far.
        var connectorsCollectionNodes = CreateConnectorNodes(series, snapshot, producer, flowDirection ?? ((WaterfallFlexPlotHarvestModule.GetFlowDirection(chartDirection, package))));
        // ToImmutableList runs the lazy CreateConnectorNodes sequence once, so every category
        // lookup happens here.
        var connectorsNode = new SyntaxNode(connectorsCollectionAnnotation, connectorsCollectionNodes.ToImmutableList());
        // Always appends, so each waterfall plot adds its own connector collection next to any
        // that are already under the chart node.
        return package.InjectNode(connectorsNode, chartNodeSelector, InjectionMode.Append);
    }

    /// <summary>
    /// Injects either default or an existing override waterfall connector for this category
    /// </summary>
    private ISyntaxPackage InjectWaterfallNodes(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector plotNodeSelector,
        GeneratedSeries series, ChartCategoryStructureResult categories)
    {
        // Hidden categories get no stacklet. When no category is visible, the package is returned
        // as it was and no fill color is set either.
        var visibleCategories = categories.VisibleCategories().ToImmutableArray();
        if (visibleCategories.Length == 0) { return package; }

        //Add series node to catgories (waterfall strackets)
        var plotStackletAnnotation = new PlotSeriesGraphicsAnnotation(owner);
        // One PlotSeriesGraphicsAnnotation node is created here and given as the child of each
        // stacklet node below. ApplySizeToBar sizes the nodes of this annotation type.
        var categoryNode = new SyntaxNode(plotStackletAnnotation);

        //Waterfall stackets
        var categoryKeys = visibleCategories.Select(category => category.StructureKey);
        // With visible categories A and B, the series gets two stacklet nodes. Each one is
        // appended under nodes that are both inside the plot node and descended from that
        // category.
        foreach (var categoryKey in categoryKeys)
        {
            //Add node to all categories
            var categorySelector = new AllSelector(plotNodeSelector, new DescendantOfCategorySelector(categoryKey));
            // A segment is identified by category and series together, and that pair is the key
            // the glue and gravity sets use.
            var segmentKey = new WaterfallSegmentKey(categoryKey, series.Key);

            // Glue is on by default and gravity is off, and only listed segments differ. Empty
            // sets therefore give glue on and gravity off for every segment.
            bool enableGlueing = !DisabledGlue.Contains(segmentKey);
            bool enableGravity = ForcedGravity.Contains(segmentKey);

            var waterfallAnnotation = new WaterfallPlotStackletAnnotation(series.Key, owner,
                series.DataPointer, enableGlueing, enableGravity);

            // The shared graphics node from above becomes this stacklet's child, so every
            // category's stacklet has the same annotation type underneath it.
            var seriesNode = new SyntaxNode(waterfallAnnotation, categoryNode);

            package = package.InjectNode(seriesNode, categorySelector, InjectionMode.Append);
        }

        //Fill color
        var selector = new SpesificSeriesSelector(series.Key);
        package = package.SetProperty<FillProperty, Color>(
            series.ColorKeyBrush, selector,
            new NotificationTrace(owner,
                "Failed to get the color referenced"));

        return package;
    }

    /// <summary>
    /// Creates the connector definitions based on the categories and their series
    /// </summary>
    private IEnumerable<SyntaxNode> CreateConnectorNodes(ImmutableArray<GeneratedSeries> seriesPackage, Snapshot snapshot,
        PlotDefinitionProducer producer, ChartFlowDirection chartFlowDirection)
    {
        // Lazily yields, for each visible category in order, its default connector and then its
        // custom connectors. The connector order therefore follows category order.
        var visibleCategories = snapshot.Categories.VisibleCategories();
        foreach (var category in visibleCategories)
        {
            // Null for the first category in flow order, because nothing comes before it to
            // connect from.
            var defaultConnector = TryCreateDefaultConnector(snapshot, category.StructureKey, seriesPackage, chartFlowDirection);

            // A default connector is dropped only when it equals a member of DeletedConnectors.
            // Custom connectors are never filtered by that set.
            if (defaultConnector is not null && !DeletedConnectors.Contains(defaultConnector))
            {
                var annotation = new WaterfallConnectorAnnotation(producer, defaultConnector);
                yield return new(annotation);
            }

            // Custom connectors come after the default one for the same category, whether or not a
            // default was yielded.
            foreach (var node in CreateConnectorNodes(category, producer))
            {
                yield return node;
            }
        }
    }

    /// <summary>
    /// Creates any user defined connectors inside of this category
    /// </summary>
    private IEnumerable<SyntaxNode> CreateConnectorNodes(ChartCategoryDefinitionResult category, PlotDefinitionProducer producer)
    {
        // Custom connectors are grouped by their Left category. Each one is yielded once, when its
        // source category is visited, and a connector whose source category is hidden is never
        // yielded.
        var connectors = GetCustomConnectors(category.StructureKey);
        foreach (var connector in connectors)
        {
            var anno = new WaterfallConnectorAnnotation(producer, connector);
            yield return new SyntaxNode(anno);
        }
    }

    /// <summary>
    /// Creates a single default value axis with a new key from the generator.
    /// </summary>
    private static ImmutableArray<ValueAxisSettings> CreateDefaultAxis(ChartDirection chartDirection, IUniqueKeyGenerator<ValueAxisKey> keyGenerator)
    {
        var defaultAxis = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(chartDirection, false).WithKey(keyGenerator.GetNext());
        // A horizontal chart puts its only axis at the top, while a vertical chart keeps the
        // position that CreateDefault gave it.
        return chartDirection == ChartDirection.Horizontal ? [defaultAxis.WithPosition(Position.Top)] : [defaultAxis];
    }

    /// <summary>
    /// Creates a connector as if this category is structured as default
    /// </summary>
    private static WaterfallConnectorDefinition CreateDefaultConnector(StructureDimensionKey fromCategoryKey,
        StructureDimensionKey toCategoryKey, int previousCategoryIndex, int currentCategoryIndex)
    {
        // A default connector runs from the net point of the source stack to the base point of the
        // target stack.
        var left = new WaterfallAtStackNet(fromCategoryKey);
        var right = new WaterfallAtStackBase(toCategoryKey);

        return WaterfallConnectorDefinition.Create(left, previousCategoryIndex, right, currentCategoryIndex);
    }

    private static SeriesStructure CreateDefaultSeries(ChartDirection chartDirection)
    {
        // A vertical chart takes its series from columns and a horizontal chart from rows. Any
        // other direction throws NotSupportedException.
        return chartDirection switch
        {
            ChartDirection.Vertical => SeriesStructure.Create(DimensionDirection.Column),
            ChartDirection.Horizontal => SeriesStructure.Create(DimensionDirection.Row),
            _ => throw new NotSupportedException($"{nameof(ChartDirection)}: {chartDirection} not supported")
        };
    }

    /// <summary>
    /// Iterate back until we find a category that has any non-empty series cells in it.
    /// </summary>
    private static int FindPreviousCategoryWithValuesIndex(int currentIndex, Snapshot snapshot, ImmutableArray<ChartCategoryDefinitionResult> visibleCategories, ImmutableArray<GeneratedSeries> seriesPackage, bool isLeftToRight)
    {
        // Left to right, earlier categories sit at lower indexes, so the scan walks down. Right to
        // left it walks up. Example: left to right, current index 3, category 2 with no values and
        // category 1 holding a number gives 1.
        if (isLeftToRight)
        {
            for (var prevCategoryIndex = currentIndex - 1; prevCategoryIndex >= 0; prevCategoryIndex--)
            {
                var prevCategoryDataKey = visibleCategories[prevCategoryIndex].DataKey;
                // A category counts when any series has a number or a sum token in its cell. Other
                // content, or an empty series list, does not count.
                var hasCell = seriesPackage.Any(x => CellHasValue(snapshot, prevCategoryDataKey, x));
                if (hasCell) { return prevCategoryIndex; }
            }
        }
        else
        {
            // Mirrors the left-to-right loop: with five categories, current index 1, the scan
            // checks 2, 3 and 4 in that order.
            for (var prevCategoryIndex = currentIndex + 1; prevCategoryIndex < visibleCategories.Length; prevCategoryIndex++)
            {
                var prevCategoryDataKey = visibleCategories[prevCategoryIndex].DataKey;
                var hasCell = seriesPackage.Any(x => CellHasValue(snapshot, prevCategoryDataKey, x));
                if (hasCell) { return prevCategoryIndex; }
            }
        }

        // When no earlier category has values the search falls back to the first category in
        // flow order: index 0 for left-to-right, the last index for right-to-left.
        return isLeftToRight ? 0 : visibleCategories.Length - 1;
    }

    /// <summary>
    /// A cell has a value when it holds exactly one NumberRun inline or the sum token. A series
    /// without a PartialDataPointer never counts.
    /// </summary>
    private static bool CellHasValue(Snapshot snapshot, DataDimensionKey categoryDataKey, GeneratedSeries series)
    {
        var dataKey = (series.DataPointer as PartialDataPointer)?.DataKey;
        // A data pointer of any other type has no data key here, so the series is treated as
        // having no value.
        if (dataKey == null) { return false; }

        var cell = snapshot.DataDimensionKeysToCell(categoryDataKey, dataKey.Value);

        // Only a cell with a single number run counts as a plain value, so mixed inline content
        // falls through to the sum token check.
        if (cell.Content.IsSingleInline<NumberRun>(out _))
        {
            return true;
        }

        return WaterfallPlotModule.IsSumToken(cell.Content);
    }

    private IEnumerable<WaterfallConnectorDefinition> GetCustomConnectors(StructureDimensionKey sourceCategory)
    {
        // Matches on the connector's source category only, so a connector's target can be
        // anywhere.
        return CustomConnectors.Where(x => x.Left.CategoryKey == sourceCategory);
    }

    /// <summary>
    /// Linear search by structure key that returns -1 when the key is absent. In left-to-right
    /// flow, TryCreateDefaultConnector treats -1 the same way as index 0.
    /// </summary>
    private static int IndexOfCategoryKey(ImmutableArray<ChartCategoryDefinitionResult> source, StructureDimensionKey categoryKey)
    {
        for (var i = 0; i < source.Length; i++)
        {
            if (source[i].StructureKey == categoryKey) { return i; }
        }

        return -1;
    }

    /// <summary>
    /// Returns a connector that connect the total stracklets.
    /// Returns NULL if this series is not proper total series.
    /// </summary>
    private static WaterfallConnectorDefinition? TryCalculateTotalConnector(
        StructureDimensionKey toCategoryKey,
        GeneratedSeries series, Snapshot snapshot,
        StructureDimensionKey fromCategoryKey, int previousCategoryIndex, int currentCategoryIndex,
        DataDimensionKey categoryDataKey)
    {
        //Is this a total series?
        if (!IsTotalSegment(categoryDataKey, series, snapshot)) { return null; }

        // A total cell links net to net, so this connector runs from the previous stack's net
        // point to the total's net point rather than to its base.
        var left = new WaterfallAtStackNet(fromCategoryKey);
        var right = new WaterfallAtStackNet(toCategoryKey);
        return WaterfallConnectorDefinition.Create(left, previousCategoryIndex, right, currentCategoryIndex);
    }

    /// <summary>
    /// Builds the connector that ends at categoryKey. Left to right, index 0 (or -1 for a missing
    /// key) returns null. Right to left, the last index returns null, because those categories
    /// start the flow.
    /// </summary>
    private static WaterfallConnectorDefinition? TryCreateDefaultConnector(Snapshot snapshot, StructureDimensionKey categoryKey,
        ImmutableArray<GeneratedSeries> seriesPackage,
        ChartFlowDirection flowDirection)
    {
        // The visible list is rebuilt on every call, and CreateConnectorNodes makes one call per
        // category.
        var visibleCategories = snapshot.Categories.VisibleCategories().ToImmutableArray();
        var index = IndexOfCategoryKey(visibleCategories, categoryKey);
        var isLeftToRight = flowDirection == ChartFlowDirection.LeftToRight;

        if (isLeftToRight && index <= 0) { return default; }
        if (!isLeftToRight && index >= (visibleCategories.Length - 1)) { return default; }

        var categoryDataKey = visibleCategories[index].DataKey;

        // Categories with no values in between are skipped, so the connector spans the gap. If no
        // earlier category has values, the first category in flow order is used even when it is
        // empty.
        var prevCategoryIndex = FindPreviousCategoryWithValuesIndex(index, snapshot, visibleCategories, seriesPackage, isLeftToRight);
        var prevCategoryKey = visibleCategories[prevCategoryIndex].StructureKey;
        var categoryResult = visibleCategories[index];

        //Is this a total plot with total series/segments?
        foreach (GeneratedSeries series in seriesPackage)
        {
            // The first series whose cell in this category is a sum token decides the result.
            // Example, left to right: Start, Q1, Q2, Total, with a sum token in Total, gives
            // net(Q2) to net(Total), while Q2 itself gets net(Q1) to base(Q2).
            var total = TryCalculateTotalConnector(categoryResult.StructureKey, series, snapshot, prevCategoryKey, prevCategoryIndex, index, categoryDataKey);
            if (total != null) { return total; }
        }

        //Nope. Default then
        return CreateDefaultConnector(prevCategoryKey, categoryKey, prevCategoryIndex, index);
    }

    /// <summary>
    /// Checks if the cell contains the total token.
    /// </summary>
    private static bool IsTotalSegment(DataDimensionKey categoryDataKey, GeneratedSeries series,
        Snapshot snapshot)
    {
        // Uses the same data key rule as CellHasValue, but only the sum token counts here; a plain
        // number does not make a total.
        var dataKey = (series.DataPointer as PartialDataPointer)?.DataKey;
        if (dataKey == null) { return false; }

        var cell = snapshot.DataDimensionKeysToCell(categoryDataKey, dataKey.Value);
        return WaterfallPlotModule.IsSumToken(cell.Content);
    }

    /// <summary>
    /// Entry point for the whole definition. Every node is made under one producer, so later
    /// selectors can filter by that producer. The steps run in this order: style properties, plots,
    /// value axes, slave axes, category axis and labels, gridlines, static style, then a stack
    /// index bump.
    /// </summary>
    internal ISyntaxPackage ApplyWithStructure(ISyntaxPackage package, ChartObject source,
        Snapshot snapshot, PlotConfiguration plotConfiguration,
        ISyntaxNodeSelector chartNodeSelector)
    {
        //Create our producer
        var producer = new PlotDefinitionProducer(Key, source);
        var self = this;

        //When we are stored as default, we change our own style, not the plot style
        package = PlotDefinitionResources.ApplyProperties(package, producer, self.Style);

        // GeneratePlots receives GetPlotKindForSeries, and the PlotKind on each returned plot is
        // what ApplyPlot switches on.
        var generationPackage = GeneratePlots(this, GetPlotKindForSeries);

        //We gave an infinite stack index for the chart element, in order to space generated plots
        //The styles applied to the plot definition itself.. gets a normal stack index number
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, new AllSelector(new AnnotationTypeSelector<IPlotSyntaxAnnotation>(), new ProducerSelector(producer)));

        //Create the nodes for every plot
        var categoryAnnotationSelector = new AnnotationTypeSelector<PlotCategoryAnnotation>();

        //First node is always a category.
        //The rest are series.
        foreach (var (series, injectionMode) in generationPackage.Plots.Select((x, i) => (x, i == 0 ? InjectionMode.Replace : InjectionMode.Append)))
        {
            // The transformer runs over the whole package before each plot is applied, set up with
            // that plot's kind and value axis.
            var crossNodeTransformer = new CrossNodeTransformer(producer, producer.PlotDefinitionKey,
                series.PlotKind, self.ChartDirection,
                series.ValueAxis.Key, plotConfiguration);
            package = package.Transform(crossNodeTransformer, AllSelector.Empty);

            package = self.ApplyPlot(package, producer, chartNodeSelector, series,
                snapshot, injectionMode, plotConfiguration,
                categoryAnnotationSelector);
        }

        //Axis.. These are reused for different definitions, so we don't cache anything on us
        //Create master axis, even if no master plot definition uses it
        foreach (var axis in generationPackage.Plots.Select(x => x.ValueAxis).Distinct())
        {
            //First we create the axis container node
            package = ValueAxisNodeCreator.CreateValueAxisNode(package, producer, plotConfiguration, axis, axis);

            //Lets add the label nodes. This is also generated by the plot definition
            package = PlotDefinitionResources.InjectAxisLabelNodes(package,
                producer, plotConfiguration, axis, self.Style);
        }

        //Slave axis
        // We must call Distinct after ToImmutableDictionary in the generation of the plots,
        // since we change the CreationSettings.ValueAxisSettings within and the comparer does a dataEqual comparison
        //  otherwise axis with different creation will be mistakingly be the same, leading to .Single() later giving an exception
#pragma warning disable CA1860 //The issue raised by the rule is that this counts all items. This is not something we need nor want in this case
        foreach (var slavePlot in EnumerableEx.Distinct(generationPackage.Plots.Where(x => x.SlaveAxis != null), x => x.SlaveAxis!))
        {
            package = ValueAxisNodeCreator.CreateValueAxisNode(package, producer, plotConfiguration, slavePlot.SlaveAxis!, slavePlot.ValueAxis);
            package = PlotDefinitionResources.InjectAxisLabelNodes(package, producer,
                plotConfiguration, slavePlot.SlaveAxis!, self.Style);
        }
#pragma warning restore CA1860

        //Category axis
        var categoryAxisSettings = self.CategoryAxis;
        //Add the axis nodes
        package = PlotDefinitionResources.InjectCategoryAxisNodes(package, producer, generationPackage.CategoryAxisConfiguration, self.ChartDirection);

        package = PlotDefinitionResources.InjectCategoryLabelNodes(package, producer, categoryAxisSettings, plotNodeSelector: categoryAnnotationSelector, self.Style,
            self.Series.CategoryDimension, self.Series.Direction);

        //Add the gridlines (we need to use cross slego them)
        var gridlineSupport = GetGridlineSupport();
        // GetGridlineSupport reports both directions, so every waterfall definition gets both the
        // horizontal and the vertical gridline sets.
        if (gridlineSupport.Horizontal)
        {
            package = PlotDefinitionResources.InjectGridlineNodes(package, producer, ChartDirection.Horizontal);
        }

        if (gridlineSupport.Vertical)
        {
            package = PlotDefinitionResources.InjectGridlineNodes(package, producer, ChartDirection.Vertical);
        }

        package = PlotDefinitionResources.ApplyStaticPlotStyle(package, producer, self, GetSeriesLabelTypes());

        //A waterfall plot needs to be coooon at the top
        package = package.BumpStackIndex(10000);

        return package;
    }

    /// <summary>
    /// Compares field by field. Sets compare without regard to order, arrays compare element by
    /// element through IsSequenceDataEqual, and BorderThickness uses IsCloseTo, so tiny
    /// floating-point differences still count as equal.
    /// </summary>
    public bool Equals(WaterfallFlexPlotDefinition? other)
    {
        return ReferenceEquals(this, other) || (other != null &&
                                                Key == other.Key
                                                && Style.Equals(other.Style)
                                                && ColorKey.Equals(other.ColorKey)
                                                && ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings)
                                                && Series.IsDataEqual(other.Series)
                                                && Auxiliaries.IsSequenceDataEqual(other.Auxiliaries)
                                                && AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes)
                                                && BorderColor.Equals(other.BorderColor)
                                                && BorderThickness.IsCloseTo(other.BorderThickness)
                                                && Width.IsDataEqual(other.Width)
                                                && Margin.IsDataEqual(other.Margin)
                                                && WaterfallDirection.IsDataEqual(other.WaterfallDirection)
                                                && ChartDirection == other.ChartDirection
                                                && CategoryAxis.IsDataEqual(other.CategoryAxis)
                                                && UseSmoothLines == other.UseSmoothLines
                                                && CustomConnectors.SetEquals(other.CustomConnectors)
                                                && DeletedConnectors.SetEquals(other.DeletedConnectors)
                                                && DisabledGlue.SetEquals(other.DisabledGlue)
                                                && ForcedGravity.SetEquals(other.ForcedGravity));
    }


    public override bool Equals(object? obj)
    {
        // Any object that is not a WaterfallFlexPlotDefinition becomes null here, and the typed
        // Equals returns false for null.
        return Equals(obj as WaterfallFlexPlotDefinition);
    }

    public override int GetHashCode()
    {
        // Only Key is hashed. Equal definitions always share a Key, so this agrees with Equals,
        // and definitions that differ only in other fields get the same hash.
        return HashCode.Combine(Key);
    }

    /// <summary>
    /// Yields the color scheme's resource key when ColorKey points into resources, and yields
    /// nothing otherwise.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        if (ColorKey is IResourceColorSchemePointer resource)
        {
            yield return resource.Key;
        }
    }

    public bool IsDataEqual(IPlotDefinition? other)
    {
        // The type test makes every other IPlotDefinition kind compare unequal before Equals runs
        // its cast.
        return other is WaterfallFlexPlotDefinition && Equals(other);
    }

    /// <summary>
    /// Each With* method copies every other field unchanged into a new instance. The immutable sets
    /// and arrays are shared between the old and new objects rather than rebuilt.
    /// </summary>
    public WaterfallFlexPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> updated)
    {
        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, updated, AuxiliaryShapes, Width, Margin, Style, ChartDirection,
            CategoryAxis, UseSmoothLines, CustomConnectors,
            DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithAuxiliaryShapes(
        ImmutableArray<IAuxiliaryShape> updated)
    {
        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, updated, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithBorderColor(IColorPointer updated)
    {
        return new(
            Key, ColorKey, updated, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithBorderThickness(double updated)
    {
        return new(
            Key, ColorKey, BorderColor, updated,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithCategoryAxis(ICategoryAxisSettings updated)
    {
        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, updated,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    /// <summary>
    /// Replaces WaterfallDirection, even though the method's name differs from that property's
    /// name.
    /// </summary>
    public WaterfallFlexPlotDefinition WithChartFlowDirection(ModableValue<ChartFlowDirection> updated)
    {
        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            updated, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithColorKey(IColorSchemePointer updated)
    {
        return new(
            Key, updated, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithCustomConnectors(
        ImmutableHashSet<WaterfallConnectorDefinition> updated)
    {
        // Passing the same set instance returns this object unchanged. A different set with equal
        // contents still produces a new copy.
        if (ReferenceEquals(updated, CustomConnectors)) { return this; }

        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, updated, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithDeletedConnectors(
        ImmutableHashSet<WaterfallConnectorDefinition> updated)
    {
        // Same shortcut as WithCustomConnectors: only the identical set instance skips the copy.
        if (ReferenceEquals(updated, DeletedConnectors)) { return this; }

        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, updated, DisabledGlue, ForcedGravity);
    }

    /// <summary>
    /// Unlike the two connector methods, this always returns a new instance, even when given the
    /// same set.
    /// </summary>
    public WaterfallFlexPlotDefinition WithDisabledGlue(ImmutableHashSet<WaterfallSegmentKey> updated) =>
        new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, updated, ForcedGravity);

    public WaterfallFlexPlotDefinition WithForcedGravity(ImmutableHashSet<WaterfallSegmentKey> updated) =>
        new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, updated);

    public WaterfallFlexPlotDefinition WithKey(PlotDefinitionKey updated)
    {
        return new(
            updated, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithMargin(ModableValue<Thickness> updated)
    {
        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, updated,
            Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithSeries(SeriesStructure updated)
    {
        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings, updated,
            Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithStyle(StaticPlotStyle updated)
    {
        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width, Margin, updated, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithUseSmoothLines(bool updated)
    {
        return new(
            Key, ColorKey, BorderColor, BorderThickness,
        WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, Width,
            Margin, Style, ChartDirection, CategoryAxis,
            updated, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithValueAxisSettings(
        ImmutableArray<ValueAxisSettings> updated)
    {
        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, updated, Series,
            Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    public WaterfallFlexPlotDefinition WithWidth(ModableValue<double, SizeSettingMode> updated)
    {
        return new(
            Key, ColorKey, BorderColor, BorderThickness,
            WaterfallDirection, ValueAxisSettings,
            Series, Auxiliaries, AuxiliaryShapes, updated, Margin, Style, ChartDirection, CategoryAxis,
            UseSmoothLines, CustomConnectors, DeletedConnectors, DisabledGlue, ForcedGravity);
    }

    /// <summary>
    /// Line path for series combined as lines. It builds a plain line plot node with the
    /// smooth-line setting, auxiliaries, axis clipping and series nodes, but no bar sizing,
    /// waterfall calculation or connectors.
    /// </summary>
    private ISyntaxPackage ApplyLine(ISyntaxPackage package, PlotDefinitionProducer owner,
        ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode, GeneratedPlot plot, PlotConfiguration plotConfiguration)
    {
        if (plot.Series.IsEmpty)
        {
            return package; //Nothing to draw
        }

        var settings = ImmutableDictionary.CreateBuilder<string, object>();
        // UseSmoothLines reaches the plot node as a keyed entry in the annotation's settings
        // dictionary.
        settings.Add("Attribute_Smooth_Line", UseSmoothLines);

        //Create plot node
        var valueAxis = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, c_defaultAxisType, true);
        // The line plot keeps this definition's ChartDirection and uses c_defaultAxisType for its
        // axis.
        var annotation = new PlotSyntaxAnnotation(owner,
            PlotKind.LinePlot,
            ChartDirection,
            valueAxis,
            settings.ToImmutableDictionary(), plotConfiguration);
        var plotNode = new SyntaxNode(annotation);

        package = package.InjectNode(plotNode, nodeSelector, injectionMode);
        // Like the waterfall path, later properties and child nodes target only this plot node.
        var plotNodeSelector = new ExactNodeSelector(plotNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);

        //Auxiliary
        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, owner, annotation, plotNodeSelector, Style, false, false);

        //Axis clipping
        package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector, plot.ValueAxis);

        //Series
        var fullSelector = new PlotCrossSelector(
            owner.PlotDefinitionKey,
            annotation.PlotKind,
            valueAxis.ValueAxisKey);

        // Each series gets a line node under this plot, plus a full series node matched by
        // definition key, kind and axis.
        foreach (var series in plot.Series)
        {
            package = PlotDefinitionResources.InjectLineSeriesNode(package,
                owner, plotNodeSelector, series);

            package = PlotDefinitionResources.InjectFullSeriesNode(package,
                owner, fullSelector,
                series);
        }

        //Margin
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector, PropertyOrigin.StaticFormatting);
        }

        return package;
    }

    //The maximum for waterfall is a set size (manual is advisable). Previous we had a cap that followed the axis (BarEdges) but removed it, as the user wants control over this in this case.
    private ISyntaxPackage ApplySizeToBar(ISyntaxPackage package, ExactNodeSelector plotNodeSelector)
    {
        // Inherit mode leaves sizing alone. Any other mode writes a static size onto the series
        // graphics nodes inside this plot.
        if (Width.Mode == SizeSettingMode.Inherit) { return package; }

        // Targets only PlotSeriesGraphicsAnnotation nodes below this plot node, so other plots'
        // bars keep their own size.
        var selector = new AllSelector(new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(), new DescendantsOfSelector(plotNodeSelector));
        var length = ModableLength.FromModableValue(Width);
        // A vertical chart sets HeightProperty and a horizontal chart sets WidthProperty. Any
        // other direction sets nothing.
        switch (ChartDirection)
        {
            case ChartDirection.Vertical:
                package = package.SetProperty<HeightProperty, ModableLength>(length, selector, PropertyOrigin.StaticFormatting);
                break;
            case ChartDirection.Horizontal:
                package = package.SetProperty<WidthProperty, ModableLength>(length, selector, PropertyOrigin.StaticFormatting);
                break;
        }

        return package;
    }

    /// <summary>
    /// Registers each field under a fixed numeric id. The ids identify members in stored data, so
    /// existing members have to keep their numbers.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<WaterfallFlexPlotDefinition>
    {
        protected override void Configure()
        {
            base.SkipConstructor = true;
            base.RegisterMember<PlotDefinitionKey>(0U, "Key");
            base.RegisterMember<SeriesStructure>(1U, "Series");

            //Chart plot
            base.RegisterMember<ChartDirection>(2U, "ChartDirection");
            base.RegisterMember<ICategoryAxisSettings>(3U, "CategoryAxis");
            base.RegisterMember<ImmutableArray<ValueAxisSettings>>(4U, "ValueAxisSettings");
            base.RegisterMember<ModableValue<double, SizeSettingMode>>(5U, "Width");
            base.RegisterMember<ModableValue<Thickness>>(6U, "Margin");

            //Waterfall
            base.RegisterMember<double>(7U, "BorderThickness");
            base.RegisterMember<IColorPointer>(8U, "BorderColor");
            base.RegisterMember<IColorSchemePointer>(9U, "ColorKey");
            base.RegisterMember<StaticPlotStyle>(10U, nameof(Style));
            base.RegisterMember<ImmutableArray<IModifierAuxiliary>>(11U, "Auxiliaries");
            base.RegisterMember<ImmutableHashSet<WaterfallConnectorDefinition>>(12U, "CustomConnectors");
            base.RegisterMember<ImmutableHashSet<WaterfallConnectorDefinition>>(13U, "DeletedConnectors");
            // Ids 14 to 16 continue the block that starts at 0, and each id is used only once.
            base.RegisterMember<ImmutableHashSet<WaterfallSegmentKey>>(14u, "DisabledGlue");
            base.RegisterMember<ImmutableHashSet<WaterfallSegmentKey>>(15u, "ForcedGravity");
            base.RegisterMember<ImmutableArray<IAuxiliaryShape>>(16u, "AuxiliaryShapes");

            // Ids 101 and 102 sit apart from the 0 to 16 block used by the other fields.
            base.RegisterMember<bool>(101U, nameof(UseSmoothLines));

            //WaterfallFlex
            base.RegisterMember<ModableValue<ChartFlowDirection>>(102u, "WaterfallDirection");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Passes the ids of Auxiliaries (11), AuxiliaryShapes (16) and Style (10), so the
            // migrator works on those three stored members.
            AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(
                auxField: 11u,
                auxShapeField: 16u,
                styleField: 10U,
                ref message);
        }
    }
}
