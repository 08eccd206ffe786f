/*
 * Holds the settings of a 100% stacked area plot as an immutable object and turns them into nodes
 * and properties of a syntax package. Apply wraps the owner in a PlotDefinitionProducer keyed by
 * Key, sets the legacy number-format and marker styles, then hands off to
 * PlotGenerationModule.InjectStandardPlot. ApplyPlot builds the plot node with its series,
 * auxiliary and margin nodes, using the percent axis type throughout. Each With method returns a
 * new instance through the constructor, so the constructor's null checks run again. The nested
 * Serializer maps numbered members to properties and, in Migrate, fills newer members from retired
 * ones in a fixed order.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Chart.Modules;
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
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.MigrationTypes;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using static Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Immutable: every property is assigned once in the constructor, and changes go through the With
/// methods, which build new instances.
/// </summary>
public sealed class Stacked100AreaPlotDefinition : IStandardPlotDefinition, IStaticStylePlotDefinition, IPlotDefinitionWithCategoryAxis
	{
		/// <summary>
		/// Flags value allowing Extended or Center distribution; Create and the migration default
		/// pass it to CategoryAxisSettings.Create as the allowed set.
		/// </summary>
		private const PointDistribution c_availablePointDistributions = PointDistribution.Extended | PointDistribution.Center;
		/// <summary>
		/// Percent matches the axis type that ApplyArea forces into the value axis configuration.
		/// </summary>
		private const AxisType c_defaultAxisType = AxisType.Percent;
		private const PointDistribution c_defaultPointDistributions = PointDistribution.Extended;
		private const MarkerKind c_markerKindDefault = MarkerKind.None;
		/// <summary>
		/// Used by Create as the marker size; ApplyLegacyStyles writes the size as both width and
		/// height.
		/// </summary>
		private const uint c_markerSizeDefault = 4;
		/// <summary>
		/// Each call takes one new key from valueAxisKeyGenerator for the single invisible
		/// horizontal value axis, which is given a percent number format; the series start as
		/// SeriesStructure.EmptyRow.
		/// </summary>
		public static Stacked100AreaPlotDefinition CreateHorizontal(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
		{
			var valueAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleHorizontal
				.WithNumberFormatSettings(NumberFormatSettingsContainer.Percent)
				.WithKey(valueAxisKeyGenerator.GetNext());

			return Create(colorKey, ChartDirection.Horizontal, valueAxisSettings, SeriesStructure.EmptyRow);
		}

		/// <summary>
		/// Same as CreateHorizontal but with an invisible vertical axis and SeriesStructure.Empty;
		/// it also consumes one key from the generator.
		/// </summary>
		public static Stacked100AreaPlotDefinition CreateVertical(IColorSchemePointer colorKey, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
		{
			var valueAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleVertical
				.WithNumberFormatSettings(NumberFormatSettingsContainer.Percent)
				.WithKey(valueAxisKeyGenerator.GetNext());

			return Create(colorKey, ChartDirection.Vertical, valueAxisSettings, SeriesStructure.Empty);
		}

		/// <summary>
		/// Throws ArgumentNullException for a null colorKey, series, markerColor, margin,
		/// categoryAxis or style; the ImmutableArray arguments, enums, key and markerSize are
		/// stored as given without checks.
		/// </summary>
		public Stacked100AreaPlotDefinition(PlotDefinitionKey key, IColorSchemePointer colorKey, ImmutableArray<ValueAxisSettings> valueAxisSettings, SeriesStructure series, ImmutableArray<IModifierAuxiliary> auxiliaries, ImmutableArray<IAuxiliaryShape> auxiliaryShapes, MarkerKind markerKind, uint markerSize
			, IColorPointer markerColor, ModableValue<Thickness> margin, ChartDirection chartDirection, ICategoryAxisSettings categoryAxis, StaticPlotStyle style)
		{
			Key = key;
			ColorKey = colorKey ?? throw new ArgumentNullException(nameof(colorKey));
			ValueAxisSettings = valueAxisSettings;
			Series = series ?? throw new ArgumentNullException(nameof(series));
			Auxiliaries = auxiliaries;
			AuxiliaryShapes = auxiliaryShapes;
			MarkerKind = markerKind;
			MarkerSize = markerSize;
			MarkerColor = markerColor ?? throw new ArgumentNullException(nameof(markerColor));
			Margin = margin ?? throw new ArgumentNullException(nameof(margin));
			ChartDirection = chartDirection;
			CategoryAxis = categoryAxis ?? throw new ArgumentNullException(nameof(categoryAxis));
			Style = style ?? throw new ArgumentNullException(nameof(style));
		}

		public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }

		public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }

		/// <summary>
		/// Exposes the private constants so callers read the same values that Create and the
		/// migration use.
		/// </summary>
		public PointDistribution AvailablePointDistributions => c_availablePointDistributions;
		public ICategoryAxisSettings CategoryAxis { get; }
		public ChartDirection ChartDirection { get; }
		public IColorSchemePointer ColorKey { get; }
		public AxisType DefaultAxisType => c_defaultAxisType;
		public PointDistribution DefaultPointDistribution => c_defaultPointDistributions;
		public AbstractIcons Icon => AbstractIcons.StackedArea100Chart;
		public PlotDefinitionKey Key { get; }

		public ModableValue<Thickness> Margin { get; }

		public IColorPointer MarkerColor { get; }
		public MarkerKind MarkerKind { get; }
		public uint MarkerSize { get; }

		public SeriesStructure Series { get; }
		public StaticPlotStyle Style { get; }

		/// <summary>
		/// This plot reports no support for multiple value axes, although ValueAxisSettings is an
		/// array.
		/// </summary>
		public bool SupportsMultipleAxis => false;

		public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

		/// <summary>
		/// The explicit interface members forward to the public With methods, so interface callers
		/// get the same copy-on-change result, typed as the interface.
		/// </summary>
		IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
		{
			return WithAuxiliaries(auxiliaries);
		}

		IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
		{
			return WithAuxiliaryShapes(auxiliaryShapes);
		}

		IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(ICategoryAxisSettings categoryAxisSettings)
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

		IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
		{
			return WithValueAxisSettings(valueAxisSettings);
		}

		/// <summary>
		/// Returns the package unchanged when the plot has no series, so no plot node is created.
		/// Otherwise it injects one plot node at nodeSelector, and all later steps target that node
		/// or its plot cross.
		/// </summary>
		private ISyntaxPackage ApplyArea(ISyntaxPackage package, PlotDefinitionProducer owner, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode, GeneratedPlot plot, PlotConfiguration plotConfiguration)
		{
			if (plot.Series.IsEmpty)
			{
				return package;
			}

			// The axis type is fixed to Percent here, whatever DefaultAxisType a caller might
			// expect to change.
			var valueAxisConfiguration = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis, AxisType.Percent, false);

			var plotNodeAnnotation = new Stacked100PlotSyntaxAnnotation(owner, PlotKind.Stacked100AreaPlot, ChartDirection, valueAxisConfiguration, plotConfiguration);

			var plotNode = new SyntaxNode(plotNodeAnnotation);
			package = package.InjectNode(plotNode, nodeSelector, injectionMode);
			// Later injections and properties target this exact node instance, not every node that
			// matches nodeSelector.
			var plotNodeSelector = new ExactNodeSelector(plotNode);

			package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector, plot.ValueAxis);
			package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, owner, plotNodeAnnotation, plotNodeSelector, Style, injectPlotCrossNode: false, auxiliaryIsApplicable: true);

			// Keyed by the definition key, the plot kind and the value axis key; full-series nodes
			// go under this plot cross, while line-series nodes go under the plot node.
			var plotCrossSelector = new PlotCrossSelector(owner.PlotDefinitionKey, plotNodeAnnotation.PlotKind, valueAxisConfiguration.ValueAxisKey);

			// Each series adds two nodes, one line-series node and one full-series node, in the
			// order of plot.Series.
			foreach (var series in plot.Series)
			{
				package = PlotDefinitionResources.InjectLineSeriesNode(package, owner, plotNodeSelector, series);
				package = PlotDefinitionResources.InjectFullSeriesNode(package, owner, plotCrossSelector, series);
			}

			// Only a Manual margin is written onto the plot node; in any other mode this method
			// sets no margin property.
			if (Margin.Mode == SettingMode.Manual)
			{
				package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, selector: plotNodeSelector);
			}

			// For each value-line auxiliary, the label nodes picked by the combined selector get a
			// percent number format, so line values read as percentages like the axis.
			foreach (var auxiliary in Auxiliaries.OfType<ValueLineModifierAuxiliary>())
			{
				var selector = new AllSelector(
					new DescendantsOfSelector(new AnnotationTypeSelector<AuxiliaryLabelAnnotation>()),
					new DescendantsOfSelector(new AuxiliarySelector(auxiliary.Key)));

				package = package.SetProperty<NumberFormatProperty, INumberFormat>(new ProxyNumberFormat(Dratanor.Data.NumberFormatting.CompositeNumberFormat.Percent), selector: selector);
			}

			return package;
		}

		/// <summary>
		/// For each value axis, percent is first set on the descendants of that axis's labels, and
		/// the axis's own number format settings are applied afterward, so whatever they write
		/// comes after the percent default.
		/// </summary>
		private ISyntaxPackage ApplyLegacyStyles(ISyntaxPackage package, PlotDefinitionProducer plotOwner)
		{
			// Apply number format 
			var ownerSelector = new ProducerSelector(plotOwner);

			foreach (var valueAxisSettings in ValueAxisSettings)
			{
				var selector = new DescendantsOfSelector(new ValueAxisLabelSelector(valueAxisSettings.Key));
				package = package.SetProperty<NumberFormatProperty, INumberFormat>(new ProxyNumberFormat(Dratanor.Data.NumberFormatting.CompositeNumberFormat.Percent), selector: selector);

				package = valueAxisSettings.NumberFormatSettings.Apply(selector, package, PropertyOrigin.StaticFormatting);
			}

			// Apply marker style

			var markerSelector = new AllSelector(
				new AnnotationTypeSelector<PlotMarkerGraphicsAnnotation>(),
				ownerSelector);

			// Carries the marker color with StaticFormatting origin; if the color cannot be
			// resolved, the NotificationTrace attached to plotOwner carries the message.
			var markerColorValue = new ColorPropertyValue(MarkerColor, PropertyOrigin.StaticFormatting);

			// Width and height both take MarkerSize as an absolute length, so the default of 4
			// gives 4 by 4 markers. Only marker-graphics nodes matched together with this producer
			// are targeted.
			ISyntaxPackage result = package
				.SetProperty<FillProperty, Color>(markerColorValue, markerSelector, new NotificationTrace(plotOwner, "Could not resolve the color"))
				.SetProperty<MarkerKindProperty, MarkerKind>(MarkerKind, markerSelector, PropertyOrigin.StaticFormatting)
				.SetProperty<WidthProperty, ModableLength>(ModableLength.Absolute(MarkerSize), markerSelector, PropertyOrigin.StaticFormatting)
				.SetProperty<HeightProperty, ModableLength>(ModableLength.Absolute(MarkerSize), markerSelector, PropertyOrigin.StaticFormatting);

			return result;
		}

		/// <summary>
		/// Starts with an empty key, one value axis, no auxiliaries or shapes, no markers, and the
		/// default size, color and margin. The category axis uses Extended distribution and Origo
		/// placement. The style places default series labels outside and full series labels
		/// automatically, puts axis labels outside, gives auxiliary labels their default placement,
		/// and hides all value axis labels through the visibility stack.
		/// </summary>
		private static Stacked100AreaPlotDefinition Create(IColorSchemePointer colorKey, ChartDirection chartDirection, ValueAxisSettings valueAxisSettings, SeriesStructure series)
		{
			return new Stacked100AreaPlotDefinition(
				PlotDefinitionKey.Empty, 
				colorKey,
				ImmutableArray.Create(valueAxisSettings), 
				series,
				ImmutableArray<IModifierAuxiliary>.Empty,
				ImmutableArray<IAuxiliaryShape>.Empty,
				MarkerKind.None, c_markerSizeDefault, s_defaultColor, s_defaultMargin, chartDirection,
				CategoryAxisSettings.Create(PointDistribution.Extended, c_availablePointDistributions, AxisPlacement.Origo, false),
				StaticPlotStyle.Empty
					.WithLabelPlacement(StaticCustomizationStack<ILabelPlacement>.Empty
						.Push(new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default), LabelPlacementOutside.Instance))
						.Push(new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full), LabelPlacementSeriesAutomatic.Instance))
						.Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
						.Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All))
						.Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), AuxiliaryLabelPlacementDefault.Instance)))
					.WithVisibility(StaticCustomizationStack<bool>.Empty.Push(new StaticCustomization<bool>(new AllValueAxisLabelCustomizationTarget(), false)))
				);
		}

		#region Plot implementation

		/// <summary>
		/// Delegates directly to ApplyArea; the only difference is the order of the injectionMode
		/// and plot parameters.
		/// </summary>
		public ISyntaxPackage ApplyPlot(ISyntaxPackage package, PlotDefinitionProducer producer, ISyntaxNodeSelector nodeSelector, GeneratedPlot plot, InjectionMode injectionMode, PlotConfiguration plotConfiguration)
		{
			return ApplyArea(package, producer, nodeSelector, injectionMode, plot, plotConfiguration);
		}

		#endregion

		#region Output implementation

		/// <summary>
		/// Legacy styles are set before InjectStandardPlot runs, and both use the same plotOwner,
		/// built from Key and the given owner.
		/// </summary>
		public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration, ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode)
		{
			var plotOwner = new PlotDefinitionProducer(Key, owner);

			package = ApplyLegacyStyles(package, plotOwner);

			package = PlotGenerationModule.InjectStandardPlot(package, this, plotConfiguration, plotOwner, nodeSelector);

			return package;
		}

		#endregion

		#region Equality

		/// <summary>
		/// Compares every member: Key, enums and the size by value, arrays and data objects through
		/// IsSequenceDataEqual or IsDataEqual, and the pointers and style through Equals.
		/// </summary>
		public bool Equals(Stacked100AreaPlotDefinition? other)
		{
			if (ReferenceEquals(this, other))
				return true;

			return other is not null
				&& Key == other.Key
				&& Auxiliaries.IsSequenceDataEqual(other.Auxiliaries)
				&& AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes)
				&& ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings)
				&& Series.IsDataEqual(other.Series)
				&& ColorKey.Equals(other.ColorKey)
				&& Margin.IsDataEqual(other.Margin)
				&& MarkerKind == other.MarkerKind
				&& MarkerSize == other.MarkerSize
				&& MarkerColor.Equals(other.MarkerColor)
				&& ChartDirection == other.ChartDirection
				&& CategoryAxis.IsDataEqual(other.CategoryAxis)
				&& Style.Equals(other.Style);
		}

		public override bool Equals(object? obj)
		{
			return obj is Stacked100AreaPlotDefinition other && Equals(other);
		}

		/// <summary>
		/// Always returns the same support flags, whatever the axis or series settings are.
		/// </summary>
		public PlotDefinitionGridlineSupport GetGridlineSupport()
		{
			return new PlotDefinitionGridlineSupport(true, false);
		}

		/// <summary>
		/// Hashes Key only; equal instances share a Key, so the hash stays consistent with Equals,
		/// while instances that differ only in other members collide.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCode.Combine(Key);
		}

		/// <summary>
		/// Every series maps to Stacked100AreaPlot, whatever its settings.
		/// </summary>
		public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings)
		{
			return PlotKind.Stacked100AreaPlot;
		}

		/// <summary>
		/// Yields one key when ColorKey is resource-backed and nothing otherwise; MarkerColor is
		/// not inspected.
		/// </summary>
		public IEnumerable<ResourceItemKey> GetResourceKeys()
		{
			if (ColorKey is IResourceColorSchemePointer resourceColorKey)
			{
				yield return resourceColorKey.Key;
			}
		}

		/// <summary>
		/// These are the two label types that Create's label placement stack customizes.
		/// </summary>
		public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
		{
			yield return SeriesLabelType.Default;
			yield return SeriesLabelType.Full;
		}

		/// <summary>
		/// True only for another Stacked100AreaPlotDefinition that passes the full member
		/// comparison in Equals.
		/// </summary>
		public bool IsDataEqual(IPlotDefinition? other)
		{
			return other is Stacked100AreaPlotDefinition barPlot && Equals(barPlot);
		}

		#endregion Equality

		/// <summary>
		/// Each With method copies every other member unchanged and passes the result through the
		/// constructor, so a null argument throws there.
		/// </summary>
		public Stacked100AreaPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
		{
			return new Stacked100AreaPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, auxiliaries, AuxiliaryShapes, MarkerKind, MarkerSize, MarkerColor, Margin, ChartDirection, CategoryAxis, Style);
		}

		public Stacked100AreaPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
		{
			return new Stacked100AreaPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, auxiliaryShapes, MarkerKind, MarkerSize, MarkerColor, Margin, ChartDirection, CategoryAxis, Style);
		}

		public Stacked100AreaPlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis)
		{
			return new Stacked100AreaPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, MarkerKind, MarkerSize, MarkerColor, Margin, ChartDirection, categoryAxis, Style);
		}

		public Stacked100AreaPlotDefinition WithColorKey(IColorSchemePointer colorKey)
		{
			return new Stacked100AreaPlotDefinition(Key, colorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, MarkerKind, MarkerSize, MarkerColor, Margin, ChartDirection, CategoryAxis, Style);
		}

		public Stacked100AreaPlotDefinition WithKey(PlotDefinitionKey key)
		{
			return new Stacked100AreaPlotDefinition(key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, MarkerKind, MarkerSize, MarkerColor, Margin, ChartDirection, CategoryAxis, Style);
		}

		public Stacked100AreaPlotDefinition WithMargin(ModableValue<Thickness> margin)
		{
			return new Stacked100AreaPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, MarkerKind, MarkerSize, MarkerColor, margin, ChartDirection, CategoryAxis, Style);
		}

		public Stacked100AreaPlotDefinition WithMarkerColor(IColorPointer markerColor)
		{
			return new Stacked100AreaPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, MarkerKind, MarkerSize, markerColor, Margin, ChartDirection, CategoryAxis, Style);
		}

		public Stacked100AreaPlotDefinition WithMarkerKind(MarkerKind markerKind)
		{
			return new Stacked100AreaPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, markerKind, MarkerSize, MarkerColor, Margin, ChartDirection, CategoryAxis, Style);
		}

		public Stacked100AreaPlotDefinition WithMarkerSize(uint markerSize)
		{
			return new Stacked100AreaPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, MarkerKind, markerSize, MarkerColor, Margin, ChartDirection, CategoryAxis, Style);
		}

		public Stacked100AreaPlotDefinition WithSeries(SeriesStructure series)
		{
			return new Stacked100AreaPlotDefinition(Key, ColorKey, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, MarkerKind, MarkerSize, MarkerColor, Margin, ChartDirection, CategoryAxis, Style);
		}

		IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style)
		{
			return WithStyle(style);
		}

		public Stacked100AreaPlotDefinition WithStyle(StaticPlotStyle style)
		{
			return new Stacked100AreaPlotDefinition(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, MarkerKind, MarkerSize, MarkerColor, Margin, ChartDirection, CategoryAxis, style);
		}

		public Stacked100AreaPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
		{
			return new Stacked100AreaPlotDefinition(Key, ColorKey, valueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, MarkerKind, MarkerSize, MarkerColor, Margin, ChartDirection, CategoryAxis, Style);
		}

		/// <summary>
		/// RGB 70,70,70 color used by Create as the default marker color.
		/// </summary>
		private static ColorPointer s_defaultColor = ColorPointer.FromRgb(70, 70, 70);
		/// <summary>
		/// Margin of 4 in Inherit mode; Create uses it, and Migrate falls back to it when neither
		/// margin member was stored.
		/// </summary>
		private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit((Thickness)4);

		/// <summary>
		/// Binds stored member numbers to properties. Numbers registered with RegisterMigration are
		/// not tied to a property name here and are read only inside Migrate to fill their
		/// replacements.
		/// </summary>
		public sealed class Serializer : CompositeSerializer<Stacked100AreaPlotDefinition>
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				// Numbers 0, 2, 3, 6, 11 and 16 hold retired shapes of the axis settings, color
				// key, margin, marker color and style.
				RegisterMigration<ValueAxisSettings>(0);
				RegisterMember<SeriesStructure>(1, nameof(Series));
				RegisterMigration<ILegacyChartColorKey>(2);
				RegisterMigration<Thickness>(3);
				RegisterMember<MarkerKind>(4, nameof(MarkerKind));
				RegisterMember<uint>(5, nameof(MarkerSize));
				RegisterMigration<Color>(6);
				RegisterMember<PlotDefinitionKey>(7, nameof(Key));
				RegisterMember<ImmutableArray<IModifierAuxiliary>>(8, nameof(Auxiliaries));
				RegisterMember<ModableValue<Thickness>>(9, nameof(Margin));
				RegisterMember<ChartDirection>(10, nameof(ChartDirection));
				RegisterMigration<ImmutableArray<ValueAxisSettings>>(11);
				RegisterMember<ImmutableArray<ValueAxisSettings>>(12, nameof(ValueAxisSettings));
				RegisterMember<ICategoryAxisSettings>(13, nameof(CategoryAxis));
				RegisterMember<IColorPointer>(14, nameof(MarkerColor));
				RegisterMember<IColorSchemePointer>(15, nameof(ColorKey));
				RegisterMigration<StaticPlotStyle>(16);
				RegisterMember<StaticPlotStyle>(17, nameof(Style));
				RegisterMember<ImmutableArray<IAuxiliaryShape>>(18, nameof(AuxiliaryShapes));
			}

			/// <summary>
			/// Order matters: 13 gets its default first, 11 is built before 12 reads it, 12 and 13
			/// feed 16, 16 feeds 17, and 17 is needed for the auxiliary move into 18.
			/// </summary>
			protected override void Migrate(IMigrationMessage message)
			{
				// Same category axis that Create builds, used when member 13 is absent so the
				// style step below can read it.
				message.SetMigrationDefaultValue(13u, CategoryAxisSettings.Create(PointDistribution.Extended, c_availablePointDistributions, AxisPlacement.Origo, false));

				// [9]Margin with default 4
				const uint c_margin = 3;
				const uint c_marginMember = 9;
				// An explicit member 9 is kept. Otherwise an old Thickness in member 3 becomes a
				// Manual margin (a stored 10 gives Manual(10)), and if neither exists the Inherit
				// default of 4 is used.
				if (!message.IsExplicitlySet(c_marginMember))
				{
					ModableValue<Thickness> marginValue;

					if (message.IsExplicitlySet(c_margin))
					{
						marginValue = ModableValue<Thickness>.Manual(message.GetMemberValue<Thickness>(c_margin));
					}
					else
					{
						marginValue = s_defaultMargin;
					}

					message.OverwriteValue(c_marginMember, marginValue);
				}

				// ChartDirection
				const uint c_series = 1u;
				const uint c_chartDirection = 10u;
				// Without a stored direction, a series laid out by Column gives Vertical, and any
				// other layout, or no stored series, gives Horizontal.
				if (!message.IsExplicitlySet(c_chartDirection))
				{
					var value = ChartDirection.Horizontal;

					if (message.IsExplicitlySet(c_series))
					{
						var series = message.GetMemberValue<SeriesStructure>(c_series);
						value = series.Direction == DimensionDirection.Column ? ChartDirection.Vertical : ChartDirection.Horizontal;
					}

					message.OverwriteValue(c_chartDirection, value);
				}

				// [11]ValueAxisSettings single -> collection
				if (message.IsExplicitlySet(0) && !message.IsExplicitlySet(11))
				{
					// The single axis from member 0 becomes a one-element array in 11, only when
					// 11 was not already stored.
					var valueAxisSettings = message.GetMemberValue<ValueAxisSettings>(0);
					message.OverwriteValue(11, ImmutableArray.Create(valueAxisSettings));
				}

				// Apply [12]NumberFormatSettings % for existing axes
				if (message.IsExplicitlySet(11) && !message.IsExplicitlySet(12))
				{
					// SetItem returns a new array, so originalSettings is reassigned on each pass;
					// every axis gets the percent number format before the array is stored as 12.
					var originalSettings = message.GetMemberValue<ImmutableArray<ValueAxisSettings>>(11);

					for (int i = 0; i < originalSettings.Length; i++)
					{
						originalSettings = originalSettings.SetItem(i, originalSettings[i].WithNumberFormatSettings(NumberFormatSettingsContainer.Percent));
					}

					message.OverwriteValue(12, originalSettings);
				}

				// [14]MarkerColor ColorPointer
				const uint c_markerColor = 6u;
				const uint c_markerColorMember = 14u;
				// Converts the old Color in member 6 into the pointer stored in member 14.
				ColorPointerMigrator.Migrate<Color, IColorPointer>(message, c_markerColor, c_markerColorMember);

				// [15]ColorKey ColorSchemePointer
				const uint c_colorKey = 2u;
				const uint c_colorKeyMember = 15u;
				// Converts the old legacy color key in member 2 into the color scheme pointer
				// stored in member 15.
				ColorSchemePointerMigrator.Migrate<ILegacyChartColorKey, IColorSchemePointer>(message, c_colorKey, c_colorKeyMember);

				// [16]Style empty style
				if (!message.IsExplicitlySet(16))
				{
					// Reads 12 and 13 after the steps above, which may have just filled them, to
					// build a style matching the old show and hide flags.
					var valueAxisSettings = message.GetMemberValue<ImmutableArray<ValueAxisSettings>>(12);
					var categoryAxisSettings = message.GetMemberValue<ICategoryAxisSettings>(13);

					var staticPlotStyle = GetInitialStaticPlotStyle(valueAxisSettings, categoryAxisSettings);
					message.OverwriteValue(16, staticPlotStyle);
				}

				if (!message.IsExplicitlySet(17))
				{
					var style = message.GetMemberValue<StaticPlotStyle>(16);
					// Member 17 is derived from 16 with full-series label support added, so old
					// files gain it too.
					style = StaticPlotStyleMigrator.MigrateToSupportFullSeriesLabels(style);
					message.OverwriteValue(17, style);
				}

				// Moves auxiliaries from member 8 into shapes in member 18 using the style in 17;
				// it must run after 17 is written.
				AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(8, 18, 17, ref message);
			}

			/// <summary>
			/// Turns old show and hide flags into customization stacks. Hidden value axes add
			/// nothing, while each shown axis gets a 0.1 line thickness and a label placement of
			/// All, or Endpoints when major labels are off.
			/// </summary>
			private static StaticPlotStyle GetInitialStaticPlotStyle(ImmutableArray<ValueAxisSettings> valueAxisSettings, ICategoryAxisSettings categoryAxisSettings)
			{
				var labelPlacementCustomizationStack = StaticCustomizationStack<ILabelPlacement>.Empty;
				var lineThicknessCustomizationStack = StaticCustomizationStack<double>.Empty;
				var fillColorCustomizationStack = StaticCustomizationStack<IColorPointer>.Empty;
				var fontColorCustomizationStack = StaticCustomizationStack<IFontColorValue>.Empty;

				foreach (var settings in valueAxisSettings)
				{
					if (settings.ShowAxis)
					{
						lineThicknessCustomizationStack = lineThicknessCustomizationStack.Push(new StaticCustomization<double>(new SingleValueAxisCustomizationTarget(settings.Key), 0.1));
						if (settings.ShowMajorLabels)
						{
							labelPlacementCustomizationStack = labelPlacementCustomizationStack.Push(new StaticCustomization<ILabelPlacement>(new ValueAxisLabelCustomizationTarget(settings.Key), AxisLabelPlacementOutside.All));
						}
						else
						{
							labelPlacementCustomizationStack = labelPlacementCustomizationStack.Push(new StaticCustomization<ILabelPlacement>(new ValueAxisLabelCustomizationTarget(settings.Key), AxisLabelPlacementOutside.Endpoints));
						}

						if (settings.ShowGridlines)
						{
							// The gridline target carries no axis key, so one entry is pushed for
							// each shown axis that has gridlines on.
							lineThicknessCustomizationStack = lineThicknessCustomizationStack.Push(new StaticCustomization<double>(new ValueAxisGridlinesCustomizationTarget(), 0.1));
						}
					}
				}

				// Only the concrete CategoryAxisSettings type is read; any other implementation
				// adds nothing to the stacks.
				if (categoryAxisSettings is CategoryAxisSettings categoryAxisSettings2)
				{
					if (!categoryAxisSettings2.ShowAxis)
					{
						// A hidden category axis is kept hidden by giving it a line thickness of
						// 0.
						lineThicknessCustomizationStack = lineThicknessCustomizationStack.Push(new StaticCustomization<double>(new CategoryAxisCustomizationTarget(), 0));
					}

					if (categoryAxisSettings2.ShowLabels)
					{
						labelPlacementCustomizationStack = labelPlacementCustomizationStack.Push(new StaticCustomization<ILabelPlacement>(new AllCategoryLabelCustomizationTarget(), AxisLabelPlacementOutside.All));
					}

					if (categoryAxisSettings2.LabelColor.Mode == SettingMode.Manual)
					{
						fontColorCustomizationStack = fontColorCustomizationStack.Push(new StaticCustomization<IFontColorValue>(new CategoryAxisCustomizationTarget(), new ActualFontColorValue(categoryAxisSettings2.LabelColor.Value)));
					}

					// A Manual line color is used as given. LinkToLabel copies the label color
					// only when that color is Manual. Any other mode pushes nothing.
					switch (categoryAxisSettings2.LineColor.Mode)
					{
						case LinkedColorMode.Manual:
							fillColorCustomizationStack = fillColorCustomizationStack.Push(new StaticCustomization<IColorPointer>(new CategoryAxisCustomizationTarget(), categoryAxisSettings2.LineColor.Value));
							break;
						case LinkedColorMode.LinkToLabel:
							if (categoryAxisSettings2.LabelColor.Mode == SettingMode.Manual)
							{
								fillColorCustomizationStack = fillColorCustomizationStack.Push(new StaticCustomization<IColorPointer>(new CategoryAxisCustomizationTarget(), categoryAxisSettings2.LabelColor.Value));
							}

							break;
					}
				}

				// The migrator splits the collected placements into a placement stack and a
				// visibility stack, and the visibility stack becomes the style's visibility.
				var (labelPlacementStack, legacyLabelInsideStack) = StaticPlotStyleMigrator.MigrateLabelPlacement(labelPlacementCustomizationStack);

				var defaultValue = StaticPlotStyle.Empty
					.WithLabelPlacement(labelPlacementStack)
					.WithVisibility(legacyLabelInsideStack)
					.WithFillColor(fillColorCustomizationStack)
					.WithLineThickness(lineThicknessCustomizationStack)
					.WithFontColor(fontColorCustomizationStack);

				return defaultValue;
			}
		}
	}
