/*
 * Holds the settings of a vertical clustered bar plot as an immutable object and turns them into
 * syntax nodes and properties inside an ISyntaxPackage. Apply builds the plot node first and sets
 * its z-order. It then adds auxiliaries, the value axis, one series node per visible series, the
 * margin and the category axis, in that order, and bumps the stack index. Each step passes the
 * returned package on to the next. Every With method builds a new instance with one value
 * replaced, and the constructor runs again each time. The nested Serializer maps numbered members
 * and converts older serialized members into the current ones.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.MigrationTypes;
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
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Grunt.Configuration;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Only the value axis array is validated here: it must hold exactly one element. All other
/// arguments are stored as given. Derived values such as ChartDirection and
/// AvailablePointDistributions are fixed and do not depend on any argument.
/// </summary>
public sealed class ClusteredBarPlotDefinition(
    PlotDefinitionKey key,
    IColorSchemePointer colorKey,
    IColorPointer borderColor,
    double borderThickness,
    ClusteredBarLabelSettingsContainer labelSettings,
    ImmutableArray<ValueAxisSettings> valueAxisSettings,
    SeriesStructure series,
    ImmutableArray<IModifierAuxiliary> auxiliaries,
    ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
    ModableValue<double, SizeSettingMode> height,
    ModableValue<Thickness> margin,
    ModableValue<double, SizeSettingMode> gap,
    ICategoryAxisSettings categoryAxisSettings) : IPlotDefinition, IDataEquatable<IPlotDefinition>, IResourceDependant, IModifiableObject, IPlotDefinitionWithCategoryAxis, IBorderedPlotDefinition, ILabelPlotDefinition, IEquatable<ClusteredBarPlotDefinition>
{
    /// <summary>
    /// Key under which Apply stores the gap, converted to a ModableLength, in the plot annotation's
    /// attribute dictionary.
    /// </summary>
    public const string ATTRIBUTE_GAP = "Attribute_ClusteredBar_Gap";

    /// <summary>
    /// Center is the only distribution this plot exposes through AvailablePointDistributions.
    /// </summary>
    private const PointDistribution c_availablePointDistributions = PointDistribution.Center;

    /// <summary>
    /// Produces a plot with an empty key, no series and no labels. It has a black border of
    /// thickness 0, a height of 20 and a gap of 10 (both Automatic), and an inherited margin of 4.
    /// The category axis is centered at the origin. The key generator is advanced once per call,
    /// giving the one invisible vertical value axis its own key.
    /// </summary>
    public static ClusteredBarPlotDefinition CreateDefault(
        IColorSchemePointer colorKey,
        IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        // The namespace-qualified name is needed because inside this class the simple name
        // ValueAxisSettings resolves to the instance property, not the type.
        var valueAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleVertical.WithKey(valueAxisKeyGenerator.GetNext());
        return new ClusteredBarPlotDefinition(
            PlotDefinitionKey.Empty,
            colorKey,
            s_defaultBorderColor,
            0.0,
            s_labelPlacementDefault,
            [valueAxisSettings],
            SeriesStructure.Empty,
            ImmutableArray<IModifierAuxiliary>.Empty,
            ImmutableArray<IAuxiliaryShape>.Empty,
            ModableValue<double, SizeSettingMode>.Create(20.0, SizeSettingMode.Automatic),
            s_defaultMargin,
            s_defaultGap,
            CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));
    }

    private const AxisType c_defaultAxisType = AxisType.Normal;
    private const double c_defaultBorderThickness = 0.0;
    private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;
    private static readonly ColorPointer s_defaultBorderColor = ColorPointer.FromColor(Colors.Black);
    /// <summary>
    /// Shared by CreateDefault; the gap is read back in Apply through
    /// ModableLength.FromModableValue.
    /// </summary>
    private static readonly ModableValue<double, SizeSettingMode> s_defaultGap = ModableValue<double, SizeSettingMode>.Create(10.0, SizeSettingMode.Automatic);
    /// <summary>
    /// Used by CreateDefault and by Migrate when neither the current margin member nor the legacy
    /// thickness member was serialized.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(4.0);

    /// <summary>
    /// Exposes only the placement part of the label settings container to code that works with
    /// ILabelPlotDefinition.
    /// </summary>
    ILabelPlacement ILabelPlotDefinition.LabelPlacement => LabelSettings.Label;

    /// <summary>
    /// Expression-bodied, so NoLabels is read again on every access rather than cached in a field.
    /// </summary>
    private static ClusteredBarLabelSettingsContainer s_labelPlacementDefault => ClusteredBarLabelSettingsContainer.NoLabels;

    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; } = auxiliaries;

    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; } = auxiliaryShapes;

    public PointDistribution AvailablePointDistributions { get; } = c_availablePointDistributions;

    public IColorPointer BorderColor { get; } = borderColor;

    public double BorderThickness { get; } = borderThickness;

    public ICategoryAxisSettings CategoryAxis { get; } = categoryAxisSettings;

    /// <summary>
    /// Fixed to Vertical; Apply also passes ChartDirection.Vertical directly to the plot annotation
    /// instead of reading this property.
    /// </summary>
    public ChartDirection ChartDirection { get; } = ChartDirection.Vertical;

    public IColorSchemePointer ColorKey { get; } = colorKey;

    public AxisType DefaultAxisType { get; } = c_defaultAxisType;

    public PointDistribution DefaultPointDistribution { get; } = c_defaultPointDistributions;

    public ModableValue<double, SizeSettingMode> Gap { get; } = gap;

    public ModableValue<double, SizeSettingMode> Height { get; } = height;

    public AbstractIcons Icon => AbstractIcons.ChartBarClustered;

    public PlotDefinitionKey Key { get; } = key;

    public ClusteredBarLabelSettingsContainer LabelSettings { get; } = labelSettings;

    public ModableValue<Thickness> Margin { get; } = margin;

    public SeriesStructure Series { get; } = series;

    /// <summary>
    /// Matches the single-axis rule enforced by the ValueAxisSettings initializer below.
    /// </summary>
    public bool SupportsMultipleAxis => false;

    /// <summary>
    /// The list pattern [_] matches exactly one element. An empty array or one with two or more
    /// axes throws ArgumentException during construction, and Apply depends on this because it
    /// always reads index 0.
    /// </summary>
    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; } = valueAxisSettings is [_] ? valueAxisSettings : throw new ArgumentException("Only one value axis supported for now");

    /// <summary>
    /// The label node is a SeriesLabelAnnotation wrapping a TextFlowSyntaxAnnotation, and both
    /// inherit their data. The placement type decides where it goes. Inside puts it under the
    /// graphics node, Outside makes it a sibling of the graphics node under the series node, and
    /// None drops it. Any other placement type throws NotSupportedException.
    /// </summary>
    private SyntaxNode CreateSeriesNodeCore(
        ISyntaxNodeProducer owner,
        PlotSeriesAnnotation seriesAnnotation,
        SyntaxNode graphicsNode)
    {
        var labelNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance));
        // Built before the switch, so it is also created for None even though that branch does not
        // use it.
        labelNode = new SyntaxNode(new SeriesLabelAnnotation(owner, InheritDataPointer.Instance, LabelSettings.Label, SeriesLabelType.Default), labelNode);

        switch (LabelSettings.Label)
        {
            case LabelPlacementInside:
            {
                graphicsNode = graphicsNode.WithChild(labelNode);
                return new SyntaxNode(seriesAnnotation, graphicsNode);
            }
            case LabelPlacementOutside:
            {
                return new SyntaxNode(seriesAnnotation, graphicsNode, labelNode);
            }
            case LabelPlacementNone:
            {
                return new SyntaxNode(seriesAnnotation, graphicsNode);
            }
            default:
                throw new NotSupportedException($"Label placement mode {LabelSettings.Label.GetType().Name} is not supported.");
        }
    }

    /// <summary>
    /// Creates the graphics node and the series node wrapping it, then writes properties into the
    /// package. Fill from the color scheme brush goes on the series node. Border thickness, border
    /// color and, when set, height go on the graphics node. The package is passed by ref so each
    /// SetProperty result reaches the caller. The returned series node is not injected here;
    /// CreateSeriesNodes does that.
    /// </summary>
    private SyntaxNode CreateSeriesNode(
        ref ISyntaxPackage package,
        ISyntaxNodeProducer owner,
        PlotSeriesAnnotation seriesAnnotation,
        ColorSchemeBrush colorKeyBrush,
        IColorPointer borderColor,
        double borderThickness)
    {
        var graphicsNode = new SyntaxNode(new PlotSeriesGraphicsAnnotation(owner));
        // The selector captures the graphics node before CreateSeriesNodeCore may attach the label
        // to it.
        var graphicsNodeSelector = new ExactNodeSelector(graphicsNode);
        var seriesNode = CreateSeriesNodeCore(owner, seriesAnnotation, graphicsNode);
        var seriesNodeSelector = new ExactNodeSelector(seriesNode);

        package = package.SetProperty<FillProperty, Color>(
            colorKeyBrush,
            seriesNodeSelector,
            new NotificationTrace(owner, "Failed to get the color referenced", null));

        package = package.SetProperty<BorderThicknessProperty, double>(borderThickness, graphicsNodeSelector, PropertyOrigin.StaticFormatting);
        // Border color and thickness are both marked StaticFormatting, the same origin used for
        // height below.
        var borderColorPropertyValue = new ColorPropertyValue(borderColor, PropertyOrigin.StaticFormatting);
        package = package.SetProperty<BorderColorProperty, Color>(
            borderColorPropertyValue,
            graphicsNodeSelector,
            new NotificationTrace(owner, "Could not resolve the color", null));

        // With Inherit mode no HeightProperty is written for the series. With Manual or Automatic
        // the value and its mode are both carried in the ModableLength.
        if (Height.Mode != SizeSettingMode.Inherit)
        {
            package = package.SetProperty<HeightProperty, ModableLength>(
                ModableLength.FromModableValue(Height),
                graphicsNodeSelector,
                PropertyOrigin.StaticFormatting);
        }

        return seriesNode;
    }

    /// <summary>
    /// Works only on visible series. With none, it still injects one placeholder series that has an
    /// empty key, inherited data and a brush of index 0 out of 0. Otherwise it builds every series
    /// node first and then injects them all in one InjectNodes call, appended under the plot node.
    /// </summary>
    private ISyntaxPackage CreateSeriesNodes(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector plotNodeSelector)
    {
        // Materialized into an array so the count and the indexes used for brush positions come
        // from one consistent snapshot.
        var seriesDefinitions = Series.VisibleSeries().ToArray();
        var seriesCount = seriesDefinitions.Length;

        if (seriesCount == 0)
        {
            var dataPointer = InheritDataPointer.Instance;
            var seriesAnnotation = new PlotSeriesAnnotation(SeriesKey.Empty, owner, dataPointer);
            // seriesCount is 0 here, so the brush is built for index 0 of a total of 0.
            var colorSchemeBrush = new ColorSchemeBrush(ColorKey, 0, seriesCount);
            var seriesNode = CreateSeriesNode(ref package, owner, seriesAnnotation, colorSchemeBrush, BorderColor, BorderThickness);
            package = package.InjectNode(seriesNode, plotNodeSelector, InjectionMode.Append);
        }
        else
        {
            // Rent can return an array longer than requested, which is why every later use is cut
            // to AsSpan(0, seriesCount).
            var seriesNodeBuffer = System.Buffers.ArrayPool<SyntaxNode>.Shared.Rent(seriesCount);
            try
            {
                for (var i = 0; i < seriesCount; i++)
                {
                    var series = seriesDefinitions[i];
                    var dataKey = series.DataKey;
                    var seriesKey = series.Key;
                    var direction = Series.Direction;
                    // Each series reads its slice of data by its own data key in the series
                    // structure's shared direction.
                    var dataPointer = new PartialDataPointer(dataKey, direction);
                    var seriesAnnotation = new PlotSeriesAnnotation(seriesKey, owner, dataPointer);
                    // A series whose color mode is not Automatic gets a single-color scheme of its
                    // own color. Otherwise it uses the plot's ColorKey. Example: with 3 visible
                    // series, the brushes get indexes 0, 1 and 2 of 3 in either case.
                    var seriesColorKey = series is { ColorPointer.Mode: not SettingMode.Automatic }
                        ? new SingleColorSchemePointer(series.ColorPointer.Value)
                        : ColorKey;
                    var colorSchemeBrush = new ColorSchemeBrush(seriesColorKey, i, seriesCount);
                    // The package is updated through ref on every iteration, so all series
                    // properties are set before any series node is injected.
                    seriesNodeBuffer[i] = CreateSeriesNode(ref package, owner, seriesAnnotation, colorSchemeBrush, BorderColor, BorderThickness);
                }

                package = package.InjectNodes(seriesNodeBuffer.AsSpan(0, seriesCount), plotNodeSelector, InjectionMode.Append);
            }
            finally
            {
                // Clearing the used slots drops the node references before the array goes back to
                // the shared pool, so the pool does not keep them alive. This also runs when an
                // exception was thrown.
                seriesNodeBuffer.AsSpan(0, seriesCount).Clear();
                System.Buffers.ArrayPool<SyntaxNode>.Shared.Return(seriesNodeBuffer);
            }
        }

        return package;
    }

    /// <summary>
    /// The order matters. The plot node must be injected before its ExactNodeSelector can target it
    /// for z-order, auxiliaries, the value axis, series and margin. The category axis nodes are
    /// added last, and the stack index is bumped only after everything else.
    /// </summary>
    public ISyntaxPackage Apply(
        ISyntaxPackage package,
        ISyntaxNodeProducer owner,
        PlotConfiguration plotConfiguration,
        ISyntaxNodeSelector nodeSelector,
        InjectionMode injectionMode)
    {
        // This producer is the owner passed to every node built below, tying auxiliaries, axes and
        // series back to this plot's key.
        var plotDefinitionAnnotation = new PlotDefinitionProducer(Key, owner);

        var attributeDictionaryBuilder = ImmutableDictionary.CreateBuilder<string, object?>();
        attributeDictionaryBuilder.Add(ATTRIBUTE_GAP, ModableLength.FromModableValue(Gap));
        // Center is passed as the default distribution, matching DefaultPointDistribution.
        var categoryAxisConfiguration = CategoryAxisConfiguration.FromPlotDefinition(this, DefaultPointDistribution);

        // Index 0 is always valid because the constructor requires exactly one value axis.
        var valueAxisConfiguration = ValueAxisConfiguration.FromValueAxisSettings(ValueAxisSettings[0], AxisType.Normal, true);
        var plotSyntaxAnnotation = new PlotSyntaxAnnotation(
            plotDefinitionAnnotation,
            PlotKind.ClusteredBar,
            ChartDirection.Vertical,
            valueAxisConfiguration,
            attributeDictionaryBuilder.ToImmutableDictionary(),
            plotConfiguration);

        var plotNode = new SyntaxNode(plotSyntaxAnnotation);
        package = package.InjectNode(plotNode, nodeSelector, injectionMode);
        // The selector targets this exact node instance, the one just passed to InjectNode.
        var plotNodeSelector = new ExactNodeSelector(plotNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);

        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, plotDefinitionAnnotation, plotSyntaxAnnotation, plotNodeSelector);
        package = ValueAxisNodeCreator.CreateValueAxisNodeLegacy(package, plotDefinitionAnnotation, plotConfiguration, plotNode, ValueAxisSettings[0]);

        package = CreateSeriesNodes(package, plotDefinitionAnnotation, plotNodeSelector);

        // Only a Manual margin is written to the plot node; Inherit and other modes leave
        // MarginProperty unset.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector);
        }

        package = PlotDefinitionResources.InjectCategoryAxisNodes(package, plotDefinitionAnnotation, categoryAxisConfiguration, ChartDirection);

        // The bump comes after every SetProperty above, so this plot's ZOrder was taken from the
        // stack index before the bump.
        return package.BumpStackIndex(10000);
    }

    /// <summary>
    /// Composite settings are compared by data equality, the two color pointers by their own
    /// Equals, and the border thickness with ==. A NaN thickness therefore makes two separate
    /// instances unequal, while the same instance is still caught by the reference check. Fixed
    /// members are not compared because they never differ between instances.
    /// </summary>
    public bool Equals(ClusteredBarPlotDefinition? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return Key == other.Key &&
               Auxiliaries.IsSequenceDataEqual(other.Auxiliaries) &&
               AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes) &&
               BorderColor.Equals(other.BorderColor) &&
               BorderThickness == other.BorderThickness &&
               CategoryAxis.IsDataEqual(other.CategoryAxis) &&
               ColorKey.Equals(other.ColorKey) &&
               Gap.IsDataEqual(other.Gap) &&
               Height.IsDataEqual(other.Height) &&
               LabelSettings.IsDataEqual(other.LabelSettings) &&
               Margin.IsDataEqual(other.Margin) &&
               Series.IsDataEqual(other.Series) &&
               ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings);
    }

    /// <summary>
    /// Like every With method below, this passes all thirteen constructor arguments with one
    /// replaced, so the single-axis check runs again.
    /// </summary>
    public ClusteredBarPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
        => new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, auxiliaries, AuxiliaryShapes, Height, Margin, Gap, CategoryAxis);

    /// <summary>
    /// Explicit interface implementations forward to the typed methods so callers that hold only
    /// the interface get the same copy.
    /// </summary>
    IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) => WithAuxiliaries(auxiliaries);

    public ClusteredBarPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
        => new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, auxiliaryShapes, Height, Margin, Gap, CategoryAxis);

    IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) => WithAuxiliaryShapes(auxiliaryShapes);

    public override bool Equals(object? obj) => obj is ClusteredBarPlotDefinition other && Equals(other);

    /// <summary>
    /// Yields at most one key, and only when ColorKey is a resource-based scheme pointer; every
    /// other pointer yields nothing.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        if (ColorKey is IResourceColorSchemePointer resourceColorPointer)
        {
            yield return resourceColorPointer.Key;
        }
    }

    /// <summary>
    /// Hashes only the key. This stays consistent with Equals because equal instances share a key,
    /// but definitions with the same key and different settings collide.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Key);

    /// <summary>
    /// A plot definition of any other type is never data-equal, even if its settings look alike.
    /// </summary>
    public bool IsDataEqual(IPlotDefinition other) => other is ClusteredBarPlotDefinition otherClusteredBarPlotDefinition && Equals(otherClusteredBarPlotDefinition);

    IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderColor(IColorPointer borderColor) => WithBorderColor(borderColor);

    IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderThickness(double borderThickness) => WithBorderThickness(borderThickness);

    public ClusteredBarPlotDefinition WithBorderColor(IColorPointer borderColor)
        => new(Key, ColorKey, borderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Height, Margin, Gap, CategoryAxis);

    public ClusteredBarPlotDefinition WithBorderThickness(double borderThickness)
        => new(Key, ColorKey, BorderColor, borderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Height, Margin, Gap, CategoryAxis);

    public ClusteredBarPlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis)
        => new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Height, Margin, Gap, categoryAxis);

    IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(ICategoryAxisSettings categoryAxis) => WithCategoryAxis(categoryAxis);

    public ClusteredBarPlotDefinition WithColorKey(IColorSchemePointer colorKey)
        => new(Key, colorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Height, Margin, Gap, CategoryAxis);

    IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey) => WithColorKey(colorKey);

    public ClusteredBarPlotDefinition WithGap(ModableValue<double, SizeSettingMode> gap)
        => new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Height, Margin, gap, CategoryAxis);

    public ClusteredBarPlotDefinition WithHeight(ModableValue<double, SizeSettingMode> height)
        => new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, height, Margin, Gap, CategoryAxis);

    public ClusteredBarPlotDefinition WithKey(PlotDefinitionKey key)
        => new(key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Height, Margin, Gap, CategoryAxis);

    IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key) => WithKey(key);

    /// <summary>
    /// Goes through the container's own WithLabelPlacement so the rest of the label settings are
    /// kept.
    /// </summary>
    public ClusteredBarPlotDefinition WithLabelPlacement(ILabelPlacement labelPlacement)
    {
        var labelSettings = LabelSettings.WithLabelPlacement(labelPlacement);
        return new ClusteredBarPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, labelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Height, Margin, Gap, CategoryAxis);
    }

    ILabelPlotDefinition ILabelPlotDefinition.WithLabelPlacement(ILabelPlacement labelPlacement) => WithLabelPlacement(labelPlacement);

    public ClusteredBarPlotDefinition WithMargin(ModableValue<Thickness> margin)
        => new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Height, margin, Gap, CategoryAxis);

    public ClusteredBarPlotDefinition WithSeries(SeriesStructure series)
        => new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, Height, Margin, Gap, CategoryAxis);

    IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series) => WithSeries(series);

    public ClusteredBarPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
        => new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, valueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Height, Margin, Gap, CategoryAxis);

    IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) => WithValueAxisSettings(valueAxisSettings);

    /// <summary>
    /// Member ids are fixed serialized slots. Ids 0, 2, 4, 6 and 7 are registered as migrations
    /// only and are never assigned to properties here. Migrate turns them into the current members
    /// 12, 16, 11, 15 and 13.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ClusteredBarPlotDefinition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMigration<ValueAxisSettings>(0);
            RegisterMember<SeriesStructure>(1, "Series");
            RegisterMigration<ILegacyChartColorKey>(2);
            RegisterMember<ModableValue<double, SizeSettingMode>>(3, "Height");
            RegisterMigration<Thickness>(4);
            RegisterMember<ClusteredBarLabelSettingsContainer>(5, "LabelSettings");
            RegisterMigration<Color>(6);
            RegisterMigration<BorderThicknessMode>(7);
            RegisterMember<ModableValue<double, SizeSettingMode>>(8, "Gap");
            RegisterMember<PlotDefinitionKey>(9, "Key");
            RegisterMember<ImmutableArray<IModifierAuxiliary>>(10, "Auxiliaries");
            RegisterMember<ModableValue<Thickness>>(11, "Margin");
            RegisterMember<ImmutableArray<ValueAxisSettings>>(12, "ValueAxisSettings");
            RegisterMember<double>(13, "BorderThickness");
            RegisterMember<ICategoryAxisSettings>(14, "CategoryAxis");
            RegisterMember<IColorPointer>(15, "BorderColor");
            RegisterMember<IColorSchemePointer>(16, "ColorKey");
            RegisterMember<ImmutableArray<IAuxiliaryShape>>(17, "AuxiliaryShapes");

        }

        /// <summary>
        /// Each current member that was explicitly serialized wins over its legacy source. Missing
        /// members get defaults matching CreateDefault.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            message.SetMigrationDefaultValue(10, ImmutableArray<IModifierAuxiliary>.Empty);
            // Same category axis as CreateDefault: centered distributions, origin placement and
            // false for the last flag.
            message.SetMigrationDefaultValue(14, CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));

            // Example: data with legacy thickness 4 set but no member 11 gets a Manual margin of
            // that thickness. Data with neither gets the default inherited margin of 4.
            if (!message.IsExplicitlySet(11))
            {
                var margin = message.IsExplicitlySet(4)
                    ? ModableValue<Thickness>.Manual(message.GetMemberValue<Thickness>(4))
                    : s_defaultMargin;
                message.OverwriteValue(11, margin);
            }

            // A legacy single value axis is wrapped into a one-element array, which also satisfies
            // the single-axis rule.
            if (message.IsExplicitlySet(0) && !message.IsExplicitlySet(12))
            {
                var valueAxisSettings = message.GetMemberValue<ValueAxisSettings>(0);
                message.OverwriteValue(12, ImmutableArray.Create(valueAxisSettings));
            }

            // Thickness comes from member 13 if present, otherwise from the legacy
            // BorderThicknessMode converted by GetMigratedNumeric, otherwise 0.
            if (!message.IsExplicitlySet(13))
            {
                var borderThickness = 0.0;
                if (message.IsExplicitlySet(7))
                {
                    borderThickness = message.GetMemberValue<BorderThicknessMode>(7).GetMigratedNumeric();
                }

                message.OverwriteValue(13, borderThickness);
            }

            // Legacy member 6 and current member 15 are passed for the border color, and legacy 2
            // and current 16 for the color scheme; the conversion itself happens inside the
            // migrators.
            ColorPointerMigrator.Migrate<Color, IColorPointer>(message, 6, 15);
            ColorSchemePointerMigrator.Migrate<ILegacyChartColorKey, IColorSchemePointer>(message, 2, 16);

            // Runs after member 10 has been given its empty default, with the message passed by
            // ref so the migrator can replace it.
            AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(10, 17, null, ref message);
        }
    }
}
