/*
 * Describes a pie or donut plot as an immutable value and turns it into syntax nodes. The three
 * public factories build presets through Create, and the With methods return copies with one field
 * replaced. Apply wraps the owner in a PlotDefinitionProducer and passes itself to
 * PlotGenerationModule.InjectStandardPlot. ApplyPlot routes to ApplyPie, which injects a pie plot
 * node, sets its z-order, adds auxiliaries and series nodes beneath it, and then sizes the hole of
 * each series node under it. Equality compares every stored field, while hashing uses only Key,
 * and the nested Serializer maps members to numeric ids and supplies defaults for older data.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using static Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Every property is set once in the constructor, so changes go through the With methods, which
/// build new instances.
/// </summary>
public sealed class PiePlotDefinition : IStandardPlotDefinition, IStaticStylePlotDefinition, ISingleCategoryPlotDefinition,
    IEquatable<PiePlotDefinition>
{
    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }
    public ChartDirection ChartDirection { get; }
    public IColorSchemePointer ColorKey { get; }
    public AxisType DefaultAxisType => AxisType.Normal;
    public AbstractIcons Icon => AbstractIcons.DocumentSubtract;
    public PlotDefinitionKey Key { get; }
    public string Name => "Pie chart";
    public PieRotationData RotationData { get; }

    public SeriesStructure Series { get; }

    /// <summary>
    /// Passed to the series nodes as a relative width in ApplyPie; the donut preset uses 0.5 and
    /// both pie presets use 0.
    /// </summary>
    public double DonutHoleSize { get; }
    public StaticPlotStyle Style { get; }
    public bool SupportsMultipleAxis => false;

    /// <summary>
    /// Always one default value axis with major labels hidden. It sits at Top for horizontal charts
    /// and at Right otherwise, and WithValueAxisSettings ignores its argument, so this list cannot
    /// be replaced.
    /// </summary>
    public ImmutableArray<ValueAxisSettings> ValueAxisSettings =>
        [Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(
            ChartDirection == ChartDirection.Horizontal ? Dratanor.Elements.Primitives.Position.Top : Dratanor.Elements.Primitives.Position.Right,
            showMajorLabels: false)];

    /// <summary>
    /// Horizontal preset with the empty row series structure and a hole of relative size 0.5.
    /// </summary>
    public static PiePlotDefinition CreateHorizontalDonut(IColorSchemePointer colorKey)
    {
        return Create(colorKey, ChartDirection.Horizontal, SeriesStructure.EmptyRow, 0.5);
    }

    public static PiePlotDefinition CreateHorizontalPie(IColorSchemePointer colorKey)
    {
        return Create(colorKey, ChartDirection.Horizontal, SeriesStructure.EmptyRow, 0);
    }

    /// <summary>
    /// Unlike the horizontal presets, this one starts from SeriesStructure.Empty instead of
    /// EmptyRow, and it has no hole.
    /// </summary>
    public static PiePlotDefinition CreateVertical(IColorSchemePointer colorKey)
    {
        return Create(colorKey, ChartDirection.Vertical, SeriesStructure.Empty, 0);
    }

    public PiePlotDefinition(PlotDefinitionKey key, IColorSchemePointer colorKey, SeriesStructure series,
        ImmutableArray<IModifierAuxiliary> auxiliaries, ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
        StaticPlotStyle style,
        ChartDirection chartDirection, double donutHoleSize, PieRotationData rotationData)
    {
        Key = key;
        // Only ColorKey, Style and RotationData are null-checked; the other arguments are stored
        // as given.
        ColorKey = colorKey ?? throw new ArgumentNullException(nameof(colorKey));
        Series = series;
        Auxiliaries = auxiliaries;
        AuxiliaryShapes = auxiliaryShapes;
        Style = style ?? throw new ArgumentNullException(nameof(style));
        ChartDirection = chartDirection;
        DonutHoleSize = donutHoleSize;
        RotationData = rotationData ?? throw new ArgumentNullException(nameof(rotationData));
    }

    private ISyntaxPackage ApplyPie(ISyntaxPackage package, PlotDefinitionProducer owner,
        ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode, GeneratedPlot plot)
    {
        // With no series there is nothing to draw, so the package comes back unchanged and no plot
        // node is injected.
        if (plot.Series.IsEmpty)
        {
            return package;
        }

        // Axis configuration comes from the generated plot's value axis, not from this
        // definition's ValueAxisSettings, and the axis type is fixed to Normal.
        var valueAxisConfig =
            ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Normal, legacy: true);
        var plotAnnotation = new PiePlotSyntaxAnnotation(
            owner,
            PlotKind.Pie,
            ChartDirection,
            valueAxisConfig,
            RotationData);
        // The plot node must be injected first, because every later step selects it or its
        // descendants through axisSelector.
        var axisNode = new SyntaxNode(plotAnnotation);
        package = package.InjectNode(axisNode, nodeSelector, injectionMode);

        var axisSelector = new ExactNodeSelector(axisNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, axisSelector, PropertyOrigin.Modifier);

        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, owner,
            plotAnnotation, axisSelector, Style, injectPlotCrossNode: false, auxiliaryIsApplicable: true);

        package = PlotDefinitionResources.InjectPieSeriesNodes(package, owner, axisSelector, plot.Series);

        // Matches only pie series annotation nodes below this plot node, so series of other plots
        // keep their width. Each match gets a relative width equal to DonutHoleSize, e.g. 0.5 for
        // the donut preset and 0 for a plain pie.
        var donutSelector = new AllSelector(new AnnotationTypeSelector<PiePlotSeriesAnnotation>(),
            new DescendantsOfSelector(axisSelector));
        package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.Relative(DonutHoleSize),
            donutSelector);

        return package;
    }

    /// <summary>
    /// Shared preset builder with an empty key, no auxiliaries and default rotation. Its style
    /// pushes three label placements: stacked-bar series labels inside at center, line series
    /// labels outside, and all auxiliary labels at their default placement.
    /// </summary>
    private static PiePlotDefinition Create(IColorSchemePointer colorKey, ChartDirection chartDirection,
        SeriesStructure series, double size)
    {
        return new PiePlotDefinition(PlotDefinitionKey.Empty, colorKey, series, ImmutableArray<IModifierAuxiliary>.Empty,
            ImmutableArray<IAuxiliaryShape>.Empty,
            StaticPlotStyle.Empty
                .WithLabelPlacement(
                    StaticCustomizationStack<ILabelPlacement>.Empty
                        .Push(new StaticCustomization<ILabelPlacement>(
                            SeriesLabelsWithPlotKindCustomizationTarget.StackedBar, LabelPlacementInside.Center))
                        .Push(new StaticCustomization<ILabelPlacement>(
                            SeriesLabelsWithPlotKindCustomizationTarget.Line, LabelPlacementOutside.Instance))
                        .Push(new StaticCustomization<ILabelPlacement>(
                            new AllAuxiliaryLabelCustomizationTarget(),
                            AuxiliaryLabelPlacementDefault.Instance))),
            chartDirection, size, PieRotationData.Default);
    }

    /// <summary>
    /// These interface members forward to the typed With methods, so calls through the interfaces
    /// return the same kind of copy.
    /// </summary>
    IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
    {
        return WithAuxiliaries(auxiliaries);
    }

    IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        return WithAuxiliaryShapes(auxiliaryShapes);
    }

    IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey)
    {
        return WithColorKey(colorKey);
    }

    IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key)
    {
        return WithKey(key);
    }

    IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series)
    {
        return WithSeries(series);
    }

    IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style)
    {
        return WithStyle(style);
    }

    public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<PiePlotDefinition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            // Numeric ids identify members in stored data, so existing ids must stay bound to the
            // same members.
            RegisterMember<PlotDefinitionKey>(0u, "Key");
            RegisterMember<SeriesStructure>(1u, "Series");
            RegisterMember<ImmutableArray<IModifierAuxiliary>>(2u, "Auxiliaries");
            RegisterMember<ChartDirection>(3u, "ChartDirection");
            RegisterMember<StaticPlotStyle>(4u, "Style");
            RegisterMember<IColorSchemePointer>(5u, "ColorKey");
            RegisterMember<double>(6u, "DonutHoleSize");
            RegisterMember<PieRotationData>(7u, "RotationData");
            RegisterMember<ImmutableArray<IAuxiliaryShape>>(8u, "AuxiliaryShapes");
        }

        protected override void Migrate(Dratanor.Serialization.Composites.IMigrationMessage message)
        {
            // Data stored without member 6 loads with a hole size of 0.0, and data without member
            // 7 loads with rotation data (0, Center, E).
            message.SetMigrationDefaultValue(6, 0.0);
            message.SetMigrationDefaultValue(7,
                new PieRotationData(0, PieRotationPosition.Center, PieRotationAnchor.E));

            // The ids passed here are those registered for Auxiliaries (2), AuxiliaryShapes (8)
            // and Style (4).
            Oak.Core.Migrators.AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(2, 8, 4, ref message);
        }

        public Serializer()
        {
        }
    }

    /// <summary>
    /// Every series is plotted as a pie, whatever its settings.
    /// </summary>
    public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings)
    {
        return PlotKind.Pie;
    }

    public ISyntaxPackage ApplyPlot(ISyntaxPackage package, PlotDefinitionProducer producer,
        ISyntaxNodeSelector nodeSelector, GeneratedPlot plot, InjectionMode injectionMode,
        PlotConfiguration configuration)
    {
        return ApplyPie(package, producer, nodeSelector, injectionMode, plot);
    }

    public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration,
        ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
    {
        // The producer pairs this definition's Key with the owner before the standard plot
        // pipeline runs.
        var producer = new PlotDefinitionProducer(Key, owner);
        return PlotGenerationModule.InjectStandardPlot(package, this, plotConfiguration, producer, nodeSelector);
    }

    public PiePlotDefinition WithRotationData(PieRotationData rotationData)
    {
        return new PiePlotDefinition(Key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection,
            DonutHoleSize, rotationData);
    }

    /// <summary>
    /// Series and both arrays are compared by data rather than by reference, and the hole size uses
    /// IsCloseTo rather than exact equality. A null other returns false.
    /// </summary>
    public bool Equals(PiePlotDefinition other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return other != null
               && Key.Equals(other.Key)
               && Series.IsDataEqual(other.Series)
               && Auxiliaries.IsSequenceDataEqual(other.Auxiliaries)
               && AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes)
               && ColorKey.Equals(other.ColorKey)
               && Style.Equals(other.Style)
               && ChartDirection.Equals(other.ChartDirection)
               && DonutHoleSize.IsCloseTo(other.DonutHoleSize)
               && RotationData.Equals(other.RotationData);
    }

    public override bool Equals(object? obj)
    {
        return obj is PiePlotDefinition other && Equals(other);
    }

    public PlotDefinitionGridlineSupport GetGridlineSupport()
    {
        return new PlotDefinitionGridlineSupport(false, false);
    }

    /// <summary>
    /// Hashes only Key, which Equals also compares, so equal instances share a hash, while
    /// instances differing only in other fields collide.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Key);
    }

    /// <summary>
    /// Returns this instance unchanged, which matches ValueAxisSettings being fixed.
    /// </summary>
    public IPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
    {
        return this;
    }

    public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
    {
        // Pie series offer both the default and the external label type.
        yield return SeriesLabelType.Default;
        yield return SeriesLabelType.External;
    }

    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        // Only a resource-backed color scheme reports a key; any other pointer yields an empty
        // sequence.
        if (ColorKey is IResourceColorSchemePointer resourcePointer)
        {
            yield return resourcePointer.Key;
        }
    }

    /// <summary>
    /// Any other plot definition type is never data-equal, even with matching fields.
    /// </summary>
    public bool IsDataEqual(IPlotDefinition other)
    {
        return other is PiePlotDefinition pieDefinition && Equals(pieDefinition);
    }

    public PiePlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
    {
        return new PiePlotDefinition(Key, ColorKey, Series, auxiliaries, AuxiliaryShapes, Style, ChartDirection,
            DonutHoleSize, RotationData);
    }

    public PiePlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        return new PiePlotDefinition(Key, ColorKey, Series, Auxiliaries, auxiliaryShapes, Style, ChartDirection,
            DonutHoleSize, RotationData);
    }

    public PiePlotDefinition WithColorKey(IColorSchemePointer colorKey)
    {
        return new PiePlotDefinition(Key, colorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection,
            DonutHoleSize, RotationData);
    }

    public PiePlotDefinition WithKey(PlotDefinitionKey key)
    {
        return new PiePlotDefinition(key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection,
            DonutHoleSize, RotationData);
    }

    public PiePlotDefinition WithSeries(SeriesStructure series)
    {
        return new PiePlotDefinition(Key, ColorKey, series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection,
            DonutHoleSize, RotationData);
    }

    /// <summary>
    /// The size is stored without a range check.
    /// </summary>
    public PiePlotDefinition WithDonutHoleSize(double size)
    {
        return new PiePlotDefinition(Key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection,
            size, RotationData);
    }

    public PiePlotDefinition WithStyle(StaticPlotStyle style)
    {
        return new PiePlotDefinition(Key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, style, ChartDirection,
            DonutHoleSize, RotationData);
    }
}
