/*
 * Describes a clustered column plot as an immutable value and turns it into syntax nodes.
 * CreateDefault and the constructor build instances, and each With method copies every field back
 * through the constructor, which accepts exactly one value-axis setting. Apply injects a plot node
 * and then adds, in order, auxiliaries, the value axis, one series node per visible series, an
 * optional margin and the category axis. The series nodes come from CreateSeriesNodes,
 * CreateSeriesNode and CreateSeriesNodeCore, and each call returns a new package that the next
 * call receives. Equality compares every field, while the nested Serializer maps numbered members
 * and rebuilds newer members from legacy slots.
 */
using System.Buffers;
using System.Collections.Immutable;
using Dratanor.Dynamic.Settings;
using Grunt.Chromatics;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Plot definition for a clustered column chart.
/// </summary>
public sealed class ClusteredColumnPlotDefinition : IPlotDefinition, IPlotDefinitionWithCategoryAxis, IBorderedPlotDefinition, ILabelPlotDefinition, IEquatable<ClusteredColumnPlotDefinition>
{
    /// <summary>
    /// Unique attribute used for transferring the plot's gap setting to the value axes.
    /// </summary>
    public const string ATTRIBUTE_GAP = "Attribute_ClusteredColumn_Gap";
    /// <summary>
    /// Both the only offered point distribution and the default one are Center, so this plot
    /// exposes a single choice.
    /// </summary>
    private const PointDistribution c_availablePointDistributions = PointDistribution.Center;
    /// <summary>
    /// Reported through DefaultAxisType. Apply passes AxisType.Normal directly rather than reading
    /// this constant.
    /// </summary>
    private const AxisType c_defaultAxisType = AxisType.Normal;
    /// <summary>
    /// A thickness of 0 means that new plots draw no visible bar border, even though
    /// s_defaultBorderColor gives a colour.
    /// </summary>
    private const double c_defaultBorderThickness = 0;
    private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;

    /// <summary>
    /// Created once and shared by every plot made through CreateDefault.
    /// </summary>
    private static readonly ColorPointer s_defaultBorderColor = ColorPointer.FromColor(Colors.Black);
    /// <summary>
    /// Gap default of 10.0 in Automatic mode. It is used by CreateDefault; the serializer does not
    /// use it.
    /// </summary>
    private static readonly ModableValue<double, SizeSettingMode> s_defaultGap = ModableValue<double, SizeSettingMode>.Create(10.0, SizeSettingMode.Automatic);
    /// <summary>
    /// Inherit mode keeps the 4.0 thickness only as a fallback value. Apply writes a margin
    /// property only in Manual mode, so this default adds nothing to the package. The serializer
    /// uses it when neither the new nor the legacy margin slot was stored.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit((Thickness)4.0);

    /// <summary>
    /// An expression-bodied property, so NoLabels is read again on each access instead of being
    /// cached in a field.
    /// </summary>
    private static ClusteredColumnLabelSettingsContainer s_labelPlacementDefault => ClusteredColumnLabelSettingsContainer.NoLabels;

