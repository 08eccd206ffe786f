/*
 * Describes a radar chart as an immutable plot definition and turns it into syntax-tree nodes. The
 * constructor enforces the horizontal direction and a single value axis. Every With method builds
 * a new instance through that constructor, so those checks run again on each copy. Apply first
 * derives an effective definition: one axis without breaks, a resolved web style, and a default
 * label calculation when normalizing. It then injects the standard plot and a radar value-axis
 * label node, and sets percent formatting on the axis labels when normalized. ApplyPlot hands a
 * generated plot to ApplyRadar, which adds the plot node and then the clipping, auxiliary, series
 * and category-label nodes.
 */
using Dratanor.Oak.Core.Chart.Modules;
using Dratanor.Dynamic.Settings;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using static Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;

namespace Dratanor.Oak.Core.Chart
{
    /// <summary>
    /// Immutable value type. Equals compares every setting, while GetHashCode uses only Key.
    /// </summary>
    public sealed class RadarPlotDefinition : IStandardPlotDefinition, IEquatable<RadarPlotDefinition>
    {
        /// <summary>
        /// As a byte alpha out of 255, 102 gives 40% opacity for the default fill.
        /// </summary>
        public const byte DefaultFillAlpha = 102;

        public const double DefaultMarkerSize = 5d;

        /// <summary>
        /// As a byte alpha, 51 of 255 is 20% opacity, used with the grey below for value-line
        /// fills.
        /// </summary>
        public const byte DefaultValueLineFillAlpha = 51;

        /// <summary>
        /// The same value is used for the red, green and blue channels, so the colour is a neutral
        /// grey.
        /// </summary>
        public const byte DefaultValueLineGrey = 116;
        
        /// <summary>
        /// Binds to the underlying series colour and then applies DefaultFillAlpha, so the fill
        /// follows the series colour at reduced opacity.
        /// </summary>
        public static IColorPointer CreateDefaultFillPointer() => AlphaColorPointer.Create(new BindingColorPointer(new UnderlyingColorBindingStrategy()), DefaultFillAlpha);

        /// <summary>
        /// With normalize true, labels show each value's share of the category maximum; otherwise
        /// they show the raw value. Both GetDefensiveNormalizedStyle and WithNormalize use this to
        /// choose the default label calculation.
        /// </summary>
        public static ILabelCalculation DefaultLabelCalculation(bool normalize) => normalize
            ? RadarShareOfCategoryMaxLabelCalculation.Instance
            : ActualValueLabelCalculation.Instance;

        public static BindingColorPointer CreateLinkedOpaquePointer() => new BindingColorPointer(new OpaquePlotSeriesBindingStrategy());

        public static BindingColorPointer CreateLinkedToLinePointer() => new BindingColorPointer(new RadarOutlineBindingStrategy());

        public static BindingColorPointer CreateLinkedToAxisPointer() => new BindingColorPointer(new RadarAxisBindingStrategy());

        public static BindingColorPointer CreateLinkedToMarkerPointer() => new BindingColorPointer(new RadarMarkerBindingStrategy());

        /// <summary>
        /// Appends one fill node under the horizontal origo-line nodes matched for the owner, then
        /// gives it a none colour with Default origin. The returned package is the only result; the
        /// input package is replaced by reassignment at each step.
        /// </summary>
        public static ISyntaxPackage InjectOrigoFillNode(ISyntaxPackage package, PlotDefinitionProducer owner)
        {
            SyntaxNode origoFillNode = new SyntaxNode(new OrigoFillGraphicsAnnotation(owner));
            // Combines an origo-line match for the horizontal direction with a match on the
            // producer, which decides where the fill node is appended.
            AllSelector selector = new AllSelector(
                new OrigoLineSelector(ChartDirection.Horizontal),
                new ProducerSelector(owner));
            package = package.InjectNode(origoFillNode, selector, InjectionMode.Append);

            package = package.SetProperty<FillProperty, Color>(
                new ColorPropertyValue(default(NoneColorPointer), PropertyOrigin.Default),
                new ExactNodeSelector(origoFillNode),
                new NotificationTrace(owner, "Failed to get the color referenced", null));
            // The NotificationTrace passed above carries the owner and a message in case the
            // colour reference cannot be resolved.
            return package;
        }

