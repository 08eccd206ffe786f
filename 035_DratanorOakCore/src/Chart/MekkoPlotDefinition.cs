/*
 * Describes a Mekko plot as an immutable value and turns it into syntax nodes. Apply wraps the
 * owner in a PlotDefinitionProducer keyed by Key and hands off to the standard plot injection.
 * ApplyPlot sends each generated plot to the bar path or the line path by its PlotKind. Both paths
 * inject one plot node and then use an exact selector on it for z-order, clipping, series and
 * margin. Each With method builds a new instance through the validating constructor, and the
 * nested Serializer maps fields to fixed ids and upgrades older data in Migrate.
 */
using System.Buffers;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Meta;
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
/// Equality and hashing depend on every stored field, so instances act as values. Changes are made
/// by creating copies, never by mutation.
/// </summary>
public sealed class MekkoPlotDefinition :
	IStandardPlotDefinition,
	IStaticStylePlotDefinition,
	IPlotDefinition,
	IDataEquatable<IPlotDefinition>,
	IResourceDependant,
	IModifiableObject,
	IPlotDefinitionWithCategoryAxis,
	ILinePlotDefinition,
	IMekkoPlotDefinition,
	IEquatable<MekkoPlotDefinition>
{
	/// <summary>
	/// Center is the only point distribution this plot offers, and it is also the default.
	/// </summary>
	private const PointDistribution c_availablePointDistributions =
		PointDistribution.Center;

	private const AxisType c_defaultAxisType = AxisType.Normal;
	private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;

	/// <summary>
	/// The margin starts in inherit mode. The bar and line paths write a margin property only when
	/// the mode is Manual, so this 4 is not pushed onto the plot node.
	/// </summary>
	private static readonly ModableValue<Thickness> s_defaultMargin =
		ModableValue<Thickness>.Inherit(4);

	/// <summary>
	/// Horizontal plots start with SeriesStructure.EmptyRow, and vertical plots start with
	/// SeriesStructure.Empty. The direction also picks the default value axis position in
	/// CreateDefaultAxis.
	/// </summary>
	public static MekkoPlotDefinition CreateHorizontal(
		IColorSchemePointer colorKey,
		IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator) =>
		Create(colorKey, ChartDirection.Horizontal, SeriesStructure.EmptyRow, valueAxisKeyGenerator);

	public static MekkoPlotDefinition CreateVertical(
		IColorSchemePointer colorKey,
		IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator) =>
		Create(colorKey, ChartDirection.Vertical, SeriesStructure.Empty, valueAxisKeyGenerator);

	/// <summary>
	/// Throws when colorKey, style or categoryAxis is null, or when no value axis is supplied.
	/// Every With method goes through this constructor, so the checks run again on each copy.
	/// </summary>
	public MekkoPlotDefinition(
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
		ICategoryAxisSettings categoryAxis,
		DataDimensionKey? categorySizeDimension,
		bool useSmoothLines)
	{
		// A Mekko plot needs at least one value axis. An empty array, such as one passed to
		// WithValueAxisSettings, throws here.
		if (valueAxisSettings.Length < 1)
		{
			throw new ArgumentException("Must have atleast one value axis",
				nameof(valueAxisSettings));
		}

		ColorKey = colorKey ?? throw new ArgumentNullException(nameof(colorKey));
		ValueAxisSettings = valueAxisSettings;
		Series = series;
		Auxiliaries = auxiliaries;
		AuxiliaryShapes = auxiliaryShapes;
		Margin = margin;
		Style = style ?? throw new ArgumentNullException(nameof(style));
		Key = key;
		ChartDirection = chartDirection;
		Size = size;
		CategoryAxis = categoryAxis ?? throw new ArgumentNullException(nameof(categoryAxis));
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

	public AbstractIcons Icon => AbstractIcons.PlotMekko;

	public PlotDefinitionKey Key { get; }
	public ModableValue<Thickness> Margin { get; }

	public SeriesStructure Series { get; }

	public ModableValue<double, SizeSettingMode> Size { get; }

	public StaticPlotStyle Style { get; }

	public bool SupportsMultipleAxis => true;

	public bool UseSmoothLines { get; }

	public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

	/// <summary>
	/// Routes each generated plot by its kind. LinePlot goes to the line path and Mekko to the bar
	/// path. Any other kind returns the package unchanged. GetPlotKindForSeries decides which kind
	/// a series settings object maps to.
	/// </summary>
	public ISyntaxPackage ApplyPlot(
		ISyntaxPackage package,
		PlotDefinitionProducer producer,
		ISyntaxNodeSelector nodeSelector,
		GeneratedPlot plot,
		InjectionMode injectionMode,
		PlotConfiguration plotConfiguration) =>
		plot.PlotKind switch
		{
			PlotKind.LinePlot => ApplyLine(package, producer, nodeSelector, injectionMode, plot,
				plotConfiguration),
			PlotKind.Mekko => ApplyBar(package, producer, nodeSelector, injectionMode, plot,
				plotConfiguration),
			_ => package
		};

	public ISyntaxPackage Apply(
		ISyntaxPackage package,
		ISyntaxNodeProducer owner,
		PlotConfiguration plotConfiguration,
		ISyntaxNodeSelector nodeSelector,
		InjectionMode injectionMode)
	{
		// The producer ties every node created from here on to this definition's Key.
		var producer = new PlotDefinitionProducer(Key, owner);
		return Modules.PlotGenerationModule.InjectStandardPlot(package, this, plotConfiguration, producer, nodeSelector);
	}

	/// <summary>
	/// Builds the bar part of the plot in this order. It injects the plot node, sets z-order and
	/// bar size, then adds auxiliary nodes and axis clipping nodes. Next come the bar and full
	/// series nodes, and last the manual margin. Every later step finds the plot node through
	/// plotNodeSelector, so the node must be injected first.
	/// </summary>
	private ISyntaxPackage ApplyBar(ISyntaxPackage package, PlotDefinitionProducer owner,
		ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode, GeneratedPlot plot,
		PlotConfiguration plotConfiguration)
	{
		// With no series, no plot node is created and the package is returned as it came in.
		if (plot.Series.IsEmpty)
		{
			return package;
		}

		// The value axis configuration is built from the plot's own axis settings. It feeds the
		// annotation, and its ValueAxisKey feeds the cross selector below.
		var valueAxis = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis);
		var plotAnnotation =
			new StackedPlotSyntaxAnnotation(owner, PlotKind.Mekko, ChartDirection,
				valueAxis, plotConfiguration);
		var plotNode = new SyntaxNode(plotAnnotation);

		package = package.InjectNode(plotNode, nodeSelector, injectionMode);
		// This selector matches only the node just injected. It lets the following property and
		// injection calls target this plot alone.
		var plotNodeSelector = new ExactNodeSelector(plotNode);
		package =
			package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);
		package = ApplySizeToBar(package, plotNodeSelector);

		package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries,
			AuxiliaryShapes, owner, plotAnnotation, plotNodeSelector, Style, false, true);

		package =
			ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector,
				plot.ValueAxis);

		// Full series nodes are attached wherever this selector matches, using the definition key,
		// the Mekko kind and the value axis key. Bar series nodes go under the plot node instead.
		var axisCrossSelector = new PlotCrossSelector(owner.PlotDefinitionKey,
			plotAnnotation.PlotKind, valueAxis.ValueAxisKey);

		// The pool may hand back arrays longer than requested. That is why only the first
		// plot.Series.Length slots are filled, injected and cleared. For example, 3 series may
		// rent arrays of 16, and spans of length 3 are used.
		var barNodes = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
		var fullNodes = ArrayPool<SyntaxNode>.Shared.Rent(plot.Series.Length);
		try
		{
			for (var i = 0; i < plot.Series.Length; i++)
			{
				// The bar node factory takes the package by ref and may replace it, so the updated
				// package carries into the next iteration. The full node factory does not touch
				// the package.
				barNodes[i] =
					PlotDefinitionResources.CreateBarSeriesNode(ref package, owner, plot.Series[i]);
				fullNodes[i] =
					PlotDefinitionResources.CreateFullSeriesNode(owner, plot.Series[i]);
			}

			package = package.InjectNodes(barNodes.AsSpan(0, plot.Series.Length), plotNodeSelector,
				InjectionMode.Append);
			package = package.InjectNodes(fullNodes.AsSpan(0, plot.Series.Length), axisCrossSelector,
				InjectionMode.Append);
		}
		finally
		{
			// Clearing the used slots before returning the arrays stops the shared pool from
			// keeping these SyntaxNodes alive. This runs even if an injection throws.
			barNodes.AsSpan(0, plot.Series.Length).Clear();
			fullNodes.AsSpan(0, plot.Series.Length).Clear();
			ArrayPool<SyntaxNode>.Shared.Return(barNodes);
			ArrayPool<SyntaxNode>.Shared.Return(fullNodes);
		}

		// Handle margins
		if (Margin.Mode == SettingMode.Manual)
		{
			package = package.SetProperty<MarginProperty, Thickness>(Margin.Value,
				plotNodeSelector);
		}

		return package;
	}

	/// <summary>
	/// Builds the line part of the plot: a plot node with a smooth-line flag in its metadata, then
	/// z-order, axis clipping, one injection per series, and the manual margin. Unlike the bar
	/// path, it sets no size and adds no auxiliaries.
	/// </summary>
	private ISyntaxPackage ApplyLine(ISyntaxPackage package, PlotDefinitionProducer owner,
		ISyntaxNodeSelector nodeSelector, InjectionMode injectionMode, GeneratedPlot plot,
		PlotConfiguration plotConfiguration)
	{
		// As in the bar path, an empty series list adds nothing to the package.
		if (plot.Series.IsEmpty)
		{
			return package;
		}

		// The smoothing choice reaches the annotation only through this metadata entry.
		var meta = ImmutableDictionary.CreateBuilder<string, object>();
		meta.Add("Attribute_Smooth_Line", UseSmoothLines);
		var valueAxis = ValueAxisConfiguration.FromValueAxisSettings(plot.ValueAxis);
		var plotAnnotation = new PlotSyntaxAnnotation(owner, PlotKind.LinePlot, ChartDirection,
			valueAxis, meta.ToImmutableDictionary(), plotConfiguration);
		var plotNode = new SyntaxNode(plotAnnotation);

		package = package.InjectNode(plotNode, nodeSelector, injectionMode);
		var plotNodeSelector = new ExactNodeSelector(plotNode);
		package =
			package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector);
		package =
			ValueAxisNodeCreator.InjectAxisClippingNodes(package, owner, plotNodeSelector,
				plot.ValueAxis);
		// Each series is injected on its own against the same plot node selector. The package
		// returned by one call is the input to the next.
		foreach (var series in plot.Series)
		{
			package = PlotDefinitionResources.InjectLineSeriesNode(package, owner, plotNodeSelector,
				series);
		}

		// Handle margins
		if (Margin.Mode == SettingMode.Manual)
		{
			package = package.SetProperty<MarginProperty, Thickness>(Margin.Value,
				plotNodeSelector);
		}

		return package;
	}

	/// <summary>
	/// Applies Size to the series graphics inside the plot node. Inherit mode leaves the package
	/// unchanged. Vertical plots get the height property and horizontal plots get the width
	/// property. Any other direction falls through without setting anything.
	/// </summary>
	private ISyntaxPackage ApplySizeToBar(ISyntaxPackage package,
		ExactNodeSelector plotNodeSelector)
	{
		if (Size.Mode == SizeSettingMode.Inherit)
		{
			return package;
		}

		// The selector combines a filter for nodes annotated with PlotSeriesGraphicsAnnotation
		// with a filter for descendants of this plot node. This keeps the size away from other
		// plots.
		var nodeSelector = new AllSelector(new AnnotationTypeSelector<
				PlotSeriesGraphicsAnnotation>(),
			new DescendantsOfSelector(plotNodeSelector));

		var value = ModableLength.FromModableValue(Size);
		switch (ChartDirection)
		{
			case ChartDirection.Vertical:
			{
				package = package.SetProperty<HeightProperty, ModableLength>(value,
					nodeSelector);
				break;
			}

			case ChartDirection.Horizontal:
			{
				package = package.SetProperty<WidthProperty, ModableLength>(value,
					nodeSelector);
				break;
			}
		}

		return package;
	}

	/// <summary>
	/// Returns one default value axis, on the left for vertical plots or at the top for horizontal
	/// ones. It draws exactly one key from the generator. Any other direction throws
	/// NotSupportedException.
	/// </summary>
	private static ImmutableArray<ValueAxisSettings>
		CreateDefaultAxis(ChartDirection chartDirection, IUniqueKeyGenerator<ValueAxisKey> keyGen) =>
		chartDirection switch
		{
			ChartDirection.Vertical =>
			[
				Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Left).WithKey(keyGen.GetNext()),
			],

			ChartDirection.Horizontal =>
			[
				Modification.Modifiers.Generation1.Settings.ValueAxisSettings.CreateDefault(Position.Top).WithKey(keyGen.GetNext()),
			],

			_ => throw new NotSupportedException($"{nameof(ChartDirection)}: {chartDirection} not supported")
		};

	/// <summary>
	/// Builds the starting definition. It has an empty key, no auxiliaries or shapes, and the
	/// default margin. It sets a relative size of 100, an outside Mekko category axis, no category
	/// size dimension and straight lines.
	/// </summary>
	private static MekkoPlotDefinition Create(
		IColorSchemePointer colorKey,
		ChartDirection chartDirection,
		SeriesStructure series,
		IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
	{
		var valueAxisSettings = CreateDefaultAxis(chartDirection, valueAxisKeyGenerator);

		return new MekkoPlotDefinition(
			key: PlotDefinitionKey.Empty,
			colorKey: colorKey,
			valueAxisSettings: valueAxisSettings,
			series: series,
			auxiliaries: ImmutableArray<IModifierAuxiliary>.Empty,
			auxiliaryShapes: ImmutableArray<IAuxiliaryShape>.Empty,
			margin: s_defaultMargin,
			style: StaticPlotStyle.Empty.WithLabelPlacement(StaticCustomizationStack<ILabelPlacement>.Empty
				.Push(new StaticCustomization<ILabelPlacement>(
					SeriesLabelsWithPlotKindCustomizationTarget.StackedBar,
					LabelPlacementInside.Center))
				.Push(new StaticCustomization<ILabelPlacement>(
					SeriesLabelsWithPlotKindCustomizationTarget.Line,
					LabelPlacementOutside.Instance))
				.Push(new StaticCustomization<ILabelPlacement>(
					new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
					LabelPlacementSeriesOutside.Near))
				.Push(new StaticCustomization<ILabelPlacement>(
					new AllTotalLabelsCustomizationTarget(),
					LabelPlacementOutside.Instance))
				.Push(new StaticCustomization<ILabelPlacement>(
					new AllValueAxisLabelCustomizationTarget(),
					AxisLabelPlacementOutside.All))
				.Push(new StaticCustomization<ILabelPlacement>(
					new AllCategoryLabelCustomizationTarget(),
					AxisLabelPlacementOutside.All))
				.Push(new StaticCustomization<ILabelPlacement>(
					new AllAuxiliaryLabelCustomizationTarget(),
					AuxiliaryLabelPlacementDefault.Instance))),
			chartDirection: chartDirection,
			size: ModableValue<double, SizeSettingMode>.Create(100, SizeSettingMode.Relative),
			categoryAxis: MekkoCategoryAxisSettings.Create(AxisPlacement.Outside),
			categorySizeDimension: null,
			useSmoothLines: false);
	}

	/// <summary>
	/// Without a category size dimension there is no constraint. With one, the key goes into the
	/// second constructor slot when series run along rows, and into the first slot otherwise. For
	/// example, a Row-direction plot with dimension D yields new DataPointerConstraint(null, D).
	/// </summary>
	public DataPointerConstraint GetCategorySizeConstraint() =>
		CategorySizeDimension is null
			? DataPointerConstraint.NoConstraint
			: Series.Direction == Tables.DimensionDirection.Row
				? new DataPointerConstraint(null, CategorySizeDimension)
				: new DataPointerConstraint(CategorySizeDimension, null);

	public PlotDefinitionGridlineSupport GetGridlineSupport() =>
		new (true, false);

	/// <summary>
	/// Series settings of type CombineAsLinePlotSeriesSettings are drawn as lines. All others are
	/// drawn as Mekko bars, matching the two branches of ApplyPlot.
	/// </summary>
	public PlotKind GetPlotKindForSeries(IPlotSeriesSettings settings) =>
		settings is CombineAsLinePlotSeriesSettings ? PlotKind.LinePlot : PlotKind.Mekko;

	/// <summary>
	/// Yields one key when the color pointer refers to a resource, and nothing otherwise.
	/// </summary>
	public IEnumerable<ResourceItemKey> GetResourceKeys()
	{
		if (ColorKey is IResourceColorSchemePointer resourceKey)
		{
			yield return resourceKey.Key;
		}
	}

	/// <summary>
	/// Full is listed alongside Default because the bar path creates full series nodes and the
	/// default style places Full labels.
	/// </summary>
	public IEnumerable<SeriesLabelType> GetSeriesLabelTypes()
	{
		yield return SeriesLabelType.Default;
		yield return SeriesLabelType.Full;
	}

	/// <summary>
	/// Hashing only Key agrees with Equals, because equal instances must share the same Key.
	/// </summary>
	public override int GetHashCode() =>
		HashCode.Combine(Key);

	/// <summary>
	/// The explicit interface members forward to the typed With methods, so interface callers get
	/// the same validated copy.
	/// </summary>
	IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) =>
		WithAuxiliaries(auxiliaries);

	IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(
		ImmutableArray<IAuxiliaryShape> auxiliaryShapes) =>
		WithAuxiliaryShapes(auxiliaryShapes);

	IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(
		ICategoryAxisSettings categoryAxis) =>
		WithCategoryAxis(categoryAxis);

	IMekkoPlotDefinition IMekkoPlotDefinition.WithCategorySizeDimension(DataDimensionKey? key) =>
		WithCategorySizeDimension(key);
	IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey) =>
		WithColorKey(colorKey);

	IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key) =>
		WithKey(key);

	IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series) =>
		WithSeries(series);

	IStaticStylePlotDefinition IStaticStylePlotDefinition.WithStyle(StaticPlotStyle style) =>
		WithStyle(style);

	ILinePlotDefinition ILinePlotDefinition.WithUseSmoothLines(bool useSmoothLines) =>
		WithUseSmoothLines(useSmoothLines);

	IPlotDefinition IPlotDefinition.WithValueAxisSettings(
		ImmutableArray<ValueAxisSettings> valueAxisSettings) =>
		WithValueAxisSettings(valueAxisSettings);

	/// <summary>
	/// Compares every stored field. Arrays, series, margin, size and category axis are compared by
	/// data equality, not by reference, so two separately built but identical definitions are
	/// equal.
	/// </summary>
	public bool Equals(MekkoPlotDefinition? other)
	{
		if (ReferenceEquals(this, other))
		{
			return true;
		}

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

	public override bool Equals(object? obj) =>
		obj is MekkoPlotDefinition other && Equals(other);

	/// <summary>
	/// Only another MekkoPlotDefinition can be data equal. Any other plot definition type returns
	/// false.
	/// </summary>
	public bool IsDataEqual(IPlotDefinition other) =>
		other is MekkoPlotDefinition otherPlot && Equals(otherPlot);

	/// <summary>
	/// Each With method copies all fields except one into the constructor, which repeats the null
	/// and axis count checks.
	/// </summary>
	public MekkoPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) =>
		new(Key, ColorKey, ValueAxisSettings, Series, auxiliaries,
			AuxiliaryShapes, Margin, Style, ChartDirection, Size, CategoryAxis,
			CategorySizeDimension, UseSmoothLines);

	public MekkoPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) =>
		new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, auxiliaryShapes, Margin, Style,
			ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);

	public MekkoPlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis) =>
		new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin
			, Style, ChartDirection, Size, categoryAxis, CategorySizeDimension, UseSmoothLines);

	public MekkoPlotDefinition WithCategorySizeDimension(DataDimensionKey? categorySizeDimension) =>
		new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style,
			ChartDirection, Size, CategoryAxis, categorySizeDimension, UseSmoothLines);

	public MekkoPlotDefinition WithColorKey(IColorSchemePointer colorKey) =>
		new(Key, colorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style,
			ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);

	public MekkoPlotDefinition WithKey(PlotDefinitionKey key) =>
		new(key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style,
			ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);

	public MekkoPlotDefinition WithMargin(ModableValue<Thickness> margin) =>
		new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, margin, Style,
			ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);

	public MekkoPlotDefinition WithSeries(SeriesStructure series) =>
		new(Key, ColorKey, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, Margin, Style,
			ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);

	public MekkoPlotDefinition WithSize(ModableValue<double, SizeSettingMode> size) =>
		new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style,
			ChartDirection, size, CategoryAxis, CategorySizeDimension, UseSmoothLines);

	/// <summary>
	/// The argument replaces the whole Style, including label placement and visibility.
	/// </summary>
	public MekkoPlotDefinition WithStyle(StaticPlotStyle labelSettings) =>
		new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin
			, labelSettings, ChartDirection, Size, CategoryAxis, CategorySizeDimension,
			UseSmoothLines);

	public MekkoPlotDefinition WithUseSmoothLines(bool useSmoothLines) =>
		new(Key, ColorKey, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style,
			ChartDirection, Size, CategoryAxis, CategorySizeDimension, useSmoothLines);

	public MekkoPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) =>
		new(Key, ColorKey, valueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Margin, Style,
			ChartDirection, Size, CategoryAxis, CategorySizeDimension, UseSmoothLines);

	/// <summary>
	/// Member ids are fixed numbers, so existing data stays readable only while each id keeps its
	/// type and meaning. Because SkipConstructor is set, the constructor checks do not run during
	/// deserialization.
	/// </summary>
	public sealed class Serializer : CompositeSerializer<MekkoPlotDefinition>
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
			// Id 7 is registered only for migration. Migrate reads it when id 12 is absent and
			// copies its content forward into Style.
			RegisterMigration<StaticPlotStyle>(7);
			RegisterMember<ICategoryAxisSettings>(8, nameof(CategoryAxis));
			RegisterMember<bool>(9, nameof(UseSmoothLines));
			RegisterMember<IColorSchemePointer>(10, nameof(ColorKey));
			RegisterMember<DataDimensionKey?>(11, nameof(CategorySizeDimension));
			RegisterMember<StaticPlotStyle>(12, nameof(Style));
			RegisterMember<ImmutableArray<IAuxiliaryShape>>(13, nameof(AuxiliaryShapes));
		}

		/// <summary>
		/// For data without an explicit Style at id 12, takes the style from id 7. It adds a
		/// Full-label placement near and outside, marks Full labels as not visible, and writes the
		/// result to 12. It then runs the auxiliary shape migration on every message.
		/// </summary>
		protected override void Migrate(IMigrationMessage message)
		{
			if (!message.IsExplicitlySet(12))
			{
				var style = message.GetMemberValue<StaticPlotStyle>(7);
				style = style.LabelPlacement.Push(
					new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
					LabelPlacementSeriesOutside.Near).Pipe(style.WithLabelPlacement);
				style = style.Visibility.Push(
					new SeriesLabelOfTypeCustomizationTarget(SeriesLabelType.Full),
					false).Pipe(style.WithVisibility);
				message.OverwriteValue(12, style);
			}
			// Passes the ids of auxiliaries (4), auxiliary shapes (13) and style (12) so the
			// migrator can rewrite those members in place.
			AuxiliaryShapeMigrator.MigratePlotDefinitionAuxiliaries(4, 13, 12, ref message);
		}
	}
}
