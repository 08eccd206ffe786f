/*
 * Holds an immutable definition of a 100% Mekko plot: its series, value axes, style, margin, size,
 * category axis, category-size dimension and smooth-line flag, where each With method returns a
 * new instance with one value replaced. Apply wraps the definition in a PlotDefinitionProducer and
 * hands it to PlotGenerationModule.InjectStandardPlot. ApplyPlot routes each generated plot by
 * kind to ApplyBar or ApplyLine, and GetPlotKindForSeries decides that kind per series. Both
 * builders inject a plot node and then its series nodes, passing the package returned by each step
 * into the next. The nested Serializer maps properties to numbered slots and moves older style
 * data from slot 7 into slot 12.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Migrators;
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
using System.Buffers;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Equals compares every setting, but GetHashCode uses only Key, so instances that differ in any
/// other setting but share a key land in the same hash bucket.
/// </summary>
public sealed class Mekko100PlotDefinition : IStandardPlotDefinition, ILinePlotDefinition, IPlotDefinitionWithCategoryAxis, IMekkoPlotDefinition, IEquatable<Mekko100PlotDefinition>
{
    /// <summary>
    /// Stored in Inherit mode, so ApplyBar and ApplyLine never write this value; they write
    /// MarginProperty only when the mode is Manual.
    /// </summary>
    private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit(4);

    /// <summary>
    /// Center is the only distribution offered and is also the default below.
    /// </summary>
    private const PointDistribution c_availablePointDistributions = PointDistribution.Center;
    /// <summary>
    /// ApplyBar and ApplyLine pass AxisType.Percent directly, so this constant only reports the
    /// default through DefaultAxisType.
    /// </summary>
    private const AxisType c_defaultAxisType = AxisType.Percent;
    private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;

    /// <summary>
    /// Horizontal charts start with SeriesStructure.EmptyRow and get a bottom value axis from
    /// CreateDefaultAxis.
    /// </summary>
    public static Mekko100PlotDefinition CreateHorizontal(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        return Create(colorKey, ChartDirection.Horizontal, SeriesStructure.EmptyRow, valueAxisKeyGenerator);
    }

    /// <summary>
    /// Vertical charts start with SeriesStructure.Empty and get a left value axis.
    /// </summary>
    public static Mekko100PlotDefinition CreateVertical(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        return Create(colorKey, ChartDirection.Vertical, SeriesStructure.Empty, valueAxisKeyGenerator);
    }

    /// <summary>
    /// Stores each argument as given; the only check is on the value-axis count, and every With
    /// method runs through here again, so that check repeats on each copy.
    /// </summary>
    public Mekko100PlotDefinition(PlotDefinitionKey key, IColorSchemePointer colorKey, ImmutableArray<ValueAxisSettings> valueAxisSettings,
        SeriesStructure series, ImmutableArray<IModifierAuxiliary> auxiliaries, ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
        ModableValue<Thickness> margin, StaticPlotStyle style, ChartDirection chartDirection, ModableValue<double, SizeSettingMode> size, ICategoryAxisSettings categoryAxis,
        DataDimensionKey? categorySizeDimension, bool useSmoothLines)
    {
        // An empty value-axis array throws here, so every instance built through this constructor
        // has at least one axis.
        if (valueAxisSettings.Length < 1) throw new ArgumentException("Must have atleast one value axis", nameof(valueAxisSettings));

        ColorKey = colorKey;
        ValueAxisSettings = valueAxisSettings;
        Series = series;
        Auxiliaries = auxiliaries;
        AuxiliaryShapes = auxiliaryShapes;
        Margin = margin;
        Style = style;
        Key = key;
        ChartDirection = chartDirection;
        Size = size;
        CategoryAxis = categoryAxis;
        CategorySizeDimension = categorySizeDimension;
        UseSmoothLines = useSmoothLines;
    }

    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }

    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }

    public PointDistribution AvailablePointDistributions => c_availablePointDistributions;

    public ICategoryAxisSettings CategoryAxis { get; }

    public DataDimensionKey? CategorySizeDimension { get; }

    public ChartDirection ChartDirection { get; }

    public IColorSchemePointer ColorKey { get; }

    public AxisType DefaultAxisType => c_defaultAxisType;

    public PointDistribution DefaultPointDistribution => c_defaultPointDistributions;

    public AbstractIcons Icon => AbstractIcons.StackedBar;

    public PlotDefinitionKey Key { get; }

    public ModableValue<Thickness> Margin { get; }

    public SeriesStructure Series { get; }

    public ModableValue<double, SizeSettingMode> Size { get; }

    public StaticPlotStyle Style { get; }

    public bool SupportsMultipleAxis => true;

    public bool UseSmoothLines { get; }

    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

    /// <summary>
    /// These explicit members forward to the public With methods, so interface callers get the
    /// interface type and direct callers keep the concrete type.
    /// </summary>
    IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) => WithAuxiliaries(auxiliaries);

    IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) => WithAuxiliaryShapes(auxiliaryShapes);

    IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(ICategoryAxisSettings categoryAxis) => WithCategoryAxis(categoryAxis);

    IMekkoPlotDefinition IMekkoPlotDefinition.WithCategorySizeDimension(DataDimensionKey? key) => WithCategorySizeDimension(key);

    IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey) => WithColorKey(colorKey);

    IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key) => WithKey(key);

    IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series) => WithSeries(series);

    IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style) => WithStyle(style);

    ILinePlotDefinition ILinePlotDefinition.WithUseSmoothLines(bool useSmoothLines) => WithUseSmoothLines(useSmoothLines);

    IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) => WithValueAxisSettings(valueAxisSettings);

    /// <summary>
    /// Only Mekko100 and LinePlot kinds are built; any other kind returns the package unchanged.
    /// </summary>
    public ISyntaxPackage ApplyPlot(ISyntaxPackage package, PlotDefinitionProducer producer, ISyntaxNodeSelector nodeSelector, PlotGenerationModule.GeneratedPlot plot, InjectionMode injectionMode, PlotConfiguration plotConfiguration = null)
    {
        switch (plot.PlotKind)
        {
            case PlotKind.Mekko100: return ApplyBar(package, producer, nodeSelector, injectionMode, plot, plotConfiguration);
            case PlotKind.LinePlot: return ApplyLine(package, producer, nodeSelector, injectionMode, plot, plotConfiguration);
        }

        return package;
    }

    /// <summary>
    /// The producer ties the nodes created later to this definition's Key and to the owner passed
    /// in.
    /// </summary>
    public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
    {
        var producer = new PlotDefinitionProducer(Key, owner);

        return PlotGenerationModule.InjectStandardPlot(package, this, plotConfiguration, producer, nodeSelector);
    }

    /// <summary>
    /// Collections and nested settings are compared by data equality, while ColorKey, Style and
    /// CategorySizeDimension use Equals; the reference check skips all of it when comparing an
    /// instance with itself.
    /// </summary>
    public bool Equals(Mekko100PlotDefinition? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        return other is not null
            && Key == other.Key
            && ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings)
            && Series.IsDataEqual(other.Series)
            && Auxiliaries.IsSequenceDataEqual(other.Auxiliaries)
            && AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes)
            && ColorKey.Equals(other.ColorKey)
            && Margin.IsDataEqual(other.Margin)
            && Style.Equals(other.Style)
            && ChartDirection == other.ChartDirection
            && Size.IsDataEqual(other.Size)
            && CategoryAxis.IsDataEqual(other.CategoryAxis)
            && CategorySizeDimension.Equals(other.CategorySizeDimension)
            && UseSmoothLines == other.UseSmoothLines;
    }

    public override bool Equals(object? obj) => obj is Mekko100PlotDefinition other && Equals(other);

    /// <summary>
    /// Without a category-size dimension there is no constraint; otherwise the dimension fills one
    /// of the two constraint slots, depending on series direction.
    /// </summary>
    public DataPointerConstraint GetCategorySizeConstraint()
    {
        if (CategorySizeDimension is null)
            return DataPointerConstraint.NoConstraint;

        // With dimension d, Column direction gives (null, d); Row or any other direction gives (d,
        // null).
        return Series.Direction switch
        {
            DimensionDirection.Column => new DataPointerConstraint(null, CategorySizeDimension),
            _ => new DataPointerConstraint(CategorySizeDimension, null),
        };
    }

    /// <summary>
    /// Both flags are passed as true.
    /// </summary>
    public PlotDefinitionGridlineSupport GetGridlineSupport() => new PlotDefinitionGridlineSupport(true, true);

    public override int GetHashCode() => HashCode.Combine(Key);

    /// <summary>
    /// The discard arm also matches null, so only CombineAsLinePlotSeriesSettings becomes a line
    /// plot and every other input, null included, becomes Mekko100.
    /// </summary>
    public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings) => settings switch
    {
        CombineAsLinePlotSeriesSettings => PlotKind.LinePlot,
        _ => PlotKind.Mekko100,
    };

    /// <summary>
    /// Yields at most one key, and only when the color scheme points at a resource; other pointer
    /// types yield nothing.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        if (ColorKey is IResourceColorSchemePointer resourceColorKey)
        {
            yield return resourceColorKey.Key;
        }
    }

    /// <summary>
    /// Exactly two label types; Full is the type the migration and the defaults in Create place
    /// near and outside the series.
    /// </summary>
    public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
    {
        yield return SeriesLabelType.Default;
        yield return SeriesLabelType.Full;
    }

    /// <summary>
    /// Any other definition type compares as not equal, even when its settings match.
    /// </summary>
    public bool IsDataEqual(IPlotDefinition other) => other is Mekko100PlotDefinition def && Equals(def);

    /// <summary>
    /// Each With method repeats the full constructor argument list with one value swapped, so a new
    /// property must be added to every one of these calls.
    /// </summary>
    public Mekko100PlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
    {
        return new Mekko100PlotDefinition(Key, ColorKey, ValueAxisSettings, Series, auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);
    }

    public Mekko100PlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        return new Mekko100PlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, auxiliaryShapes, Margin, Style, ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);
    }

    public Mekko100PlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis)
    {
        return new Mekko100PlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, categoryAxis, CategorySizeDimension, UseSmoothLines);
    }

    public Mekko100PlotDefinition WithCategorySizeDimension(DataDimensionKey? categorySizeDimension)
    {
        return new Mekko100PlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, CategoryAxis, categorySizeDimension, UseSmoothLines);
    }

    public Mekko100PlotDefinition WithColorKey(IColorSchemePointer colorKey)
    {
        return new Mekko100PlotDefinition(Key, colorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);
    }

    public Mekko100PlotDefinition WithKey(PlotDefinitionKey key)
    {
        return new Mekko100PlotDefinition(key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);
    }

    public Mekko100PlotDefinition WithMargin(ModableValue<Thickness> margin)
    {
        return new Mekko100PlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, margin, Style, ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);
    }

    public Mekko100PlotDefinition WithSeries(SeriesStructure series)
    {
        return new Mekko100PlotDefinition(Key, ColorKey, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);
    }

    public Mekko100PlotDefinition WithSize(ModableValue<double, SizeSettingMode> size)
    {
        return new Mekko100PlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, size, CategoryAxis, CategorySizeDimension, UseSmoothLines);
    }

    /// <summary>
    /// Despite the parameter name, this replaces the whole Style, not only label settings.
    /// </summary>
    public Mekko100PlotDefinition WithStyle(StaticPlotStyle labelSettings)
    {
        return new Mekko100PlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, labelSettings, ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);
    }

    public Mekko100PlotDefinition WithUseSmoothLines(bool useSmoothLines)
    {
        return new Mekko100PlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, CategoryAxis, CategorySizeDimension, useSmoothLines);
    }

    public Mekko100PlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
    {
        return new Mekko100PlotDefinition(Key, ColorKey, valueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style, ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);
    }

    /// <summary>
    /// Slot numbers identify stored members: Migrate reads slots 7, 12, 4 and 13 by number, so the
    /// numbers and their meanings must stay in step with Migrate.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<Mekko100PlotDefinition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<PlotDefinitionKey>(0, nameof(Key));
            RegisterMember<ImmutableArray<ValueAxisSettings>>(1, nameof(ValueAxisSettings));
            RegisterMember<SeriesStructure>(2, nameof(Series));
            RegisterMember<ModableValue<Thickness>>(3, nameof(Margin));
            RegisterMember<ImmutableArray<IModifierAuxiliary>>(4, nameof(Auxiliaries));
            RegisterMember<ChartDirection>(5, nameof(ChartDirection));
            RegisterMember<ModableValue<double, SizeSettingMode>>(6, nameof(Size));
            // Slot 7 is registered for migration only and maps to no property; Migrate reads it to
            // fill slot 12.
            RegisterMigration<StaticPlotStyle>(7);
            RegisterMember<ICategoryAxisSettings>(8, nameof(CategoryAxis));
            RegisterMember<bool>(9, nameof(UseSmoothLines));
            RegisterMember<IColorSchemePointer>(10, nameof(ColorKey));
            RegisterMember<DataDimensionKey?>(11, nameof(CategorySizeDimension));
            RegisterMember<StaticPlotStyle>(12, nameof(Style));
            RegisterMember<ImmutableArray<IAuxiliaryShape>>(13, nameof(AuxiliaryShapes));
        }

        /// <summary>
        /// When slot 12 was not set explicitly, the style comes from slot 7, gets two Full-label
        /// customizations added, and is written into slot 12. Auxiliary data is then migrated from
        /// slot 4 to slot 13 with the style in slot 12.
        /// </summary>
        protected override void Migrate(IMigrationMessage message)
        {
            if (!message.IsExplicitlySet(12))
            {
                var style = message.GetMemberValue<StaticPlotStyle>(7);

                // Push returns a new label-placement stack with Full labels placed near and
                // outside; Pipe passes it to WithLabelPlacement, which yields the updated style.
                style = style.LabelPlacement
                    .Push(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), LabelPlacementSeriesOutside.Near)
                    .Pipe(style.WithLabelPlacement);

                // The same Full-label target gets visibility false, so series labels of type Full
                // are hidden after migration.
                style = style.Visibility
                    .Push(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), false)
                    .Pipe(style.WithVisibility);

                message.OverwriteValue(12, style);
            }

            AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(4, 13, 12, ref message);
        }
    }

    /// <summary>
    /// Builds the bar part: the plot node is injected first so the exact selector can target it,
    /// and z-order, size, auxiliaries, axis clipping, series nodes and margin are then applied in
    /// turn.
    /// </summary>
    private ISyntaxPackage ApplyBar(ISyntaxPackage package, PlotDefinitionProducer owner, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode,
        PlotGenerationModule.GeneratedPlot plot, PlotConfiguration? plotConfiguration)
    {
        // With no series, no plot node is created and the package is returned unchanged.
        if (plot.Series.IsEmpty)
        {
            return package;
        }

        // Always a percent axis, whatever the stored axis settings contain.
        var valueAxis = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Percent, true);
        var annotation = new Stacked100PlotSyntaxAnnotation(owner, PlotKind.Mekko100, ChartDirection, valueAxis, plotConfiguration);
        var plotNode = new SyntaxNode(annotation);

        package = package.InjectNode(plotNode, nodeSelector, injectionMode);

        // Every later property and child injection targets this one node through the exact
        // selector.
        var plotNodeSelector = new ExactNodeSelector(plotNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);
        package = ApplySizeToBar(package, plotNodeSelector);
        package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, owner, annotation, plotNodeSelector, Style, false, true);
        package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector, plot.ValueAxis);

        // Full-series nodes are injected through this selector, built from the definition key,
        // plot kind and value-axis key, not under the plot node like the bar series.
        var plotNodeCrossSelector = new PlotCrossSelector(owner.PlotDefinitionKey, annotation.PlotKind, valueAxis.ValueAxisKey);

        // Rented arrays can be longer than requested, so only the first plot.Series.Length slots
        // are filled, injected and cleared.
        var array = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
        var fullSeriesArray = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);

        try
        {
            for (var i = 0; i < plot.Series.Length; i++)
            {
                // CreateBarSeriesNode takes the package by ref and may replace it, so each
                // iteration sees changes from the one before.
                array[i] = PlotDefinitionResources.CreateBarSeriesNode(ref package, owner, plot.Series[i]);
                fullSeriesArray[i] = PlotDefinitionResources.CreateFullSeriesNode(owner, plot.Series[i]);
            }

            package = package.InjectNodes(array.AsSpan(0, plot.Series.Length), plotNodeSelector, InjectionMode.Append);
            package = package.InjectNodes(fullSeriesArray.AsSpan(0, plot.Series.Length), plotNodeCrossSelector, InjectionMode.Append);
        }
        finally
        {
            // Clearing the used slots before returning the arrays leaves no syntax nodes
            // referenced from the shared pool.
            array.AsSpan(0, plot.Series.Length).Clear();
            fullSeriesArray.AsSpan(0, plot.Series.Length).Clear();
            ArrayPool<SyntaxNode>.Shared.Return(array);
            ArrayPool<SyntaxNode>.Shared.Return(fullSeriesArray);
        }

        // Inherit and other non-manual margins leave MarginProperty unset on the plot node.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector);
        }

        // Each value-line auxiliary gets a percent number format on the auxiliary labels that the
        // combined selector matches under that line's key, in line with the percent value axis.
        foreach (var line in Auxiliaries.OfType<ValueLineModifierAuxiliary>())
        {
            var aux = new AllSelector(
                new DescendantsOfSelector(new AnnotationTypeSelector<AuxiliaryLabelAnnotation>()),
                new DescendantsOfSelector(new AuxiliarySelector(line.Key)));

            package = package.SetProperty<NumberFormatProperty, INumberFormat>(new ProxyNumberFormat(CompositeNumberFormat.Percent), aux);
        }

        return package;
    }

    /// <summary>
    /// Builds the line part: like ApplyBar but with no size, no auxiliary nodes and no full-series
    /// nodes, and the smooth-line flag is carried as a plot attribute.
    /// </summary>
    private ISyntaxPackage ApplyLine(ISyntaxPackage package, PlotDefinitionProducer owner, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode,
        PlotGenerationModule.GeneratedPlot plot, PlotConfiguration? plotConfiguration)
    {
        // No series means no line plot node and the package is returned as it came in.
        if (plot.Series.IsEmpty)
        {
            return package;
        }

        // The attribute dictionary holds one entry, the smooth-line flag under the
        // "Attribute_Smooth_Line" key.
        var builder = ImmutableDictionary.CreateBuilder<string, object?>();
        builder.Add("Attribute_Smooth_Line", UseSmoothLines);

        var valueAxis = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Percent, true);

        var plotNode = new SyntaxNode(new PlotSyntaxAnnotation(owner, PlotKind.LinePlot, ChartDirection, valueAxis, builder.ToImmutableDictionary(), plotConfiguration));

        package = package.InjectNode(plotNode, nodeSelector, injectionMode);

        var selector = new ExactNodeSelector(plotNode);

        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, selector);
        package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, selector, plot.ValueAxis);

        // Only the first plot.Series.Length slots of the rented array are used, injected and
        // cleared before return.
        var nodeArray = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);

        try
        {
            for (var i = 0; i < plot.Series.Length; i++)
            {
                // CreateLineSeriesNode takes the package by ref, so each call builds on the
                // package left by the one before.
                nodeArray[i] = PlotDefinitionResources.CreateLineSeriesNode(owner, ref package, plot.Series[i]);
            }

            package = package.InjectNodes(nodeArray.AsSpan(0, plot.Series.Length), selector, InjectionMode.Append);
        }
        finally
        {
            nodeArray.AsSpan(0, plot.Series.Length).Clear();
            ArrayPool<SyntaxNode>.Shared.Return(nodeArray);
        }

        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, selector);
        }

        return package;
    }

    /// <summary>
    /// Sets the size of the series graphics under the plot node: height for vertical charts, width
    /// for horizontal ones. Inherit mode, or any other direction, leaves the package unchanged.
    /// </summary>
    private ISyntaxPackage ApplySizeToBar(ISyntaxPackage package, ExactNodeSelector plotNodeSelector)
    {
        if (Size.Mode != SizeSettingMode.Inherit)
        {
            var selector = new AllSelector(
                new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(),
                new DescendantsOfSelector(plotNodeSelector));

            // With the defaults from Create (100, Relative), a vertical chart gets a relative
            // height of 100 on its series graphics.
            var value = ModableLength.FromModableValue(Size);

            switch (ChartDirection)
            {
                case ChartDirection.Vertical:
                    package = package.SetProperty<HeightProperty, ModableLength>(value, selector);
                    break;
                case ChartDirection.Horizontal:
                    package = package.SetProperty<WidthProperty, ModableLength>(value, selector);
                    break;
            }
        }

        return package;
    }

    /// <summary>
    /// Returns one value axis whose key comes from a single GetNext call: left for vertical, bottom
    /// for horizontal. Any other direction throws NotSupportedException.
    /// </summary>
    private static ImmutableArray<ValueAxisSettings> CreateDefaultAxis(ChartDirection chartDirection, IUniqueKeyGenerator<ValueAxisKey> keyGen)
    {
        // The type is fully qualified because the ValueAxisSettings property name would otherwise
        // be matched here.
        return chartDirection switch
        {
            ChartDirection.Vertical => ImmutableCollectionsMarshal.AsImmutableArray([Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Left, true, false).WithKey(keyGen.GetNext())]),
            ChartDirection.Horizontal => ImmutableCollectionsMarshal.AsImmutableArray([Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Bottom, true, false).WithKey(keyGen.GetNext())]),
            _ => throw new NotSupportedException($"{nameof(ChartDirection)}: {chartDirection} not supported")
        };
    }

    /// <summary>
    /// New definitions start with an empty key, no auxiliaries or shapes, the inherited default
    /// margin, size 100 in Relative mode, a Mekko category axis placed outside, no category-size
    /// dimension and straight lines.
    /// </summary>
    private static Mekko100PlotDefinition Create(IColorSchemePointer colorKey, ChartDirection chartDirection, SeriesStructure series, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        var valueAxisSettings = CreateDefaultAxis(chartDirection, valueAxisKeyGenerator);

        // Seven label-placement customizations are pushed: stacked-bar labels centered inside,
        // line labels outside, Full series labels near outside, totals outside, axis labels
        // outside and auxiliary labels at their default placement.
        var style = StaticPlotStyle.Empty.WithLabelPlacement(StaticCustomizationStack<ILabelPlacement>.Empty
            .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.StackedBar, LabelPlacementInside.Center))
            .Push(new StaticCustomization<ILabelPlacement>(SeriesLabelsWithPlotKindCustomizationTarget.Line, LabelPlacementOutside.Instance))
            .Push(new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), LabelPlacementSeriesOutside.Near))
            .Push(new StaticCustomization<ILabelPlacement>(new AllTotalLabelsCustomizationTarget(), LabelPlacementOutside.Instance))
            .Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
            .Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
            .Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance)));

        var definition = new Mekko100PlotDefinition(PlotDefinitionKey.Empty, colorKey, valueAxisSettings, series, [], [], s_defaultMargin, style, chartDirection,
            ModableValue<double, SizeSettingMode>.Create(100, SizeSettingMode.Relative), MekkoCategoryAxisSettings.Create(AxisPlacement.Outside), null, false);

        return definition;
    }
}
