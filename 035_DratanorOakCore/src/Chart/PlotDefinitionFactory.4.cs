using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;
using Grunt.Interchange.V1.ToolModel.Definitions;
using Plot = Grunt.Interchange.V1.ToolModel.Definitions.Plot;

namespace Dratanor.Oak.Core.Chart;

public sealed partial class PlotDefinitionFactory : IPlotDefinitionFactory
{
	private IPlotDefinition FromPlotDefinition(IPlotDefinition newPlotDefinition, IPlotDefinition oldPlotDefinition,
		bool creatingForTableChart = false) =>
		newPlotDefinition
			.Pipe(x => x.WithKey(oldPlotDefinition.Key))
			.Pipe(x => ConvertSeries(x, oldPlotDefinition.Series))
			.Pipe(newPlotDefinition =>
			{
				// Radar to Radar keeps the old definition whole and takes only Normalize from the
				// new one, so none of the later steps (axes, borders, auxiliary shapes, style
				// merge) run for this pair.
				if (newPlotDefinition is RadarPlotDefinition radarPlotDefinition
				    && oldPlotDefinition is RadarPlotDefinition oldRadarPlotDefinition)
				{
					return oldRadarPlotDefinition.WithNormalize(radarPlotDefinition.Normalize);
				}

				// Value axes are converted only when neither side is a scatter plot; a scatter on
				// either side leaves the new plot's own value axes untouched.
				if (newPlotDefinition is not ScatterPlotDefinition
				    && oldPlotDefinition is not ScatterPlotDefinition)
				{
					newPlotDefinition = newPlotDefinition
						.Pipe(x => ConvertValueAxes(x, oldPlotDefinition));
				}

				if (oldPlotDefinition is IPlotDefinitionWithCategoryAxis
				    {
					    // The property pattern also requires the old category axis to be non-null,
					    // so a missing axis never overwrites the new plot's default.
					    CategoryAxis: CategoryAxisSettings categoryAxisSettings
				    } && newPlotDefinition is IPlotDefinitionWithCategoryAxis newWithAxis)
				{
					newPlotDefinition = newWithAxis.WithCategoryAxis(categoryAxisSettings);
				}

				if (oldPlotDefinition is IBorderedPlotDefinition oldBorderedPlotDefinition &&
				    newPlotDefinition is IBorderedPlotDefinition newBorderedPlotDefinition)
				{
					newPlotDefinition = newBorderedPlotDefinition
						.WithBorderColor(oldBorderedPlotDefinition.BorderColor)
						.WithBorderThickness(oldBorderedPlotDefinition.BorderThickness);
				}

				// The old style is copied wholesale only for table charts, and label placement is
				// enforced afterwards so the copied style cannot keep placements the new plot does
				// not allow.
				if (creatingForTableChart)
				{
					if (oldPlotDefinition is IStaticStylePlotDefinition oldStaticStylePlotDefinition &&
					    newPlotDefinition is IStaticStylePlotDefinition newStaticStylePlotDefinition)
					{
						newPlotDefinition = EnforceLabelPlacement(newStaticStylePlotDefinition
							.WithStyle(oldStaticStylePlotDefinition.Style));
					}
				}

				// Auxiliary shapes are copied after the table-chart style copy, so their
				// customizations are applied on top of the style taken from the old plot.
				newPlotDefinition = CopyAuxiliaryShapesWithCustomizations(newPlotDefinition, oldPlotDefinition);

				// Table charts already received the full old style above; running the radar merge
				// as well would apply the same customizations a second time.
				if (!creatingForTableChart)
				{
					newPlotDefinition = MergeRadarCompatibleStyle(newPlotDefinition, oldPlotDefinition);
				}

				return newPlotDefinition;
			});

