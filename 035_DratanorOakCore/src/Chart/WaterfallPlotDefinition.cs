/*
 * Describes a waterfall plot as an immutable value and turns it into syntax-tree nodes. Apply
 * first writes border color and thickness onto waterfall series nodes from this producer, then
 * passes the definition to InjectStandardPlot. ApplyPlot routes each generated plot by its
 * PlotKind: series whose settings are CombineAsLinePlotSeriesSettings are classified LinePlot by
 * GetPlotKindForSeries and go to ApplyLine, and the rest go to ApplyWaterfall. Every With method
 * rebuilds the whole object through the sixteen-argument constructor with one field changed. The
 * nested Serializer stores numbered slots, and its Migrate fills current slots from earlier ones,
 * passing the plot style through several numbered stages.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Calculations.LabelCalculations;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Migrators;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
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
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using static Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;

namespace Dratanor.Oak.Core.Chart;

public sealed partial class WaterfallPlotDefinition : IStandardPlotDefinition, IPlotDefinitionWithCategoryAxis, IWaterfallPlotDefinition, ILinePlotDefinition, IEquatable<WaterfallPlotDefinition>
{
    /// <summary>
    /// Delegates to Create with ChartDirection.Horizontal and passes both key generators on
    /// unchanged.
    /// </summary>
    public static WaterfallPlotDefinition CreateHorizontal(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator, IUniqueKeyGenerator<ModifierAuxiliaryKey> auxiliaryKeyGenerator)
    {
        return Create(colorKey, ChartDirection.Horizontal, valueAxisKeyGenerator, auxiliaryKeyGenerator);
    }

    /// <summary>
    /// Same as CreateHorizontal, but with ChartDirection.Vertical.
    /// </summary>
    public static WaterfallPlotDefinition CreateVertical(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator, IUniqueKeyGenerator<ModifierAuxiliaryKey> auxiliaryKeyGenerator)
    {
        return Create(colorKey, ChartDirection.Vertical, valueAxisKeyGenerator, auxiliaryKeyGenerator);
    }

    public const string ATTRIBUTE_WATERFALL_DIRECTION = "Attribute_Waterfall_Direction";

    private const PointDistribution c_availablePointDistributions = PointDistribution.Center;

    private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;

    private const AxisType c_defaultAxisType = AxisType.Normal;

    private const double c_defaultBorderThickness = 0.0;

    private static readonly ColorPointer s_defaultBorderColor = ColorPointer.FromColor(Colors.Black);

    /// <summary>
    /// Migrate uses this margin when neither the current margin slot nor the older plain Thickness
    /// slot was stored; it is in inherit mode and carries 4.0 as its value.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit((Thickness)4.0);

    private static readonly ChartFlowDirection s_defaultWaterfallDirection = ChartFlowDirection.LeftToRight;

    /// <summary>
    /// Stores every argument as given, with no checks or defaults. Each With method calls this with
    /// all current values and one replaced, so a new field has to be threaded through every such
    /// call, Equals and the Serializer.
    /// </summary>
    public WaterfallPlotDefinition(PlotDefinitionKey key, IColorSchemePointer colorKey, IColorPointer borderColor, double borderThickness, ModableValue<ChartFlowDirection> waterfallDirection, ImmutableArray<ValueAxisSettings> valueAxisSettings, SeriesStructure series, ImmutableArray<IModifierAuxiliary> auxiliaries, ImmutableArray<IAuxiliaryShape> auxiliaryShapes, ModableValue<double, SizeSettingMode> width, ModableValue<Thickness> margin, StaticPlotStyle style, ChartDirection chartDirection, ICategoryAxisSettings categoryAxis, bool useSmoothLines, ImmutableHashSet<StructureDimensionKey> forceToBase)
    {
        Key = key;
        ColorKey = colorKey;
        BorderColor = borderColor;
        BorderThickness = borderThickness;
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
        ForceToBase = forceToBase;
    }

    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }

    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }

    /// <summary>
    /// Fixed to Center whatever the stored state is, as are DefaultPointDistribution and
    /// DefaultAxisType below.
    /// </summary>
    public PointDistribution AvailablePointDistributions
    {
        get { return PointDistribution.Center; }
    }

    public IColorPointer BorderColor { get; }

    public double BorderThickness { get; }

    public ICategoryAxisSettings CategoryAxis { get; }

    public ChartDirection ChartDirection { get; }

    public IColorSchemePointer ColorKey { get; }

    public AxisType DefaultAxisType
    {
        get { return AxisType.Normal; }
    }

    public PointDistribution DefaultPointDistribution
    {
        get { return PointDistribution.Center; }
    }

    /// <summary>
    /// ApplyWaterfall passes this set into the WaterfallPlotSyntaxAnnotation, and Equals compares
    /// it with SetEquals.
    /// </summary>
    public ImmutableHashSet<StructureDimensionKey> ForceToBase { get; }

    /// <summary>
    /// Horizontal picks the row icon; Vertical and any other direction fall through to the column
    /// icon.
    /// </summary>
    public AbstractIcons Icon
    {
        get
        {
            switch (ChartDirection)
            {
                case ChartDirection.Horizontal:
                    return AbstractIcons.WaterFallPlotRowIcon;
                default:
                    return AbstractIcons.WaterFallPlotColumnIcon;
            }
        }
    }

    public PlotDefinitionKey Key { get; }

    public ModableValue<Thickness> Margin { get; }

    public SeriesStructure Series { get; }

    public StaticPlotStyle Style { get; }

    /// <summary>
    /// Always false; the axis settings are still held as an array, and CreateDefaultAxis fills it
    /// with a single entry.
    /// </summary>
    public bool SupportsMultipleAxis
    {
        get { return false; }
    }

    public bool UseSmoothLines { get; }

    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

    /// <summary>
    /// In Automatic mode ApplyWaterfall passes null as the flow direction; in any other mode it
    /// passes Value.
    /// </summary>
    public ModableValue<ChartFlowDirection> WaterfallDirection { get; }

    /// <summary>
    /// In Inherit mode ApplySizeToBar does nothing; in any other mode it sizes the bars along the
    /// chart direction.
    /// </summary>
    public ModableValue<double, SizeSettingMode> Width { get; }

    /// <summary>
    /// The filter matches only nodes that carry a WaterfallPlotSeriesAnnotation and were produced
    /// by this producer, so nodes of other types or other producers are not touched.
    /// </summary>
    private ISyntaxPackage ApplyLegacyStyles(ISyntaxPackage package, PlotDefinitionProducer plotOwner)
    {
        var producerSelector = new ProducerSelector(plotOwner);
        // The color is set with Default origin and a notification trace that is used when the
        // pointer cannot be resolved to a color; the thickness follows on the same filter.
        var plotNodeFilter = new AllSelector(new AnnotationTypeSelector<WaterfallPlotSeriesAnnotation>(), producerSelector);
        package = package.SetProperty<BorderColorProperty, Color>(new ColorPropertyValue(BorderColor, PropertyOrigin.Default), plotNodeFilter, new NotificationTrace(plotOwner, $"Could not resolve the color"));
        package = package.SetProperty<BorderThicknessProperty, double>(BorderThickness, plotNodeFilter);
        return package;
    }

    /// <summary>
    /// Builds a line plot node for the series routed to LinePlot and carries the smooth-line flag
    /// through the annotation's resource dictionary.
    /// </summary>
    private ISyntaxPackage ApplyLine(ISyntaxPackage package, PlotDefinitionProducer owner, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode, GeneratedPlot plot, PlotConfiguration plotConfiguration)
    {
        // With no series, no node is created and the package comes back untouched.
        if (plot.Series.IsEmpty)
        {
            return package;
        }
        // "Attribute_Smooth_Line" is the only entry, and its value is UseSmoothLines.
        var tempResource = ImmutableDictionary.CreateBuilder<string, object>();
        tempResource.Add("Attribute_Smooth_Line", UseSmoothLines);
        // The axis type is fixed to Normal here, just as in ApplyWaterfall.
        var valueAxisConfiguration = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Normal, true);
        var plotAnnotation = new PlotSyntaxAnnotation(owner, PlotKind.LinePlot, ChartDirection, valueAxisConfiguration, tempResource.ToImmutableDictionary(), plotConfiguration);
        var plot1SyntaxNode = new SyntaxNode(plotAnnotation);
        package = package.InjectNode(plot1SyntaxNode, nodeSelector, injectionMode);
        // The z-order comes from the package's StackIndex, read after the node has been injected.
        var plotNodeSelector = new ExactNodeSelector(plot1SyntaxNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);
        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, owner, plotAnnotation, plotNodeSelector, Style, false, false);
        package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector, plot.ValueAxis);
        // Full-series nodes go under the node matched by producer key, plot kind and value-axis
        // key, while line-series nodes go under the line plot node itself.
        var plotSelector = new PlotCrossSelector(owner.PlotDefinitionKey, plotAnnotation.PlotKind, valueAxisConfiguration.ValueAxisKey);
        foreach (var series in plot.Series)
        {
            package = PlotDefinitionResources.InjectLineSeriesNode(package, owner, plotNodeSelector, series);
            package = PlotDefinitionResources.InjectFullSeriesNode(package, owner, plotSelector, series);
        }
        // Only a Manual margin is written, with StaticFormatting origin; any other mode writes
        // nothing.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector, PropertyOrigin.StaticFormatting);
        }
        return package;
    }

    /// <summary>
    /// Sizes the bar graphics under the given plot node from Width.
    /// </summary>
    private ISyntaxPackage ApplySizeToBar(ISyntaxPackage package, ExactNodeSelector plotNodeSelector)
    {
        if (Width.Mode == SizeSettingMode.Inherit)
        {
            return package;
        }
        // Matches every PlotSeriesGraphicsAnnotation node that lies below the plot node.
        var dimension = new AllSelector(new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(), new DescendantsOfSelector(plotNodeSelector));
        var modableSize = ModableLength.FromModableValue(Width);
        // Vertical writes HeightProperty and Horizontal writes WidthProperty; any other
        // ChartDirection value matches neither case and returns the package unchanged.
        switch (ChartDirection)
        {
            case ChartDirection.Vertical:
                package = package.SetProperty<HeightProperty, ModableLength>(modableSize, dimension, PropertyOrigin.StaticFormatting);
                break;
            case ChartDirection.Horizontal:
                package = package.SetProperty<WidthProperty, ModableLength>(modableSize, dimension, PropertyOrigin.StaticFormatting);
                break;
        }
        return package;
    }

    /// <summary>
    /// Builds the waterfall plot node together with its bar and full-series children.
    /// </summary>
    private ISyntaxPackage ApplyWaterfall(ISyntaxPackage package, PlotDefinitionProducer owner, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode, GeneratedPlot plot, PlotConfiguration plotConfiguration)
    {
        if (plot.Series.IsEmpty)
        {
            return package;
        }
        var valueAxisConfiguration = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Normal, true);
        // Example: WaterfallDirection in Automatic mode yields null, so the annotation gets no
        // direction; Manual with LeftToRight yields LeftToRight.
        var flowDirection = WaterfallDirection.Mode != SettingMode.Automatic ? WaterfallDirection.Value as ChartFlowDirection? : null;
        var plotAnnotation = new WaterfallPlotSyntaxAnnotation(owner, PlotKind.Waterfall, ChartDirection, flowDirection, valueAxisConfiguration, ForceToBase, plotConfiguration);
        var plot1SyntaxNode = new SyntaxNode(plotAnnotation);
        package = package.InjectNode(plot1SyntaxNode, nodeSelector, injectionMode);
        // Z-order, bar size and axis clipping are all applied to the new plot node before any
        // series nodes are injected beneath it.
        var plotNodeSelector = new ExactNodeSelector(plot1SyntaxNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);
        package = ApplySizeToBar(package, plotNodeSelector);
        package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector, plot.ValueAxis);
        var plotSelector = new PlotCrossSelector(owner.PlotDefinitionKey, plotAnnotation.PlotKind, valueAxisConfiguration.ValueAxisKey);
        // Both arrays are index-aligned with plot.Series.
        var works = plot.Series;
        var wateMergs = new SyntaxNode[works.Length];
        var allWorks = new SyntaxNode[works.Length];
        // Nodes are collected first and then injected in two batches after the loop, each appended
        // in series order: bars go under the plot node, and full-series nodes go under
        // plotSelector.
        for (var index = 0; index < works.Length; index++)
        {
            // CreateWaterfallBarSeriesNode takes the package by ref, so each call may replace it
            // before the next series; the full-series node is built without the package.
            wateMergs[index] = PlotDefinitionResources.CreateWaterfallBarSeriesNode(ref package, owner, works[index]);
            allWorks[index] = PlotDefinitionResources.CreateFullSeriesNode(owner, works[index]);
        }
        package = package.InjectNodes(wateMergs, plotNodeSelector, InjectionMode.Append);
        package = package.InjectNodes(allWorks, plotSelector, InjectionMode.Append);
        // The margin applies only in Manual mode. Auxiliary nodes are injected after the series
        // here, whereas ApplyLine injects them before its series, and the last flag passed differs
        // between the two (true here, false there).
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector, PropertyOrigin.StaticFormatting);
        }
        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, owner, plotAnnotation, plotNodeSelector, Style, false, true);
        return package;
    }

    /// <summary>
    /// Creates one default value axis with a fresh key from keyGenerator. For Horizontal the axis
    /// is moved to Position.Top; Vertical keeps the default position.
    /// </summary>
    private static ImmutableArray<ValueAxisSettings> CreateDefaultAxis(ChartDirection chartDirection, IUniqueKeyGenerator<ValueAxisKey> keyGenerator)
    {
        var axis = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(chartDirection, false).WithKey(keyGenerator.GetNext());
        return chartDirection == ChartDirection.Horizontal ? [axis.WithPosition(Position.Top)] : [axis];
    }

    /// <summary>
    /// Vertical charts get column-oriented series and Horizontal charts get row-oriented ones; any
    /// other value throws NotSupportedException.
    /// </summary>
    private static SeriesStructure CreateDefaultSeries(ChartDirection chartDirection)
    {
        switch (chartDirection)
        {
            case ChartDirection.Vertical:
                return SeriesStructure.Create(DimensionDirection.Column);
            case ChartDirection.Horizontal:
                return SeriesStructure.Create(DimensionDirection.Row);
            default:
                throw new NotSupportedException($"{nameof(ChartDirection)}: {chartDirection} not supported");
        }
    }

    /// <summary>
    /// These explicit interface members forward to the typed With methods, so callers going through
    /// an interface still receive a new WaterfallPlotDefinition.
    /// </summary>
    IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
    {
        return WithAuxiliaries(auxiliaries);
    }

    IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        return WithAuxiliaryShapes(auxiliaryShapes);
    }

    IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(ICategoryAxisSettings categoryAxis)
    {
        return WithCategoryAxis(categoryAxis);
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

    ILinePlotDefinition ILinePlotDefinition.WithUseSmoothLines(bool useSmoothLines)
    {
        return WithUseSmoothLines(useSmoothLines);
    }

    IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
    {
        return WithValueAxisSettings(valueAxisSettings);
    }

    /// <summary>
    /// Any plot kind other than Waterfall or LinePlot returns the package unchanged.
    /// </summary>
    public ISyntaxPackage ApplyPlot(ISyntaxPackage package, PlotDefinitionProducer producer, ISyntaxNodeSelector nodeSelector, GeneratedPlot plot, InjectionMode injectionMode, PlotConfiguration plotConfiguration)
    {
        return plot.PlotKind switch
        {
            PlotKind.Waterfall => ApplyWaterfall(package, producer, nodeSelector, injectionMode, plot, plotConfiguration),
            PlotKind.LinePlot => ApplyLine(package, producer, nodeSelector, injectionMode, plot, plotConfiguration),
            _ => package,
        };
    }

    /// <summary>
    /// A PlotDefinitionProducer pairing Key with owner tags the nodes produced here; border styles
    /// are set before InjectStandardPlot runs.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
    {
        var producer = new PlotDefinitionProducer(Key, owner);
        package = ApplyLegacyStyles(package, producer);
        return package.InjectStandardPlot(this, plotConfiguration, producer, nodeSelector);
    }

    /// <summary>
    /// Compares all sixteen stored fields. Arrays are compared with IsSequenceDataEqual and
    /// ForceToBase with SetEquals, and an identical reference returns true at once.
    /// </summary>
    public bool Equals(WaterfallPlotDefinition? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        return other is not null
               && Key == other.Key
               && Style.Equals(other.Style)
               && ColorKey.Equals(other.ColorKey)
               && ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings)
               && Series.IsDataEqual(other.Series)
               && Auxiliaries.IsSequenceDataEqual(other.Auxiliaries)
               && AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes)
               && BorderColor.Equals(other.BorderColor)
               && BorderThickness == other.BorderThickness
               && ForceToBase.SetEquals(other.ForceToBase)
               && Width.IsDataEqual(other.Width)
               && Margin.IsDataEqual(other.Margin)
               && WaterfallDirection.IsDataEqual(other.WaterfallDirection)
               && ChartDirection == other.ChartDirection
               && CategoryAxis.IsDataEqual(other.CategoryAxis)
               && UseSmoothLines == other.UseSmoothLines;
    }

    public override bool Equals(object? obj)
    {
        return obj is WaterfallPlotDefinition other && Equals(other);
    }

    public PlotDefinitionGridlineSupport GetGridlineSupport()
    {
        return new PlotDefinitionGridlineSupport(true, true);
    }

    /// <summary>
    /// Hashes only Key. Equals requires equal keys, so equal definitions always hash alike, while
    /// definitions that differ only in other fields collide.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Key);
    }

    /// <summary>
    /// Only CombineAsLinePlotSeriesSettings maps to LinePlot; every other settings type, and null
    /// as well, becomes Waterfall.
    /// </summary>
    public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings)
    {
        PlotKind kind;
        switch (settings)
        {
            case CombineAsLinePlotSeriesSettings _:
                kind = PlotKind.LinePlot;
                break;
            default:
                kind = PlotKind.Waterfall;
                break;
        }
        return kind;
    }

    /// <summary>
    /// Yields one key when ColorKey is a resource scheme pointer, and nothing otherwise.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        if (ColorKey is IResourceColorSchemePointer schemePointer)
        {
            yield return schemePointer.Key;
        }
    }

    public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
    {
        yield return SeriesLabelType.Default;
        yield return SeriesLabelType.Full;
    }

    /// <summary>
    /// Returns false for any other IPlotDefinition type and otherwise defers to Equals.
    /// </summary>
    public bool IsDataEqual(IPlotDefinition other)
    {
        return other is WaterfallPlotDefinition pol && Equals(pol);
    }

    /// <summary>
    /// Each With method returns a new instance and leaves this one unchanged; only the named field
    /// differs.
    /// </summary>
    public WaterfallPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, auxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithBorderColor(IColorPointer borderColor)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, borderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithBorderThickness(double borderThickness)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, borderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, categoryAxis, UseSmoothLines, ForceToBase);
    }

    /// <summary>
    /// The name differs from the property it replaces, which is WaterfallDirection.
    /// </summary>
    public WaterfallPlotDefinition WithChartFlowDirection(ModableValue<ChartFlowDirection> chartFlowDirection)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, chartFlowDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithColorKey(IColorSchemePointer colorKey)
    {
        return new WaterfallPlotDefinition(Key, colorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithForceToBase(ImmutableHashSet<StructureDimensionKey> forceToBase)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, forceToBase);
    }

    public WaterfallPlotDefinition WithKey(PlotDefinitionKey key)
    {
        return new WaterfallPlotDefinition(key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithMargin(ModableValue<Thickness> margin)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithSeries(SeriesStructure series)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithStyle(StaticPlotStyle style)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithUseSmoothLines(bool useSmoothLines)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, useSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, valueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public WaterfallPlotDefinition WithWidth(ModableValue<double, SizeSettingMode> width)
    {
        return new WaterfallPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, WaterfallDirection, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, width, Margin, Style, ChartDirection, CategoryAxis, UseSmoothLines, ForceToBase);
    }

    public sealed partial class Serializer : CompositeSerializer<WaterfallPlotDefinition>
    {
        /// <summary>
        /// Slot numbers are the stored identities. RegisterMember slots map to properties, while
        /// RegisterMigration slots only hold older values that Migrate reads.
        /// </summary>
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMigration<ValueAxisSettings>(0);
            RegisterMember<SeriesStructure>(1, nameof(Series));
            RegisterMigration<ILegacyChartColorKey>(2);
            RegisterMember<ModableValue<double, SizeSettingMode>>(3, nameof(Width));
            RegisterMigration<Thickness>(4);
            RegisterMigration<WaterfallLabelSettingsContainer>(5);
            RegisterMigration<Color>(6);
            RegisterMigration<BorderThicknessMode>(7);
            RegisterMember<ModableValue<ChartFlowDirection>>(8, nameof(WaterfallDirection));
            RegisterMember<PlotDefinitionKey>(9, nameof(Key));
            RegisterMember<ImmutableArray<IModifierAuxiliary>>(10, nameof(Auxiliaries));
            RegisterMember<ModableValue<Thickness>>(11, nameof(Margin));
            RegisterMember<ChartDirection>(12, nameof(ChartDirection));
            RegisterMember<ImmutableArray<ValueAxisSettings>>(13, nameof(ValueAxisSettings));
            RegisterMember<double>(14, nameof(BorderThickness));
            RegisterMember<ICategoryAxisSettings>(15, nameof(CategoryAxis));
            // Slots 16, 21 and 22 are intermediate style stages; only 23 maps to Style, and
            // Migrate derives each stage from the one before it.
            RegisterMigration<StaticPlotStyle>(16);
            RegisterMember<bool>(17, nameof(UseSmoothLines));
            RegisterMember<ImmutableHashSet<StructureDimensionKey>>(18, nameof(ForceToBase));
            RegisterMember<IColorPointer>(19, nameof(BorderColor));
            RegisterMember<IColorSchemePointer>(20, nameof(ColorKey));
            RegisterMigration<StaticPlotStyle>(21);
            RegisterMigration<StaticPlotStyle>(22);
            RegisterMember<StaticPlotStyle>(23, nameof(Style));
            RegisterMember<ImmutableArray<IAuxiliaryShape>>(24, nameof(AuxiliaryShapes));
        }

        /// <summary>
        /// Runs on load to fill current slots that were not explicitly stored. Order matters,
        /// because later steps read slots filled by earlier ones.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            // Missing auxiliaries default to an empty array, and a missing category axis defaults
            // to Center/Center distributions with Origo placement.
            message.SetMigrationDefaultValue(10, ImmutableArray<IModifierAuxiliary>.Empty);
            message.SetMigrationDefaultValue(15, CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));
            const uint defaultMarginIndex = 4;
            const uint marginIndex = 11;
            // Example: data with a Thickness of 2 in slot 4 but no slot 11 gets Manual(2); data
            // with neither slot gets the inherited 4.0 default.
            if (!message.IsExplicitlySet(marginIndex))
            {
                var margin = message.IsExplicitlySet(defaultMarginIndex) ? ModableValue<Thickness>.Manual(message.GetMemberValue<Thickness>(defaultMarginIndex)) : s_defaultMargin;
                message.OverwriteValue(marginIndex, margin);
            }
            // When no direction is stored, column series in slot 1 give Vertical, and row series
            // or no series at all give Horizontal.
            if (!message.IsExplicitlySet(12))
            {
                var chartDirection = ChartDirection.Horizontal;
                if (message.IsExplicitlySet(1))
                {
                    chartDirection = message.GetMemberValue<SeriesStructure>(1).Direction == DimensionDirection.Column ? ChartDirection.Vertical : ChartDirection.Horizontal;
                }
                message.OverwriteValue(12, chartDirection);
            }
            // A single stored axis in slot 0 becomes a one-element array in slot 13, unless slot
            // 13 already exists.
            if (message.IsExplicitlySet(0) && !message.IsExplicitlySet(13))
            {
                var axis = message.GetMemberValue<ValueAxisSettings>(0);
                message.OverwriteValue(13, ImmutableArray.Create(axis));
            }
            // Example: with no slot 14 and no slot 7 the thickness is 0.0; a mode stored in slot 7
            // gives its GetMigratedNumeric value instead.
            if (!message.IsExplicitlySet(14))
            {
                var borderThickness = c_defaultBorderThickness;
                if (message.IsExplicitlySet(7))
                {
                    borderThickness = message.GetMemberValue<BorderThicknessMode>(7).GetMigratedNumeric();
                }
                message.OverwriteValue(14, borderThickness);
            }
            // The initial style is derived from the value axes, the optional waterfall label
            // settings and the category axis. Slot 15 received a default above and slot 13 may
            // have been filled from slot 0, so this step must come after both.
            if (!message.IsExplicitlySet(16))
            {
                var valueAxisSettings = message.GetMemberValue<ImmutableArray<ValueAxisSettings>>(13);
                var labelSettings = message.GetMemberValueMaybe<WaterfallLabelSettingsContainer>(5);
                var categoryAxis = message.GetMemberValue<ICategoryAxisSettings>(15);
                var style = GetInitialStaticPlotStyle(valueAxisSettings, labelSettings, categoryAxis);
                message.OverwriteValue(16, style);
            }
            // Smooth lines default to off and ForceToBase to an empty set.
            message.SetMigrationDefaultValue(17, false);
            message.SetMigrationDefaultValue(18, ImmutableHashSet<StructureDimensionKey>.Empty);
            // The migrators carry the older Color and color-key slots into the pointer slots 19
            // and 20.
            ColorPointerMigrator.Migrate<Color, IColorPointer>(message, 6, 19);
            ColorSchemePointerMigrator.Migrate<ILegacyChartColorKey, IColorSchemePointer>(message, 2, 20);
            // Stage 21 adapts stage 16 so that full series labels are supported.
            if (!message.IsExplicitlySet(21))
            {
                var style = message.GetMemberValue<StaticPlotStyle>(16);
                style = StaticPlotStyleMigrator.MigrateToSupportFullSeriesLabels(style);
                message.OverwriteValue(21, style);
            }
            // Stage 22 pushes a customization that applies TotalLabelSplitCalculation to all total
            // labels, then rebuilds the style through WithLabelCalculation.
            if (!message.IsExplicitlySet(22))
            {
                var style = message.GetMemberValue<StaticPlotStyle>(21);
                style = style.LabelCalculation.Push(new StaticCustomization<ILabelCalculation>(new AllTotalLabelsCustomizationTarget(), TotalLabelSplitCalculation.Instance)).Pipe(style.WithLabelCalculation);
                message.OverwriteValue(22, style);
            }
            // Stage 23, the one bound to Style, pushes a visibility customization that turns on
            // the waterfall sum-line connector.
            if (!message.IsExplicitlySet(23))
            {
                var style = message.GetMemberValue<StaticPlotStyle>(22);
                style = style.Visibility.Push(new StaticCustomization<bool>(new WaterfallSumlineConnectorCustomizatonTarget(), true)).Pipe(style.WithVisibility);
                message.OverwriteValue(23, style);
            }
            // Auxiliary shapes are derived last, once the auxiliaries (slot 10) and the final
            // style (slot 23) are settled; the message is passed by ref, so the migrator may
            // replace it.
            AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(10, 24, 23, ref message);
        }
    }
}
