/*
 * Defines an immutable 100%-stacked column plot and the way it writes itself into a syntax
 * package. Every With method returns a new instance that copies eleven of the twelve fields and
 * replaces one, and each explicit interface member forwards to its concrete counterpart. Apply
 * wraps the owner in a PlotDefinitionProducer, applies legacy styles (percent formats on
 * value-axis labels plus border color and thickness on series), then hands off to
 * PlotGenerationModule.InjectStandardPlot. ApplyPlot builds the plot node, its column width, axis
 * clipping, series and full-series nodes, margin and auxiliaries. Equality compares all fields,
 * but the hash uses only Key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Chart.Modules;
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
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Represents a chart plot defintion for 100% stacked column series.
/// </summary>
public sealed partial class Stacked100ColumnPlotDefinition :
	IStandardPlotDefinition,
	IPlotDefinition,
	IPlotDefinitionWithCategoryAxis,
	IBorderedPlotDefinition,
	IStaticStylePlotDefinition,
	IEquatable<Stacked100ColumnPlotDefinition>
{
	/// <summary>
	/// Default border color used by CreateDefault: black, wrapped as a color pointer.
	/// </summary>
	private static readonly ColorPointer s_defaultBorderColor = ColorPointer.FromColor(Colors.Black);
	/// <summary>
	/// Default margin: an inherited thickness of 4. CreateDefault uses it, and the serializer falls
	/// back to it when no margin was stored.
	/// </summary>
	private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit((Thickness)4d);
	/// <summary>
	/// An invisible horizontal value axis already set to the percent number format; CreateDefault
	/// gives it a fresh key before use.
	/// </summary>
	private static readonly ValueAxisSettings s_defaultAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleHorizontal.WithNumberFormatSettings(NumberFormatSettingsContainer.Percent);

	/// <summary>
	/// Center is the only point distribution this plot offers, and it is also the default below.
	/// </summary>
	private const PointDistribution
		c_availablePointDistributions = PointDistribution.Center;

	/// <summary>
	/// The value axis of this plot type defaults to percent, matching the percent configuration
	/// forced in ApplyPlot.
	/// </summary>
	private const AxisType c_defaultAxisType = AxisType.Percent;

	/// <summary>
	/// New plots start without a border.
	/// </summary>
	private const double c_defaultBorderThickness = 0;

	private const PointDistribution
		c_defaultPointDistributions = PointDistribution.Center;

	/// <inheritdoc />
	public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }

	/// <inheritdoc />
	public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }

	/// <inheritdoc />
	public PointDistribution AvailablePointDistributions =>
		c_availablePointDistributions;

	/// <inheritdoc />
	public IColorPointer BorderColor { get; }

	/// <inheritdoc />
	public double BorderThickness { get; }

	/// <inheritdoc />
	public ICategoryAxisSettings CategoryAxis { get; }

	/// <inheritdoc />
	public ChartDirection ChartDirection => ChartDirection.Horizontal;

	/// <inheritdoc />
	public IColorSchemePointer ColorKey { get; }

	/// <inheritdoc />
	public AxisType DefaultAxisType => c_defaultAxisType;

	/// <inheritdoc />
	public PointDistribution DefaultPointDistribution =>
		c_defaultPointDistributions;

	/// <inheritdoc />
	public AbstractIcons Icon =>
		AbstractIcons.DefinitionStacked100;

	/// <inheritdoc />
	public PlotDefinitionKey Key { get; }

	/// <inheritdoc />
	public ModableValue<Thickness> Margin { get; }

	/// <inheritdoc />
	public SeriesStructure Series { get; }

	/// <inheritdoc />
	public StaticPlotStyle Style { get; }

	/// <inheritdoc />
	public bool SupportsMultipleAxis => false;

	/// <inheritdoc />
	public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

	/// <inheritdoc />
	public ModableValue<double, SizeSettingMode> Width { get; }

	/// <summary>
	/// Creates a default instance of <see cref="Stacked100ColumnPlotDefinition" />.
	/// </summary>
	/// <param name="colorKey">
	/// The color pointer to be referenced when coloring the plotted data.
	/// </param>
	/// <param name="_valueAxisKeyGenerator">
	/// The generator for value axis keys.
	/// </param>
	/// <returns>
	/// The default instance of <see cref="Stacked100ColumnPlotDefinition" />.
	/// </returns>
	public static Stacked100ColumnPlotDefinition CreateDefault(IColorSchemePointer colorKey,
		IUniqueKeyGenerator<ValueAxisKey> _valueAxisKeyGenerator)
	{
		// The generator is advanced once per call, so each default plot gets its own value-axis
		// key.
		var valueAxisKey = _valueAxisKeyGenerator.GetNext();
		var axisSettings = s_defaultAxisSettings.WithKey(valueAxisKey);

		var valueAxisSettings = ImmutableArray.Create(axisSettings);
		var series = SeriesStructure.EmptyRow;
		var auxiliaries = ImmutableArray<IModifierAuxiliary>.Empty;
		var auxiliaryShapes = ImmutableArray<IAuxiliaryShape>.Empty;
		// Width starts at 60 in automatic mode, so ApplySizeToColumn still writes a width; only
		// Inherit mode skips it.
		var width = ModableValue<double, SizeSettingMode>.Create(60.0, SizeSettingMode.Automatic);
		var margin = s_defaultMargin;
		// Default series labels sit centered inside the column, full labels sit outside at the far
		// end, and auxiliary labels use their default placement. These are the two series label
		// types reported by GetSeriesLabelTypes.
		var style = StaticPlotStyle.Empty.WithLabelPlacement(
			StaticCustomizationStack<ILabelPlacement>.Empty
				.Push(new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Default),
						LabelPlacementInside.Center))
				.Push(new StaticCustomization<ILabelPlacement>(new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
						LabelPlacementSeriesOutside.Far))
				.Push(new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(),
					AuxiliaryLabelPlacementDefault.Instance)));

		// Same category axis that the serializer uses as the migration default for slot 14.
		var categoryAxis = CategoryAxisSettings.Create(PointDistribution.Center, PointDistribution.Center, AxisPlacement.Origo,
			false);

		// The instance starts with PlotDefinitionKey.Empty; WithKey produces a copy with a real
		// key.
		return new Stacked100ColumnPlotDefinition(
			PlotDefinitionKey.Empty,
			colorKey,
			s_defaultBorderColor,
			c_defaultBorderThickness,
			valueAxisSettings,
			series,
			auxiliaries,
			auxiliaryShapes,
			width,
			margin,
			style,
			categoryAxis);
	}

	/// <summary>
	/// Create an instance of <see cref="Stacked100ColumnPlotDefinition" />.
	/// </summary>
	/// <param name="key">
	/// A unique identifier for the plot definition.
	/// </param>
	/// <param name="colorKey">
	/// The color pointer to be referenced when coloring the plotted data.
	/// </param>
	/// <param name="borderColor">
	/// The color of the border around the plotted data.
	/// </param>
	/// <param name="borderThickness">
	/// The thickness of the border around the plotted data.
	/// </param>
	/// <param name="valueAxisSettings">
	/// A collection of value axis settings.
	/// </param>
	/// <param name="compositeValueSource">
	/// The main source of items to be plotted.
	/// </param>
	/// <param name="auxiliaries">
	/// A collection of auxiliaries to be rendered.
	/// </param>
	/// <param name="auxiliaryShapes">
	/// A collection of auxiliary shapes to be rendered.
	/// </param>
	/// <param name="width">
	/// The width of the plot.
	/// </param>
	/// <param name="margin">
	/// The margin of the plot.
	/// </param>
	/// <param name="style">
	/// The styling of the plot.
	/// </param>
	/// <param name="categoryAxis">
	/// The category axis settings.
	/// </param>
	public Stacked100ColumnPlotDefinition(
		PlotDefinitionKey key,
		IColorSchemePointer colorKey,
		IColorPointer borderColor,
		double borderThickness,
		ImmutableArray<ValueAxisSettings> valueAxisSettings,
		SeriesStructure compositeValueSource,
		ImmutableArray<IModifierAuxiliary> auxiliaries,
		ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
		ModableValue<double, SizeSettingMode> width,
		ModableValue<Thickness> margin,
		StaticPlotStyle style,
		ICategoryAxisSettings categoryAxis)
	{
		// Arguments are stored as given, with no null or range checks. The compositeValueSource
		// parameter becomes Series.
		Key = key;
		ColorKey = colorKey;
		BorderColor = borderColor;
		BorderThickness = borderThickness;
		ValueAxisSettings = valueAxisSettings;
		Series = compositeValueSource;
		Auxiliaries = auxiliaries;
		AuxiliaryShapes = auxiliaryShapes;
		Width = width;
		Margin = margin;
		Style = style;
		CategoryAxis = categoryAxis;
	}

	/// <inheritdoc />
	public ISyntaxPackage ApplyPlot(
		ISyntaxPackage package,
		PlotDefinitionProducer producer,
		ISyntaxNodeSelector nodeSelector,
		PlotGenerationModule.GeneratedPlot plot,
		InjectionMode injectionMode,
		PlotConfiguration plotConfiguration)
	{
		// With no generated series, nothing is injected, not even the plot node, and the package
		// is returned unchanged.
		if (plot.Series.IsEmpty)
		{
			return package;
		}

		// The axis configuration is always percent, whatever type the generated value axis
		// carries.
		var valueAxisConfiguration = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis,
			AxisType.Percent, false);

		// The annotation fixes the kind as Stacked100Column and the direction as horizontal;
		// auxiliary selectors later read PlotKind from it.
		var plotSyntaxAnnotation = new Stacked100PlotSyntaxAnnotation(producer, PlotKind.Stacked100Column,
			ChartDirection.Horizontal, valueAxisConfiguration,
			plotConfiguration);

		// The node is kept in a variable so ExactNodeSelector can target exactly this node in the
		// steps that follow.
		var plotNode = new SyntaxNode(plotSyntaxAnnotation);

		package = package.InjectNode(plotNode, nodeSelector, injectionMode);

		// All later injections and properties in this method are anchored to this one node.
		var plotNodeSelector = new ExactNodeSelector(plotNode);

		package = ApplySizeToColumn(package, plotNodeSelector);

		package = ValueAxisNodeCreator.InjectAxisClippingNodes(package, producer, plotNodeSelector, plot.ValueAxis);

		// Full-series nodes are routed to where this plot key, plot kind and value-axis key meet,
		// not under the plot node.
		var auxiliaryCrossSelector = new PlotCrossSelector(producer.PlotDefinitionKey, plotSyntaxAnnotation.PlotKind,
			valueAxisConfiguration.ValueAxisKey);

		// Pooled arrays may be longer than requested, so only the first Length slots are used and
		// passed on through AsSpan.
		var seriesNodes = System.Buffers.ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
		var fullSeriesNodes = System.Buffers.ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
		try
		{
			for (var i = 0; i < plot.Series.Length; i++)
			{
				// CreateBarSeriesNode takes the package by ref and may replace it; the later
				// injections use that updated package.
				seriesNodes[i] = PlotDefinitionResources.CreateBarSeriesNode(ref package, producer, plot.Series[i]);
				fullSeriesNodes[i] = PlotDefinitionResources.CreateFullSeriesNode(producer, plot.Series[i]);
			}

			package = package.InjectNodes(seriesNodes.AsSpan(0, plot.Series.Length), plotNodeSelector, InjectionMode.Append);
			package = package.InjectNodes(fullSeriesNodes.AsSpan(0, plot.Series.Length), auxiliaryCrossSelector, InjectionMode.Append);
		}
		finally
		{
			// Slots are cleared before the arrays go back to the pool, so pooled arrays keep no
			// node references.
			seriesNodes.AsSpan(0, plot.Series.Length).Clear();
			fullSeriesNodes.AsSpan(0, plot.Series.Length).Clear();
			System.Buffers.ArrayPool<SyntaxNode>.Shared.Return(seriesNodes);
			System.Buffers.ArrayPool<SyntaxNode>.Shared.Return(fullSeriesNodes);
		}

		// Margin is written only in manual mode; an inherited margin leaves the property unset on
		// the plot node.
		if (Margin.Mode == SettingMode.Manual)
		{
			package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector, PropertyOrigin.Modifier);
		}

		package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, producer, plotSyntaxAnnotation,
			plotNodeSelector, Style, false, true);

		// Labels under each value line auxiliary are forced to a percent format, in line with the
		// 0–100% scale of this plot.
		foreach (var valueLineModifierAuxiliary in Auxiliaries.OfType<ValueLineModifierAuxiliary>())
		{
			// Selects descendants of auxiliary-label annotations together with descendants of this
			// auxiliary's key.
			var selector = new AllSelector(
				new DescendantsOfSelector(new AnnotationTypeSelector<AuxiliaryLabelAnnotation>()),
				new DescendantsOfSelector(new AuxiliarySelector(valueLineModifierAuxiliary.Key)));

			package = package.SetProperty<NumberFormatProperty, INumberFormat>(new ProxyNumberFormat(CompositeNumberFormat.Percent), selector);
		}

		return package;
	}

	/// <inheritdoc />
	public ISyntaxPackage Apply(
		ISyntaxPackage package,
		ISyntaxNodeProducer owner,
		PlotConfiguration plotConfiguration,
		ISyntaxNodeSelector nodeSelector,
		InjectionMode injectionMode)
	{
		// The producer pairs this plot's key with the owner; it identifies this plot's nodes for
		// the legacy styles and the standard plot injection.
		var plotOwner = new PlotDefinitionProducer(Key, owner);
		package = ApplyLegacyStyles(package, plotOwner);
		package = PlotGenerationModule.InjectStandardPlot(
			package,
			this,
			plotConfiguration,
			plotOwner,
			nodeSelector);

		// Legacy styles are set before the standard plot is injected; the package is returned from
		// both steps.
		return package;
	}

	/// <inheritdoc />
	public bool Equals(Stacked100ColumnPlotDefinition? other)
	{
		// Reference equality short-circuits the field-by-field comparison.
		if (ReferenceEquals(this, other))
		{
			return true;
		}

		// All twelve fields take part. Arrays are compared item by item with IsSequenceDataEqual,
		// and the other composite values with IsDataEqual or Equals.
		return other is not null &&
		       Key == other.Key &&
		       ColorKey.Equals(other.ColorKey) &&
		       ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings) &&
		       Series.IsDataEqual(other.Series) &&
		       Auxiliaries.IsSequenceDataEqual(other.Auxiliaries) &&
		       AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes) &&
		       BorderColor.Equals(other.BorderColor) &&
		       BorderThickness == other.BorderThickness &&
		       Width.IsDataEqual(other.Width) &&
		       Margin.IsDataEqual(other.Margin) &&
		       CategoryAxis.IsDataEqual(other.CategoryAxis) &&
		       Style.Equals(other.Style);
	}

	/// <inheritdoc />
	public override bool Equals(object? obj)
	{
		// Any object of another type, including null, is unequal.
		return obj is Stacked100ColumnPlotDefinition definition && Equals(definition);
	}

	/// <inheritdoc />
	public PlotDefinitionGridlineSupport GetGridlineSupport()
	{
		// Returns the same support object for every instance.
		return new PlotDefinitionGridlineSupport(true, true);
	}

	/// <inheritdoc />
	public override int GetHashCode()
	{
		// Only Key is hashed. Equal instances therefore share a hash, while definitions that
		// differ only in other fields collide.
		return HashCode.Combine(Key);
	}

	/// <inheritdoc />
	public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings)
	{
		// Every series maps to the same kind; the settings argument is ignored.
		return PlotKind.Stacked100Column;
	}

	/// <inheritdoc />
	public IEnumerable<ResourceItemKey> GetResourceKeys()
	{
		// Only a resource-backed color scheme yields a key; any other pointer gives an empty
		// sequence.
		if (ColorKey is IResourceColorSchemePointer resourceColorPointer)
		{
			yield return resourceColorPointer.Key;
		}
	}

	/// <inheritdoc />
	public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
	{
		// Exactly two label types are reported, the same two that CreateDefault gives placements
		// for.
		yield return SeriesLabelType.Default;
		yield return SeriesLabelType.Full;
	}

	/// <inheritdoc />
	public bool IsDataEqual(IPlotDefinition other)
	{
		// Delegates to the typed Equals, so a definition of another type is never data-equal.
		return other is Stacked100ColumnPlotDefinition definition && Equals(definition);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
	{
		// Argument order must match the constructor: key, color key, border color, border
		// thickness, axes, series, auxiliaries, shapes, width, margin, style, category axis. Only
		// the auxiliaries are replaced.
		return new Stacked100ColumnPlotDefinition(
			Key,
			ColorKey,
			BorderColor,
			BorderThickness,
			ValueAxisSettings,
			Series,
			auxiliaries,
			AuxiliaryShapes,
			Width,
			Margin,
			Style,
			CategoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
	{
		// Replaces only the shapes; the auxiliaries stay as they were.
		return new Stacked100ColumnPlotDefinition(
			Key,
			ColorKey,
			BorderColor,
			BorderThickness,
			ValueAxisSettings,
			Series,
			Auxiliaries,
			auxiliaryShapes,
			Width,
			Margin,
			Style,
			CategoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithBorderColor(IColorPointer borderColor)
	{
		// Only the border color changes; ApplyLegacyStyles writes it to the series nodes.
		return new Stacked100ColumnPlotDefinition(
			Key,
			ColorKey,
			borderColor,
			BorderThickness,
			ValueAxisSettings,
			Series,
			Auxiliaries,
			AuxiliaryShapes,
			Width,
			Margin,
			Style,
			CategoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithBorderThickness(double borderThickness)
	{
		// The new thickness is written to series nodes by ApplyLegacyStyles.
		return new Stacked100ColumnPlotDefinition(
			Key,
			ColorKey,
			BorderColor,
			borderThickness,
			ValueAxisSettings,
			Series,
			Auxiliaries,
			AuxiliaryShapes,
			Width,
			Margin,
			Style,
			CategoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis)
	{
		// Only the category axis changes; all other values are carried over.
		return new Stacked100ColumnPlotDefinition(
			Key,
			ColorKey,
			BorderColor,
			BorderThickness,
			ValueAxisSettings,
			Series,
			Auxiliaries,
			AuxiliaryShapes,
			Width,
			Margin,
			Style,
			categoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithColorKey(IColorSchemePointer colorKey)
	{
		// Changing the color key can change what GetResourceKeys yields.
		return new Stacked100ColumnPlotDefinition(
			Key,
			colorKey,
			BorderColor,
			BorderThickness,
			ValueAxisSettings,
			Series,
			Auxiliaries,
			AuxiliaryShapes,
			Width,
			Margin,
			Style,
			CategoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithKey(PlotDefinitionKey key)
	{
		// Replaces Key, which is the only value GetHashCode uses, so the copy hashes differently.
		return new Stacked100ColumnPlotDefinition(
			key,
			ColorKey,
			BorderColor,
			BorderThickness,
			ValueAxisSettings,
			Series,
			Auxiliaries,
			AuxiliaryShapes,
			Width,
			Margin,
			Style,
			CategoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithMargin(ModableValue<Thickness> margin)
	{
		// Only the margin changes; ApplyPlot writes it only when its mode is manual.
		return new Stacked100ColumnPlotDefinition(
			Key,
			ColorKey,
			BorderColor,
			BorderThickness,
			ValueAxisSettings,
			Series,
			Auxiliaries,
			AuxiliaryShapes,
			Width,
			margin,
			Style,
			CategoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithSeries(SeriesStructure series)
	{
		// Only the series structure changes; all other values are carried over.
		return new Stacked100ColumnPlotDefinition(
			Key,
			ColorKey,
			BorderColor,
			BorderThickness,
			ValueAxisSettings,
			series,
			Auxiliaries,
			AuxiliaryShapes,
			Width,
			Margin,
			Style,
			CategoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithStyle(StaticPlotStyle style)
	{
		// Replaces the whole style; it is passed unchanged to the auxiliary injection in
		// ApplyPlot.
		return new Stacked100ColumnPlotDefinition(
			Key,
			ColorKey,
			BorderColor,
			BorderThickness,
			ValueAxisSettings,
			Series,
			Auxiliaries,
			AuxiliaryShapes,
			Width,
			Margin,
			style,
			CategoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
	{
		// The new axes are not reformatted here; ApplyLegacyStyles still forces percent on their
		// labels.
		return new Stacked100ColumnPlotDefinition(
			Key,
			ColorKey,
			BorderColor,
			BorderThickness,
			valueAxisSettings,
			Series,
			Auxiliaries,
			AuxiliaryShapes,
			Width,
			Margin,
			Style,
			CategoryAxis);
	}

	/// <inheritdoc />
	public Stacked100ColumnPlotDefinition WithWidth(ModableValue<double, SizeSettingMode> width)
	{
		// A width in Inherit mode makes ApplySizeToColumn skip the width property.
		return new Stacked100ColumnPlotDefinition(
			Key,
			ColorKey,
			BorderColor,
			BorderThickness,
			ValueAxisSettings,
			Series,
			Auxiliaries,
			AuxiliaryShapes,
			width,
			Margin,
			Style,
			CategoryAxis);
	}

	/// <inheritdoc />
	IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
	{
		// Interface members forward to the typed methods, so both paths produce the same copy.
		return WithAuxiliaries(auxiliaries);
	}

	/// <inheritdoc />
	IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
	{
		return WithAuxiliaryShapes(auxiliaryShapes);
	}

	/// <inheritdoc />
	IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderColor(IColorPointer borderColor)
	{
		// Returns the concrete copy through the bordered-plot interface.
		return WithBorderColor(borderColor);
	}

	/// <inheritdoc />
	IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderThickness(double borderThickness)
	{
		return WithBorderThickness(borderThickness);
	}

	/// <inheritdoc />
	IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(ICategoryAxisSettings categoryAxis)
	{
		// Returns the concrete copy through the category-axis interface.
		return WithCategoryAxis(categoryAxis);
	}

	/// <inheritdoc />
	IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey)
	{
		return WithColorKey(colorKey);
	}

	/// <inheritdoc />
	IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key)
	{
		return WithKey(key);
	}

	/// <inheritdoc />
	IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series)
	{
		return WithSeries(series);
	}

	/// <inheritdoc />
	IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style)
	{
		// Returns the concrete copy through the static-style interface.
		return WithStyle(style);
	}

	/// <inheritdoc />
	IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
	{
		return WithValueAxisSettings(valueAxisSettings);
	}

	/// <summary>
	/// Sets number formats on each value axis's labels, plus border color and thickness on this
	/// plot's series nodes.
	/// </summary>
	private ISyntaxPackage ApplyLegacyStyles(ISyntaxPackage package, PlotDefinitionProducer plotOwner)
	{
		// Matches nodes produced by this plot; combined below with the series annotation type.
		var nodeSelector = new ProducerSelector(plotOwner);
		var plotSelector = new AllSelector(
			new AnnotationTypeSelector<PlotSeriesAnnotation>(), nodeSelector);

		foreach (var valueAxisSetting in ValueAxisSettings)
		{
			// The percent proxy format is set first, then the axis's own number format settings
			// are applied with static-formatting origin.
			var valueAxisSelector = new DescendantsOfSelector(new ValueAxisLabelSelector(valueAxisSetting.Key));

			package = package.SetProperty<NumberFormatProperty, INumberFormat>(new ProxyNumberFormat(CompositeNumberFormat.Percent), valueAxisSelector);
			package = valueAxisSetting.NumberFormatSettings.Apply(valueAxisSelector, package, PropertyOrigin.StaticFormatting);
		}

		// The border color is set with default origin. If the pointer cannot be resolved, a
		// notification traced to this plot is raised.
		var defaultColor = new ColorPropertyValue(BorderColor, PropertyOrigin.Default);
		return package
			.SetProperty<BorderColorProperty, Color>(defaultColor, plotSelector,
				new NotificationTrace(plotOwner, "Could not resolve the color"))
			.SetProperty<BorderThicknessProperty, double>(BorderThickness, plotSelector);
	}

	/// <summary>
	/// Writes the column width onto the series graphics nodes under the plot node, unless the width
	/// mode is Inherit.
	/// </summary>
	private ISyntaxPackage ApplySizeToColumn(ISyntaxPackage package, ExactNodeSelector plotNodeSelector)
	{
		if (Width.Mode == SizeSettingMode.Inherit)
		{
			return package;
		}

		// Targets only series graphics nodes beneath this plot's node, leaving other plots
		// untouched.
		var axisSelector = new AllSelector(new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>(),
			new DescendantsOfSelector(plotNodeSelector));

		// The modable width is converted to a ModableLength, keeping its mode, and set with
		// modifier origin.
		var size = ModableLength.FromModableValue(Width);
		package = package.SetProperty<WidthProperty, ModableLength>(size, axisSelector, PropertyOrigin.Modifier);

		return package;
	}
}