        public static IColorPointer CreateValueLineDefaultFillPointer() => AlphaColorPointer.Create(
            ColorPointer.FromRgb(DefaultValueLineGrey, DefaultValueLineGrey, DefaultValueLineGrey), DefaultValueLineFillAlpha);

        public static BindingColorPointer CreateLinkedToAuxiliaryFillPointer() => new BindingColorPointer(new AuxiliaryFillBindingStrategy());

        public static BindingColorPointer CreateLinkedToAuxiliaryLinePointer() => new BindingColorPointer(new AuxiliaryArrowBindingStrategy());
        
        /// <summary>
        /// Builds a default left-side axis with a fresh key from the generator, so each call
        /// consumes one key. It then delegates to the array overload.
        /// </summary>
        public static RadarPlotDefinition Create(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
        {
			// A default value axis settings
			var valueAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Left, true, true)
				.WithKey(valueAxisKeyGenerator.GetNext());
			// A one-element collection expression, which satisfies the constructor's
			// exactly-one-axis rule.
			return Create(colorKey, [valueAxisSettings]);
		}

		/// <summary>
		/// Starts from an empty key, an empty row series, no auxiliaries or shapes, an empty style,
		/// a start angle of 0 and hidden axis labels. Passing an array whose length is not 1 makes
		/// the constructor throw.
		/// </summary>
		public static RadarPlotDefinition Create(IColorSchemePointer colorKey, ImmutableArray<ValueAxisSettings> valueAxisSettings)
        {
            return new RadarPlotDefinition(
                PlotDefinitionKey.Empty,
                colorKey,
                SeriesStructure.EmptyRow,
                ImmutableArray<IModifierAuxiliary>.Empty,
                ImmutableArray<IAuxiliaryShape>.Empty,
                StaticPlotStyle.Empty,
                ChartDirection.Horizontal,
                valueAxisSettings,
                startAngleSteps: 0,
                treatEmptyAsZero: false,
                inverted: false,
                valueAxisLabelMode: RadarValueAxisLabelMode.Hidden);
        }

        /// <summary>
        /// Normalize is optional and defaults to false, the same value the serializer's migration
        /// assigns.
        /// </summary>
        public RadarPlotDefinition(PlotDefinitionKey key, IColorSchemePointer colorKey, SeriesStructure series,
            ImmutableArray<IModifierAuxiliary> auxiliaries, ImmutableArray<IAuxiliaryShape> auxiliaryShapes, StaticPlotStyle style, ChartDirection chartDirection,
            ImmutableArray<ValueAxisSettings> valueAxisSettings, int startAngleSteps, bool treatEmptyAsZero, bool inverted, RadarValueAxisLabelMode valueAxisLabelMode, bool normalize = false)
        {
            // Only the horizontal direction is accepted. For example, any other ChartDirection
            // throws before any field is assigned.
            if (chartDirection != ChartDirection.Horizontal)
            {
                throw new ArgumentException("Radar charts only support the horizontal chart direction", nameof(chartDirection));
            }
            
            // With an empty array or two axes this throws. That matches SupportsMultipleAxis
            // returning false, and it lets later code index ValueAxisSettings[0].
            if (valueAxisSettings.Length != 1)
            {
                throw new ArgumentException("Must have exactly one value axis", nameof(valueAxisSettings));
            }
            
            Key = key;
            // ColorKey and Style are the only arguments checked for null here. Equals,
            // GetResourceKeys and Apply rely on both being set.
            ColorKey = colorKey ?? throw new ArgumentNullException(nameof(colorKey));
            Series = series;
            Auxiliaries = auxiliaries;
            AuxiliaryShapes = auxiliaryShapes;
            Style = style ?? throw new ArgumentNullException(nameof(style));
            ChartDirection = chartDirection;
            ValueAxisSettings = valueAxisSettings;
            StartAngleSteps = startAngleSteps;
            TreatEmptyAsZero = treatEmptyAsZero;
            Inverted = inverted;
            ValueAxisLabelMode = valueAxisLabelMode;
            Normalize = normalize;
        }
        
