/*
 * Describes an immutable combined chart plot that draws series as clustered bars or columns,
 * except series flagged to combine as lines, and turns that description into syntax nodes in an
 * ISyntaxPackage. Apply wraps Key and the owner in a PlotDefinitionProducer and passes this
 * definition to PlotGenerationModule.InjectStandardPlot. ApplyPlot routes each generated plot by
 * its PlotKind to ApplyBar or ApplyLine. Each of those injects a plot node, sets its z-order and
 * axis clipping, appends one node per series and adds margin, plus bar size and auxiliaries for
 * the bar part. All settings are get-only, so every With method builds a new instance through the
 * constructor and its axis check, and the nested Serializer maps members to numbered slots and
 * migrates older stored data.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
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
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;

using LabelPlacementOutside = Dratanor.Oak.Core.Plotting.LabelPlacementOutside;

namespace Dratanor.Oak.Core.Chart
{
    using Chart.Modules;

    /// <summary>
    /// Equality compares all thirteen constructor values, while the hash uses only Key; the two
    /// agree because Equals requires equal Key.
    /// </summary>
    public sealed class ClusteredBarWithLinePlotDefinition : IStandardPlotDefinition, IPlotDefinitionWithCategoryAxis, ILinePlotDefinition, IEquatable<ClusteredBarWithLinePlotDefinition>
    {

        /// <summary>
        /// The only available point distribution is Center, and the default below is the same
        /// value, so the default is always one of the available ones.
        /// </summary>
        private const PointDistribution c_availablePointDistributions = PointDistribution.Center;
        private const AxisType c_defaultAxisType = AxisType.Normal;
        private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;

        /// <summary>
        /// Starts a horizontal definition from a row-shaped empty series structure, with one
        /// default value axis at the top and the shared defaults that Create applies.
        /// </summary>
        public static ClusteredBarWithLinePlotDefinition CreateHorizontal(
            IColorSchemePointer colorKey,
            IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
        {
            return Create(colorKey, ChartDirection.Horizontal, SeriesStructure.EmptyRow, valueAxisKeyGenerator);
        }

        /// <summary>
        /// Vertical counterpart of CreateHorizontal: it starts from SeriesStructure.Empty rather
        /// than EmptyRow, and its default value axis is placed on the right.
        /// </summary>
        public static ClusteredBarWithLinePlotDefinition CreateVertical(
            IColorSchemePointer colorKey,
            IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
        {
            return Create(colorKey, ChartDirection.Vertical, SeriesStructure.Empty, valueAxisKeyGenerator);
        }

        /// <summary>
        /// Every instance, including each one built by a With method, passes through this
        /// constructor, so the value axis check applies to all of them; the other arguments are
        /// stored as given, without checks.
        /// </summary>
        public ClusteredBarWithLinePlotDefinition(
            PlotDefinitionKey key,
            IColorSchemePointer colorKey,
            ImmutableArray<ValueAxisSettings> valueAxisSettings,
            SeriesStructure series,
            ImmutableArray<IModifierAuxiliary> auxiliaries,
            ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
            ModableValue<Thickness> margin,
            StaticPlotStyle style,
            ChartDirection chartDirection,
            ModableValue<double, SizeSettingMode> size,
            ModableValue<double, SizeSettingMode> gap,
            ICategoryAxisSettings categoryAxis,
            bool useSmoothLines)
        {
            // An array of Length 0 is rejected. For example,
            // WithValueAxisSettings(ImmutableArray<ValueAxisSettings>.Empty) throws
            // ArgumentException here, and the old instance stays as it was.
            if (valueAxisSettings.Length < 1)
            {
                throw new ArgumentException("Must have atleast one value axis", nameof(valueAxisSettings));
            }

            ColorKey         = colorKey;
            ValueAxisSettings = valueAxisSettings;
            Series           = series;
            Auxiliaries      = auxiliaries;
            AuxiliaryShapes  = auxiliaryShapes;
            Margin           = margin;
            Style            = style;
            Key              = key;
            ChartDirection   = chartDirection;
            Size             = size;
            Gap              = gap;
            CategoryAxis     = categoryAxis;
            UseSmoothLines   = useSmoothLines;
        }

        public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }

        public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }

        public PointDistribution AvailablePointDistributions => c_availablePointDistributions;

        public ICategoryAxisSettings CategoryAxis { get; }

        public ChartDirection ChartDirection { get; }

        public IColorSchemePointer ColorKey { get; }

        public AxisType DefaultAxisType => c_defaultAxisType;

        public PointDistribution DefaultPointDistribution => c_defaultPointDistributions;

        public AbstractIcons Icon => AbstractIcons.See_ClusteredBarWithLine;

        public ModableValue<double, SizeSettingMode> Gap { get; }

        public PlotDefinitionKey Key { get; }

        public ModableValue<Thickness> Margin { get; }

        public SeriesStructure Series { get; }

        public ModableValue<double, SizeSettingMode> Size { get; }

        public StaticPlotStyle Style { get; }

        /// <summary>
        /// Reported as true for every instance, which fits a constructor that accepts any number of
        /// value axes above zero.
        /// </summary>
        public bool SupportsMultipleAxis => true;

        public bool UseSmoothLines { get; }

        public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

        /// <summary>
        /// Builds the bar part for one generated plot in a fixed order. It injects a plot node with
        /// the gap attribute and value axis configuration at nodeSelector, then sets z-order and
        /// bar size and adds axis clipping, series nodes, optional margin and auxiliary nodes under
        /// that node. Each step returns a new package, and the next step must use it, or earlier
        /// changes are lost.
        /// </summary>
        private ISyntaxPackage ApplyBar(
            ISyntaxPackage package,
            PlotDefinitionProducer owner,
            ISyntaxNodeSelector nodeSelector,
            InjectionMode injectionMode,
            PlotGenerationModule.GeneratedPlot plot,
            PlotConfiguration plotConfiguration)
        {
            // With no series, nothing is injected: no plot node, no clipping and no auxiliary
            // nodes.
            if (plot.Series.IsEmpty)
            {
                return package;
            }

            var barPropsBuilder = ImmutableDictionary.CreateBuilder<string, object>();
            // The gap attribute key follows the direction. Horizontal stores it under the
            // clustered column key and Vertical under the clustered bar key, matching the plotKind
            // picked two lines below.
            barPropsBuilder.Add(
                ChartDirection == ChartDirection.Horizontal
                    ? "Attribute_ClusteredColumn_Gap"
                    : "Attribute_ClusteredBar_Gap",
                ModableLength.FromModableValue(Gap));

            // The configuration is built from the generated plot's own value axis, always with
            // AxisType.Normal and legacy off.
            var valueAxisConfig = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Normal, legacy: false);
            var plotKind        = ChartDirection == ChartDirection.Horizontal ? PlotKind.ClusteredColumn : PlotKind.ClusteredBar;
            
            var plotAnnotation = new PlotSyntaxAnnotation(
                producer: owner,
                plotKind: plotKind,
                chartDirection: ChartDirection,
                valueAxisConfiguration: valueAxisConfig,
                attributes: barPropsBuilder.ToImmutable(),
                plotConfiguration);

            // The plot node is created as an object before injection so that an ExactNodeSelector
            // can later point at this very node.
            var plotNode = new SyntaxNode(plotAnnotation);
            package          = package.InjectNode(plotNode, nodeSelector, injectionMode);
            // Z-order, size, clipping nodes, series nodes, margin and auxiliaries are all
            // addressed through this selector, so they attach to this plot node and not to other
            // plots in the package.
            var plotNodeSelector = new ExactNodeSelector(plotNode);

            package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);
            package = ApplySizeToBar(package, plotNodeSelector);
            package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector, plot.ValueAxis);

            // A pooled buffer collects the series nodes so they can be injected in a single call.
            // Rent may return a longer array, which is why only the first Series.Length slots are
            // filled and then sliced with AsSpan.
            var tempSeriesNodes = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
            try
            {
                for (int i = 0; i < plot.Series.Length; i++)
                {
                    // The package is passed by ref, so each series node creation may replace it,
                    // and the next iteration works on the updated package.
                    tempSeriesNodes[i] = PlotDefinitionResources.CreateBarSeriesNode(ref package, owner, plot.Series[i]);
                }
                package = package.InjectNodes(tempSeriesNodes.AsSpan(0, plot.Series.Length), plotNodeSelector, InjectionMode.Append);
            }
            finally
            {
                // Clearing the used slots keeps the shared pool from holding references to syntax
                // nodes. The finally block returns the buffer even if node creation or injection
                // throws.
                Array.Clear(tempSeriesNodes, 0, plot.Series.Length);
                ArrayPool<SyntaxNode>.Shared.Return(tempSeriesNodes);
            }

            // Margin is written only in Manual mode; in any other mode no MarginProperty is set on
            // this plot node.
            if (Margin.Mode == SettingMode.Manual)
            {
                package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector, PropertyOrigin.StaticFormatting);
            }

            package = PlotDefinitionResources.InjectAuxiliaryNodes(
                package,
                Auxiliaries,
                AuxiliaryShapes,
                owner, plotAnnotation, plotNodeSelector,
                Style,
                injectPlotCrossNode: false, auxiliaryIsApplicable: true);
            return package;
        }

        /// <summary>
        /// Line counterpart of ApplyBar, with the same steps in the same order. Its plot node
        /// carries only the smooth line flag, no size is applied to its series, and no auxiliary
        /// nodes are injected, so auxiliaries and auxiliary shapes appear only with the bar part.
        /// </summary>
        private ISyntaxPackage ApplyLine(
            ISyntaxPackage package,
            PlotDefinitionProducer owner,
            ISyntaxNodeSelector nodeSelector,
            InjectionMode injectionMode,
            PlotGenerationModule.GeneratedPlot plot,
            PlotConfiguration plotConfiguration)
        {
            // As in ApplyBar, a generated plot without series leaves the package untouched, with
            // no line plot node.
            if (plot.Series.IsEmpty)
            {
                return package;
            }

            var linePropsBuilder = ImmutableDictionary.CreateBuilder<string, object>();
            // UseSmoothLines is stored boxed as the only attribute of the line plot node.
            linePropsBuilder.Add("Attribute_Smooth_Line", UseSmoothLines);

            var valueAxisConfig = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Normal, legacy: false);
            // The line plot node is annotated with the same ChartDirection as the bars and with an
            // axis configuration built the same way, from its own generated value axis.
            var plotNode        = new SyntaxNode(
                new PlotSyntaxAnnotation(owner, PlotKind.LinePlot, ChartDirection, valueAxisConfig, linePropsBuilder.ToImmutableDictionary(), plotConfiguration));

            package = package.InjectNode(plotNode, nodeSelector, injectionMode);
            var plotNodeSelector = new ExactNodeSelector(plotNode);

            package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);
            package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector, plot.ValueAxis);

            // Same pooled buffer pattern as the bar part. The argument order of
            // CreateLineSeriesNode differs from CreateBarSeriesNode: owner comes first and the ref
            // package second.
            var tempSeriesNodes = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
            try
            {
                for (int i = 0; i < plot.Series.Length; i++)
                {
                    tempSeriesNodes[i] = PlotDefinitionResources.CreateLineSeriesNode(owner, ref package, plot.Series[i]);
                }
                package = package.InjectNodes(tempSeriesNodes.AsSpan(0, plot.Series.Length), plotNodeSelector, InjectionMode.Append);
            }
            finally
            {
                // Only the filled slots are cleared before the buffer goes back to the shared
                // pool.
                Array.Clear(tempSeriesNodes, 0, plot.Series.Length);
                ArrayPool<SyntaxNode>.Shared.Return(tempSeriesNodes);
            }

            // The same Manual-only margin rule applies, written to the line plot node rather than
            // the bar node.
            if (Margin.Mode == SettingMode.Manual)
            {
                package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector, PropertyOrigin.StaticFormatting);
            }

            return package;
        }

        /// <summary>
        /// Writes Size as a ModableLength to the series graphics nodes under the given plot node.
        /// Horizontal sets WidthProperty and Vertical sets HeightProperty; the Inherit mode, or any
        /// other direction, leaves the package unchanged. With the Create defaults, a relative 59.0
        /// becomes the bar width in a horizontal chart.
        /// </summary>
        private ISyntaxPackage ApplySizeToBar(ISyntaxPackage package, ExactNodeSelector plotNodeSelector)
        {
            if (Size.Mode == SizeSettingMode.Inherit)
            {
                return package;
            }

            // Both conditions must hold: the node carries a PlotSeriesGraphicsAnnotation and it
            // lies under this plot node, so series of other plots keep their own size.
            var selector = new AllSelector(
                new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(),
                new DescendantsOfSelector(plotNodeSelector));

            var length = ModableLength.FromModableValue(Size);
            switch (ChartDirection)
            {
                case ChartDirection.Horizontal:
                    package = package.SetProperty<WidthProperty, ModableLength>(length, selector, PropertyOrigin.StaticFormatting);
                    break;

                case ChartDirection.Vertical:
                    package = package.SetProperty<HeightProperty, ModableLength>(length, selector, PropertyOrigin.StaticFormatting);
                    break;
            }

            return package;
        }

        /// <summary>
        /// Returns exactly one default value axis and draws one key from the generator. Vertical
        /// places it on the right and Horizontal at the top; any other direction throws
        /// NotSupportedException without drawing a key.
        /// </summary>
        private static ImmutableArray<ValueAxisSettings> CreateDefaultAxis(
                ChartDirection chartDirection,
                IUniqueKeyGenerator<ValueAxisKey> keyGen)
        {
            switch (chartDirection)
            {
                case ChartDirection.Vertical:
                    return
                    [
                        Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Right).WithKey(keyGen.GetNext()),
                    ];
                case ChartDirection.Horizontal:
                    return
                    [
                        Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Top).WithKey(keyGen.GetNext()),
                    ];
                default:
                    throw new NotSupportedException($"{nameof(ChartDirection)}: {chartDirection} not supported");
            }
        }

        /// <summary>
        /// Shared by both factory methods. It sets an empty key, no auxiliaries or shapes, the
        /// inherited default margin and a style stack that places bar and line series labels and
        /// value and category axis labels with the outside placements. Auxiliary labels get
        /// AuxiliaryLabelPlacementDefault. It also sets a relative size of 59.0, a relative gap of
        /// 5.0, a Center/Center category axis at Origo and straight lines.
        /// </summary>
        private static ClusteredBarWithLinePlotDefinition Create(IColorSchemePointer colorKey, ChartDirection chartDirection, SeriesStructure series, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
        {
            var valueAxisSettings = CreateDefaultAxis(chartDirection, valueAxisKeyGenerator);
            return new ClusteredBarWithLinePlotDefinition(
                key: PlotDefinitionKey.Empty,
                colorKey: colorKey,
                valueAxisSettings: valueAxisSettings,
                series: series,
                auxiliaries: ImmutableArray<IModifierAuxiliary>.Empty,
                auxiliaryShapes: ImmutableArray<IAuxiliaryShape>.Empty,
                margin:s_defaultMargin,
                style: StaticPlotStyle.Empty.WithLabelPlacement(
                    StaticCustomizationStack<ILabelPlacement>.Empty
                        .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.ClusteredBar, LabelPlacementOutside.Instance))
                        .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.Line, LabelPlacementOutside.Instance))
                        .Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
                        .Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
                        .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance))),
                chartDirection: chartDirection,
                size: ModableValue<double, SizeSettingMode>.Create(59.0, SizeSettingMode.Relative),
                gap:s_defaultGap,
                categoryAxis: CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false),
                useSmoothLines: false
            );
        }
        /// <summary>
        /// These fields are declared after Create, but as static readonly fields they are
        /// initialised before they are first read, so Create always sees their values.
        /// </summary>
        private static readonly ModableValue<double, SizeSettingMode>       s_defaultGap    = ModableValue<double, SizeSettingMode>.Create(5.0, SizeSettingMode.Relative);
        /// <summary>
        /// The default margin is built through ModableValue.Inherit with a 4.0 thickness. ApplyBar
        /// and ApplyLine write the thickness only when the mode is Manual.
        /// </summary>
        private static readonly ModableValue<Thickness>                     s_defaultMargin = ModableValue<Thickness>.Inherit(new Thickness(4.0));

        /// <summary>
        /// The explicit interface members forward to the public With methods, so interface callers
        /// get the same new concrete instance, typed as the interface.
        /// </summary>
        IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style) => WithStyle(style);

        IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(ICategoryAxisSettings categoryAxisSettings) => WithCategoryAxis(categoryAxisSettings);

        ILinePlotDefinition ILinePlotDefinition.WithUseSmoothLines(bool useSmoothLines) => WithUseSmoothLines(useSmoothLines);


        IPlotDefinition IPlotDefinition.WithAuxiliaries( ImmutableArray<IModifierAuxiliary> auxiliaries ) => WithAuxiliaries(auxiliaries);
        IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) => WithAuxiliaryShapes(auxiliaryShapes);
        IPlotDefinition IPlotDefinition.WithColorKey( IColorSchemePointer colorKey ) => WithColorKey(colorKey);
        IPlotDefinition IPlotDefinition.WithKey( PlotDefinitionKey key ) => WithKey(key);
        IPlotDefinition IPlotDefinition.WithSeries( SeriesStructure series ) => WithSeries(series);
        /// <summary>
        /// Through this interface, too, an empty axis array makes the constructor throw.
        /// </summary>
        IPlotDefinition IPlotDefinition.WithValueAxisSettings( ImmutableArray<ValueAxisSettings> valueAxisSettings ) => WithValueAxisSettings(valueAxisSettings);

        /// <summary>
        /// Dispatches one generated plot by its PlotKind: LinePlot goes to ApplyLine,
        /// ClusteredColumn and ClusteredBar go to ApplyBar, and any other kind returns the package
        /// unchanged. GetPlotKindForSeries hands out only these three kinds. Here injectionMode
        /// follows plot, while the private methods take it before plot.
        /// </summary>
        public ISyntaxPackage ApplyPlot(
            ISyntaxPackage package,
            PlotDefinitionProducer producer,
            ISyntaxNodeSelector nodeSelector,
            PlotGenerationModule.GeneratedPlot plot,
            InjectionMode injectionMode,
            PlotConfiguration plotConfiguration)
        {
            switch (plot.PlotKind)
            {
                case PlotKind.LinePlot:
                    return ApplyLine(package, producer, nodeSelector, injectionMode, plot, plotConfiguration);

                case PlotKind.ClusteredColumn:
                case PlotKind.ClusteredBar:
                    return ApplyBar(package, producer, nodeSelector, injectionMode, plot, plotConfiguration);
            }

            return package;
            
        }

        /// <summary>
        /// Entry point for the whole definition. The producer built here ties the generated nodes
        /// to Key and to the owner, and PlotGenerationModule.InjectStandardPlot receives this
        /// definition, the configuration and the selector.
        /// </summary>
        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
        {
            var producer = new PlotDefinitionProducer(Key, owner);

            return PlotGenerationModule.InjectStandardPlot(
                          package,
                          plotDefinition: this, 
                          plotConfiguration: plotConfiguration,
                          producer: producer, 
                          nodeSelector: nodeSelector
            );
        }

        /// <summary>
        /// Reference equality returns true at once and null returns false. Otherwise Key and the
        /// other twelve stored values must all match, with arrays, series, modable values and the
        /// category axis compared through IsSequenceDataEqual and IsDataEqual.
        /// </summary>
        public bool Equals(ClusteredBarWithLinePlotDefinition other)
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
                   ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings) &&
                   Series.IsDataEqual(other.Series) &&
                   Auxiliaries.IsSequenceDataEqual(other.Auxiliaries) &&
                   AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes) &&
                   ColorKey.Equals(other.ColorKey) &&
                   Margin.IsDataEqual(other.Margin) &&
                   Style.Equals(other.Style) &&
                   ChartDirection == other.ChartDirection &&
                   Size.IsDataEqual(other.Size) &&
                   Gap.IsDataEqual(other.Gap) &&
                   CategoryAxis.IsDataEqual(other.CategoryAxis) &&
                   UseSmoothLines == other.UseSmoothLines;
        }

        /// <summary>
        /// Any object of another type, and null, is unequal.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return obj is ClusteredBarWithLinePlotDefinition other && Equals(other);
        }
        

        public PlotDefinitionGridlineSupport GetGridlineSupport()
        {
            // Returns the same fixed value for every instance, whatever the direction or series.
            return new PlotDefinitionGridlineSupport(true, true);
        }

        /// <summary>
        /// Definitions that differ only in settings other than Key share a hash code, which is
        /// allowed because Equals still tells them apart.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(Key);

        public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings)
        {
            // Series whose settings are CombineAsLinePlotSeriesSettings become lines. All others
            // become bars: ClusteredColumn in a horizontal chart and ClusteredBar otherwise, the
            // same mapping ApplyBar uses for its plot kind and gap key.
            if (settings is CombineAsLinePlotSeriesSettings)
            {
                return PlotKind.LinePlot;
            }
            if (ChartDirection is ChartDirection.Horizontal)
            {
                return PlotKind.ClusteredColumn;
            }
            return PlotKind.ClusteredBar;
        }

        public IEnumerable<ResourceItemKey> GetResourceKeys()
        {
            // Yields at most one key: the color scheme's key when ColorKey is a resource pointer,
            // and otherwise an empty sequence.
            if (ColorKey is IResourceColorSchemePointer resourceColorSchemePointer)
            {
                yield return resourceColorSchemePointer.Key;
            }
        }
        public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
        {
            // Always yields exactly one value, Default.
            yield return SeriesLabelType.Default;
        }

        public bool IsDataEqual(IPlotDefinition? other)
        {
            // Matches Equals when other is this exact type; any other IPlotDefinition, or null, is
            // not data-equal.
            return other is ClusteredBarWithLinePlotDefinition typedOther && Equals(typedOther);
        }

        /// <summary>
        /// Each With method copies every stored value, replaces one and goes through the
        /// constructor, so the original instance never changes.
        /// </summary>
        public ClusteredBarWithLinePlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, ColorKey, ValueAxisSettings, Series, auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, Gap, CategoryAxis, UseSmoothLines);
        }

        public ClusteredBarWithLinePlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, auxiliaryShapes, Margin, Style, ChartDirection, Size, Gap, CategoryAxis, UseSmoothLines);
        }

        public ClusteredBarWithLinePlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxisSettings)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, Gap, categoryAxisSettings, UseSmoothLines);
        }

        public ClusteredBarWithLinePlotDefinition WithColorKey(IColorSchemePointer colorKey)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, colorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, Gap, CategoryAxis, UseSmoothLines);
        }

        /// <summary>
        /// WithGap, WithMargin and WithSize have no explicit interface counterpart in this class
        /// and are called on the concrete type.
        /// </summary>
        public ClusteredBarWithLinePlotDefinition WithGap(ModableValue<double, SizeSettingMode> gap)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, gap, CategoryAxis, UseSmoothLines);
        }

        public ClusteredBarWithLinePlotDefinition WithKey(PlotDefinitionKey key)
        {
            return new ClusteredBarWithLinePlotDefinition(key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, Gap, CategoryAxis, UseSmoothLines);
        }

        public ClusteredBarWithLinePlotDefinition WithMargin(ModableValue<Thickness> margin)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, margin, Style, ChartDirection, Size, Gap, CategoryAxis, UseSmoothLines);
        }

        public ClusteredBarWithLinePlotDefinition WithSeries(SeriesStructure series)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, ColorKey, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, Gap, CategoryAxis, UseSmoothLines);
        }

        public ClusteredBarWithLinePlotDefinition WithSize(ModableValue<double, SizeSettingMode> size)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, size, Gap, CategoryAxis, UseSmoothLines);
        }

        /// <summary>
        /// The parameter is named labelSettings, but it replaces the whole Style, including the
        /// label placement stack that Create sets up.
        /// </summary>
        public ClusteredBarWithLinePlotDefinition WithStyle(StaticPlotStyle labelSettings)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, labelSettings, ChartDirection, Size, Gap, CategoryAxis, UseSmoothLines);
        }

        public ClusteredBarWithLinePlotDefinition WithUseSmoothLines(bool useSmoothLines)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, Gap, CategoryAxis, useSmoothLines);
        }

        /// <summary>
        /// An empty array makes the constructor throw, so the value axes cannot be cleared to none.
        /// </summary>
        public ClusteredBarWithLinePlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
        {
            return new ClusteredBarWithLinePlotDefinition(Key, ColorKey, valueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, Gap, CategoryAxis, UseSmoothLines);
        }
        /// <summary>
        /// Maps each member to a fixed slot number. Retired numbers stay registered as obsolete
        /// instead of being reused, so every remaining number keeps its meaning for stored data.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<ClusteredBarWithLinePlotDefinition>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<PlotDefinitionKey>(0, "Key");
                RegisterObsolete(1);
                RegisterObsolete(2);
                RegisterMember<ImmutableArray<ValueAxisSettings>>(3, "ValueAxisSettings");
                RegisterMember<SeriesStructure>(4, "Series");
                // Slot 5 holds the legacy color key type only for migration; Migrate moves it into
                // ColorKey at slot 24.
                RegisterMigration<ILegacyChartColorKey>(5);
                RegisterMember<ModableValue<Thickness>>(6, "Margin");
                RegisterMember<ImmutableArray<IModifierAuxiliary>>(7, "Auxiliaries");
                RegisterObsolete(8);
                RegisterMember<ChartDirection>(9, "ChartDirection");
                RegisterObsolete(10);
                RegisterObsolete(11);
                RegisterObsolete(12);
                RegisterMember<ModableValue<double, SizeSettingMode>>(13, "Size");
                RegisterObsolete(14);
                RegisterObsolete(15);
                RegisterObsolete(16);
                RegisterMember<ModableValue<double, SizeSettingMode>>(17, "Gap");
                RegisterObsolete(18);
                RegisterObsolete(19);
                RegisterMember<StaticPlotStyle>(20, "Style");
                RegisterObsolete(21);
                RegisterMember<ICategoryAxisSettings>(22, "CategoryAxis");
                RegisterMember<bool>(23, "UseSmoothLines");
                RegisterMember<IColorSchemePointer>(24, "ColorKey");
                RegisterMember<ImmutableArray<IAuxiliaryShape>>(25, "AuxiliaryShapes");
            }
            /// <summary>
            /// Sets migration default values for the style, category axis and smooth line slots. It
            /// then moves the legacy color key from slot 5 to slot 24 and passes the auxiliaries
            /// slot 7, the auxiliary shapes slot 25 and the style slot 20 to
            /// AuxiliaryShapeMigrator.
            /// </summary>
            protected override void Migrate(IMigrationMessage message)
            {
                // The default style here is StaticPlotStyle.Empty, without the label placement
                // customizations that Create pushes for new definitions.
                message.SetMigrationDefaultValue(20, StaticPlotStyle.Empty);
                // The same Center/Center category axis at Origo that Create gives new definitions.
                message.SetMigrationDefaultValue(22, CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo, false));
                message.SetMigrationDefaultValue(23, false);
                ColorSchemePointerMigrator.Migrate<ILegacyChartColorKey, IColorSchemePointer>(message, 5, 24);
                AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(7, 25, 20, ref message);
            }
        }
    }
}