	/// <summary>
	/// Merges style customizations when a chart switches to or from a radar plot: the number, date
	/// and font stacks are supplemented from the old plot and the source factory style, series-scoped
	/// line thickness and line dash style entries are copied over, and the line thickness is carried
	/// between Line and Radar plots.
	/// </summary>
	private IPlotDefinition MergeRadarCompatibleStyle(IPlotDefinition newPlotDefinition,
		IPlotDefinition oldPlotDefinition)
	{
		var newIsRadar = newPlotDefinition is RadarPlotDefinition;
		var oldIsRadar = oldPlotDefinition is RadarPlotDefinition;

		// Nothing is merged unless at least one side is a radar plot.
		if (!newIsRadar && !oldIsRadar)
		{
			return newPlotDefinition;
		}

		// Both plots must carry a static style; otherwise the new definition is returned
		// unchanged.
		if (newPlotDefinition is not IStaticStylePlotDefinition newStyleDefinition
		    || oldPlotDefinition is not IStaticStylePlotDefinition oldStyleDefinition)
		{
			return newPlotDefinition;
		}

		var newStyle = newStyleDefinition.Style;
		var oldStyle = oldStyleDefinition.Style;
		// May be null; each CopyCustomizationsExcludingFactorySeed call below then receives null as
		// its seed argument.
		var sourceFactoryStyle = TryGetSourceFactoryStyle(oldPlotDefinition);

		newStyle = newStyle
			.WithNumberFormat(CopyCustomizationsExcludingFactorySeed(
				newStyle.NumberFormat, oldStyle.NumberFormat,
				sourceFactoryStyle?.NumberFormat))
			.WithDateFormat(CopyCustomizationsExcludingFactorySeed(
				newStyle.DateFormat, oldStyle.DateFormat,
				sourceFactoryStyle?.DateFormat))
			.WithFontColor(CopyCustomizationsExcludingFactorySeed(
				newStyle.FontColor, oldStyle.FontColor,
				sourceFactoryStyle?.FontColor))
			.WithFontSize(CopyCustomizationsExcludingFactorySeed(
				newStyle.FontSize, oldStyle.FontSize,
				sourceFactoryStyle?.FontSize))
			.WithFontWeight(CopyCustomizationsExcludingFactorySeed(
				newStyle.FontWeight, oldStyle.FontWeight,
				sourceFactoryStyle?.FontWeight))
			.WithFontStyle(CopyCustomizationsExcludingFactorySeed(
				newStyle.FontStyle, oldStyle.FontStyle,
				sourceFactoryStyle?.FontStyle))
			.WithFontUnderline(CopyCustomizationsExcludingFactorySeed(
				newStyle.FontUnderline, oldStyle.FontUnderline,
				sourceFactoryStyle?.FontUnderline))
			.WithLabelFontFamily(CopyCustomizationsExcludingFactorySeed(
				newStyle.LabelFontFamily, oldStyle.LabelFontFamily,
				sourceFactoryStyle?.LabelFontFamily));

		// LineThickness: when a Line plot becomes a Radar, its thickness is pushed as an all-series entry.
		var newLineThickness = newIsRadar && oldPlotDefinition is LinePlotDefinition oldLinePlot
			? newStyle.LineThickness.Push(new AllSeriesCustomizationTarget(), oldLinePlot.LineThickness)
			: newStyle.LineThickness;

		// LineThickness: when a Radar becomes a Line plot, non-positive values of the old stack are not copied.
		var filteredOldLineThickness = oldIsRadar && newPlotDefinition is LinePlotDefinition
			? new StaticCustomizationStack<double>(
				oldStyle.LineThickness.Customizations
					.Where(x => x.Value > 0)
					.ToImmutableArray())
			: oldStyle.LineThickness;

		// Only series-scoped entries of the old stack are copied; entries aimed at gridlines, axes
		// or other elements stay as the new plot's defaults, so a Radar's styling of its own grid
		// does not leak into a Line plot.
		var mergedLineThickness = CopyCustomizations(
			newLineThickness,
			filteredOldLineThickness,
			IsSeriesScopedTarget);

		// LineDashStyle: carry over the series-scoped entries of the old plot.
		var mergedLineDashStyle = CopyCustomizations(
			newStyle.LineDashStyle,
			oldStyle.LineDashStyle,
			IsSeriesScopedTarget);

		newStyle = newStyle.WithLineThickness(mergedLineThickness)
			.WithLineDashStyle(mergedLineDashStyle);

		// WithStyle is called on the original typed reference, so the result has the new plot's
		// type with the merged style.
		newPlotDefinition = newStyleDefinition.WithStyle(newStyle);

		// A Radar converted to a Line plot takes the Radar's broad line thickness as its own.
		if (oldIsRadar && newPlotDefinition is LinePlotDefinition convertedLinePlot)
		{
			// The last all-series or Radar-kind entry wins, matching how a later entry in the
			// stack overrides an earlier one.
			var radarLineThickness = ResolveBroadLineThickness(oldStyle.LineThickness, PlotKind.Radar);
			// Zero or negative thickness is ignored, so the Line plot keeps its own default
			// instead of becoming invisible.
			if (radarLineThickness is { } thickness && thickness > 0)
			{
				newPlotDefinition = convertedLinePlot.WithLineThickness(thickness);
			}
		}

		return newPlotDefinition;
	}