        public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }
        public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }
        public ChartDirection ChartDirection { get; }
        public IColorSchemePointer ColorKey { get; }
        public AxisType DefaultAxisType => AxisType.Normal;
        public AbstractIcons Icon => AbstractIcons.Radar;
        public bool Inverted { get; }
        public PlotDefinitionKey Key { get; }
        public bool Normalize { get; }
        public SeriesStructure Series { get; }
        public int StartAngleSteps { get; }
        public StaticPlotStyle Style { get; }
        /// <summary>
        /// Fixed at false, in line with the constructor's rule of exactly one value axis.
        /// </summary>
        public bool SupportsMultipleAxis => false;
        public bool TreatEmptyAsZero { get; }
        public RadarValueAxisLabelMode ValueAxisLabelMode { get; }
        public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

        /// <summary>
        /// The explicit interface members forward to the typed With methods, so callers holding
        /// only the interface still get a validated RadarPlotDefinition copy.
        /// </summary>
        IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) => WithAuxiliaries(auxiliaries);

        IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) => WithAuxiliaryShapes(auxiliaryShapes);

        IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey) => WithColorKey(colorKey);

        IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key) => WithKey(key);

        IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series) => WithSeries(series);

        
        IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style) => WithStyle(style);

        IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) =>
            WithValueAxisSettings(valueAxisSettings);

        /// <summary>
        /// Builds the radar plot subtree. The order matters because the plot node must be injected
        /// first: its ExactNodeSelector targets the clipping, auxiliary and radar series nodes
        /// added after it.
        /// </summary>
        private ISyntaxPackage ApplyRadar(ISyntaxPackage package, PlotDefinitionProducer owner, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode, ICategoryAxisConfiguration categoryAxisConfiguration, GeneratedPlot plot, PlotConfiguration plotConfiguration)
        {
            // With no series, nothing is injected at all, including the plot node, auxiliaries and
            // category labels.
            if (plot.Series.IsEmpty)
            {
                return package;
            }

            // The axis type is always Normal here, with legacy off, whatever the series settings
            // are.
            var valueAxisConfiguration = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Normal, legacy: false);
            var plotAnnotation = new RadarPlotSyntaxAnnotation(owner, PlotKind.Radar, ChartDirection, valueAxisConfiguration, categoryAxisConfiguration, plotConfiguration, StartAngleSteps, TreatEmptyAsZero, Inverted, ValueAxisLabelMode, Normalize);
            var plotNode = new SyntaxNode(plotAnnotation);
            package = package.InjectNode(plotNode, nodeSelector, injectionMode);
            var plotNodeSelector = new ExactNodeSelector(plotNode);

            package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector, plot.ValueAxis);

            package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, owner, plotAnnotation, plotNodeSelector, Style);

            // Overload value line auxiliary label (if any) with percent format
            if (Normalize)
            {
                // Matches nodes below auxiliary label annotations; the loop narrows this to each
                // value-line auxiliary by key.
                var valueLineLabelsSelector = new DescendantsOfSelector(new AnnotationTypeSelector<AuxiliaryLabelAnnotation>());
                // Runs once for each value-line auxiliary. For example, with two value lines the
                // percent format is set twice, each time scoped to one auxiliary's labels.
                foreach (var valueLineAux in Auxiliaries.OfType<ValueLineModifierAuxiliary>())
                {
                    var auxiliarySelector = new AllSelector(valueLineLabelsSelector, new DescendantsOfSelector(new AuxiliarySelector(valueLineAux.Key)));
                    package = package.SetProperty<NumberFormatProperty, INumberFormat>(
                        new ProxyNumberFormat(Dratanor.Data.NumberFormatting.CompositeNumberFormat.Percent), auxiliarySelector);
                }
            }

            // Radar series nodes go under the exact plot node. Full series nodes are placed with
            // this cross selector, built from the definition key, plot kind and axis key.
            var plotSelector = new PlotCrossSelector(owner.PlotDefinitionKey, plotAnnotation.PlotKind, valueAxisConfiguration.ValueAxisKey);

            // Each generated series adds two nodes. The category labels injected after the loop
            // use the caller's nodeSelector rather than the plot node.
            foreach (var generatedSeries in plot.Series)
            {
                package = PlotDefinitionResources.InjectRadarSeriesNode(package, owner, plotNodeSelector, generatedSeries);
                package = PlotDefinitionResources.InjectFullSeriesNode(package, owner, plotSelector, generatedSeries);
            }

            package = PlotDefinitionResources.InjectRadarCategoryLabelNodes(package, owner, nodeSelector, Series.CategoryDimension, Series.Direction, Style.LabelPlacement);
            
            return package;
        }

        /// <summary>
        /// Always returns exactly one axis. It takes the first stored axis or, if none exist, a
        /// default left axis, then replaces any axis breaks with AxisBreakSetting.Default. For
        /// example, a stored axis with two breaks comes back with none.
        /// </summary>
        private ImmutableArray<ValueAxisSettings> GetDefensiveValueAxisSettings()
        {
            var settings = ValueAxisSettings.Length > 0
                ? ValueAxisSettings[0]
                : Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Left, true, true);
            if (!settings.AxisBreakSetting.AxisBreaks.IsEmpty)
            {
                settings = settings.WithAxisBreakSetting(AxisBreakSetting.Default);
            }
            return [settings];
        }
        
        /// <summary>
        /// Works on an effective copy rather than on this, so the stored settings are never
        /// changed. The radar value-axis label node is injected after the standard plot, using the
        /// single effective axis.
        /// </summary>
        public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
        {
            var producer = new PlotDefinitionProducer(Key, owner);
            // The chain runs in a fixed order: axis settings first, then the web style, then the
            // normalized label calculation. Each step returns either the same instance or a new
            // copy.
            var effective = WithValueAxisSettings(GetDefensiveValueAxisSettings())
                .GetDefensiveWebStyle()
                .GetDefensiveNormalizedStyle();
            
            package = package.InjectStandardPlot(effective, plotConfiguration, producer, nodeSelector);
            package = PlotDefinitionResources.InjectRadarValueAxisLabelNode(package, producer, effective.ValueAxisSettings[0], plotConfiguration);

            // The chain does not change Normalize, so this matches the stored flag.
            if (effective.Normalize)
            {
                var axisSettings = effective.ValueAxisSettings[0];
                // Targets descendants of the value-axis labels for this axis key, first for the
                // percent format and then for the axis's own number format settings.
                var axisLabelsSelector = new DescendantsOfSelector(new ValueAxisLabelSelector(axisSettings.Key));
                package = package.SetProperty<NumberFormatProperty, INumberFormat>(
                    new ProxyNumberFormat(Dratanor.Data.NumberFormatting.CompositeNumberFormat.Percent), axisLabelsSelector);
                var producerSelector = new ProducerSelector(producer);
                // Each number-format customization from the style is set again, scoped to this
                // producer's nodes matching the customization's target. These calls come after the
                // percent format in the same package chain.
                foreach (var customization in effective.Style.NumberFormat.Customizations)
                {
                    var compositeSelector = new DescendantsOfSelector(new AllSelector(producerSelector, customization.Target.GetSelector()));
                    package = package.SetProperty<NumberFormatProperty, INumberFormat>(
                        new NumberFormatPropertyValue(customization.Value), compositeSelector);
                }
                package = axisSettings.NumberFormatSettings.Apply(axisLabelsSelector, package, PropertyOrigin.StaticFormatting);
            }
            
            return package;
        }

        /// <summary>
        /// The reference comparison avoids building a copy when the resolver hands back the same
        /// style instance.
        /// </summary>
        private RadarPlotDefinition GetDefensiveWebStyle()
        {
            var settings = RadarWebStyle.ResolveRenderStyle(Style);
            if (!ReferenceEquals(settings, Style))
            {
                return WithStyle(settings);
            }

            return this;
        }

        /// <summary>
        /// Leaves the style as is when not normalizing, or when a customization already targets the
        /// default series label. Otherwise it pushes the share-of-category-max calculation.
        /// </summary>
        private RadarPlotDefinition GetDefensiveNormalizedStyle()
        {
            if (!Normalize)
            {
                return this;
            }
            
            var labelTarget = new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default);
            // Any match counts, whatever calculation it holds. WithNormalize, by contrast,
            // inspects only the last matching customization.
            if (Style.LabelCalculation.Customizations.Any(x => x.Target.Equals(labelTarget)))
            {
                return this; // The user has manually changed the label calculation
            }

            var settings = Style.WithLabelCalculation(
                Style.LabelCalculation.Push(new StaticCustomization<ILabelCalculation>(labelTarget, DefaultLabelCalculation(Normalize))));
            return WithStyle(settings);
        }
        
        /// <summary>
        /// Always passes an empty category axis configuration to ApplyRadar.
        /// </summary>
        public ISyntaxPackage ApplyPlot(ISyntaxPackage package, PlotDefinitionProducer producer, ISyntaxNodeSelector nodeSelector, GeneratedPlot plot, InjectionMode injectionMode, PlotConfiguration plotConfiguration)
        {
            return ApplyRadar(package, producer, nodeSelector, injectionMode, new EmptyCategoryAxisConfiguration(), plot, plotConfiguration);
        }

        public bool Equals(RadarPlotDefinition other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (other == null)
            {
                return false;
            }

            // The immutable arrays and Series are compared by data equality rather than by
            // reference. ColorKey and Style use their own Equals.
            return Key == other.Key &&
                   Series.IsDataEqual(other.Series) &&
                   Auxiliaries.IsSequenceDataEqual(other.Auxiliaries) &&
                   AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes) &&
                   ColorKey.Equals(other.ColorKey) &&
                   Style.Equals(other.Style) &&
                   ChartDirection == other.ChartDirection &&
                   ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings) &&
                   StartAngleSteps == other.StartAngleSteps &&
                   TreatEmptyAsZero == other.TreatEmptyAsZero &&
                   Inverted == other.Inverted &&
                   Normalize == other.Normalize &&
                   ValueAxisLabelMode == other.ValueAxisLabelMode;
        }
        
        public override bool Equals(object obj)
        {
            return obj is RadarPlotDefinition other && Equals(other);
        }

        public PlotDefinitionGridlineSupport GetGridlineSupport() => new PlotDefinitionGridlineSupport(true, false);

        /// <summary>
        /// Hashing only Key agrees with Equals, because equal definitions share a Key. Definitions
        /// that differ only in other settings share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(Key);
        }

        /// <summary>
        /// Every series is drawn as Radar, whatever its settings.
        /// </summary>
        public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings)
        {
            return PlotKind.Radar;
        }

        /// <summary>
        /// Yields at most one key, and only when the colour scheme pointer refers to a resource.
        /// </summary>
        public IEnumerable<ResourceItemKey> GetResourceKeys()
        {
            if (ColorKey is IResourceColorSchemePointer resourceColorKey)
            {
                yield return resourceColorKey.Key;
            }
        }

        /// <summary>
        /// Only the Default label type is reported, which is also the target used by the label
        /// calculation logic.
        /// </summary>
        public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
        {
            yield return SeriesLabelType.Default;
        }

        public bool IsDataEqual(IPlotDefinition other)
        {
            return other is RadarPlotDefinition definition && Equals(definition);
        }

        /// <summary>
        /// Each With method calls the constructor again, so its checks repeat. For example,
        /// WithValueAxisSettings with an empty array throws ArgumentException.
        /// </summary>
        public RadarPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) => new RadarPlotDefinition(Key, ColorKey, Series, auxiliaries, AuxiliaryShapes, Style, ChartDirection, ValueAxisSettings, StartAngleSteps, TreatEmptyAsZero, Inverted, ValueAxisLabelMode, Normalize);

        public RadarPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) => new RadarPlotDefinition(Key, ColorKey, Series, Auxiliaries, auxiliaryShapes, Style, ChartDirection, ValueAxisSettings, StartAngleSteps, TreatEmptyAsZero, Inverted, ValueAxisLabelMode, Normalize);

        public RadarPlotDefinition WithColorKey(IColorSchemePointer colorKey) => new RadarPlotDefinition(Key, colorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection, ValueAxisSettings, StartAngleSteps, TreatEmptyAsZero, Inverted, ValueAxisLabelMode, Normalize);

        public RadarPlotDefinition WithInverted(bool inverted) => new RadarPlotDefinition(Key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection, ValueAxisSettings, StartAngleSteps, TreatEmptyAsZero, inverted, ValueAxisLabelMode, Normalize);

        public RadarPlotDefinition WithKey(PlotDefinitionKey key) => new RadarPlotDefinition(key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection, ValueAxisSettings, StartAngleSteps, TreatEmptyAsZero, Inverted, ValueAxisLabelMode, Normalize);

        public RadarPlotDefinition WithSeries(SeriesStructure series) => new RadarPlotDefinition(Key, ColorKey, series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection, ValueAxisSettings, StartAngleSteps, TreatEmptyAsZero, Inverted, ValueAxisLabelMode, Normalize);

        public RadarPlotDefinition WithStartAngleSteps(int startAngleSteps) => new RadarPlotDefinition(Key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection, ValueAxisSettings, startAngleSteps, TreatEmptyAsZero, Inverted, ValueAxisLabelMode, Normalize);

        public RadarPlotDefinition WithStyle(StaticPlotStyle style) => new RadarPlotDefinition(Key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, style, ChartDirection, ValueAxisSettings, StartAngleSteps, TreatEmptyAsZero, Inverted, ValueAxisLabelMode, Normalize);

        public RadarPlotDefinition WithTreatEmptyAsZero(bool treatEmptyAsZero) => new RadarPlotDefinition(Key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection, ValueAxisSettings, StartAngleSteps, treatEmptyAsZero, Inverted, ValueAxisLabelMode, Normalize);

        public RadarPlotDefinition WithValueAxisLabelMode(RadarValueAxisLabelMode valueAxisLabelMode) => new RadarPlotDefinition(Key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection, ValueAxisSettings, StartAngleSteps, TreatEmptyAsZero, Inverted, valueAxisLabelMode, Normalize);

        public RadarPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) => new RadarPlotDefinition(Key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, Style, ChartDirection, valueAxisSettings, StartAngleSteps, TreatEmptyAsZero, Inverted, ValueAxisLabelMode, Normalize);

        /// <summary>
        /// Returns this unchanged when the flag already matches. Otherwise it resets the minimum,
        /// maximum and major step of every axis to automatic, so fixed limits from the previous
        /// scale do not carry over.
        /// </summary>
        public RadarPlotDefinition WithNormalize(bool normalize)
        {
            if (normalize == Normalize)
            {
                return this;
            }
            
            var valueAxisSettings = ValueAxisSettings.Select(axis => axis
                .WithMinValue(ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic))
                .WithMaxValue(ModableValue<double, AxisValueMode>.Create(AxisValueMode.Automatic))
                .WithMajorValue(ModableValue<double>.Automatic())).ToImmutableArray();

            var style = Style;
            var labelTarget = new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default);
            // The last customization targeting the default label decides; it is null when none
            // exists.
            var currentLabel = Style.LabelCalculation.Customizations.LastOrDefault(x => x.Target.Equals(labelTarget))?.Value;
            // The calculation is only swapped when none is set or when it is one of the two
            // defaults. For example, going from false to true with ActualValueLabelCalculation
            // prunes it and pushes RadarShareOfCategoryMaxLabelCalculation, while any other
            // user-chosen calculation is kept.
            if (currentLabel == null || currentLabel is ActualValueLabelCalculation or RadarShareOfCategoryMaxLabelCalculation)
            {
                style = style.WithLabelCalculation(
                    style.LabelCalculation.Prune(labelTarget)
                        .Push(new StaticCustomization<ILabelCalculation>(labelTarget, DefaultLabelCalculation(normalize))));
            }

            return new RadarPlotDefinition(Key, ColorKey, Series, Auxiliaries, AuxiliaryShapes, style, ChartDirection, valueAxisSettings, StartAngleSteps, TreatEmptyAsZero, Inverted, ValueAxisLabelMode, normalize);
        }
        
        /// <summary>
        /// Each member is stored under a fixed numeric id and name, so the ids must stay as
        /// registered. Normalize has id 12.
        /// </summary>
        public sealed class Serializer : CompositeSerializer<RadarPlotDefinition>
        {
            protected override void Configure()
            {
                SkipConstructor = true;
                RegisterMember<PlotDefinitionKey>(0u, "Key");
                RegisterMember<IColorSchemePointer>(1u, "ColorKey");
                RegisterMember<SeriesStructure>(2u, "Series");
                RegisterMember<ImmutableArray<IModifierAuxiliary>>(3u, "Auxiliaries");
                RegisterMember<ImmutableArray<IAuxiliaryShape>>(4u, "AuxiliaryShapes");
                RegisterMember<StaticPlotStyle>(5u, "Style");
                RegisterMember<ChartDirection>(6u, "ChartDirection");
                RegisterMember<ImmutableArray<ValueAxisSettings>>(7u, "ValueAxisSettings");
                RegisterMember<bool>(8u, "TreatEmptyAsZero");
                RegisterMember<RadarValueAxisLabelMode>(9u, "ValueAxisLabelMode");
                RegisterMember<int>(10u, "StartAngleSteps");
                RegisterMember<bool>(11u, "Inverted");
                RegisterMember<bool>(12u, "Normalize");
            }

            protected override void Migrate(IMigrationMessage message)
            {
                // Serialized data without member 12 gets Normalize set to false, the same as the
                // constructor default.
                message.SetMigrationDefaultValue(12u, false);
            }
        }
    }
}