    /// <summary>
    /// Creates a default plot definition of this type, for use when creating a new plot.
    /// </summary>
    /// <param name="colorKey">Key of the first color used for the plot.</param>
    /// <param name="valueAxisKeyGenerator">Generator for creating unique keys for value axes.</param>
    /// <returns>A plot definition.</returns>
    public static ClusteredColumnPlotDefinition CreateDefault(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        // Requests one new key from the generator, so each call consumes a key. It builds the
        // single invisible value axis that the constructor requires.
        var valueAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleHorizontal.WithKey(valueAxisKeyGenerator.GetNext());
        // Uses an empty plot key, no series, auxiliaries or shapes, and a column width of 60.0 in
        // Automatic mode. The category axis settings match the default that Serializer.Migrate
        // applies to old data.
        return new(PlotDefinitionKey.Empty, colorKey, s_defaultBorderColor, c_defaultBorderThickness, s_labelPlacementDefault, [valueAxisSettings], SeriesStructure.EmptyRow, [], [], ModableValue<double, SizeSettingMode>.Create(60.0, SizeSettingMode.Automatic), s_defaultMargin, s_defaultGap, CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));
    }

    /// <summary>
    /// Initializes a new <see cref="ClusteredColumnPlotDefinition"/> instance.
    /// </summary>
    /// <param name="key">Key of the plot definition.</param>
    /// <param name="colorKey">Key of the first color of the plot. Each series will receive a different color.</param>
    /// <param name="borderColor">Color of the bars' borders.</param>
    /// <param name="borderThickness">Thickness of the bars' borders.</param>
    /// <param name="labelSettings"> Settings for the series labels </param>
    /// <param name="valueAxisSettings"> Settings for the value axis </param>
    /// <param name="series">The series to plot in this chart.</param>
    /// <param name="auxiliaries">Auxiliaries (axis lines etc.) of the chart plot.</param>
    /// <param name="auxiliaryShapes">Auxiliary shapes (text, rectangles, ellipses etc.) of the chart plot.</param>
    /// <param name="width">Width setting for the bars.</param>
    /// <param name="margin">Margin of the chart.</param>
    /// <param name="gap">Gap between clusters of bars.</param>
    /// <param name="categoryAxis">Configuration of the category axis.</param>
    public ClusteredColumnPlotDefinition
    (
        PlotDefinitionKey key,
        IColorSchemePointer colorKey,
        IColorPointer borderColor,
        double borderThickness,
        ClusteredColumnLabelSettingsContainer labelSettings,
        ImmutableArray<ValueAxisSettings> valueAxisSettings,
        SeriesStructure series,
        ImmutableArray<IModifierAuxiliary> auxiliaries,
        ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
        ModableValue<double, SizeSettingMode> width,
        ModableValue<Thickness> margin,
        ModableValue<double, SizeSettingMode> gap,
        ICategoryAxisSettings categoryAxis)
    {
        // Apply and its helpers always read ValueAxisSettings[0]. Every With method goes through
        // this constructor, so WithValueAxisSettings with zero or two entries also throws here. An
        // empty array fails this check, and so does a default ImmutableArray, whose Length itself
        // throws.
        if (valueAxisSettings.Length != 1)
        {
            throw new ArgumentException("Only one value axis supported for now");
        }

        // The arguments are stored as given, without null checks or copying.
        Key = key;
        ColorKey = colorKey;
        BorderColor = borderColor;
        BorderThickness = borderThickness;
        LabelSettings = labelSettings;
        ValueAxisSettings = valueAxisSettings;
        Series = series;
        Auxiliaries = auxiliaries;
        AuxiliaryShapes = auxiliaryShapes;
        Width = width;
        Margin = margin;
        Gap = gap;
        CategoryAxis = categoryAxis;
    }

    /// <inheritdoc/>
    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }

    /// <inheritdoc/>
    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }

    /// <inheritdoc/>
    public PointDistribution AvailablePointDistributions => c_availablePointDistributions;

    /// <inheritdoc/>
    public IColorPointer BorderColor { get; }

    /// <inheritdoc/>
    public double BorderThickness { get; }

    /// <inheritdoc/>
    public ICategoryAxisSettings CategoryAxis { get; }

    /// <inheritdoc/>
    public ChartDirection ChartDirection => ChartDirection.Horizontal;

    /// <inheritdoc/>
    public IColorSchemePointer ColorKey { get; }

    /// <inheritdoc/>
    public AxisType DefaultAxisType => c_defaultAxisType;

    /// <inheritdoc/>
    public PointDistribution DefaultPointDistribution => c_defaultPointDistributions;

    /// <inheritdoc/>
    public ModableValue<double, SizeSettingMode> Gap { get; }

    /// <inheritdoc/>
    public AbstractIcons Icon => AbstractIcons.ChartTypeClusteredColumn;

    /// <inheritdoc/>
    public PlotDefinitionKey Key { get; }


    /// <summary>
    /// Gets settings for series labels
    /// </summary>
    public ClusteredColumnLabelSettingsContainer LabelSettings { get; }

    /// <summary>
    /// Gets the chart's plot margins.
    /// </summary>
    public ModableValue<Thickness> Margin { get; }

    #region Implementation of ILabelPlotDefinition
    /// <summary>
    /// Exposes only the placement part of the label container. CreateSeriesNodeCore switches on the
    /// same value.
    /// </summary>
    ILabelPlacement ILabelPlotDefinition.LabelPlacement => LabelSettings.Label;
    #endregion

    /// <inheritdoc/>
    public SeriesStructure Series { get; }

    /// <inheritdoc/>
    public bool SupportsMultipleAxis => false;

    /// <inheritdoc/>
    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

    /// <inheritdoc/>
    public ModableValue<double, SizeSettingMode> Width { get; }

    /// <summary>
    /// Wraps the series graphics node together with a label node, arranged according to the label
    /// placement. It returns the root node for one series, and CreateSeriesNode uses that root to
    /// target the fill colour.
    /// </summary>
    private SyntaxNode CreateSeriesNodeCore
        (
        ISyntaxNodeProducer owner,
        PlotSeriesAnnotation seriesAnnotation,
        SyntaxNode graphicsNode
    )
    {
        // Builds the label subtree: a text-flow node wrapped in a SeriesLabelAnnotation node that
        // carries the current placement. Both nodes read their data through InheritDataPointer, so
        // they use whatever data the enclosing series node points at.
        var fillNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance));
        fillNode = new(new SeriesLabelAnnotation(owner, InheritDataPointer.Instance, LabelSettings.Label, SeriesLabelType.Default), fillNode);
        // Only the type of the placement decides the layout. A placement type that is not listed
        // below throws, so any new placement class needs its own case here.
        switch (LabelSettings.Label)
        {
            // For inside labels, the label becomes a child of the graphics node, so it sits within
            // the column. The series node then has a single child.
            case LabelPlacementInside:
            {
                graphicsNode = graphicsNode.WithChild(fillNode);
                return new SyntaxNode(seriesAnnotation, graphicsNode);
            }

            // For outside labels, the label becomes a sibling of the graphics node under the
            // series node, so it is not nested in the column.
            case LabelPlacementOutside:
            {
                return new(seriesAnnotation, [graphicsNode, fillNode]);
            }

            // With no labels, the series node holds only the graphics node. The label subtree
            // built above is not attached.
            case LabelPlacementNone:
            {
                return new SyntaxNode(seriesAnnotation, graphicsNode);
            }

            default:
            {
                throw new NotSupportedException($"Label placement mode {LabelSettings.Label.GetType().Name} is not supported.");
            }
        }
    }

    /// <summary>
    /// Builds one series subtree and writes its formatting into the caller's package through the
    /// ref parameter. It returns the root node, which the caller still has to inject. Because the
    /// selectors match these exact node instances, the properties apply to this series only.
    /// </summary>
    private SyntaxNode CreateSeriesNode
        (
        ref ISyntaxPackage package,
        ISyntaxNodeProducer owner,
        PlotSeriesAnnotation seriesAnnotation,
        ColorSchemeBrush colorKeyBrush,
        IColorPointer borderColor,
        double borderThickness
    )
    {
        // The graphics node receives the border and width properties. The root node, created next,
        // receives the fill.
        var graphics = new SyntaxNode(new PlotSeriesGraphicsAnnotation(owner));
        // ExactNodeSelector must be created from the same instance that ends up in the tree. A
        // rebuilt node would not be matched.
        var graphicsSelector = new ExactNodeSelector(graphics);
        // For inside labels, CreateSeriesNodeCore returns a copy of the graphics node with the
        // label child added. graphicsSelector still refers to the node created above, not to that
        // copy.
        var rootNode = CreateSeriesNodeCore(owner, seriesAnnotation, graphics);
        // Fill is set on the root, so the graphics node and the label subtree below it can both
        // use the series colour.
        var rootNodeSelector = new ExactNodeSelector(rootNode);
        package = package.SetProperty<FillProperty, Color>(colorKeyBrush, rootNodeSelector, new NotificationTrace(owner, "Failed to get the color referenced", null));
        package = package.SetProperty<BorderThicknessProperty, double>(borderThickness, graphicsSelector, PropertyOrigin.StaticFormatting);
        package = package.SetProperty<BorderColorProperty, Color>(new ColorPropertyValue(borderColor, PropertyOrigin.StaticFormatting), graphicsSelector, new NotificationTrace(owner, "Could not resolve the color", null));
        // Width is written only when the mode is not Inherit. Otherwise no width property is set
        // for the columns here.
        if (Width.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.FromModableValue(Width), graphicsSelector, PropertyOrigin.StaticFormatting);
        }

        // The root is only returned here. CreateSeriesNodes injects it under the plot node.
        return rootNode;
    }

    /// <summary>
    /// Adds one series node per visible series under the plot node. Each node gets its own colour
    /// index, so the colour scheme can spread colours over the series.
    /// </summary>
    private ISyntaxPackage CreateSeriesNodes(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector plotNodeSelector)
    {
        // Hidden series are skipped. Because of that, colour indexes count only the visible
        // series: with series A, hidden B and C, C gets index 1 of 2.
        var series = Series.VisibleSeries().ToArray();
        var seriesLength = series.Length;
        // With no visible series, a single placeholder series is still created, so the plot node
        // always has at least one series child with the plot's formatting.
        if (seriesLength == 0)
        {
            // Create a dummy node
            var dataPointer = InheritDataPointer.Instance;
            // The placeholder uses an empty series key and inherits its data from the parent
            // instead of pointing at a data key.
            var seriesAnnotation = new PlotSeriesAnnotation(SeriesKey.Empty, owner, dataPointer);
            // The brush gets index 0 and a count of 0, because seriesLength is 0 in this branch.
            var node = CreateSeriesNode(ref package, owner, seriesAnnotation, new ColorSchemeBrush(ColorKey, 0, seriesLength, PropertyOrigin.StaticFormatting), BorderColor, BorderThickness);
            package = package.InjectNode(node, plotNodeSelector, InjectionMode.Append);
        }
        else
        {
            // ArrayPool may return an array longer than requested. Every later use is therefore
            // limited to the first seriesLength slots.
            var rootNodes = ArrayPool<SyntaxNode>.Shared.Rent(seriesLength);
            try
            {
                // CreateSeriesNode updates the package on each pass, so property writes build up
                // in series order before the nodes are injected.
                for (var index = 0; index < seriesLength; index++)
                {
                    var seriesDefinition = series[index];
                    var dataKey = seriesDefinition.DataKey;
                    var seriesKey = seriesDefinition.Key;
                    // All series share the structure's direction, which PartialDataPointer
                    // combines with each series' data key.
                    var direction = Series.Direction;
                    var dataPointer = new PartialDataPointer(dataKey, direction);
                    var seriesAnnotation = new PlotSeriesAnnotation(seriesKey, owner, dataPointer);
                    // An Automatic colour uses the plot's scheme at this series' index. A Manual
                    // colour wraps the series' own colour in a single-colour scheme, so the index
                    // has no effect there.
                    var colorSchemePointer = seriesDefinition.ColorPointer.Mode == SettingMode.Automatic ? ColorKey : new SingleColorSchemePointer(seriesDefinition.ColorPointer.Value);
                    // The brush receives the position among the visible series and their total.
                    // For example, the third of four visible series gets index 2 and count 4.
                    rootNodes[index] = CreateSeriesNode(ref package, owner, seriesAnnotation, new ColorSchemeBrush(colorSchemePointer, index, seriesLength, PropertyOrigin.StaticFormatting), BorderColor, BorderThickness);
                }

                package = package.InjectNodes(rootNodes.AsSpan(0, seriesLength), plotNodeSelector, InjectionMode.Append);
            }
            finally
            {
                // Clears the used slots before returning the array, so the shared pool keeps no
                // references to syntax nodes. The finally block also runs when node creation
                // throws partway through.
                rootNodes.AsSpan(0, seriesLength).Clear();
                // The array must not be used after this line, because the pool may hand it to
                // another caller.
                ArrayPool<SyntaxNode>.Shared.Return(rootNodes);
            }
        }

        // The package holds the property writes from every series and, after injection, the series
        // nodes.
        return package;
    }

    #region Implementation of IPlotDefinition

    /// <inheritdoc cref="IPlotDefinition.WithAuxiliaries(System.Collections.Immutable.ImmutableArray{Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries.IModifierAuxiliary})"/>
    IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) => WithAuxiliaries(auxiliaries);

    /// <inheritdoc cref="IPlotDefinition.WithAuxiliaryShapes(System.Collections.Immutable.ImmutableArray{Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes.IAuxiliaryShape})"/>
    IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) => WithAuxiliaryShapes(auxiliaryShapes);

    /// <inheritdoc cref="IPlotDefinition.WithColorKey(Dratanor.Oak.Core.Theming.IColorSchemePointer)"/>
    IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey) => WithColorKey(colorKey);

    /// <inheritdoc cref="IPlotDefinition.WithKey"/>
    IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key) => WithKey(key);

    /// <inheritdoc cref="IPlotDefinition.WithSeries(Dratanor.Oak.Core.Modification.SeriesStructure)"/>
    IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series) => WithSeries(series);

    /// <inheritdoc cref="IPlotDefinition.WithValueAxisSettings(System.Collections.Immutable.ImmutableArray{Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings.ValueAxisSettings})"/>
    IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) => WithValueAxisSettings(valueAxisSettings);
    #endregion

    #region Implementation of IBorderedPlotDefinition

    /// <inheritdoc cref="IBorderedPlotDefinition.WithBorderColor"/>
    IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderColor(IColorPointer borderColor) => WithBorderColor(borderColor);

    /// <inheritdoc cref="IBorderedPlotDefinition.WithBorderThickness"/>
    IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderThickness(double borderThickness) => WithBorderThickness(borderThickness);
    #endregion

    #region Implementation of IPlotDefinitionWithCategoryAxis

    /// <inheritdoc cref="IPlotDefinitionWithCategoryAxis.WithCategoryAxis"/>
    IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(ICategoryAxisSettings categoryAxisSettings) => WithCategoryAxis(categoryAxisSettings);
    #endregion

    #region Implementation of ILabelPlotDefinition

    /// <inheritdoc cref="ILabelPlotDefinition.WithLabelPlacement"/>
    ILabelPlotDefinition ILabelPlotDefinition.WithLabelPlacement(ILabelPlacement labelPlacement) => WithLabelPlacement(labelPlacement);
    #endregion

    #region Implementation of ISyntaxProducer

    /// <inheritdoc/>
    public ISyntaxPackage Apply
        (
        ISyntaxPackage package,
        ISyntaxNodeProducer owner,
        PlotConfiguration plotConfiguration,
        ISyntaxNodeSelector nodeSelector,
        InjectionMode injectionMode
    )
    {
        // Every node built below is owned by this producer rather than by the caller's owner
        // directly, which ties the nodes to this plot's key.
        var plotDefinitionProducer = new PlotDefinitionProducer(Key, owner);
        // A builder is used so that further attributes could be added before it is frozen into the
        // annotation below.
        var customAttributes = ImmutableDictionary.CreateBuilder<string, object>();
        // The gap reaches the value axes only through this attribute on the plot annotation. The
        // key is the public ATTRIBUTE_GAP constant, which readers use to find it.
        customAttributes.Add(ATTRIBUTE_GAP, ModableLength.FromModableValue(Gap));
        // Built from this definition, so the category axis settings and the Center default
        // distribution are read from this instance.
        var categoryAxis = CategoryAxisConfiguration.FromPlotDefinition(this, DefaultPointDistribution);
        // Reads the only value-axis setting allowed by the constructor's length check, with a
        // fixed Normal axis type.
        var valueAxisSetting = Dratanor.Oak.Core.Plotting.ValueAxisConfiguration.FromValueAxisSettings(ValueAxisSettings[0], AxisType.Normal, true);
        // The plot node records the plot kind, a horizontal direction and the value-axis
        // configuration, along with the custom attributes and the caller's plot configuration.
        var plotSyntaxAnnotation = new PlotSyntaxAnnotation(plotDefinitionProducer, PlotKind.ClusteredColumn, ChartDirection.Horizontal, valueAxisSetting, customAttributes.ToImmutableDictionary(), plotConfiguration);
        // Children are added later through plotNodeSelector, which only matches this exact
        // instance. It must therefore be the same object that is injected on the next line.
        var plotNode = new SyntaxNode(plotSyntaxAnnotation);
        package = package.InjectNode(plotNode, nodeSelector, injectionMode);
        // This selector is created after injection but refers to the instance that was injected.
        var plotNodeSelector = new ExactNodeSelector(plotNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);
        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, plotDefinitionProducer, plotSyntaxAnnotation, plotNodeSelector);
        package = ValueAxisNodeCreator.CreateValueAxisNodeLegacy(package, plotDefinitionProducer, plotConfiguration, plotNode, ValueAxisSettings[0]);
        package = CreateSeriesNodes(package, plotDefinitionProducer, plotNodeSelector);
        // Margin is written only in Manual mode. In Inherit mode, which is the default, no margin
        // property is set on the plot node.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector, PropertyOrigin.StaticFormatting);
        }

        package = PlotDefinitionResources.InjectCategoryAxisNodes(package, plotDefinitionProducer, categoryAxis, ChartDirection);
        package = package.BumpStackIndex(10000);
        return package;
    }
    #endregion

    #region Implementation of IEquatable

    /// <inheritdoc/>
    public bool Equals(ClusteredColumnPlotDefinition? other)
    {
        // A reference match returns true early and skips the field-by-field comparison.
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        // The key uses ==, and the other fields use IsDataEqual, IsSequenceDataEqual or Equals.
        // All thirteen constructor fields are compared, so a field added later must also be added
        // here.
        return Key == other.Key
               && LabelSettings.IsDataEqual(other.LabelSettings)
               && ColorKey.Equals(other.ColorKey)
               && BorderColor.Equals(other.BorderColor)
               && BorderThickness == other.BorderThickness
               && ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings)
               && Series.IsDataEqual(other.Series)
               && Auxiliaries.IsSequenceDataEqual(other.Auxiliaries)
               && AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes)
               && Width.IsDataEqual(other.Width)
               && Margin.IsDataEqual(other.Margin)
               && Gap.IsDataEqual(other.Gap)
               && CategoryAxis.IsDataEqual(other.CategoryAxis);
    }
    #endregion

    #region Overrides of Object

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        // Any object that is not a ClusteredColumnPlotDefinition compares as unequal, including
        // null.
        return ReferenceEquals(this, obj) || (obj is ClusteredColumnPlotDefinition other && Equals(other));
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        // Only the key is hashed. Instances that are equal under Equals always share a key, so the
        // hash stays consistent with Equals, while plots that differ in other fields share a
        // bucket.
        return HashCode.Combine(Key);
    }
    #endregion
    /// <inheritdoc/>
    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        // Yields at most one key, and only when the colour scheme comes from a resource. Any other
        // colour key produces an empty sequence.
        if (ColorKey is IResourceColorSchemePointer keyPointer)
        {
            yield return keyPointer.Key;
        }
    }

    /// <inheritdoc/>
    public bool IsDataEqual(IPlotDefinition? other)
    {
        // Definitions of any other plot type are never data-equal to this one, even when their
        // settings match.
        return other is ClusteredColumnPlotDefinition plotDefinition && Equals(plotDefinition);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="auxiliaries">The new value for <see cref="Auxiliaries"/>.</param>
    public ClusteredColumnPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
    {
        // Like every With method below, this passes all other fields through unchanged. Because
        // the call goes through the constructor, it also repeats the value-axis length check.
        return new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, auxiliaries, AuxiliaryShapes, Width, Margin, Gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="auxiliaryShapes">The new value for <see cref="AuxiliaryShapes"/>.</param>
    public ClusteredColumnPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        // Replaces only the auxiliary shapes. The auxiliaries passed alongside them are kept as
        // they are.
        return new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, auxiliaryShapes, Width, Margin, Gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="borderColor">The new value for <see cref="BorderColor"/>.</param>
    public ClusteredColumnPlotDefinition WithBorderColor(IColorPointer borderColor)
    {
        // Replaces only the border colour, and the thickness is left unchanged. With the default
        // thickness of 0, a new colour does not show by itself.
        return new(Key, ColorKey, borderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="borderThickness">The new value for <see cref="BorderThickness"/>.</param>
    public ClusteredColumnPlotDefinition WithBorderThickness(double borderThickness)
    {
        // The thickness is stored without a range check, so any double, including a negative one,
        // is kept.
        return new(Key, ColorKey, BorderColor, borderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="categoryAxisSettings">The new value for <see cref="CategoryAxis"/>.</param>
    public ClusteredColumnPlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxisSettings)
    {
        // Apply reads this setting indirectly, through
        // CategoryAxisConfiguration.FromPlotDefinition.
        return new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Gap, categoryAxisSettings);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="colorKey">The new value for <see cref="ColorKey"/>.</param>
    public ClusteredColumnPlotDefinition WithColorKey(IColorSchemePointer colorKey)
    {
        // Replaces the scheme that gives colours to Automatic series. Series with Manual colours
        // keep their own colours.
        return new(Key, colorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="gap">The new value for <see cref="Gap"/>.</param>
    public ClusteredColumnPlotDefinition WithGap(ModableValue<double, SizeSettingMode> gap)
    {
        // The new gap is carried through Apply by the ATTRIBUTE_GAP attribute.
        return new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="key">The new value for <see cref="Key"/>.</param>
    public ClusteredColumnPlotDefinition WithKey(PlotDefinitionKey key)
    {
        // Only the key changes, so two copies that differ only in key are unequal and usually fall
        // into different hash buckets.
        return new(key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="labelPlacement">The new value for <see cref="LabelSettings"/>.</param>
    public ClusteredColumnPlotDefinition WithLabelPlacement(ILabelPlacement labelPlacement)
    {
        // The placement goes into the existing label container through its own WithLabelPlacement,
        // instead of replacing the container.
        var newSettings = LabelSettings.WithLabelPlacement(labelPlacement);
        // Only the label container changes. All other fields are passed through unchanged.
        return new(Key, ColorKey, BorderColor, BorderThickness, newSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="margin">The new value for <see cref="Margin"/>.</param>
    public ClusteredColumnPlotDefinition WithMargin(ModableValue<Thickness> margin)
    {
        // To take effect in Apply, the margin must be in Manual mode.
        return new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, margin, Gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="series">The new value for <see cref="Series"/>.</param>
    public ClusteredColumnPlotDefinition WithSeries(SeriesStructure series)
    {
        // Visibility and colour settings of the series are taken from the new structure the next
        // time Apply runs.
        return new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, Width, Margin, Gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="valueAxisSettings">The new value for <see cref="ValueAxisSettings"/>.</param>
    public ClusteredColumnPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
    {
        // The only With method whose argument can make the constructor throw: any array whose
        // length is not 1 is rejected.
        return new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, valueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Gap, CategoryAxis);
    }

    /// <summary>
    /// Creates a modified copy of the instance.
    /// </summary>
    /// <param name="width">The new value for <see cref="Width"/>.</param>
    public ClusteredColumnPlotDefinition WithWidth(ModableValue<double, SizeSettingMode> width)
    {
        // A width in Inherit mode makes CreateSeriesNode skip the width property.
        return new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, width, Margin, Gap, CategoryAxis);
    }
    #region Serializer

    /// <summary>
    /// Serializes and deserializes instances of <see cref="ClusteredColumnPlotDefinition"/>.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ClusteredColumnPlotDefinition>
    {
        #region Overrides of CompositeSerializer<ClusteredColumnPlotDefinition>

        /// <inheritdoc/>
        protected override void Configure()
        {
            // Instances are rebuilt from their registered members rather than through the
            // constructor.
            SkipConstructor = true;
            // The slots registered with RegisterMigration (0, 2, 4, 6 and 7) hold legacy values.
            // Migrate reads them and moves them into the current slots 12, 16, 11, 15 and 13.
            RegisterMigration<ValueAxisSettings>(0);
            // The numbers identify each slot in stored data, so an existing number must not be
            // reused for a different member.
            RegisterMember<SeriesStructure>(1, nameof(Series));
            RegisterMigration<ILegacyChartColorKey>(2);
            RegisterMember<ModableValue<double, SizeSettingMode>>(3, nameof(Width));
            RegisterMigration<Thickness>(4);
            RegisterMember<ClusteredColumnLabelSettingsContainer>(5, nameof(LabelSettings));
            RegisterMigration<Color>(6);
            RegisterMigration<BorderThicknessMode>(7);
            RegisterMember<ModableValue<double, SizeSettingMode>>(8, nameof(Gap));
            RegisterMember<PlotDefinitionKey>(9, nameof(Key));
            RegisterMember<ImmutableArray<IModifierAuxiliary>>(10, nameof(Auxiliaries));
            RegisterMember<ModableValue<Thickness>>(11, nameof(Margin));
            RegisterMember<ImmutableArray<ValueAxisSettings>>(12, nameof(ValueAxisSettings));
            RegisterMember<double>(13, nameof(BorderThickness));
            RegisterMember<ICategoryAxisSettings>(14, nameof(CategoryAxis));
            RegisterMember<IColorPointer>(15, nameof(BorderColor));
            RegisterMember<IColorSchemePointer>(16, nameof(ColorKey));
            RegisterMember<ImmutableArray<IAuxiliaryShape>>(17, nameof(AuxiliaryShapes));
        }

        /// <inheritdoc/>
        protected override void Migrate(IMigrationMessage message)
        {
            // Stored data without slot 10 gets an empty auxiliaries array.
            message.SetMigrationDefaultValue(10, ImmutableArray<IModifierAuxiliary>.Empty);
            // This is the same default category axis that CreateDefault builds.
            message.SetMigrationDefaultValue(14, CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));

            // An explicitly stored new-style margin is kept unchanged.
            if (!message.IsExplicitlySet(11))
            {
                // A legacy Thickness becomes a Manual margin, so Apply still writes it. Without
                // one, the Inherit default is used, and Apply writes nothing for the margin.
                var margin = message.IsExplicitlySet(4) ? ModableValue<Thickness>.Manual(message.GetMemberValue<Thickness>(4)) : s_defaultMargin;
                message.OverwriteValue(11, margin);
            }

            // Wraps the legacy single value-axis setting in a one-element array, which satisfies
            // the one-axis rule, unless the array slot was already stored.
            if (message.IsExplicitlySet(0) && !message.IsExplicitlySet(12))
            {
                var oldSetting = message.GetMemberValue<ValueAxisSettings>(0);
                message.OverwriteValue(12, ImmutableArray.Create(oldSetting));
            }

            // When slot 13 is missing, the thickness comes from the legacy mode in slot 7 if that
            // slot was stored, and is 0 otherwise.
            if (!message.IsExplicitlySet(13))
            {
                var thickness = 0.0;
                if (message.IsExplicitlySet(7))
                {
                    // GetMigratedNumeric turns the legacy mode into the numeric thickness.
                    thickness = message.GetMemberValue<BorderThicknessMode>(7).GetMigratedNumeric();
                }

                message.OverwriteValue(13, thickness);
            }

            // Moves the legacy border colour from slot 6 into the pointer slot 15.
            ColorPointerMigrator.Migrate<Color, IColorPointer>(message, 6, 15);
            // Moves the legacy colour key from slot 2 into the scheme pointer slot 16.
            ColorSchemePointerMigrator.Migrate<ILegacyChartColorKey, IColorSchemePointer>(message, 2, 16);
            // Takes the message by ref and works on the auxiliaries in slot 10 and the shapes in
            // slot 17. It runs after slot 10 has received its default above.
            AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(10, 17, null, ref message);
        }
        #endregion
    }
    #endregion
}
