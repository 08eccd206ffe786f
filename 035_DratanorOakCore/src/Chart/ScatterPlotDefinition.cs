/*
 * Describes a scatter or bubble plot as an immutable value and turns it into syntax nodes. Create
 * draws two keys from the generator in order, the vertical axis first and then the horizontal one,
 * and leaves the series, auxiliaries and dimensions empty. Apply hands the definition to
 * PlotGenerationModule.InjectStandardPlot. ApplyPlot injects one plot node, its auxiliary nodes,
 * and one series node per point group, each holding one node per visible point. Private helpers
 * turn the optional dimension keys into data pointers oriented by the series direction. Every With
 * method returns a new instance, Equals compares all fourteen stored members, and the nested
 * Serializer saves those members under fixed numeric ids.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Chart.Modules;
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
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Dratanor.Dynamic.Settings;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// A scatter (or bubble) plot: each data row is a point whose X, Y and size are read from chosen
/// dimensions, and points are grouped into series by the group dimension. The first value axis is
/// vertical, the second horizontal.
/// </summary>
public sealed class ScatterPlotDefinition : IStandardPlotDefinition, IEquatable<ScatterPlotDefinition>
{
    /// <summary>
    /// Create's default margin, built once and shared by every new definition; its value is 4.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(4d);

    /// <summary>
    /// Takes two keys from the generator: one for the vertical axis, one for the horizontal.
    /// </summary>
    public static ScatterPlotDefinition Create(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
        => new(PlotDefinitionKey.Empty, colorKey,
            [Modification.Modifiers.Generation1.Settings.ValueAxisSettings.VisibleVertical.WithKey(valueAxisKeyGenerator.GetNext()), Modification.Modifiers.Generation1.Settings.ValueAxisSettings.VisibleHorizontal.WithKey(valueAxisKeyGenerator.GetNext())],
            SeriesStructure.Empty, [], [], s_defaultMargin, StaticPlotStyle.Empty, null, null, null, null, null, null);

    /// <summary>
    /// Stores every argument as given, with no checks. ApplyPlot needs at least two entries in
    /// valueAxisSettings and does nothing without them. Null dimension keys and a null sizeFactor
    /// are valid, and the pointer helpers below handle them.
    /// </summary>
    public ScatterPlotDefinition(PlotDefinitionKey key, IColorSchemePointer colorKey, ImmutableArray<ValueAxisSettings> valueAxisSettings,
        SeriesStructure series, ImmutableArray<IModifierAuxiliary> auxiliaries, ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
        ModableValue<Thickness> margin, StaticPlotStyle style, double? sizeFactor, DataDimensionKey? pointXDimension,
        DataDimensionKey? pointYDimension, DataDimensionKey? pointSizeDimension, DataDimensionKey? pointGroupDimension,
        DataDimensionKey? pointLabelDimension)
    {
        Key = key;
        ColorKey = colorKey;
        ValueAxisSettings = valueAxisSettings;
        Series = series;
        Auxiliaries = auxiliaries;
        AuxiliaryShapes = auxiliaryShapes;
        Margin = margin;
        Style = style;
        SizeFactor = sizeFactor;
        PointXDimension = pointXDimension;
        PointYDimension = pointYDimension;
        PointSizeDimension = pointSizeDimension;
        PointGroupDimension = pointGroupDimension;
        PointLabelDimension = pointLabelDimension;
    }

    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }
    /// <summary>
    /// Fixed for the type rather than stored: the direction is always Horizontal, the default axis
    /// type Normal, and SupportsMultipleAxis always true. None of these appear in the constructor,
    /// Equals or the serializer.
    /// </summary>
    public ChartDirection ChartDirection => ChartDirection.Horizontal;
    public IColorSchemePointer ColorKey { get; }
    public AxisType DefaultAxisType => AxisType.Normal;
    public AbstractIcons Icon => AbstractIcons.ChartPlot;
    public PlotDefinitionKey Key { get; }
    public ModableValue<Thickness> Margin { get; }
    public DataDimensionKey? PointGroupDimension { get; }
    public DataDimensionKey? PointLabelDimension { get; }
    public DataDimensionKey? PointSizeDimension { get; }
    public DataDimensionKey? PointXDimension { get; }
    public DataDimensionKey? PointYDimension { get; }
    public SeriesStructure Series { get; }

    /// <summary>
    /// Scales the point sizes; null leaves the automatic size.
    /// </summary>
    public double? SizeFactor { get; }

    public StaticPlotStyle Style { get; }
    public bool SupportsMultipleAxis => true;
    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

    /// <summary>
    /// Wraps Key and owner in a PlotDefinitionProducer and passes it, with plotConfiguration and
    /// nodeSelector, to PlotGenerationModule.InjectStandardPlot, which does the node creation.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
        => PlotGenerationModule.InjectStandardPlot(package, this, plotConfiguration, new PlotDefinitionProducer(Key, owner), nodeSelector);

    /// <summary>
    /// One plot node with both axes; below it one series node per group, holding a node per visible
    /// point that reads X, Y and the label from its row and the size from its size cell.
    /// </summary>
    public ISyntaxPackage ApplyPlot(ISyntaxPackage package, PlotDefinitionProducer producer, ISyntaxNodeSelector nodeSelector,
        PlotGenerationModule.GeneratedPlot plot, InjectionMode injectionMode, PlotConfiguration plotConfiguration)
    {
        // Both axis settings are indexed below, so a definition with fewer than two of them, or a
        // generated plot of another kind, returns the package unchanged.
        if (plot.PlotKind != PlotKind.Scatter || ValueAxisSettings.Length < 2)
            return package;

        // The annotation takes the first axis settings (vertical) before the second (horizontal),
        // both as Normal axes, and carries SizeFactor, which may be null.
        var annotation = new ScatterPlotSyntaxAnnotation(producer, PlotKind.Scatter,
            ValueAxisConfiguration.FromValueAxisSettings(ValueAxisSettings[0], AxisType.Normal),
            ValueAxisConfiguration.FromValueAxisSettings(ValueAxisSettings[1], AxisType.Normal),
            SizeFactor);
        var plotNode = new SyntaxNode(annotation);
        package = package.InjectNode(plotNode, nodeSelector, injectionMode);
        // The exact selector targets the node just injected, so the z-order, the auxiliaries and
        // every series node below attach to this plot node rather than to whatever nodeSelector
        // matches. The z-order is taken from package.StackIndex.
        var plotNodeSelector = new ExactNodeSelector(plotNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector, PropertyOrigin.Modifier);
        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, producer, annotation, plotNodeSelector, Style, false, true);

        // Groups are built from the series items using the first (vertical) axis key; the loop
        // index i and the group count both feed the color brush below.
        var groups = ScatterDataPointsModule.GroupScatterDataPoints(Series.Items, ValueAxisSettings[0].Key, true);
        for (var i = 0; i < groups.Length; i++)
        {
            var group = groups[i];
            // The cast requires every group's settings to be ScatterPlotSeriesSettings; any other
            // type throws InvalidCastException. Hidden points get no node, and each point node
            // holds one child PlotSeriesGraphicsAnnotation node. The X, Y and label keys go
            // through Constrain: a null key gives NoConstraint, otherwise the key fills the first
            // slot for row series and the second slot for column series.
            var points = ((ScatterPlotSeriesSettings)group.Settings).DataPoints
                .Where(x => x.IsVisible)
                .Select(x => new SyntaxNode(
                    new ScatterDataPointAnnotation(producer, GetPointPointer(x.DataKey), Constrain(PointXDimension), Constrain(PointYDimension),
                        Constrain(PointLabelDimension), x.DataPointKey),
                    new SyntaxNode(new PlotSeriesGraphicsAnnotation(producer))))
                .ToArray();
            // The series node points at the group's row or column in the series direction and
            // takes the point nodes as its children.
            var seriesNode = new SyntaxNode(new PlotSeriesAnnotation(group.Key, producer, new PartialDataPointer(group.DataKey, Series.Direction)), [.. points]);
            // A group whose color mode is not Automatic gets its own single color; otherwise the
            // plot's ColorKey is used. Either way the brush receives the group index and the group
            // count, for example 1 and 3 for the second of three groups.
            var colorKey = group.ColorPointer.Mode != SettingMode.Automatic ? new SingleColorSchemePointer(group.ColorPointer.Value) : ColorKey;
            package = package.InjectNode(seriesNode, plotNodeSelector, InjectionMode.Append);
            package = package.SetProperty<FillProperty, Color>(new ColorSchemeBrush(colorKey, i, groups.Length), new ExactNodeSelector(seriesNode),
                new NotificationTrace(producer, "Failed to get the color referenced"));
        }

        // Groups are appended in order; with no groups the package still holds the plot node and
        // its auxiliaries.
        return package;
    }

    /// <summary>
    /// A key of the other direction than the series narrows a point's row (or column) to one cell.
    /// </summary>
    private DataPointerConstraint Constrain(DataDimensionKey? key) => key switch
    {
        null => DataPointerConstraint.NoConstraint,
        _ when Series.Direction == DimensionDirection.Row => new(key, null),
        _ => new(null, key)
    };

    /// <summary>
    /// Without a size dimension the point refers to its whole row or column. With one, it refers to
    /// the single cell keyed by the size dimension and the point key, ordered by series direction:
    /// (size, pointKey) for rows, (pointKey, size) for columns.
    /// </summary>
    private IDataPointer GetPointPointer(DataDimensionKey pointKey) => PointSizeDimension switch
    {
        null => new PartialDataPointer(pointKey, Series.Direction),
        { } size when Series.Direction == DimensionDirection.Row => new SpecificDataPointer(new CellDataKey(size, pointKey)),
        { } size => new SpecificDataPointer(new CellDataKey(pointKey, size))
    };

    /// <summary>
    /// Both gridline directions are supported, one for each of the two value axes.
    /// </summary>
    public PlotDefinitionGridlineSupport GetGridlineSupport() => new(true, true);

    /// <summary>
    /// Every series is drawn as a scatter, whatever its settings.
    /// </summary>
    public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings) => PlotKind.Scatter;

    /// <summary>
    /// Yields at most one key: the color scheme's resource key when ColorKey refers to a resource,
    /// otherwise nothing.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        if (ColorKey is IResourceColorSchemePointer resourcePointer)
            yield return resourcePointer.Key;
    }

    public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
    {
        yield return SeriesLabelType.ScatterPoint;
    }

    /// <summary>
    /// Value equality over all fourteen stored members. Array members compare element data through
    /// IsSequenceDataEqual, and the nullable dimensions and SizeFactor count as equal when both are
    /// null.
    /// </summary>
    public bool Equals(ScatterPlotDefinition? other)
        => ReferenceEquals(this, other) ||
           other is not null
           && Key == other.Key
           && ColorKey.Equals(other.ColorKey)
           && ImmutableExtensions.IsSequenceDataEqual(ValueAxisSettings, other.ValueAxisSettings)
           && Series.IsDataEqual(other.Series)
           && ImmutableExtensions.IsSequenceDataEqual(Auxiliaries, other.Auxiliaries)
           && ImmutableExtensions.IsSequenceDataEqual(AuxiliaryShapes, other.AuxiliaryShapes)
           && Margin.IsDataEqual(other.Margin)
           && Style.Equals(other.Style)
           && SizeFactor == other.SizeFactor
           && PointXDimension == other.PointXDimension
           && PointYDimension == other.PointYDimension
           && PointSizeDimension == other.PointSizeDimension
           && PointGroupDimension == other.PointGroupDimension
           && PointLabelDimension == other.PointLabelDimension;

    public override bool Equals(object? obj) => obj is ScatterPlotDefinition other && Equals(other);

    /// <summary>
    /// Hashes only Key; this stays consistent with Equals because definitions that are equal always
    /// share a Key.
    /// </summary>
    public override int GetHashCode() => HashCode.Combine(Key);

    /// <summary>
    /// The argument's static type picks Equals(object), so a plot definition of any other type
    /// compares unequal.
    /// </summary>
    public bool IsDataEqual(IPlotDefinition? other) => Equals(other);

    /// <summary>
    /// With treats null as "keep the current value", so it cannot clear anything. It covers only
    /// the non-nullable members and copies SizeFactor and the dimension keys unchanged.
    /// </summary>
    private ScatterPlotDefinition With(PlotDefinitionKey? key = null, IColorSchemePointer? colorKey = null,
        ImmutableArray<ValueAxisSettings>? valueAxisSettings = null, SeriesStructure? series = null,
        ImmutableArray<IModifierAuxiliary>? auxiliaries = null, ImmutableArray<IAuxiliaryShape>? auxiliaryShapes = null,
        ModableValue<Thickness>? margin = null, StaticPlotStyle? style = null)
        => new(key ?? Key, colorKey ?? ColorKey, valueAxisSettings ?? ValueAxisSettings, series ?? Series, auxiliaries ?? Auxiliaries,
            auxiliaryShapes ?? AuxiliaryShapes, margin ?? Margin, style ?? Style, SizeFactor, PointXDimension, PointYDimension,
            PointSizeDimension, PointGroupDimension, PointLabelDimension);

    public IPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) => With(auxiliaries: auxiliaries);

    public IPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) => With(auxiliaryShapes: auxiliaryShapes);

    public IPlotDefinition WithColorKey(IColorSchemePointer colorKey) => With(colorKey: colorKey);

    public IPlotDefinition WithKey(PlotDefinitionKey key) => With(key: key);

    public ScatterPlotDefinition WithMargin(ModableValue<Thickness> margin) => With(margin: margin);

    /// <summary>
    /// The nullable members are set by calling the constructor directly, so passing null here
    /// clears the dimension; each of these setters changes exactly one argument.
    /// </summary>
    public ScatterPlotDefinition WithPointGroupDimension(DataDimensionKey? key)
        => new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, SizeFactor, PointXDimension, PointYDimension, PointSizeDimension, key, PointLabelDimension);

    public ScatterPlotDefinition WithPointLabelDimension(DataDimensionKey? key)
        => new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, SizeFactor, PointXDimension, PointYDimension, PointSizeDimension, PointGroupDimension, key);

    public ScatterPlotDefinition WithPointSizeDimension(DataDimensionKey? key)
        => new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, SizeFactor, PointXDimension, PointYDimension, key, PointGroupDimension, PointLabelDimension);

    public ScatterPlotDefinition WithPointXDimension(DataDimensionKey? key)
        => new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, SizeFactor, key, PointYDimension, PointSizeDimension, PointGroupDimension, PointLabelDimension);

    public ScatterPlotDefinition WithPointYDimension(DataDimensionKey? key)
        => new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, SizeFactor, PointXDimension, key, PointSizeDimension, PointGroupDimension, PointLabelDimension);

    public IPlotDefinition WithSeries(SeriesStructure series) => With(series: series);

    public ScatterPlotDefinition WithSizeFactor(double? sizeFactor)
        => new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, sizeFactor, PointXDimension, PointYDimension, PointSizeDimension, PointGroupDimension, PointLabelDimension);

    /// <summary>
    /// Implemented explicitly, so this WithStyle is reachable only through
    /// IStaticStylePlotDefinition.
    /// </summary>
    IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style) => With(style: style);

    public IPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) => With(valueAxisSettings: valueAxisSettings);

    /// <summary>
    /// The numeric ids are what is saved; never renumber or reuse one.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<ScatterPlotDefinition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<PlotDefinitionKey>(0u, nameof(Key));
            RegisterMember<IColorSchemePointer>(1u, nameof(ColorKey));
            RegisterMember<ImmutableArray<ValueAxisSettings>>(2u, nameof(ValueAxisSettings));
            RegisterMember<SeriesStructure>(3u, nameof(Series));
            RegisterMember<ImmutableArray<IModifierAuxiliary>>(4u, nameof(Auxiliaries));
            RegisterMember<ModableValue<Thickness>>(5u, nameof(Margin));
            RegisterMember<StaticPlotStyle>(6u, nameof(Style));
            RegisterMember<double?>(7u, nameof(SizeFactor));
            RegisterMember<DataDimensionKey?>(8u, nameof(PointXDimension));
            RegisterMember<DataDimensionKey?>(9u, nameof(PointYDimension));
            RegisterMember<DataDimensionKey?>(10u, nameof(PointSizeDimension));
            RegisterMember<DataDimensionKey?>(11u, nameof(PointGroupDimension));
            RegisterMember<DataDimensionKey?>(12u, nameof(PointLabelDimension));
            // AuxiliaryShapes holds the highest id, 13, although it is sixth in the constructor,
            // so id order does not follow member order.
            RegisterMember<ImmutableArray<IAuxiliaryShape>>(13u, nameof(AuxiliaryShapes));
        }
    }
}