	/// <summary>
	/// Builds the default plot definition for the old plot's type and returns its style. Returns
	/// <c>null</c> when no default plot type resolves or when creating the default definition fails
	/// with an <see cref="InvalidOperationException"/>.
	/// </summary>
	private StaticPlotStyle? TryGetSourceFactoryStyle(IPlotDefinition oldPlotDefinition)
	{
		var sourcePlotType = PlotDefinitionInspector.ResolveDefaultPlotTypeCore(oldPlotDefinition);
		if (sourcePlotType is null)
		{
			return null;
		}

		try
		{
			// A failure here only drops the seed values; the conversion itself still goes on.
			var factoryDefinition = CreateDefaultChartPlotDefinition(sourcePlotType.Value, oldPlotDefinition.ColorKey);
			return (factoryDefinition as IStaticStylePlotDefinition)?.Style;
		}
		catch (InvalidOperationException)
		{
			return null;
		}
	}

	/// <summary>
	/// Removes from the stack every customization that equals one of the supplied factory seeds.
	/// </summary>
	private static StaticCustomizationStack<T> ExcludeFactorySeeds<
		[System.Diagnostics.CodeAnalysis.DynamicallyAccessedMembers(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicConstructors |
		                                                            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields |
		                                                            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields |
		                                                            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties |
		                                                            System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties)] T
	>(StaticCustomizationStack<T> stack, StaticCustomizationStack<T>? factorySeeds)
	{
		// With no seeds there is nothing to exclude, so the same stack instance is returned rather
		// than a copy.
		if (factorySeeds is null || factorySeeds.Customizations.IsEmpty)
		{
			return stack;
		}

		// Compares by Equals on whole customizations, so an entry that has the same target but a
		// different value as a seed is kept.
		return new StaticCustomizationStack<T>(
			stack.Customizations
				.Where(x => !factorySeeds.Customizations.Any(seed => seed.Equals(x)))
				.ToImmutableArray());
	}

	/// <summary>
	/// Returns the last line thickness value that targets all series or series of the given plot
	/// kind. Returns <c>null</c> when no such entry exists.
	/// </summary>
	private static double? ResolveBroadLineThickness(StaticCustomizationStack<double> stack, PlotKind plotKind)
	{
		// Returns null when no entry matches, because the value is cast to double? before
		// LastOrDefault; a stored 0 therefore stays distinguishable from no entry.
		return stack.Customizations
			.Where(x => x.Target is AllSeriesCustomizationTarget
				|| (x.Target is SeriesWithPlotKindCustomizationTarget seriesWithKind
					&& seriesWithKind.PlotKinds.Contains(plotKind)))
			.Select(x => (double?)x.Value)
			.LastOrDefault();
	}

	/// <summary>
	/// True if the customization target, or a composite or text-within target holding it, is scoped
	/// to series, series labels or series markers of specific plot kinds.
	/// </summary>
	private static bool IsPlotKindScopedSeriesTarget(IStaticCustomizationTarget target) =>
		target is SeriesWithPlotKindCustomizationTarget
		       or SeriesLabelsWithPlotKindCustomizationTarget
		       or SeriesMarkerWithPlotKindCustomizationTarget
		       || (target is CompositeCustomizationTarget composite
		           && composite.Targets.Any(IsPlotKindScopedSeriesTarget))
		       || (target is TextWithinCustomizationTarget textWithin
		           && IsPlotKindScopedSeriesTarget(textWithin.ParentTarget));

	/// <summary>
	/// A composite counts only when every inner target is series-scoped, so a composite that mixes
	/// in a gridline or axis target is not copied. In IsPlotKindScopedSeriesTarget a single
	/// matching inner target is enough.
	/// </summary>
	private static bool IsSeriesScopedTarget(IStaticCustomizationTarget target) =>
		target is AllSeriesCustomizationTarget or SeriesCustomizationTarget
		       || (target is CompositeCustomizationTarget composite
		           && composite.Targets.All(IsSeriesScopedTarget))
		       || (target is TextWithinCustomizationTarget textWithin
		           && IsSeriesScopedTarget(textWithin.ParentTarget));

