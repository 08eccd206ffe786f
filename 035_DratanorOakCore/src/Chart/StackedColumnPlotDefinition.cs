/*
 * Describes a stacked column plot as an immutable settings object and turns it into a tree of
 * syntax nodes with properties inside an ISyntaxPackage. Apply is the entry point: it injects the
 * plot node, then hangs total labels, auxiliaries, the value axis, one node per visible series and
 * the category axis beneath it, threading the returned package through every step. Each With
 * method copies all members into a new instance with one value replaced. The nested Serializer
 * maps numbered slots to members, and its Migrate fills current slots from older slot layouts when
 * a stream lacks them.
 */
using System.Buffers;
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
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Instances never change after construction, and every copy goes back through the constructor, so
/// the one-value-axis check applies to each With result as well.
/// </summary>
public sealed class StackedColumnPlotDefinition :
	IPlotDefinition, IDataEquatable<IPlotDefinition>, IResourceDependant,
	IPlotDefinitionWithCategoryAxis, IBorderedPlotDefinition, ILabelPlotDefinition, ITotalLabelPlotDefinition,
	IEquatable<StackedColumnPlotDefinition>
{
	private const PointDistribution c_availablePointDistributions = PointDistribution.Center;

	private const AxisType c_defaultAxisType = AxisType.Normal;

	private const double c_defaultBorderThickness = 0;

	/// <summary>
	/// Shared by CreateDefault, so every default plot starts with a black border at the default
	/// thickness of 0.
	/// </summary>
	private static readonly ColorPointer s_defaultBorderColor = ColorPointer.FromColor(Colors.Black);

	/// <summary>
	/// Inherited margin carrying a thickness built from 4. Both CreateDefault and the migration
	/// fall back to it when no margin was stored.
	/// </summary>
	private static readonly ModableValue<Thickness> s_defaultMargin = ModableValue<Thickness>.Inherit((Thickness)4d);

	/// <summary>
	/// Template only. CreateDefault stamps a fresh key on it for each new plot, so two default
	/// plots never share an axis key.
	/// </summary>
	private static readonly ValueAxisSettings s_defaultAxisSettings = Modification.Modifiers.Generation1.Settings.ValueAxisSettings.InvisibleHorizontal;

	private const PointDistribution c_defaultPointDistributions = PointDistribution.Center;

	public StackedColumnPlotDefinition(PlotDefinitionKey key, IColorSchemePointer colorKey, IColorPointer borderColor,
		double borderThickness, StackedColumnLabelSettingsContainer labelSetting,
		ImmutableArray<ValueAxisSettings> valueAxisSettings,
		SeriesStructure compositeValueSource, ImmutableArray<IModifierAuxiliary> auxiliaries,
		ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
		ModableValue<double, SizeSettingMode> width, ModableValue<Thickness> margin,
		ICategoryAxisSettings categoryAxis)
	{
		// Apply and the legacy value-axis creation read only ValueAxisSettings[0], so anything
		// other than exactly one entry is rejected here. Zero axes or two axes both throw.
		if (valueAxisSettings.Length != 1) throw new ArgumentException("Only one value axis supported for now");
		Key = key;
		ColorKey = colorKey;
		BorderColor = borderColor;
		BorderThickness = borderThickness;
		LabelSettings = labelSetting;
		ValueAxisSettings = valueAxisSettings;
		Series = compositeValueSource;
		Auxiliaries = auxiliaries;
		AuxiliaryShapes = auxiliaryShapes;
		Width = width;
		Margin = margin;
		CategoryAxis = categoryAxis;
	}


	/// <summary>
	/// The generic label interface sees only the per-series inside placement. The total label
	/// placement is exposed separately just below.
	/// </summary>
	ILabelPlacement ILabelPlotDefinition.LabelPlacement => LabelSettings.InsideLabel;

	private static StackedColumnLabelSettingsContainer s_labelPlacementDefault => StackedColumnLabelSettingsContainer.NoLabels;

	ILabelPlacement ITotalLabelPlotDefinition.TotalLabelPlacement => LabelSettings.TotalLabel;

	public ImmutableArray<IModifierAuxiliary> Auxiliaries { get; }

	public ImmutableArray<IAuxiliaryShape> AuxiliaryShapes { get; }

	public PointDistribution AvailablePointDistributions => c_availablePointDistributions;

	public IColorPointer BorderColor { get; }

	public double BorderThickness { get; }

	public ICategoryAxisSettings CategoryAxis { get; }

	public ChartDirection ChartDirection => ChartDirection.Horizontal;

	public IColorSchemePointer ColorKey { get; }

	public AxisType DefaultAxisType => c_defaultAxisType;

	public PointDistribution DefaultPointDistribution => c_defaultPointDistributions;

	public AbstractIcons Icon => AbstractIcons.Series_TotalizedBar;

	public PlotDefinitionKey Key { get; }

	public StackedColumnLabelSettingsContainer LabelSettings { get; }

	public ModableValue<Thickness> Margin { get; }

	public SeriesStructure Series { get; }

	public bool SupportsMultipleAxis => false;

	public ImmutableArray<ValueAxisSettings> ValueAxisSettings { get; }

	public ModableValue<double, SizeSettingMode> Width { get; }

	/// <summary>
	/// Builds a label node, which is a text-flow node wrapped in a series label annotation, and
	/// places it according to the inside placement. Inside puts the label under the graphics node.
	/// Outside makes the label a sibling of the graphics node under the series node. None drops the
	/// label. Any other placement type throws.
	/// </summary>
	private SyntaxNode CreateSeriesNodeCore(ISyntaxNodeProducer owner, PlotSeriesAnnotation seriesAnnotation, SyntaxNode graphicsNode)
	{
		var labelNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance));
		labelNode = new SyntaxNode(new SeriesLabelAnnotation(owner, InheritDataPointer.Instance, LabelSettings.InsideLabel), labelNode);

		switch (LabelSettings.InsideLabel)
		{
			case LabelPlacementInside:
				// The result of WithChild becomes the graphics child of the series node.
				graphicsNode = graphicsNode.WithChild(labelNode);
				return new SyntaxNode(seriesAnnotation, graphicsNode);
			case LabelPlacementOutside:
				return new SyntaxNode(seriesAnnotation, [graphicsNode, labelNode]);
			case LabelPlacementNone:
				return new SyntaxNode(seriesAnnotation, graphicsNode);
			default:
				throw new NotSupportedException($"Label placement mode {LabelSettings.InsideLabel.GetType().Name} is not supported.");
		}
	}

	/// <summary>
	/// Creates the series subtree and writes its properties into the package through the ref
	/// parameter, so the caller keeps the updated package. The returned node is not injected yet,
	/// and the caller must do that. Fill targets the whole series node, while border thickness,
	/// border color and width target only the graphics node.
	/// </summary>
	private SyntaxNode CreateSeriesNode(ref ISyntaxPackage package, ISyntaxNodeProducer owner, PlotSeriesAnnotation seriesAnnotation,
		ColorSchemeBrush colorKeyBrush, IColorPointer borderColor, double borderThickness)
	{
		var defaultGraphicsNode = new SyntaxNode(new PlotSeriesGraphicsAnnotation(owner));
		var graphicsNodeSelector = new ExactNodeSelector(defaultGraphicsNode);
		var seriesNode = CreateSeriesNodeCore(owner, seriesAnnotation, defaultGraphicsNode);
		var seriesNodeSelector = new ExactNodeSelector(seriesNode);
		package = package.SetProperty<FillProperty, Color>(colorKeyBrush, seriesNodeSelector, new NotificationTrace(owner, "Failed to get the color referenced"));
		package = package.SetProperty<BorderThicknessProperty, double>(borderThickness, graphicsNodeSelector, PropertyOrigin.Modifier);
		var borderValue = new ColorPropertyValue(borderColor, PropertyOrigin.Modifier);
		package = package.SetProperty<BorderColorProperty, Color>(borderValue, graphicsNodeSelector, new NotificationTrace(owner, "Failed to get the color referenced"));

		// With an Inherit width, no width property is written, so the width comes from elsewhere.
		if (Width.Mode != SizeSettingMode.Inherit)
			package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.FromModableValue(Width), graphicsNodeSelector);

		return seriesNode;
	}

	/// <summary>
	/// Emits one series node per visible series and appends them all under the plot in a single
	/// InjectNodes call. For example, three visible series get brushes with indices 0, 1 and 2 out
	/// of a count of 3.
	/// </summary>
	private ISyntaxPackage CreateSeriesNodes(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector plotNodeSelector)
	{
		var dataKeys = Series.VisibleSeries().ToArray();
		var dataKeyCount = dataKeys.Length;
		// With no visible series, one placeholder column is still drawn, using SeriesKey.Empty, an
		// inherited data pointer and brush index 0 of count 0.
		if (dataKeyCount == 0)
		{
			var seriesAnnotation = new PlotSeriesAnnotation(SeriesKey.Empty, owner, InheritDataPointer.Instance);
			var defaultStackedColumn = CreateSeriesNode(ref package, owner, seriesAnnotation, new ColorSchemeBrush(ColorKey, 0, dataKeyCount), BorderColor, BorderThickness);
			package = package.InjectNode(defaultStackedColumn, plotNodeSelector, InjectionMode.Append);
		}
		else
		{
			// The pooled array may be longer than dataKeyCount, so only the first dataKeyCount
			// slots are filled and passed on.
			var seriesNodes = ArrayPool<SyntaxNode>.Shared.Rent(dataKeyCount);
			try
			{
				for (var index = 0; index < dataKeyCount; index++)
				{
					var seriesDefinition = dataKeys[index];
					var dataKey = seriesDefinition.DataKey;
					var seriesKey = seriesDefinition.Key;
					var direction = Series.Direction;
					var dataPointer = new PartialDataPointer(dataKey, direction);
					var seriesAnnotation = new PlotSeriesAnnotation(seriesKey, owner, dataPointer);
					// A series whose color pointer is not Automatic gets a single-color scheme
					// built from its own color in place of the plot's ColorKey. The index and
					// count are still passed to the brush.
					var colorKeyToUse = seriesDefinition.ColorPointer.Mode != SettingMode.Automatic
						? new SingleColorSchemePointer(seriesDefinition.ColorPointer.Value)
						: ColorKey;
					seriesNodes[index] = CreateSeriesNode(ref package, owner, seriesAnnotation, new ColorSchemeBrush(colorKeyToUse, index, dataKeyCount),
						BorderColor, BorderThickness);
				}

				package = package.InjectNodes(seriesNodes.AsSpan(0, dataKeyCount), plotNodeSelector, InjectionMode.Append);
			}
			finally
			{
				// Clears the used slots before returning the array, so the shared pool does not
				// keep these nodes reachable.
				seriesNodes.AsSpan(0, dataKeyCount).Clear();
				ArrayPool<SyntaxNode>.Shared.Return(seriesNodes);
			}
		}

		return package;
	}

	/// <summary>
	/// Returns no nodes when the total label placement is None. Otherwise it returns a positive
	/// total bound to the maximum value and a negative total bound to the minimum value. Both are
	/// placed Outside whatever the non-None setting is, and both wrap the same labelMark node
	/// instance.
	/// </summary>
	private SyntaxNode[] CreateTotalLabels(ISyntaxNodeProducer owner)
	{
		if (LabelSettings.TotalLabel is LabelPlacementNone) return [];

		var labelMark = new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance));
		var positiveLabelNode = new SyntaxNode(
			new TotalLabelSyntaxAnnotation(
				SpecialDataPointer.MaximumValue,
				LabelPlacementOutside.Instance, owner, TotalLabelType.Positive),
			labelMark);

		var negativeLabelNode = new SyntaxNode(
			new TotalLabelSyntaxAnnotation(
				SpecialDataPointer.MinimumValue,
				LabelPlacementOutside.Instance, owner, TotalLabelType.Negative),
			labelMark);

		return [positiveLabelNode, negativeLabelNode];
	}

	#region IPlotDefinition

	/// <summary>
	/// The explicit interface members forward to the typed With methods. Note that
	/// WithTotalLabelPlacement maps to WithTotalsLabelPlacement.
	/// </summary>
	IPlotDefinition IPlotDefinition.WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries) => WithAuxiliaries(auxiliaries);

	IPlotDefinition IPlotDefinition.WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes) => WithAuxiliaryShapes(auxiliaryShapes);

	IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderColor(IColorPointer borderColor) => WithBorderColor(borderColor);

	IBorderedPlotDefinition IBorderedPlotDefinition.WithBorderThickness(double borderThickness) => WithBorderThickness(borderThickness);

	IPlotDefinitionWithCategoryAxis IPlotDefinitionWithCategoryAxis.WithCategoryAxis(ICategoryAxisSettings categoryAxis) => WithCategoryAxis(categoryAxis);

	IPlotDefinition IPlotDefinition.WithColorKey(IColorSchemePointer colorKey) => WithColorKey(colorKey);

	IPlotDefinition IPlotDefinition.WithKey(PlotDefinitionKey key) => WithKey(key);

	ILabelPlotDefinition ILabelPlotDefinition.WithLabelPlacement(ILabelPlacement labelPlacement) => WithLabelPlacement(labelPlacement);

	IPlotDefinition IPlotDefinition.WithSeries(SeriesStructure series) => WithSeries(series);

	ITotalLabelPlotDefinition ITotalLabelPlotDefinition.WithTotalLabelPlacement(ILabelPlacement labelPlacement) => WithTotalsLabelPlacement(labelPlacement);

	IPlotDefinition IPlotDefinition.WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings) => WithValueAxisSettings(valueAxisSettings);

	/// <summary>
	/// Produces a plot with an empty key and the EmptyRow series structure. It has no auxiliaries,
	/// no labels and an Automatic width of 60. Each call draws a new value-axis key from the
	/// generator.
	/// </summary>
	public static StackedColumnPlotDefinition CreateDefault(IColorSchemePointer colorPointer, IUniqueKeyGenerator<ValueAxisKey> valueAxisKeyGenerator)
	{
		var valueAxisSetting = s_defaultAxisSettings.WithKey(valueAxisKeyGenerator.GetNext());

		return new StackedColumnPlotDefinition(PlotDefinitionKey.Empty, colorPointer, s_defaultBorderColor, c_defaultBorderThickness,
			s_labelPlacementDefault, [valueAxisSetting],
			SeriesStructure.EmptyRow, ImmutableArray<IModifierAuxiliary>.Empty,
			ImmutableArray<IAuxiliaryShape>.Empty,
			ModableValue<double, SizeSettingMode>.Create(60, SizeSettingMode.Automatic), s_defaultMargin,
			CategoryAxisSettings.Create());
	}

	/// <summary>
	/// The order matters. The plot node is injected first, so plotNodeSelector can target it for
	/// the z-order, total labels, auxiliaries and series. The z-order comes from the stack index
	/// before it is bumped by 10000 on return.
	/// </summary>
	public ISyntaxPackage Apply(ISyntaxPackage package, ISyntaxNodeProducer owner, PlotConfiguration plotConfiguration,
		ISyntaxNodeSelector nodeSelector,
		InjectionMode injectionMode)
	{
		var plotDefinitionProducer = new PlotDefinitionProducer(Key, owner);
		// Point distribution is always Center here, and the value axis is always built as Normal
		// from the single stored axis.
		var categoryAxisConfiguration = CategoryAxisConfiguration.FromPlotDefinition(this, DefaultPointDistribution);
		var valueAxisConfiguration = ValueAxisConfiguration.FromValueAxisSettings(ValueAxisSettings[0], AxisType.Normal, true);
		var plotSyntaxAnnotation =
			new StackedPlotSyntaxAnnotation(
				plotDefinitionProducer, PlotKind.StackedColumn, ChartDirection.Horizontal, valueAxisConfiguration, plotConfiguration);
		var plot = new SyntaxNode(plotSyntaxAnnotation);

		package = package.InjectNode(plot, nodeSelector, injectionMode);
		var plotNodeSelector = new ExactNodeSelector(plot);
		package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, plotNodeSelector, PropertyOrigin.Modifier);

		package = package.InjectNodes(CreateTotalLabels(plotDefinitionProducer), plotNodeSelector, InjectionMode.Append);

		package = PlotDefinitionResources.InjectAuxiliaryNodes(package, Auxiliaries, AuxiliaryShapes, plotDefinitionProducer, plotSyntaxAnnotation, plotNodeSelector);

		package = ValueAxisNodeCreator.CreateValueAxisNodeLegacy(package, plotDefinitionProducer, plotConfiguration, plot, ValueAxisSettings[0]);

		package = CreateSeriesNodes(package, plotDefinitionProducer, plotNodeSelector);

		// Only a Manual margin is written. An Inherit margin, including the default of 4, leaves
		// the plot's MarginProperty unset.
		if (Margin.Mode == SettingMode.Manual)
			package = package.SetProperty<MarginProperty, Thickness>(Margin.Value, plotNodeSelector);

		package = PlotDefinitionResources.InjectCategoryAxisNodes(package, plotDefinitionProducer, categoryAxisConfiguration, ChartDirection);
		return package.BumpStackIndex(10000);
	}

	/// <summary>
	/// Compares every stored member. ColorKey and BorderColor use Equals, while the other members
	/// use data equality.
	/// </summary>
	public bool Equals(StackedColumnPlotDefinition? other)
	{
		if (ReferenceEquals(this, other)) return true;
		return other is not null
		       && Key == other.Key
		       && LabelSettings.IsDataEqual(other.LabelSettings)
		       && ColorKey.Equals(other.ColorKey)
		       && ValueAxisSettings.IsSequenceDataEqual(other.ValueAxisSettings)
		       && Series.IsDataEqual(other.Series)
		       && Auxiliaries.IsSequenceDataEqual(other.Auxiliaries)
		       && AuxiliaryShapes.IsSequenceDataEqual(other.AuxiliaryShapes)
		       && BorderColor.Equals(other.BorderColor)
		       && BorderThickness == other.BorderThickness
		       && Width.IsDataEqual(other.Width)
		       && Margin.IsDataEqual(other.Margin)
		       && CategoryAxis.IsDataEqual(other.CategoryAxis);
	}

	public override bool Equals(object? obj)
	{
		return obj is StackedColumnPlotDefinition other && Equals(other);
	}

	/// <summary>
	/// Only Key is hashed. Equal instances always share a key, so hashing stays consistent with
	/// Equals, but different plots with the same key collide.
	/// </summary>
	public override int GetHashCode()
	{
		return HashCode.Combine(Key);
	}

	/// <summary>
	/// Yields at most one key, and only when the color scheme pointer refers to a resource.
	/// </summary>
	public IEnumerable<ResourceItemKey> GetResourceKeys()
	{
		if (ColorKey is IResourceColorSchemePointer schemePointer)
			yield return schemePointer.Key;
	}

	/// <summary>
	/// Any implementation other than StackedColumnPlotDefinition is never data-equal.
	/// </summary>
	public bool IsDataEqual(IPlotDefinition? other) => other is StackedColumnPlotDefinition im && Equals(im);

	public StackedColumnPlotDefinition WithAuxiliaries(ImmutableArray<IModifierAuxiliary> auxiliaries)
		=> new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, auxiliaries, AuxiliaryShapes, Width, Margin,
			CategoryAxis);

	public StackedColumnPlotDefinition WithAuxiliaryShapes(ImmutableArray<IAuxiliaryShape> auxiliaryShapes)
		=> new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, auxiliaryShapes, Width, Margin,
			CategoryAxis);

	public StackedColumnPlotDefinition WithBorderColor(IColorPointer borderColor)
		=> new(Key, ColorKey, borderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin,
			CategoryAxis);

	public StackedColumnPlotDefinition WithBorderThickness(double borderThickness)
		=> new(Key, ColorKey, BorderColor, borderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin,
			CategoryAxis);

	public StackedColumnPlotDefinition WithCategoryAxis(ICategoryAxisSettings categoryAxis)
		=> new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin,
			categoryAxis);

	public StackedColumnPlotDefinition WithColorKey(IColorSchemePointer colorKey)
		=> new(Key, colorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin,
			CategoryAxis);

	public StackedColumnPlotDefinition WithKey(PlotDefinitionKey key)
		=> new(key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin,
			CategoryAxis);

	/// <summary>
	/// Replaces only the inside label placement. The total label placement inside LabelSettings is
	/// kept.
	/// </summary>
	public StackedColumnPlotDefinition WithLabelPlacement(ILabelPlacement labelPlacement)
	{
		var newLabelSettings = LabelSettings.WithInsideLabelPlacement(labelPlacement);

		return new StackedColumnPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, newLabelSettings, ValueAxisSettings, Series, Auxiliaries,
			AuxiliaryShapes, Width, Margin, CategoryAxis);
	}

	public StackedColumnPlotDefinition WithMargin(ModableValue<Thickness> margin)
		=> new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, margin,
			CategoryAxis);

	public StackedColumnPlotDefinition WithSeries(SeriesStructure series)
		=> new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, series, Auxiliaries, AuxiliaryShapes, Width, Margin,
			CategoryAxis);

	/// <summary>
	/// Replaces only the total label placement. The inside placement is kept.
	/// </summary>
	public StackedColumnPlotDefinition WithTotalsLabelPlacement(ILabelPlacement totalsLabelPLacement)
	{
		var newLabelSettings = LabelSettings.WithTotalLabelPlacement(totalsLabelPLacement);

		return new StackedColumnPlotDefinition(Key, ColorKey, BorderColor, BorderThickness, newLabelSettings, ValueAxisSettings, Series, Auxiliaries,
			AuxiliaryShapes, Width, Margin, CategoryAxis);
	}

	/// <summary>
	/// This goes through the constructor, so an array whose length is not 1 throws here rather than
	/// later in Apply.
	/// </summary>
	public StackedColumnPlotDefinition WithValueAxisSettings(ImmutableArray<ValueAxisSettings> valueAxisSettings)
		=> new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, valueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, Width, Margin,
			CategoryAxis);

	public StackedColumnPlotDefinition WithWidth(ModableValue<double, SizeSettingMode> width)
		=> new(Key, ColorKey, BorderColor, BorderThickness, LabelSettings, ValueAxisSettings, Series, Auxiliaries, AuxiliaryShapes, width, Margin,
			CategoryAxis);

	#endregion IPlotDefinition

	/// <summary>
	/// Each slot number is fixed in stored data. RegisterMember slots map straight to properties,
	/// while RegisterMigration slots hold older values that only Migrate reads and converts.
	/// </summary>
	public sealed class Serializer : CompositeSerializer<StackedColumnPlotDefinition>
	{
		protected override void Configure()
		{
			SkipConstructor = true;

			// 0
			RegisterMigration<ValueAxisSettings>(0);

			// 1
			RegisterMember<SeriesStructure>(1, nameof(Series));

			// 2
			RegisterMigration<ILegacyChartColorKey>(2);

			// 3
			RegisterMember<ImmutableArray<IModifierAuxiliary>>(3, nameof(Auxiliaries));

			// 4
			RegisterMember<ModableValue<double, SizeSettingMode>>(4, nameof(Width));

			// 5
			RegisterMigration<Thickness>(5);

			// 6
			RegisterMember<StackedColumnLabelSettingsContainer>(6, nameof(LabelSettings));

			// 7
			RegisterMigration<Color>(7);

			// 8
			RegisterMigration<BorderThicknessMode>(8);

			// 9
			RegisterMember<PlotDefinitionKey>(9, nameof(Key));

			// 10
			RegisterMember<ModableValue<Thickness>>(10, nameof(Margin));

			// 11
			RegisterMember<ImmutableArray<ValueAxisSettings>>(11, nameof(ValueAxisSettings));

			// 12
			RegisterMember<double>(12, nameof(BorderThickness));

			// 13
			RegisterMember<ICategoryAxisSettings>(13, nameof(CategoryAxis));

			// 14
			RegisterMember<IColorPointer>(14, nameof(BorderColor));

			// 15
			RegisterMember<IColorSchemePointer>(15, nameof(ColorKey));

			// 16
			RegisterMember<ImmutableArray<IAuxiliaryShape>>(16, nameof(AuxiliaryShapes));
		}

		/// <summary>
		/// Runs on old streams to fill current slots. The category axis in slot 13 and the
		/// auxiliary shapes in slot 16 get defaults. The remaining blocks build margin, axes and
		/// border thickness from older slots only when the current slot was not written.
		/// </summary>
		protected override void Migrate(IMigrationMessage message)
		{
			message.SetMigrationDefaultValue(13, CategoryAxisSettings.Create());
			message.SetMigrationDefaultValue(16, ImmutableArray<IAuxiliaryShape>.Empty);

			if (!message.IsExplicitlySet(10))
			{
				// An old plain thickness in slot 5 becomes a Manual margin. With no value there,
				// the margin is the inherited default of 4.
				var margin = message.IsExplicitlySet(5)
					? ModableValue<Thickness>.Manual(message.GetMemberValue<Thickness>(5))
					: s_defaultMargin;

				message.OverwriteValue(10, margin);
			}

			// The old single axis in slot 0 is wrapped into a one-element array, which matches the
			// constructor's one-axis rule.
			if (message.IsExplicitlySet(0) && !message.IsExplicitlySet(11))
			{
				var axis = message.GetMemberValue<ValueAxisSettings>(0);
				message.OverwriteValue(11, ImmutableArray.Create(axis));
			}

			if (!message.IsExplicitlySet(12))
			{
				// Border thickness starts at 0 and takes the numeric form of the old mode in slot
				// 8 only when that slot is present.
				var borderThickness = 0D;

				if (message.IsExplicitlySet(8)) borderThickness = message.GetMemberValue<BorderThicknessMode>(8).GetMigratedNumeric();

				message.OverwriteValue(12, borderThickness);
			}

			// Old plain colors in slot 7 and old chart color keys in slot 2 are converted into the
			// border color pointer in slot 14 and the color scheme pointer in slot 15.
			ColorPointerMigrator.Migrate<Color, IColorPointer>(message, 7, 14);

			ColorSchemePointerMigrator.Migrate<ILegacyChartColorKey, IColorSchemePointer>(message, 2, 15);
		}
	}
}
