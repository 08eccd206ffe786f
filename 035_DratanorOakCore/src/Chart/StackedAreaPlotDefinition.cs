/*
 * Holds an immutable stacked-area plot configuration, writes it into an ISyntaxPackage as nodes
 * and properties, and includes a versioned serializer for it. Apply builds one
 * PlotDefinitionProducer from Key and the owner, sets the marker styles, and then passes this
 * definition to PlotGenerationModule.InjectStandardPlot. ApplyPlot forwards to ApplyArea, which
 * injects the plot node, axis clipping, auxiliaries and per-series nodes. Each change goes through
 * a With* method that returns a new instance, so an existing definition is never altered. The
 * nested Serializer rebuilds current members from legacy member ids in Migrate, and later steps
 * there read values that earlier steps wrote.
 */
namespace Dratanor.Oak.Core.Chart;

using System;
using System.Collections.Immutable;
using System.Linq;
using System.Collections.Generic;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using global::Grunt.Chromatics;
using Dratanor.Serialization.Composites;
using IMessage = Dratanor.Serialization.Composites.IMessage;

/// <summary>
/// Stacked-area plot definition whose state is fixed at construction. Reference-type arguments
/// other than key are null-checked in the property initialisers, so a null color key, margin,
/// marker color, series, category axis or style throws ArgumentNullException. The ImmutableArray
/// arguments are structs and are stored as given.
/// </summary>
public sealed class StackedAreaPlotDefinition(
    PlotDefinitionKey key,
    IColorSchemePointer colorKey,
    ImmutableArray<ValueAxisSettings> valueAxisSettings,
    SeriesStructure series,
    ImmutableArray<IModifierAuxiliary> auxiliaries,
    ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
    MarkerKind markerKind,
    uint markerSize,
    IColorPointer markerColor,
    ModableValue<Thickness> margin,
    ChartDirection chartDirection,
    ICategoryAxisSettings categoryAxis,
    StaticPlotStyle style) : IStandardPlotDefinition, IStaticStylePlotDefinition, IPlotDefinitionWithCategoryAxis,
    IEquatable<StackedAreaPlotDefinition> {
    /// <summary>
    /// Flags value that combines Center and Extended. It is exposed through
    /// AvailablePointDistributions and is also the available set in the category axis default used
    /// by Migrate.
    /// </summary>
    private const PointDistribution c_availablePointDistributions =
        PointDistribution.Center | PointDistribution.Extended;

    /// <summary>
    /// Extended is the starting point distribution for both new instances and migrated data without
    /// a category axis.
    /// </summary>
    private const PointDistribution c_defaultPointDistributions = PointDistribution.Extended;

    private const AxisType c_defaultAxisType = AxisType.Normal;

    /// <summary>
    /// Mid-grey marker color that Create uses for every new definition.
    /// </summary>
    private static readonly ColorPointer s_defaultColor = ColorPointer.FromRgb(70, 70, 70);

    private const MarkerKind c_markerKindDefault = MarkerKind.None;

    /// <summary>
    /// Marker size in the units later passed to ModableLength.Absolute. The same value is used for
    /// both width and height.
    /// </summary>
    private const uint c_markerSizeDefault = 4;

    /// <summary>
    /// Inherit-mode margin holding a value of 4. Create uses it, and Migrate falls back to it when
    /// neither the legacy nor the current margin member was stored.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(4);

    /// <summary>
    /// Factory that gives the single value axis a fresh key from the generator, so each created
    /// plot consumes one key. It pairs the horizontal direction with an empty row series structure.
    /// </summary>
    public static StackedAreaPlotDefinition CreateHorizontal(
        IColorSchemePointer colorKey,
        IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator) {
        var valueAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleHorizontal.WithKey(valueAxisKeyGenerator.GetNext());

        return Create(colorKey, ChartDirection.Horizontal, valueAxisSettings, SeriesStructure.EmptyRow);
    }

    /// <summary>
    /// Vertical counterpart of CreateHorizontal, using the InvisibleVertical axis preset and
    /// SeriesStructure.Empty in place of EmptyRow.
    /// </summary>
    public static StackedAreaPlotDefinition CreateVertical(
        IColorSchemePointer colorKey,
        IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator) {
        var valueAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleVertical.WithKey(valueAxisKeyGenerator.GetNext());

        return Create(colorKey, ChartDirection.Vertical, valueAxisSettings, SeriesStructure.Empty);
    }

    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; } = auxiliaries;

    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; } = auxiliaryShapes;

    public PointDistribution AvailablePointDistributions => c_availablePointDistributions;

    /// <summary>
    /// The throw expression runs during construction, so an instance can never hold a null category
    /// axis.
    /// </summary>
    public ICategoryAxisSettings CategoryAxis { get; } = categoryAxis ?? throw new ArgumentNullException(nameof(categoryAxis));

    public ChartDirection ChartDirection { get; } = chartDirection;

    public IColorSchemePointer ColorKey { get; } = colorKey ?? throw new ArgumentNullException(nameof(colorKey));

    public AxisType DefaultAxisType => c_defaultAxisType;

    public PointDistribution DefaultPointDistribution => c_defaultPointDistributions;

    public AbstractIcons Icon => AbstractIcons.StackedAreaPlot;

    public PlotDefinitionKey Key { get; } = key;

    public ModableValue<Thickness> Margin { get; } = margin ?? throw new ArgumentNullException(nameof(margin));

    public IColorPointer MarkerColor { get; } = markerColor ?? throw new ArgumentNullException(nameof(markerColor));

    public MarkerKind MarkerKind { get; } = markerKind;

    public uint MarkerSize { get; } = markerSize;

    public SeriesStructure Series { get; } = series ?? throw new ArgumentNullException(nameof(series));

    public StaticPlotStyle Style { get; } = style ?? throw new ArgumentNullException(nameof(style));

    /// <summary>
    /// Always false, so a stacked-area plot reports support for only one value axis.
    /// </summary>
    public bool SupportsMultipleAxis => false;

    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; } = valueAxisSettings;

    /// <summary>
    /// Adds one generated plot to the package and returns the new package, because ISyntaxPackage
    /// calls return a package that must be reassigned. An empty series list returns the input
    /// unchanged, so no plot node, clipping, auxiliaries or margin are added at all.
    /// </summary>
    private ISyntaxPackage ApplyArea(
        ISyntaxPackage package,
        PlotDefinitionProducer owner,
        ISyntaxNodeSelector nodeSelector,
        InjectionMode injectionMode,
        PlotGenerationModule.GeneratedPlot plot,
        PlotConfiguration plotConfiguration) {
        if (plot.Series.IsEmpty) {
            return package;
        }

        // The axis configuration comes from the generated plot's ValueAxis, not from this
        // definition's ValueAxisSettings. The same configuration feeds both the annotation and the
        // series cross selector.
        var valueAxisConfiguration = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis);
        var stackedPlotAnnotation = new StackedPlotSyntaxAnnotation(
            owner,
            PlotKind.AreaPlot,
            ChartDirection,
            valueAxisConfiguration,
            plotConfiguration);
        // Only this node is injected with the caller's selector and injection mode. Every later
        // step targets it through an ExactNodeSelector, so all children hang off this exact node.
        var plotNode = new SyntaxNode(stackedPlotAnnotation);

        package = package.InjectNode(plotNode, nodeSelector, injectionMode);

        var plotNodeSelector = new ExactNodeSelector(plotNode);

        package = ValueAxisNodeCreator
            .InjectAxisClippingNodes(package, owner, plotNodeSelector, plot.ValueAxis);

        package = PlotDefinitionResources
            .InjectAuxiliaryNodes(
                package,
                Auxiliaries,
                AuxiliaryShapes,
                owner,
                stackedPlotAnnotation,
                plotNodeSelector,
                Style);

        // Selects by plot definition key, area plot kind and value axis key. Full series nodes
        // therefore go wherever that combination matches, not only under plotNode.
        var seriesQuerySelector =
            new PlotCrossSelector(
                owner.PlotDefinitionKey,
                stackedPlotAnnotation.PlotKind,
                valueAxisConfiguration.ValueAxisKey);

        // Each series adds two nodes: a line series node under the plot node, and a full series
        // node placed through the cross selector. Series are processed in the order plot.Series
        // yields them.
        foreach (var series in plot.Series) {
            package = PlotDefinitionResources
                .InjectLineSeriesNode(package, owner, plotNodeSelector, series);

            package = PlotDefinitionResources
                .InjectFullSeriesNode(package, owner, seriesQuerySelector, series);
        }

        // The margin property is written only in Manual mode. In any other mode nothing is set
        // here, and the value stored in Margin is ignored.
        if (Margin.Mode == SettingMode.Manual) {
            package = package
                .SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector, PropertyOrigin.Modifier);
        }

        return package;
    }

    /// <summary>
    /// Writes the marker fill, kind and size as static formatting onto marker graphics annotations
    /// produced by plotOwner.
    /// </summary>
    private ISyntaxPackage ApplyLegacyStyles(
        ISyntaxPackage package,
        PlotDefinitionProducer plotOwner) {
        var plotSelector = new ProducerSelector(plotOwner);

        // Combines an annotation-type selector for PlotMarkerGraphicsAnnotation with the producer
        // selector. Markers from other plots with a different producer are therefore targeted
        // separately.
        var markerSelector = new AllSelector([
            new AnnotationTypeSelector<PlotMarkerGraphicsAnnotation>(),
            plotSelector
        ]);

        // The fill goes through a ColorPropertyValue. The FillProperty call below gets a
        // NotificationTrace in place of a bare origin, carrying the message used when the color
        // cannot be resolved.
        var markerColorValue = new ColorPropertyValue(MarkerColor, PropertyOrigin.StaticFormatting);

        // Width and height both take ModableLength.Absolute(MarkerSize), so markers are square.
        // With the default of 4, both sides are 4.
        return package
            .SetProperty<FillProperty, Color>(markerColorValue, markerSelector, new NotificationTrace(
                plotOwner, "Could not resolve the color"))
            .SetProperty<MarkerKindProperty, MarkerKind>(MarkerKind, markerSelector, PropertyOrigin.StaticFormatting)
            .SetProperty<WidthProperty, ModableLength>(ModableLength.Absolute(MarkerSize), markerSelector,
                PropertyOrigin.StaticFormatting)
            .SetProperty<HeightProperty, ModableLength>(ModableLength.Absolute(MarkerSize), markerSelector,
                PropertyOrigin.StaticFormatting);
    }

    /// <summary>
    /// Shared by the two public factories. Key is Empty, there are no auxiliaries or shapes, the
    /// marker kind is None, size 4, grey color and inherited margin. The category axis is built
    /// from the Extended distribution only.
    /// </summary>
    private static StackedAreaPlotDefinition Create(
        IColorSchemePointer colorKey,
        ChartDirection chartDirection,
        ValueAxisSettings valueAxisSettings,
        SeriesStructure series) {
        return new StackedAreaPlotDefinition(
            PlotDefinitionKey.Empty,
            colorKey,
            [valueAxisSettings],
            series,
            [],
            [],
            c_markerKindDefault,
            c_markerSizeDefault,
            s_defaultColor,
            s_defaultMargin,
            chartDirection,
            CategoryAxisSettings.Create(c_defaultPointDistributions),
            StaticPlotStyle.Empty
                .WithLabelPlacement(StaticCustomizationStack<ILabelPlacement>.Empty
                    .Push(new StaticCustomization<ILabelPlacement>(
                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                        LabelPlacementOutside.Instance))
                    .Push(new StaticCustomization<ILabelPlacement>(
                        new AllValueAxisLabelCustomizationTarget(),
                        AxisLabelPlacementOutside.All))
                    .Push(new StaticCustomization<ILabelPlacement>(
                        new AllCategoryLabelCustomizationTarget(),
                        AxisLabelPlacementOutside.All))
                    .Push(new StaticCustomization<ILabelPlacement>(
                        new AllAuxiliaryLabelCustomizationTarget(),
                        AuxiliaryLabelPlacementDefault.Instance)))
                .WithVisibility(
                    StaticCustomizationStack<bool>.Empty.Push(
                        new StaticCustomization<bool>(new AllValueAxisLabelCustomizationTarget(), false))));
    }

    /// <summary>
    /// Explicit interface members forward to the typed With* methods and return the concrete
    /// instance through the interface type.
    /// </summary>
    IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) => WithAuxiliaries(
        auxiliaries);

    IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) =>
        WithAuxiliaryShapes(auxiliaryShapes);

    IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(
        ICategoryAxisSettings categoryAxis) =>
        WithCategoryAxis(categoryAxis);

    IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey) => WithColorKey(colorKey);

    IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key) => WithKey(key);

    IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series) => WithSeries(series);

    IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) =>
        WithValueAxisSettings(valueAxisSettings);

    /// <summary>
    /// Public entry point that forwards to ApplyArea. Note that the two methods take plot and
    /// injectionMode in opposite orders.
    /// </summary>
    public ISyntaxPackage ApplyPlot(
        ISyntaxPackage package,
        PlotDefinitionProducer producer,
        ISyntaxNodeSelector nodeSelector,
        PlotGenerationModule.GeneratedPlot plot,
        InjectionMode injectionMode,
        PlotConfiguration plotConfiguration) =>
        ApplyArea(package, producer, nodeSelector, injectionMode, plot, plotConfiguration);

    /// <summary>
    /// The producer built here is passed both to ApplyLegacyStyles and to InjectStandardPlot, so
    /// the marker selector matches the producer that InjectStandardPlot receives. The marker styles
    /// are set first, and the result of each call feeds the next.
    /// </summary>
    public ISyntaxPackage Apply(
        ISyntaxPackage package,
        ISyntaxNodeProducer owner,
        PlotConfiguration plotConfiguration,
        ISyntaxNodeSelector nodeSelector,
        InjectionMode injectionMode) {
        var producer = new PlotDefinitionProducer(Key, owner);
        package = ApplyLegacyStyles(package, producer);
        package = PlotGenerationModule.InjectStandardPlot(
            package,
            this,
            plotConfiguration,
            producer,
            nodeSelector);
        return package;
    }

    /// <summary>
    /// The reference check short-circuits self comparison. Otherwise a null other gives false, and
    /// every remaining member must match; sequences, series, margin and category axis are compared
    /// with their data-equality helpers.
    /// </summary>
    public bool Equals(StackedAreaPlotDefinition? other) {
        if (ReferenceEquals(this, other)) {
            return true;
        }

        return other is not null &&
            Key == other.Key &&
            Auxiliaries.IsSequenceDataEqual(other.Auxiliaries) &&
            AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes) &&
            ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings) &&
            Series.IsDataEqual(other.Series) &&
            ColorKey.Equals(other.ColorKey) &&
            Margin.IsDataEqual(other.Margin) &&
            MarkerKind == other.MarkerKind &&
            MarkerSize == other.MarkerSize &&
            MarkerColor.Equals(other.MarkerColor) &&
            ChartDirection == other.ChartDirection &&
            CategoryAxis.IsDataEqual(other.CategoryAxis) &&
            Style.Equals(other.Style);
    }

    public override bool Equals(object? obj) => obj is StackedAreaPlotDefinition other && Equals(other);

    public PlotDefinitionGridlineSupport GetGridlineSupport() => new(true, true);

    /// <summary>
    /// Only Key is hashed. Equal definitions always share a Key, so the hash stays consistent with
    /// Equals, while definitions that differ only in other members share a hash.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Key);

    public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings) => PlotKind.AreaPlot;

    /// <summary>
    /// Yields one key when the color scheme pointer is resource-backed. Any other pointer kind
    /// gives an empty sequence.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys() {
        if (ColorKey is IResourceColorSchemePointer resourceColorSchemePointer) {
            yield return resourceColorSchemePointer.Key;
        }
    }

    /// <summary>
    /// Always yields Default followed by Full.
    /// </summary>
    public IEnumerable<SeriesLabelType> GetSeriesLabelTypes() {
        yield return SeriesLabelType.Default;
        yield return SeriesLabelType.Full;
    }

    /// <summary>
    /// A definition of another plot type is never data-equal; a stacked-area definition falls
    /// through to the typed Equals.
    /// </summary>
    public bool IsDataEqual(IPlotDefinition other) => other is StackedAreaPlotDefinition typedOther && Equals(typedOther);

    /// <summary>
    /// Each With* method copies every member except the one replaced into a new instance. Because
    /// construction reruns the null checks, passing null for a reference member throws.
    /// </summary>
    public StackedAreaPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) => new(
        Key,
        ColorKey,
        ValueAxisSettings,
        Series,
        auxiliaries,
        AuxiliaryShapes,
        MarkerKind,
        MarkerSize,
        MarkerColor,
        Margin,
        ChartDirection,
        CategoryAxis,
        Style);

    public StackedAreaPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) => new(
        Key,
        ColorKey,
        ValueAxisSettings,
        Series,
        Auxiliaries,
        auxiliaryShapes,
        MarkerKind,
        MarkerSize,
        MarkerColor,
        Margin,
        ChartDirection,
        CategoryAxis,
        Style);

    public StackedAreaPlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis) => new(
        Key,
        ColorKey,
        ValueAxisSettings,
        Series,
        Auxiliaries,
        AuxiliaryShapes,
        MarkerKind,
        MarkerSize,
        MarkerColor,
        Margin,
        ChartDirection,
        categoryAxis,
        Style);

    public StackedAreaPlotDefinition WithColorKey(IColorSchemePointer colorKey) => new(
        Key,
        colorKey,
        ValueAxisSettings,
        Series,
        Auxiliaries,
        AuxiliaryShapes,
        MarkerKind,
        MarkerSize,
        MarkerColor,
        Margin,
        ChartDirection,
        CategoryAxis,
        Style);

    public StackedAreaPlotDefinition WithKey(PlotDefinitionKey key) => new(
        key,
        ColorKey,
        ValueAxisSettings,
        Series,
        Auxiliaries,
        AuxiliaryShapes,
        MarkerKind,
        MarkerSize,
        MarkerColor,
        Margin,
        ChartDirection,
        CategoryAxis,
        Style);

    /// <summary>
    /// Returns a copy with a new margin. ApplyArea writes it only when its mode is Manual.
    /// </summary>
    public StackedAreaPlotDefinition WithMargin(ModableValue<Thickness> margin) => new(
        Key,
        ColorKey,
        ValueAxisSettings,
        Series,
        Auxiliaries,
        AuxiliaryShapes,
        MarkerKind,
        MarkerSize,
        MarkerColor,
        margin,
        ChartDirection,
        CategoryAxis,
        Style);

    public StackedAreaPlotDefinition WithMarkerColor(IColorPointer markerColor) => new(
        Key,
        ColorKey,
        ValueAxisSettings,
        Series,
        Auxiliaries,
        AuxiliaryShapes,
        MarkerKind,
        MarkerSize,
        markerColor,
        Margin,
        ChartDirection,
        CategoryAxis,
        Style);

    public StackedAreaPlotDefinition WithMarkerKind(MarkerKind markerKind) => new(
        Key,
        ColorKey,
        ValueAxisSettings,
        Series,
        Auxiliaries,
        AuxiliaryShapes,
        markerKind,
        MarkerSize,
        MarkerColor,
        Margin,
        ChartDirection,
        CategoryAxis,
        Style);

    /// <summary>
    /// Returns a copy with a new marker size. ApplyLegacyStyles uses it for both marker width and
    /// height.
    /// </summary>
    public StackedAreaPlotDefinition WithMarkerSize(uint markerSize) => new(
        Key,
        ColorKey,
        ValueAxisSettings,
        Series,
        Auxiliaries,
        AuxiliaryShapes,
        MarkerKind,
        markerSize,
        MarkerColor,
        Margin,
        ChartDirection,
        CategoryAxis,
        Style);

    public StackedAreaPlotDefinition WithSeries(SeriesStructure series) => new(
        Key,
        ColorKey,
        ValueAxisSettings,
        series,
        Auxiliaries,
        AuxiliaryShapes,
        MarkerKind,
        MarkerSize,
        MarkerColor,
        Margin,
        ChartDirection,
        CategoryAxis,
        Style);

    IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style) => WithStyle(style);

    public StackedAreaPlotDefinition WithStyle(StaticPlotStyle style) => new(
        Key,
        ColorKey,
        ValueAxisSettings,
        Series,
        Auxiliaries,
        AuxiliaryShapes,
        MarkerKind,
        MarkerSize,
        MarkerColor,
        Margin,
        ChartDirection,
        CategoryAxis,
        style);

    public StackedAreaPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) => new(
        Key,
        ColorKey,
        valueAxisSettings,
        Series,
        Auxiliaries,
        AuxiliaryShapes,
        MarkerKind,
        MarkerSize,
        MarkerColor,
        Margin,
        ChartDirection,
        CategoryAxis,
        Style);

    // Serializer
    public sealed class Serializer : CompositeSerializer<StackedAreaPlotDefinition> {
        /// <summary>
        /// Builds a starting style for data saved before the Style member existed, using the
        /// migrated value axes and the category axis. Hidden value axes are skipped entirely.
        /// Example: one visible axis without major labels or gridlines gives a single 0.1 line
        /// thickness for that axis and an Endpoints label placement.
        /// </summary>
        private static StaticPlotStyle GetInitialStaticPlotStyle(
            ImmutableArray<ValueAxisSettings> valueAxisSettings,
            ICategoryAxisSettings categoryAxisSettings) {
            var labelPlacements = StaticCustomizationStack<ILabelPlacement>.Empty;
            var lineThicknessStack = StaticCustomizationStack<double>.Empty;
            var colorStack = StaticCustomizationStack<IColorPointer>.Empty;
            var fontStack = StaticCustomizationStack<IFontColorValue>.Empty;

            foreach (var valueAxisSetting in valueAxisSettings) {
                if (!valueAxisSetting.ShowAxis) {
                    continue;
                }

                // Each visible axis gets a 0.1 line thickness keyed to its own axis key.
                lineThicknessStack = lineThicknessStack.Push(new StaticCustomization<double>(
                    new SingleValueAxisCustomizationTarget(valueAxisSetting.Key),
                    0.1));

                if (valueAxisSetting.ShowMajorLabels) {
                    labelPlacements = labelPlacements
                        .Push(new StaticCustomization<ILabelPlacement>(
                            new ValueAxisLabelCustomizationTarget(valueAxisSetting.Key),
                            AxisLabelPlacementOutside.All));
                } else {
                    labelPlacements = labelPlacements
                        .Push(new StaticCustomization<ILabelPlacement>(
                            new ValueAxisLabelCustomizationTarget(valueAxisSetting.Key),
                            AxisLabelPlacementOutside.Endpoints));
                }

                // The gridline thickness targets all value axis gridlines rather than one axis, so
                // each visible axis with gridlines pushes another entry for the same target.
                if (valueAxisSetting.ShowGridlines) {
                    lineThicknessStack = lineThicknessStack.Push(new StaticCustomization<double>(
                        new ValueAxisGridlinesCustomizationTarget(),
                        0.1));
                }
            }

            // Category axis customisations apply only when the settings are the concrete
            // CategoryAxisSettings type; any other implementation adds nothing.
            if (categoryAxisSettings is CategoryAxisSettings annotation) {
                if (!annotation.ShowAxis) {
                    // A hidden category axis is expressed as zero line thickness instead of being
                    // left out.
                    lineThicknessStack = lineThicknessStack.Push(new StaticCustomization<double>(
                        new CategoryAxisCustomizationTarget(),
                        0));
                }

                if (annotation.ShowLabels) {
                    labelPlacements = labelPlacements.Push(new StaticCustomization<ILabelPlacement>(
                        new AllCategoryLabelCustomizationTarget(),
                        AxisLabelPlacementOutside.All));
                }

                if (annotation.LabelColor.Mode == SettingMode.Manual) {
                    fontStack = fontStack
                        .Push(new StaticCustomization<IFontColorValue>(
                            new CategoryAxisCustomizationTarget(),
                            new ActualFontColorValue(annotation.LabelColor.Value)));
                }

                // The line color comes from its own value in Manual mode, or from the label color
                // in LinkToLabel mode only when the label color is Manual. All other cases push no
                // color.
                switch (annotation.LineColor.Mode) {
                    case LinkedColorMode.Manual:
                        colorStack = colorStack.Push(new StaticCustomization<IColorPointer>(
                            new CategoryAxisCustomizationTarget(),
                            annotation.LineColor.Value));

                        break;
                    case LinkedColorMode.LinkToLabel when annotation.LabelColor.Mode == SettingMode.Manual:
                        colorStack = colorStack.Push(new StaticCustomization<IColorPointer>(
                            new CategoryAxisCustomizationTarget(),
                            annotation.LabelColor.Value));

                        break;
                }
            }

            // Label placements are gathered first and then split by the migrator into a placement
            // stack and a visibility stack. Both feed the final style.
            var (updatedLabelPlacementStack, updatedVisibilityStack) =
                StaticPlotStyleMigrator.MigrateLabelPlacement(labelPlacements);

            return StaticPlotStyle.Empty
                .WithLabelPlacement(updatedLabelPlacementStack)
                .WithVisibility(updatedVisibilityStack)
                .WithFillColor(colorStack)
                .WithLineThickness(lineThicknessStack)
                .WithFontColor(fontStack);
        }

        /// <summary>
        /// For every value axis with ShowAxis false, replaces it in the array with a copy whose
        /// major value is a Manual zero. The loop walks a snapshot array, so the replacements do
        /// not disturb the iteration. Visible axes are returned unchanged.
        /// </summary>
        private static ImmutableArray<ValueAxisSettings> MigrateValueAxis(ImmutableArray<ValueAxisSettings> valueAxisSettings) {
            var valueAxisSettingsArray = valueAxisSettings.ToArray();
            for (var i = 0; i < valueAxisSettingsArray.Length; i++) {
                var vas = valueAxisSettingsArray[i];
                if (!vas.ShowAxis) {
                    valueAxisSettings = ModableValue.Create(0d, SettingMode.Manual)
                        .Pipe(vas.WithMajorValue)
                        .Pipe(x => valueAxisSettings.Replace(vas, x));
                }
            }

            return valueAxisSettings;
        }

        /// <summary>
        /// Member ids are fixed in the stored format. RegisterMigration entries (0, 2, 3, 6 and 11)
        /// have no property and are read only in Migrate to fill their current replacements.
        /// </summary>
        protected override void Configure() {
            SkipConstructor = true;

            RegisterMigration<ValueAxisSettings>(0);
            RegisterMember<SeriesStructure>(1, nameof(Series));
            RegisterMigration<ILegacyChartColorKey>(2);
            RegisterMigration<Thickness>(3);
            RegisterMember<MarkerKind>(4, nameof(MarkerKind));
            RegisterMember<uint>(5, nameof(MarkerSize));
            RegisterMigration<Color>(6);
            RegisterMember<PlotDefinitionKey>(7, nameof(Key));
            RegisterMember<ImmutableArray<IModifierAuxiliary>>(8, nameof(Auxiliaries));
            RegisterMember<ModableValue<Thickness>>(9, nameof(Margin));
            RegisterMember<ChartDirection>(10, nameof(ChartDirection));
            RegisterMigration<ImmutableArray<ValueAxisSettings>>(11);
            RegisterMember<ICategoryAxisSettings>(12, nameof(CategoryAxis));
            RegisterMember<IColorPointer>(13, nameof(MarkerColor));
            RegisterMember<IColorSchemePointer>(14, nameof(ColorKey));
            RegisterMember<ImmutableArray<ValueAxisSettings>>(15, nameof(ValueAxisSettings));
            RegisterMember<StaticPlotStyle>(16, nameof(Style));
            RegisterMember<ImmutableArray<IAuxiliaryShape>>(17, nameof(AuxiliaryShapes));
        }

        /// <summary>
        /// Fills current members that older data lacks. The order matters: value axes 0 and 11 must
        /// be settled before id 15, and ids 15 and 12 before the style (id 16), which in turn feeds
        /// the auxiliary shape migration.
        /// </summary>
        protected override void Migrate(IMigrationMessage message) {
            message.SetMigrationDefaultValue(
                8,
                ImmutableArray<IModifierAuxiliary>.Empty);

            // The migration default for the category axis offers both Center and Extended, with
            // Extended as the default, Origo placement and false as the last argument.
            message.SetMigrationDefaultValue(
                12,
                CategoryAxisSettings.Create(
                    c_defaultPointDistributions,
                    c_availablePointDistributions,
                    AxisPlacement.Origo,
                    false));

            const uint marginOriginMemberId = 3;
            const uint marginCurrentMemberId = 9;
            // An explicit current margin wins. Otherwise a stored legacy Thickness becomes a
            // Manual margin, and with neither, the inherited default is used.
            if (!message.IsExplicitlySet(marginCurrentMemberId)) {
                var margin = message.IsExplicitlySet(marginOriginMemberId)
                    ? ModableValue<Thickness>.Manual(message.GetMemberValue<Thickness>(marginOriginMemberId))
                    : s_defaultMargin;

                message.OverwriteValue(marginCurrentMemberId, margin);
            }

            const uint seriesStructureId = 1;
            const uint chartDirectionId = 10;
            // With no stored direction, a column series structure maps to Vertical and anything
            // else, or no stored series at all, maps to Horizontal.
            if (!message.IsExplicitlySet(chartDirectionId)) {
                var direction = ChartDirection.Horizontal;
                if (message.IsExplicitlySet(seriesStructureId)) {
                    direction = message.GetMemberValue<SeriesStructure>(seriesStructureId).Direction == DimensionDirection.Column
                        ? ChartDirection.Vertical
                        : ChartDirection.Horizontal;
                }

                message.OverwriteValue(chartDirectionId, direction);
            }

            const uint valueAxisSettings1Id = 0;
            const uint oldestValueAxisId = 11;
            // A lone legacy value axis (id 0) is wrapped into a one-element array under id 11,
            // unless id 11 was already stored.
            if (message.IsExplicitlySet(valueAxisSettings1Id) && !message.IsExplicitlySet(oldestValueAxisId)) {
                var old = message.GetMemberValue<ValueAxisSettings>(valueAxisSettings1Id);
                message.OverwriteValue(oldestValueAxisId, ImmutableArray.Create(old));
            }

            // Converts the legacy marker color (id 6) into the current pointer (id 13) and the
            // legacy chart color key (id 2) into the color scheme pointer (id 14).
            ColorPointerMigrator.Migrate<Color, IColorPointer>(message, 6, 13);
            ColorSchemePointerMigrator.Migrate<ILegacyChartColorKey, IColorSchemePointer>(message, 2, 14);

            const uint valueAxisSettingsId = 15;
            // When the current value axis array is absent, it is built from id 11 through
            // MigrateValueAxis, so hidden axes gain a Manual zero major value.
            if (!message.IsExplicitlySet(valueAxisSettingsId)) {
                var valueAxisSettings = message.GetMemberValue<ImmutableArray<ValueAxisSettings>>(oldestValueAxisId);
                message.OverwriteValue(valueAxisSettingsId, MigrateValueAxis(valueAxisSettings));
            }

            const uint styleId = 16;
            // The initial style reads the value axes just written under id 15 and the category
            // axis under id 12. These include the migration default when the category axis was not
            // stored.
            if (!message.IsExplicitlySet(styleId)) {
                var valueAxisSettings = message.GetMemberValue<ImmutableArray<ValueAxisSettings>>(valueAxisSettingsId);
                var categoryAxis = message.GetMemberValue<ICategoryAxisSettings>(12);
                var style = GetInitialStaticPlotStyle(
                    valueAxisSettings,
                    categoryAxis);
                message.OverwriteValue(styleId, style);
            }

            // Runs last, after the style under id 16 is final. It converts auxiliaries (id 8) into
            // auxiliary shapes (id 17) and takes the style id as a further argument; the message
            // is passed by ref.
            AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(8, 17, styleId, ref message);
        }
    }
}
