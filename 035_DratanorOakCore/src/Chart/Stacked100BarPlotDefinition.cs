/*
 * Defines an immutable 100%-stacked vertical bar plot and writes it into a syntax package, plus a
 * serializer that upgrades older saved data. Every With method returns a full copy with one field
 * replaced, and the explicit interface members forward to them. Apply builds a
 * PlotDefinitionProducer from Key and the owner, sets percent formats and border styles through
 * ApplyLegacyStyles, then passes itself to PlotGenerationModule.InjectStandardPlot. ApplyPlot
 * injects the plot node, its size, axis clipping nodes, one bar node and one full node per series,
 * margin, auxiliaries and percent formats for value-line labels. Migrate derives each newer
 * serialized member from older ones in an order where later steps read values that earlier steps
 * filled in.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Enums;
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
using Dratanor.Oak.Core.Migrators;
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;
using PlotGenerationModule = Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Instances never change after construction; the equality members compare all twelve stored
/// values, while the hash uses only Key.
/// </summary>
public sealed class Stacked100BarPlotDefinition
    : IStandardPlotDefinition, IBorderedPlotDefinition, IPlotDefinitionWithCategoryAxis, IEquatable<Stacked100BarPlotDefinition>
{
    /// <summary>
    /// Center is the only point distribution offered, and it is also the default below.
    /// </summary>
    const PointDistribution c_availablePointDistributions = PointDistribution.Center;
    /// <summary>
    /// The value axis defaults to a percent scale, matching the Percent type that ApplyPlot passes
    /// to ValueAxisConfiguration.
    /// </summary>
    const AxisType c_defaultAxisType = AxisType.Percent;
    const double c_defaultBorderThickness = 0;
    const PointDistribution c_defaultPointDistributions = PointDistribution.Center;

    /// <summary>
    /// Assigned once in the static constructor; CreateDefault gives it a new key for each
    /// definition it builds.
    /// </summary>
    static readonly ValueAxisSettings s_defaultAxisSettings;
    static readonly ColorPointer s_defaultBorderColor = ColorPointer.FromColor(global::Grunt.Chromatics.Colors.Black);
    /// <summary>
    /// Inherit mode carrying 4 on all sides, so ApplyPlot writes no margin property unless the mode
    /// later becomes Manual.
    /// </summary>
    static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit((Thickness)4d);

    public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
    public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }
    public PointDistribution AvailablePointDistributions => c_availablePointDistributions;
    public Theming.IColorPointer BorderColor { get; }
    public double BorderThickness { get; }
    public ICategoryAxisSettings CategoryAxis { get; }
    public ChartDirection ChartDirection => ChartDirection.Vertical;
    public IColorSchemePointer ColorKey { get; }
    public AxisType DefaultAxisType => c_defaultAxisType;
    public PointDistribution DefaultPointDistribution => c_defaultPointDistributions;
    public ModableValue<double, SizeSettingMode> Height { get; }
    public AbstractIcons Icon => AbstractIcons.ChartStacked100bar;
    public PlotDefinitionKey Key { get; }
    public ModableValue<Thickness> Margin { get; }

    public SeriesStructure Series { get; }

    public StaticPlotStyle Style { get; }
    public bool SupportsMultipleAxis => false;
    public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

    static Stacked100BarPlotDefinition()
    {
        // The default axis starts from the invisible vertical preset and has its number format
        // replaced with the percent container.
        s_defaultAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleVertical
            .WithNumberFormatSettings(NumberFormatSettingsContainer.Percent);
    }

    public Stacked100BarPlotDefinition(
        PlotDefinitionKey key,
        IColorSchemePointer colorKey,
        Theming.IColorPointer borderColor,
        double borderThickness,
        ImmutableArray<ValueAxisSettings> valueAxisSettings,
        SeriesStructure compositeValueSource,
        ImmutableArray<IModifierAuxiliary> auxiliaries,
        ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
        ModableValue<double, SizeSettingMode> height,
        ModableValue<Thickness> margin,
        StaticPlotStyle style,
        ICategoryAxisSettings categoryAxis)
    {
        Key = key;
        ColorKey = colorKey;
        BorderColor = borderColor;
        BorderThickness = borderThickness;
        ValueAxisSettings = valueAxisSettings;
        Series = compositeValueSource;
        Auxiliaries = auxiliaries;
        AuxiliaryShapes = auxiliaryShapes;
        Height = height;
        Margin = margin;
        Style = style;
        CategoryAxis = categoryAxis;
    }

    /// <summary>
    /// Builds a starting definition with an empty key, no series and no auxiliaries; only the color
    /// scheme comes from the caller.
    /// </summary>
    public static Stacked100BarPlotDefinition CreateDefault(
        IColorSchemePointer colorKey,
        IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
    {
        // Takes the next key from the generator, so each default definition gets its own value
        // axis key even though the template is shared.
        ValueAxisSettings axisSettings = s_defaultAxisSettings.WithKey(valueAxisKeyGenerator.GetNext());

        // Default height is 60 in Automatic mode; default-type series labels go inside at the
        // center, and auxiliary labels get the default auxiliary placement.
        return new(
            PlotDefinitionKey.Empty,
            colorKey,
            s_defaultBorderColor,
            c_defaultBorderThickness,
            [axisSettings],
            SeriesStructure.Empty,
            ImmutableArray<IModifierAuxiliary>.Empty,
            ImmutableArray<IAuxiliaryShape>.Empty,
            ModableValue<double, SizeSettingMode>.Create(60, SizeSettingMode.Automatic),
            s_defaultMargin,
            StaticPlotStyle.Empty
                .WithLabelPlacement(StaticCustomizationStack<ILabelPlacement>.Empty
                    .Push(new StaticCustomization<ILabelPlacement>(
                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                        LabelPlacementInside.Center))
                    .Push(new StaticCustomization<ILabelPlacement>(
                        new AllAuxiliaryLabelCustomizationTarget(),
                        AuxiliaryLabelPlacementDefault.Instance))),
            CategoryAxisSettings.Create(
                PointDistribution.Center,
                PointDistribution.Center,
                AxisPlacement.Origo,
                false));
    }

    #region Private methods

    /// <summary>
    /// Writes formatting that comes from the definition's stored settings rather than from its
    /// style stacks, for each value axis and for the plot's series border.
    /// </summary>
    ISyntaxPackage ApplyLegacyStyles(ISyntaxPackage package, PlotDefinitionProducer plotOwner)
    {
        ProducerSelector plotNodeSelector = new(plotOwner);
        // Matches nodes that carry a PlotSeriesAnnotation and were produced by this plot's
        // producer, so borders from other plots are left alone.
        AllSelector plotSelector = new(new AnnotationTypeSelector<PlotSeriesAnnotation>(), plotNodeSelector);

        foreach (ValueAxisSettings item in ValueAxisSettings)
        {
            // For each axis, selects the descendants of its label nodes; an empty
            // ValueAxisSettings array skips straight to the border settings.
            DescendantsOfSelector labelSelector = new(new ValueAxisLabelSelector(item.Key));

            package = package.SetProperty<NumberFormatProperty, INumberFormat>(
                new ProxyNumberFormat(Dratanor.Data.NumberFormatting.CompositeNumberFormat.Percent),
                labelSelector);
            package = item.NumberFormatSettings.Apply(labelSelector, package, PropertyOrigin.StaticFormatting);
        }

        // The border color is wrapped with Default origin, and the NotificationTrace passed with
        // it records the owner in case the color pointer cannot be resolved.
        ColorPropertyValue borderColorValue = new(BorderColor, PropertyOrigin.Default);

        return package
            .SetProperty<
                BorderColorProperty,
                global::Grunt.Chromatics.Color>(
                borderColorValue,
                plotSelector,
                new NotificationTrace(
                    plotOwner,
                    "Could not resolve the color"))
            .SetProperty<BorderThicknessProperty, double>(BorderThickness, plotSelector);
    }

    /// <summary>
    /// Sets the height of this plot's series graphics from the Height setting.
    /// </summary>
    ISyntaxPackage ApplySizeToBar(ISyntaxPackage package, ExactNodeSelector plotNodeSelector)
    {
        // Inherit mode writes nothing, so the height comes from whatever the package already
        // supplies.
        if (Height.Mode == SizeSettingMode.Inherit)
        {
            return package;
        }

        AllSelector selector = new(
            new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(),
            new DescendantsOfSelector(plotNodeSelector));

        // Any mode other than Inherit, Automatic included, is converted to a ModableLength and set
        // on graphics annotations below the plot node with Modifier origin.
        ModableLength length = ModableLength.FromModableValue(Height);
        
        package = package.SetProperty<HeightProperty, ModableLength>(
            length,
            selector,
            PropertyOrigin.Modifier);

        return package;
    }

    #endregion

    #region Explicit Interface Methods

    /// <summary>
    /// These explicit implementations return the interface types and forward to the public With
    /// methods, which return the concrete type; WithHeight and WithMargin have no interface
    /// counterpart here.
    /// </summary>
    IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
    {
        return WithAuxiliaries(auxiliaries);
    }

    IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        return WithAuxiliaryShapes(auxiliaryShapes);
    }

    IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderColor(Theming.IColorPointer borderColor)
    {
        return WithBorderColor(borderColor);
    }

    IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderThickness(double borderThickness)
    {
        return WithBorderThickness(borderThickness);
    }

    IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(
        ICategoryAxisSettings categoryAxisSettings)
    {
        return WithCategoryAxis(categoryAxisSettings);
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

    IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
    {
        return WithValueAxisSettings(valueAxisSettings);
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Builds the syntax nodes for one generated plot: the plot node, its series and crosspoint
    /// nodes, margin, auxiliaries and percent formats for value-line labels.
    /// </summary>
    public ISyntaxPackage ApplyPlot(
        ISyntaxPackage package,
        PlotDefinitionProducer producer,
        ISyntaxNodeSelector nodeSelector,
        PlotGenerationModule.GeneratedPlot plot,
        InjectionMode injectionMode,
        PlotConfiguration plotConfiguration)
    {
        // With no series, nothing is injected at all: no plot node, no axis clipping, no margin
        // and no auxiliaries.
        if (plot.Series.IsEmpty)
        {
            return package;
        }

        // The axis configuration is built with a percent axis type whatever the generated plot's
        // own axis settings are.
        ValueAxisConfiguration valueAxis = ValueAxisConfiguration.FromValueAxisSettings(
            plot.ValueAxis,
            AxisType.Percent);

        // The third argument is passed as default; the annotation also carries the plot kind, axis
        // configuration and plot configuration.
        Stacked100PlotSyntaxAnnotation plotAnnotation = new(
            producer,
            PlotKind.Stacked100Bar,
            default,
            valueAxis,
            plotConfiguration);

        // The plot node is injected at the caller's selector with the caller's injection mode;
        // every later step targets this node.
        SyntaxNode plotNode = new(plotAnnotation);
        package = package.InjectNode(plotNode, nodeSelector, injectionMode);

        // An exact selector aims the size, clipping, series and margin steps at this one injected
        // node and not at other plot nodes.
        ExactNodeSelector plotNodeSelector = new(plotNode);

        package = ApplySizeToBar(package, plotNodeSelector);
        package = ValueAxisNodeCreator.InjectAxisClippingNodes(
            package,
            producer,
            plotNodeSelector,
            plot.ValueAxis);

        // The crosspoint selector is keyed by plot definition key, plot kind and value axis key,
        // and it receives the full-series nodes below.
        PlotCrossSelector crosspoint = new(producer.PlotDefinitionKey, plotAnnotation.PlotKind, valueAxis.ValueAxisKey);

        // Rented arrays can be longer than requested, so only the first plot.Series.Length slots
        // are filled, injected and cleared.
        SyntaxNode[] plotSeriesNodes = System.Buffers.ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
        SyntaxNode[] crossPointSeriesNodes = System.Buffers.ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);

        try
        {
            // Each series yields two nodes at the same index: a bar node, for which the package is
            // passed by ref and may be replaced, and a full-series node.
            for (int i = 0; i < plot.Series.Length; i++)
            {
                plotSeriesNodes[i] = PlotDefinitionResources.CreateBarSeriesNode(
                    ref package,
                    producer,
                    plot.Series[i]);
                crossPointSeriesNodes[i] = PlotDefinitionResources.CreateFullSeriesNode(
                    producer,
                    plot.Series[i]);
            }

            package = package.InjectNodes(
                plotSeriesNodes.AsSpan(0, plot.Series.Length),
                plotNodeSelector,
                InjectionMode.Append);

            package = package.InjectNodes(
                crossPointSeriesNodes.AsSpan(0, plot.Series.Length),
                crosspoint,
                InjectionMode.Append);
        }
        finally
        {
            // ArrayPool does not clear data on return
            plotSeriesNodes.AsSpan(0, plot.Series.Length).Clear();
            // Clearing only the used slots is enough, because nothing was written past
            // plot.Series.Length.
            crossPointSeriesNodes.AsSpan(0, plot.Series.Length).Clear();

            // Returning in the finally block hands both arrays back to the shared pool even if
            // node creation or injection throws.
            System.Buffers.ArrayPool<SyntaxNode>.Shared.Return(plotSeriesNodes);
            System.Buffers.ArrayPool<SyntaxNode>.Shared.Return(crossPointSeriesNodes);
        }

        // Only a Manual margin is written, with Modifier origin; Inherit leaves the margin to the
        // package.
        if (Margin.Mode == SettingMode.Manual)
        {
            package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector, PropertyOrigin.Modifier);
        }

        package = PlotDefinitionResources.InjectAuxiliaryNodes(
            package,
            Auxiliaries,
            AuxiliaryShapes,
            producer,
            plotAnnotation,
            plotNodeSelector,
            Style,
            false,
            true);

        // Runs after InjectAuxiliaryNodes; auxiliary label nodes under each value-line auxiliary
        // key get a percent number format, like the value axis labels.
        foreach (ValueLineModifierAuxiliary auxiliary in Auxiliaries.OfType<ValueLineModifierAuxiliary>())
        {
            AllSelector auxiliaryLabelSelector = new(
                new DescendantsOfSelector(new AnnotationTypeSelector<AuxiliaryLabelAnnotation>()),
                new DescendantsOfSelector(new AuxiliarySelector(auxiliary.Key)));

            package = package.SetProperty<NumberFormatProperty, INumberFormat>(
                new ProxyNumberFormat(Dratanor.Data.NumberFormatting.CompositeNumberFormat.Percent),
                auxiliaryLabelSelector);
        }

        return package;
    }

    /// <summary>
    /// Entry point for the whole plot. The legacy styles are set first, and then standard plot
    /// generation injects the plot itself.
    /// </summary>
    public ISyntaxPackage Apply(
        ISyntaxPackage package,
        ISyntaxNodeProducer owner,
        PlotConfiguration plotConfiguration,
        ISyntaxNodeSelector nodeSelector,
        InjectionMode injectionMode)
    {
        // The producer pairs this definition's Key with the calling owner, and the same producer
        // is passed both to the legacy styles and to plot generation.
        PlotDefinitionProducer plotOwner = new(Key, owner);

        package = ApplyLegacyStyles(package, plotOwner);
        package = PlotGenerationModule.InjectStandardPlot(
            package,
            this,
            plotConfiguration,
            plotOwner,
            nodeSelector);

        return package;
    }

    /// <summary>
    /// Both gridline flags are reported as supported.
    /// </summary>
    public PlotDefinitionGridlineSupport GetGridlineSupport()
    {
        return new(true, true);
    }

    /// <summary>
    /// Every series is drawn as a 100%-stacked bar, whatever its settings hold.
    /// </summary>
    public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings)
    {
        return PlotKind.Stacked100Bar;
    }

    /// <summary>
    /// Yields one key when the color scheme points at a resource, and an empty sequence otherwise.
    /// </summary>
    public IEnumerable<ResourceItemKey> GetResourceKeys()
    {
        if (ColorKey is IResourceColorSchemePointer resourceColorSchemePointer)
        {
            yield return resourceColorSchemePointer.Key;
        }
    }

    /// <summary>
    /// Series labels come in two types, Default and Full; the migration below places Full labels
    /// outside near and hides them by default.
    /// </summary>
    public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
    {
        yield return SeriesLabelType.Default;
        yield return SeriesLabelType.Full;
    }
    
    #endregion

    #region Equality Members

    /// <summary>
    /// Reference identity and null are settled first; then all twelve values are compared, with
    /// arrays compared element by element on data equality.
    /// </summary>
    public bool Equals(Stacked100BarPlotDefinition? other)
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
               ColorKey.Equals(other.ColorKey) &&
               ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings) &&
               Series.IsDataEqual(other.Series) &&
               Auxiliaries.IsSequenceDataEqual(other.Auxiliaries) &&
               AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes) &&
               BorderColor.Equals(other.BorderColor) &&
               BorderThickness == other.BorderThickness &&
               Height.IsDataEqual(other.Height) &&
               Margin.IsDataEqual(other.Margin) &&
               CategoryAxis.IsDataEqual(other.CategoryAxis) &&
               Style.Equals(other.Style);
    }

    public bool IsDataEqual(IPlotDefinition? other)
    {
        // Any other IPlotDefinition type, or null, compares unequal.
        return other is Stacked100BarPlotDefinition specific && Equals(specific);
    }

    public override bool Equals(object? obj)
    {
        return obj is Stacked100BarPlotDefinition specific && Equals(specific);
    }

    /// <summary>
    /// Hashing only Key stays consistent with Equals, because equal definitions always share a Key;
    /// definitions that differ only in other fields get the same hash.
    /// </summary>
    public override int GetHashCode()
    {
        return HashCode.Combine(Key);
    }

    #endregion

    #region With Methods

    /// <summary>
    /// Each With method calls the constructor with every current value and replaces just the named
    /// argument, so the original instance is left as it was.
    /// </summary>
    public Stacked100BarPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
    {
        return new(
            Key,
            ColorKey,
            BorderColor,
            BorderThickness,
            ValueAxisSettings,
            Series,
            auxiliaries,
            AuxiliaryShapes,
            Height,
            Margin,
            Style,
            CategoryAxis);
    }

    public Stacked100BarPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
    {
        return new(
            Key,
            ColorKey,
            BorderColor,
            BorderThickness,
            ValueAxisSettings,
            Series,
            Auxiliaries,
            auxiliaryShapes,
            Height,
            Margin,
            Style,
            CategoryAxis);
    }

    public Stacked100BarPlotDefinition WithBorderColor(Theming.IColorPointer borderColor)
    {
        return new(
            Key,
            ColorKey,
            borderColor,
            BorderThickness,
            ValueAxisSettings,
            Series,
            Auxiliaries,
            AuxiliaryShapes,
            Height,
            Margin,
            Style,
            CategoryAxis);
    }

    public Stacked100BarPlotDefinition WithBorderThickness(double borderThickness)
    {
        return new(
            Key,
            ColorKey,
            BorderColor,
            borderThickness,
            ValueAxisSettings,
            Series,
            Auxiliaries,
            AuxiliaryShapes,
            Height,
            Margin,
            Style,
            CategoryAxis);
    }

    public Stacked100BarPlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis)
    {
        return new(
            Key,
            ColorKey,
            BorderColor,
            BorderThickness,
            ValueAxisSettings,
            Series,
            Auxiliaries,
            AuxiliaryShapes,
            Height,
            Margin,
            Style,
            categoryAxis);
    }

    public Stacked100BarPlotDefinition WithColorKey(IColorSchemePointer colorKey)
    {
        return new(
            Key,
            colorKey,
            BorderColor,
            BorderThickness,
            ValueAxisSettings,
            Series,
            Auxiliaries,
            AuxiliaryShapes,
            Height,
            Margin,
            Style,
            CategoryAxis);
    }

    public Stacked100BarPlotDefinition WithHeight(ModableValue<double, SizeSettingMode> height)
    {
        return new(
            Key,
            ColorKey,
            BorderColor,
            BorderThickness,
            ValueAxisSettings,
            Series,
            Auxiliaries,
            AuxiliaryShapes,
            height,
            Margin,
            Style,
            CategoryAxis);
    }

    public Stacked100BarPlotDefinition WithKey(PlotDefinitionKey key)
    {
        return new(
            key,
            ColorKey,
            BorderColor,
            BorderThickness,
            ValueAxisSettings,
            Series,
            Auxiliaries,
            AuxiliaryShapes,
            Height,
            Margin,
            Style,
            CategoryAxis);
    }

    public Stacked100BarPlotDefinition WithMargin(ModableValue<Thickness> margin)
    {
        return new(
            Key,
            ColorKey,
            BorderColor,
            BorderThickness,
            ValueAxisSettings,
            Series,
            Auxiliaries,
            AuxiliaryShapes,
            Height,
            margin,
            Style,
            CategoryAxis);
    }

    public Stacked100BarPlotDefinition WithSeries(SeriesStructure series)
    {
        return new(
            Key,
            ColorKey,
            BorderColor,
            BorderThickness,
            ValueAxisSettings,
            series,
            Auxiliaries,
            AuxiliaryShapes,
            Height,
            Margin,
            Style,
            CategoryAxis);
    }

    public Stacked100BarPlotDefinition WithStyle(StaticPlotStyle style)
    {
        return new(
            Key,
            ColorKey,
            BorderColor,
            BorderThickness,
            ValueAxisSettings,
            Series,
            Auxiliaries,
            AuxiliaryShapes,
            Height,
            Margin,
            style,
            CategoryAxis);
    }

    public Stacked100BarPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
    {
        return new(
            Key,
            ColorKey,
            BorderColor,
            BorderThickness,
            valueAxisSettings,
            Series,
            Auxiliaries,
            AuxiliaryShapes,
            Height,
            Margin,
            Style,
            CategoryAxis);
    }

    #endregion

    #region Serializer

    /// <summary>
    /// Maps numbered slots to members. RegisterMember slots fill the named properties, while
    /// RegisterMigration slots hold older data that only Migrate reads. SkipConstructor is set, so
    /// deserialized values are not passed through the constructor.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<Stacked100BarPlotDefinition>
    {
        protected override void Configure()
        {
            SkipConstructor = true;

            RegisterMember<PlotDefinitionKey>(0, nameof(Key));
            // Slot 1 holds an older single value axis, which Migrate moves into slot 11 and then
            // into slot 12.
            RegisterMigration<ValueAxisSettings>(1);
            RegisterMember<SeriesStructure>(2, nameof(Series));
            RegisterMigration<MigrationTypes.ILegacyChartColorKey>(3);
            RegisterMigration<ImmutableArray<IModifierAuxiliary>>(4);
            RegisterMember<ModableValue<double, SizeSettingMode>>(5, nameof(Height));
            RegisterMigration<Thickness>(6);
            RegisterMigration<Modification.Modifiers.Settings.Stacked100BarLabelSettingsContainer>(7);
            RegisterMigration<global::Grunt.Chromatics.Color>(8);
            RegisterMigration<BorderThicknessMode>(9);
            RegisterMember<ModableValue<Thickness>>(10, nameof(Margin));
            RegisterMigration<ImmutableArray<ValueAxisSettings>>(11);
            RegisterMember<ImmutableArray<ValueAxisSettings>>(12, nameof(ValueAxisSettings));
            RegisterMember<double>(13, nameof(BorderThickness));
            RegisterMember<ICategoryAxisSettings>(14, nameof(CategoryAxis));
            RegisterMigration<StaticPlotStyle>(15);
            RegisterMember<Theming.IColorPointer>(16, nameof(BorderColor));
            RegisterMember<IColorSchemePointer>(17, nameof(ColorKey));
            RegisterMember<StaticPlotStyle>(18, nameof(Style));
            RegisterMember<ImmutableArray<IModifierAuxiliary>>(19, nameof(Auxiliaries));
            RegisterMember<ImmutableArray<IAuxiliaryShape>>(20, nameof(AuxiliaryShapes));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Defaults for slots 14 and 4 are set first, because the style step reads slot 14 and
            // the connector step reads slot 4.
            message.SetMigrationDefaultValue(14, CategoryAxisSettings.Create(
                PointDistribution.Center,
                PointDistribution.Center,
                AxisPlacement.Origo,
                false));
            message.SetMigrationDefaultValue(4, ImmutableArray<IModifierAuxiliary>.Empty);

            // When slot 10 is absent, the margin comes from the older slot 6 as a Manual value, or
            // else from the Inherit default of 4.
            if (!message.IsExplicitlySet(10))
            {
                ModableValue<Thickness> margin;

                if (message.IsExplicitlySet(6))
                {
                    margin = ModableValue<Thickness>.Manual(message.GetMemberValue<Thickness>(6));
                }
                else
                {
                    margin = s_defaultMargin;
                }

                message.OverwriteValue(10, margin);
            }

            // A lone axis from slot 1 becomes a one-element array in slot 11, unless slot 11 was
            // already saved.
            if (message.IsExplicitlySet(1) && !message.IsExplicitlySet(11))
            {
                ValueAxisSettings axis = message.GetMemberValue<ValueAxisSettings>(1)!;

                message.OverwriteValue(11, ImmutableArray.Create(axis));
            }

            // The array in slot 11 is copied to slot 12 with each axis set to percent number
            // format. Example: data holding only slot 1 gives slot 11 = [axis] and then slot 12 =
            // [axis with percent format].
            if (message.IsExplicitlySet(11) && !message.IsExplicitlySet(12))
            {
                ImmutableArray<ValueAxisSettings> axises = message.GetMemberValue<ImmutableArray<ValueAxisSettings>>(11)!;

                // SetItem returns a new array, so axises is reassigned on each pass; the loop
                // length stays the same because items are only replaced.
                for (int i = 0; i < axises.Length; i++)
                {
                    axises = axises.SetItem(i, axises[i].WithNumberFormatSettings(NumberFormatSettingsContainer.Percent));
                }

                message.OverwriteValue(12, axises);
            }

            // Border thickness falls back to 0, or to the numeric value migrated from the slot 9
            // mode when that slot is present.
            if (!message.IsExplicitlySet(13))
            {
                double borderThickness = 0;

                if (message.IsExplicitlySet(9))
                {
                    borderThickness = (message.GetMemberValue<BorderThicknessMode>(9))!.GetMigratedNumeric();
                }

                message.OverwriteValue(13, borderThickness);
            }

            // The initial style in slot 15 is built from the axes in slot 12, the optional label
            // settings in slot 7 and the category axis in slot 14, which already has a default
            // from above.
            if (!message.IsExplicitlySet(15))
            {
                ImmutableArray<ValueAxisSettings> axises = message.GetMemberValue<ImmutableArray<ValueAxisSettings>>(12)!;
                Maybe<Modification.Modifiers.Settings.Stacked100BarLabelSettingsContainer> labelSettings = message.GetMemberValueMaybe<Modification.Modifiers.Settings.Stacked100BarLabelSettingsContainer>(7);
                ICategoryAxisSettings categoryAxisSettings = message.GetMemberValue<ICategoryAxisSettings>(14)!;

                StaticPlotStyle style = GetInitialStaticPlotStyle(axises, labelSettings, categoryAxisSettings);

                message.OverwriteValue(15, style);
            }

            // Converts the older color in slot 8 to a color pointer in slot 16, and the older
            // color key in slot 3 to a scheme pointer in slot 17.
            ColorPointerMigrator.Migrate<global::Grunt.Chromatics.Color, Theming.IColorPointer>(message, 8, 16);
            ColorSchemePointerMigrator.Migrate<MigrationTypes.ILegacyChartColorKey, IColorSchemePointer>(message, 3, 17);

            // The final style in slot 18 starts from slot 15 and adds Full-type series labels
            // placed outside near and made invisible.
            if (!message.IsExplicitlySet(18))
            {
                StaticPlotStyle style = message.GetMemberValue<StaticPlotStyle>(15);

                // Push returns a new stack, which Pipe hands to WithLabelPlacement on the style
                // captured before the assignment.
                style = style
                    .LabelPlacement.Push(
                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
                        LabelPlacementSeriesOutside.Near)
                    .Pipe(style.WithLabelPlacement);
                style = style
                    .Visibility.Push(
                        new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
                        false)
                    .Pipe(style.WithVisibility);

                message.OverwriteValue(18, style);
            }

            // When slot 19 is absent, the auxiliaries come from slot 4, and one connector keyed
            // from the plot key is added if none exists yet.
            if (!message.IsExplicitlySet(19))
            {
                PlotDefinitionKey key = message.GetMemberValue<PlotDefinitionKey>(0);

                ImmutableArray<IModifierAuxiliary> auxiliaries = message.GetMemberValue<ImmutableArray<IModifierAuxiliary>>(4);

                if (auxiliaries.OfType<Modification.Modifiers.ConnectorModifierAuxiliary>().IsEmpty())
                {
                    auxiliaries = auxiliaries.Add(new Modification.Modifiers.ConnectorModifierAuxiliary(
                        ConnectorMigrator.GenerateKey(key)));
                }

                message.OverwriteValue(19, auxiliaries);
            }

            // Auxiliary shapes are migrated using slots 19, 20 and 18; the message is passed by
            // ref and may be replaced.
            AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(19, 20, 18, ref message);

            // This step runs every time, even when slot 19 was saved explicitly: disabled
            // connectors, as judged by the style in slot 18, are removed from the auxiliaries.
            ImmutableArray<IModifierAuxiliary> auxiliariesToClean = message.GetMemberValue<ImmutableArray<IModifierAuxiliary>>(19);
            StaticPlotStyle styleToClean = message.GetMemberValue<StaticPlotStyle>(18);

            message.OverwriteValue(19, ConnectorMigrator.RemoveDisabledConnectors(
                auxiliariesToClean,
                styleToClean));
        }

        /// <summary>
        /// Turns older axis and label settings into style stacks. Later pushes go on top of earlier
        /// ones, and the label placement stack is finally split into placement and visibility.
        /// </summary>
        static StaticPlotStyle GetInitialStaticPlotStyle(
            ImmutableArray<ValueAxisSettings> valueAxisSettings,
            Maybe<Stacked100BarLabelSettingsContainer> labelSettings,
            ICategoryAxisSettings categoryAxisSettings)
        {
            // The default auxiliary label placement is pushed first, so every axis, series and
            // category entry is stacked above it.
            StaticCustomizationStack<ILabelPlacement> labelStack = StaticCustomizationStack<ILabelPlacement>.Empty
                .Push(
                    new AllAuxiliaryLabelCustomizationTarget(),
                    AuxiliaryLabelPlacementDefault.Instance);

            StaticCustomizationStack<double> thicknessStack = StaticCustomizationStack<double>.Empty;
            StaticCustomizationStack<Theming.IColorPointer> fillColorStack = StaticCustomizationStack<Theming.IColorPointer>.Empty;
            StaticCustomizationStack<IFontColorValue> fontColorStack = StaticCustomizationStack<IFontColorValue>.Empty;

            foreach (ValueAxisSettings axisSettings in valueAxisSettings)
            {
                // A hidden value axis adds nothing to any stack; a shown one gets line thickness
                // 0.1 on its own axis key.
                if (axisSettings.ShowAxis)
                {
                    thicknessStack = thicknessStack.Push(
                        new SingleValueAxisCustomizationTarget(axisSettings.Key),
                        0.1);

                    // Shown major labels give placement outside on all labels; otherwise labels
                    // are still placed outside, but only at the endpoints.
                    if (axisSettings.ShowMajorLabels)
                    {
                        labelStack = labelStack.Push(
                            new ValueAxisLabelCustomizationTarget(axisSettings.Key),
                            AxisLabelPlacementOutside.All);
                    }
                    else
                    {
                        labelStack = labelStack.Push(
                            new ValueAxisLabelCustomizationTarget(axisSettings.Key),
                            AxisLabelPlacementOutside.Endpoints);
                    }

                    if (axisSettings.ShowGridlines)
                    {
                        // The gridline target is not keyed by axis, so every shown axis with
                        // gridlines pushes another identical 0.1 entry.
                        thicknessStack = thicknessStack.Push(
                            new ValueAxisGridlinesCustomizationTarget(),
                            0.1);
                    }
                }
            }

            // Default series labels take the saved inside placement when slot 7 had a value, and
            // center inside otherwise, which matches CreateDefault.
            if (labelSettings.HasValue)
            {
                labelStack = labelStack.Push(
                    new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                    labelSettings.Value.InsideLabel);
            }
            else
            {
                labelStack = labelStack.Push(
                    new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
                    LabelPlacementInside.Center);
            }

            // Only the concrete CategoryAxisSettings type is read; any other implementation leaves
            // the category stacks as they are.
            if (categoryAxisSettings is CategoryAxisSettings migrated)
            {
                if (!migrated.ShowAxis)
                {
                    // A hidden category axis gets line thickness 0, and a shown one adds no
                    // thickness entry.
                    thicknessStack = thicknessStack.Push(
                        new CategoryAxisCustomizationTarget(),
                        0);
                }

                if (migrated.ShowLabels)
                {
                    labelStack = labelStack.Push(
                        new AllCategoryLabelCustomizationTarget(),
                        AxisLabelPlacementOutside.All);
                }

                if (migrated.LabelColor.Mode == SettingMode.Manual)
                {
                    fontColorStack = fontColorStack.Push(
                        new CategoryAxisCustomizationTarget(),
                        new ActualFontColorValue(migrated.LabelColor.Value));
                }

                // The category line color is pushed when it is Manual, or when it is linked to the
                // label and the label color is Manual. Any other mode, or a link to a non-manual
                // label color, pushes nothing.
                switch (migrated.LineColor.Mode)
                {
                    case LinkedColorMode.Manual:
                        fillColorStack = fillColorStack.Push(
                            new CategoryAxisCustomizationTarget(),
                            migrated.LineColor.Value);

                        break;
                    case LinkedColorMode.LinkToLabel:
                        if (migrated.LabelColor.Mode == SettingMode.Manual)
                        {
                            fillColorStack = fillColorStack.Push(
                                new CategoryAxisCustomizationTarget(),
                                migrated.LabelColor.Value);
                        }

                        break;
                }
            }

            (StaticCustomizationStack<ILabelPlacement> labelStack, StaticCustomizationStack<bool> labelVisibiltyStack) migratedLabelPlacement
                = Migrators.StaticPlotStyleMigrator.MigrateLabelPlacement(labelStack);

            // The placement half of the split replaces labelStack, and the visibility half becomes
            // the style's visibility stack.
            labelStack = migratedLabelPlacement.labelStack;

            return StaticPlotStyle.Empty
                .WithLabelPlacement(labelStack)
                .WithVisibility(migratedLabelPlacement.labelVisibiltyStack)
                .WithFillColor(fillColorStack)
                .WithLineThickness(thicknessStack)
                .WithFontColor(fontColorStack);
        }
    }

    #endregion
}
