/*
 * Holds the settings of a dumbbell plot as an immutable value and turns them into syntax nodes.
 * CreateHorizontal and CreateVertical build a default definition with one value axis. Apply wraps
 * the owner in a PlotDefinitionProducer and hands this definition to
 * PlotGenerationModule.InjectStandardPlot. ApplyPlot sends only Dumbbell plots to ApplyDumbell,
 * which adds a plot node, a connector node, a z-order, auxiliaries, clipping nodes and per-series
 * nodes, reassigning the package after every step so later steps see earlier ones. The With
 * methods return copies with one field replaced, and the nested Serializer maps the fields to
 * numeric member ids.
 */
using System;using System.Buffers;using System.Collections.Generic;using System.Collections.Immutable;
using Dratanor.Oak.Core.Cloning;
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
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Chart.Modules;using Dratanor.Oak.Core.Migrators;
using PlotGenerationModule = Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;
namespace Dratanor.Oak.Core.Chart;
/// <summary>
/// Every property is assigned once in the constructor and never changed afterwards, so a changed
/// definition is always a new instance built by one of the With methods.
/// </summary>
public sealed class DumbbellPlotDefinition :
    IStandardPlotDefinition,
    IStaticStylePlotDefinition,
    IPlotDefinitionWithCategoryAxis,
    IEquatable<DumbbellPlotDefinition>
{
    private const AxisType c_defaultAxisType = AxisType.Normal;
    /// <summary>
    /// The available and the default point distribution are both Center, so Center is the only
    /// distribution this plot offers.
    /// </summary>
    private const PointDistribution c_availablePointDistributions = PointDistribution.Center;
    private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;
    /// <summary>
    /// This single static instance is shared as the default margin by every definition built
    /// through Create.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(4d);
    /// <summary>
    /// Horizontal definitions start from SeriesStructure.EmptyRow, while vertical ones start from
    /// SeriesStructure.Empty.
    /// </summary>
    public static DumbbellPlotDefinition CreateHorizontal(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
        => Create(colorKey, ChartDirection.Horizontal, SeriesStructure.EmptyRow, valueAxisKeyGenerator);
    public static DumbbellPlotDefinition CreateVertical(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
        => Create(colorKey, ChartDirection.Vertical, SeriesStructure.Empty, valueAxisKeyGenerator);
    /// <summary>
    /// The value axis sits at the top for horizontal charts and at the left for vertical ones. Each
    /// call takes exactly one key from the generator, so creating a definition advances the
    /// generator once. Any other direction throws NotSupportedException.
    /// </summary>
    private static ImmutableArray<ValueAxisSettings> CreateDefaultAxis(ChartDirection chartDirection, IUniqueKeyGenerator<ValueAxisKey> keyGen) => chartDirection switch
    {
        ChartDirection.Horizontal => [Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Top).WithKey(keyGen.GetNext())],
        ChartDirection.Vertical => [Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Left).WithKey(keyGen.GetNext())],
        _ => throw new NotSupportedException($"{nameof(ChartDirection)}: {chartDirection} not supported")
    };
    /// <summary>
    /// The key stays PlotDefinitionKey.Empty until WithKey is called. Auxiliaries and shapes start
    /// empty, the style is StaticPlotStyle.Empty, and both dimensions start as null.
    /// </summary>
    private static DumbbellPlotDefinition Create(IColorSchemePointer colorKey, ChartDirection chartDirection, SeriesStructure series, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        var valueAxisSettings = CreateDefaultAxis(chartDirection, valueAxisKeyGenerator);
        return new DumbbellPlotDefinition(
            PlotDefinitionKey.Empty,
            colorKey,
            valueAxisSettings,
            series,
            [],
            [],
            s_defaultMargin,
            StaticPlotStyle.Empty,
            chartDirection,
            CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false),
            null,
            null);
    }
    /// <summary>
    /// Arguments are stored exactly as given, with no null or range checks.
    /// </summary>
    public DumbbellPlotDefinition(
        PlotDefinitionKey key,
        IColorSchemePointer colorKey,
        ImmutableArray<ValueAxisSettings> valueAxisSettings,
        SeriesStructure series,
        ImmutableArray<IModifierAuxiliary> auxiliaries,
        ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
        ModableValue<Thickness> margin,
        StaticPlotStyle style,
        ChartDirection chartDirection,
        ICategoryAxisSettings categoryAxis,
        SeriesKey? minDimension,
        SeriesKey? maxDimension)
    {
        Key = key;
        ColorKey = colorKey;
        ValueAxisSettings = valueAxisSettings;
        Series = series;
        Auxiliaries = auxiliaries;
        AuxiliaryShapes = auxiliaryShapes;
        Margin = margin;
        Style = style;
        ChartDirection = chartDirection;
        CategoryAxis = categoryAxis;
        MinDimension = minDimension;
        MaxDimension = maxDimension;
    }
    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }
    public PointDistribution AvailablePointDistributions => c_availablePointDistributions;
    public ICategoryAxisSettings CategoryAxis { get; }
    public ChartDirection ChartDirection { get; }
    public IColorSchemePointer ColorKey { get; }
    public AxisType DefaultAxisType => c_defaultAxisType;
    public PointDistribution DefaultPointDistribution => c_defaultPointDistributions;
    /// <summary>
    /// The icon is the vertical dumbbell icon whatever ChartDirection holds.
    /// </summary>
    public AbstractIcons Icon => AbstractIcons.PlotDumbbellVertical;
    public PlotDefinitionKey Key { get; }
    public ModableValue<Thickness> Margin { get; }
    public SeriesKey? MaxDimension { get; }
    public SeriesKey? MinDimension { get; }
    public SeriesStructure Series { get; }
    public StaticPlotStyle Style { get; }
    /// <summary>
    /// Reports false, which fits the single axis that CreateDefaultAxis produces.
    /// </summary>
    public bool SupportsMultipleAxis => false;
    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }
    private ISyntaxPackage ApplyDumbell(
        ISyntaxPackage package,
        PlotDefinitionProducer producer,
        ISyntaxNodeSelector nodeSelector,
        InjectionMode injectionMode,
        PlotGenerationModule.GeneratedPlot plot,
        PlotConfiguration plotConfiguration)
    {
        // With no series, nothing is injected at all, not even the plot node, and the package
        // comes back unchanged.
        if (plot.Series.IsEmpty)
            return package;
        // The axis type here is fixed to Normal, which is also the value of DefaultAxisType.
        var valueAxisConfig = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Normal, legacy: true);
        var plotKind = PlotKind.Dumbbell;
        var plotNodeAnno = new PlotSyntaxAnnotation(producer, plotKind, ChartDirection, valueAxisConfig, plotConfiguration);
        var plotNode = new SyntaxNode(plotNodeAnno);
        package = package.InjectNode(plotNode, nodeSelector, injectionMode);
        // This selector targets the plot node just injected, so the connector, z-order,
        // auxiliaries, clipping and leader nodes below all attach under it.
        var plotNodeSelector = new ExactNodeSelector(plotNode);
        // Connector line between dots.
        var connectorNode = new SyntaxNode(
            new DumbbellConnectorAnnotation(producer, MaxDimension, MinDimension, ChartDirection));
        package = package.InjectNode(connectorNode, plotNodeSelector, InjectionMode.Append);

        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector, PropertyOrigin.Modifier);
        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, producer, plotNodeAnno, plotNodeSelector, Style, false, true);
        package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, producer, plotNodeSelector, plot.ValueAxis);
        // The full series nodes go to this selector, which is keyed by definition key, plot kind
        // and value axis key, rather than under the plot node.
        var plotPackageSelector = new PlotCrossSelector(producer.PlotDefinitionKey, plotNodeAnno.PlotKind, valueAxisConfig.ValueAxisKey);

        // Rented arrays may be longer than requested, so only the first Series.Length slots are
        // filled and only that span is injected and cleared.
        var leaderNodes = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
        var fullSeries = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
        try
        {
            for (var i = 0; i < plot.Series.Length; i++)
            {
                // The package is passed by ref, so creating each series node may update the
                // package before the later InjectNodes calls use it.
                leaderNodes[i]  = PlotDefinitionResources.CreateDumbbellSeriesNode(ref package, producer, plot.Series[i]);
                fullSeries[i] = PlotDefinitionResources.CreateFullSeriesNode(producer, plot.Series[i]);
            }
            package = package.InjectNodes(leaderNodes.AsSpan(0, plot.Series.Length), plotNodeSelector, InjectionMode.Append);
            package = package.InjectNodes(fullSeries.AsSpan(0, plot.Series.Length), plotPackageSelector, InjectionMode.Append);
        }
        finally
        {
            // The used slots are cleared before the arrays go back to the shared pool, so the pool
            // does not keep the nodes reachable.
            leaderNodes.AsSpan(0, plot.Series.Length).Clear();
            fullSeries.AsSpan(0, plot.Series.Length).Clear();
            ArrayPool<SyntaxNode>.Shared.Return(leaderNodes);
            ArrayPool<SyntaxNode>.Shared.Return(fullSeries);
        }
        return package;
    }
    public ISyntaxPackage ApplyPlot(ISyntaxPackage package,
        PlotDefinitionProducer producer,
        ISyntaxNodeSelector nodeSelector,
        PlotGenerationModule.GeneratedPlot plot,
        InjectionMode injectionMode,
        PlotConfiguration plotConfiguration)
    {
        // Any plot kind other than Dumbbell leaves the package untouched.
        return plot.PlotKind switch
        {
            PlotKind.Dumbbell => ApplyDumbell(package, producer, nodeSelector, injectionMode, plot, plotConfiguration),
            _ => package
        };
    }

    public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
    {
        // The producer pairs this definition's Key with the owner, and ApplyDumbell later reads
        // PlotDefinitionKey from it for the cross selector.
        var producer = new PlotDefinitionProducer(Key, owner);
        return PlotGenerationModule.InjectStandardPlot(package, this, plotConfiguration, producer, nodeSelector);
    }

    /// <summary>
    /// Compares all twelve stored fields. The arrays, series, margin and category axis are compared
    /// by their data, not by reference.
    /// </summary>
    public bool Equals(DumbbellPlotDefinition? other)
    {
        if (ReferenceEquals(this, other))
            return true;
        return other is not null
            && Key == other.Key
            && ColorKey.Equals(other.ColorKey)
            && ImmutableExtensions.IsSequenceDataEqual(ValueAxisSettings, other.ValueAxisSettings)
            && Series.IsDataEqual(other.Series)
            && ImmutableExtensions.IsSequenceDataEqual(Auxiliaries, other.Auxiliaries)
            && ImmutableExtensions.IsSequenceDataEqual(AuxiliaryShapes, other.AuxiliaryShapes)
            && Margin.IsDataEqual(other.Margin)
            && Style.Equals(other.Style)
            && ChartDirection == other.ChartDirection
            && CategoryAxis.IsDataEqual(other.CategoryAxis)
            && MinDimension == other.MinDimension
            && MaxDimension == other.MaxDimension;
    }

    public override bool Equals(object? obj) => obj is DumbbellPlotDefinition other && Equals(other);

    /// <summary>
    /// Only Key is hashed. Definitions that are equal share a key, so they still get equal hashes.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Key);

    /// <summary>
    /// Both flags are true.
    /// </summary>
    public PlotDefinitionGridlineSupport GetGridlineSupport() => new(true, true);

    public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings) => PlotKind.Dumbbell;

    /// <summary>
    /// Yields the color's resource key only when ColorKey points at a resource. Otherwise the
    /// sequence is empty.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        if (ColorKey is IResourceColorSchemePointer resourcePointer)
            yield return resourcePointer.Key;
    }
    public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
    {
        yield return SeriesLabelType.Default;
    }

    /// <summary>
    /// Because other is typed as IPlotDefinition, this resolves to Equals(object?). Any definition
    /// of another type, or null, gives false.
    /// </summary>
    public bool IsDataEqual(IPlotDefinition? other) => Equals(other);

    /// <summary>
    /// Each With method copies all twelve fields into a new instance and swaps in only the named
    /// argument. Key is kept unless WithKey is used.
    /// </summary>
    public IPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
        => new DumbbellPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, MinDimension, MaxDimension);
    public IPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
        => new DumbbellPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, auxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, MinDimension, MaxDimension);
    public IPlotDefinitionWithCategoryAxis WithCategoryAxis(ICategoryAxisSettings categoryAxis)
        => new DumbbellPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, categoryAxis, MinDimension, MaxDimension);
    public IPlotDefinition WithColorKey(IColorSchemePointer colorKey)
        => new DumbbellPlotDefinition(Key, colorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, MinDimension, MaxDimension);

    public IPlotDefinition WithKey(PlotDefinitionKey key)
        => new DumbbellPlotDefinition(key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, MinDimension, MaxDimension);
    /// <summary>
    /// Returns the concrete type so callers can chain WithMinDimension without a cast.
    /// </summary>
    public DumbbellPlotDefinition WithMaxDimension(SeriesKey? maxDimension) => new DumbbellPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, MinDimension, maxDimension);
    public DumbbellPlotDefinition WithMinDimension(SeriesKey? minDimension) => new DumbbellPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, minDimension, MaxDimension);
    public IPlotDefinition WithSeries(SeriesStructure series)
        => new DumbbellPlotDefinition(Key, ColorKey, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, MinDimension, MaxDimension);

    /// <summary>
    /// The interface member forwards to the typed WithStyle, so both paths build the same copy.
    /// </summary>
    IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style) => WithStyle(style);
    public DumbbellPlotDefinition WithStyle(StaticPlotStyle style) => new DumbbellPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, style, ChartDirection, CategoryAxis, MinDimension, MaxDimension);
    /// <summary>
    /// The interface member forwards to the typed overload, which returns the concrete
    /// DumbbellPlotDefinition.
    /// </summary>
    IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) => WithValueAxisSettings(valueAxisSettings);
    public DumbbellPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) => new DumbbellPlotDefinition(Key, ColorKey, valueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, CategoryAxis, MinDimension, MaxDimension);
    public sealed class Serializer : CompositeSerializer<DumbbellPlotDefinition>
    {
        /// <summary>
        /// The member ids do not follow constructor order. MaxDimension is 9 and MinDimension is
        /// 10, and AuxiliaryShapes comes last as 11, so new members can take ids after it without
        /// renumbering.
        /// </summary>
        protected sealed override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<PlotDefinitionKey>(0u, "Key");
            RegisterMember<IColorSchemePointer>(1u, "ColorKey");
            RegisterMember<ImmutableArray<ValueAxisSettings>>(2u, "ValueAxisSettings");
            RegisterMember<SeriesStructure>(3u, "Series");
            RegisterMember<ImmutableArray<IModifierAuxiliary>>(4u, "Auxiliaries");
            RegisterMember<ModableValue<Thickness>>(5u, "Margin");
            RegisterMember<StaticPlotStyle>(6u, "Style");
            RegisterMember<ChartDirection>(7u, "ChartDirection");
            RegisterMember<ICategoryAxisSettings>(8u, "CategoryAxis");
            RegisterMember<SeriesKey?>(9u, "MaxDimension");
            RegisterMember<SeriesKey?>(10u, "MinDimension");
            RegisterMember<ImmutableArray<IAuxiliaryShape>>(11u, "AuxiliaryShapes");
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // The migrator receives the ids of Auxiliaries (4), AuxiliaryShapes (11) and Style
            // (6), and it works on the message by ref.
            AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(4u, 11u, 6u, ref message);
        }
    }
}