	/// <summary>
	/// A style copied from another plot may place the axis titles where this plot's direction does not put them: the
	/// category and value axis titles are set back to the placements of the plot's direction.
	/// </summary>
	private static IPlotDefinition EnforceLabelPlacement(IStaticStylePlotDefinition plotDefinition)
	{
		var style = plotDefinition.Style;
		style = style.LabelPlacement
			.Push(new StaticCustomization<ILabelPlacement>(new CategoryAxisTitleCustomizationTarget(), GetCategoryAxisDefaultPlacement(plotDefinition.ChartDirection)))
			.Push(new StaticCustomization<ILabelPlacement>(new AllValueAxisTitleLabelCustomizationTarget(), GetValueAxisDefaultPlacement(plotDefinition.ChartDirection)))
			.Pipe(style.WithLabelPlacement);

		return plotDefinition.WithStyle(style);
	}

	/// <summary>
	/// The category and value axis placements are mirror images: the horizontal category axis takes
	/// the vertical value axis's placement, and the other way round.
	/// </summary>
	private static ILabelPlacement GetCategoryAxisDefaultPlacement(ChartDirection chartDirection) =>
		chartDirection == ChartDirection.Horizontal
			? AxisTitleLabelPlacementOutside.Middle
			: AxisTitleLabelPlacementFar.Inner;

	private static ILabelPlacement GetValueAxisDefaultPlacement(ChartDirection chartDirection) =>
		chartDirection == ChartDirection.Horizontal
			? AxisTitleLabelPlacementFar.Inner
			: AxisTitleLabelPlacementOutside.Middle;

	/// <summary>
	/// When the caller's default is false the user preference decides, and an unset preference
	/// counts as false.
	/// </summary>
	private bool GetValueAxisDefaultVisibility(bool defaultValue) =>
		defaultValue
			? true
			: _preferences.ValueAxisVisibility ?? false;

	private static bool IsAuxiliaryShapeTarget(IStaticCustomizationTarget target) =>
		target is AllAuxiliaryShapesCustomizationTarget or
			AllAuxiliaryShapesOfTypeCustomizationTarget or
			SingleAuxiliaryShapeCustomizationTarget ||
		(target is CompositeCustomizationTarget composite && composite.Targets.Any(IsAuxiliaryShapeTarget)) ||
		(target is TextWithinCustomizationTarget textWithin && IsAuxiliaryShapeTarget(textWithin.ParentTarget));

	/// <summary>
	/// Thickness 0 on all gridlines hides them. Because the entry is pushed last, it overrides any
	/// earlier gridline thickness.
	/// </summary>
	private IPlotDefinition RemoveGridlines(IPlotDefinition plotDefinition) =>
		plotDefinition is IStaticStylePlotDefinition plotDefinitionWithStaticStyle
			? plotDefinitionWithStaticStyle
				.Pipe(x => x.Style)
				.Pipe(x => x.LineThickness
					.Push(StaticCustomization.Create<double>(new AllGridlinesCustomizationTarget(), 0))
					.Pipe(x.WithLineThickness))
				.Pipe(plotDefinitionWithStaticStyle.WithStyle)
			: plotDefinition;

	/// <summary>
	/// Only the stacked-column interchange plot is supported; any other plot type throws
	/// NotSupportedException. The order of the steps matters: base styles come first, then
	/// stacked-bar defaults, and user preferences last so they win.
	/// </summary>
	public IPlotDefinition CreateChartPlotDefinition(Plot plot, IColorSchemePointer defaultColorKey) =>
		plot switch
		{
			PlotColumnStacked =>
				StackedBarWithLinePlotDefinition
					.CreateHorizontal(defaultColorKey, _valueAxisKeyGenerator)
					.Pipe(x => CreateValueAxes<StackedBarWithLinePlotDefinition>(x, PlotType.StackedColumn, _valueAxisKeyGenerator))
					.Pipe(ConfigureCategoryAxis<StackedBarWithLinePlotDefinition>)
					.Pipe(ApplyBaseStyles)
					.Pipe(ApplyStackedBarDefaultStyle)
					.Pipe(ApplyPreferences),
			_ => throw new NotSupportedException($"Plot type '{plot.GetType().Name}' is not supported.")
		};
}
