/*
 * Computes the next plot selection when a series label is selected, or a single data point label
 * when a category is given, under one of four selection modes. Resolve is the entry point. A
 * selection from another plot definition is replaced outright. Otherwise ResolveLabelSelection
 * dispatches on the mode to the cycle, direct, range or union builder. Each builder reads the
 * current label selection and the plot's ordered series and categories from the
 * PlotSelectionResult, then rebuilds entries as CompositeLabelSelection values through the
 * Generate helpers.
 */
using System.Collections.Immutable;

using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Microsoft.Extensions.DependencyInjection;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectSeriesLabelProcess : IProcess<PlotSelectionResult, PlotSelection>
{
	/// <summary>
	/// Null means the whole series label is targeted rather than one data point; nearly every
	/// builder branches on this.
	/// </summary>
	private readonly StructureDimensionKey? _categoryKey;
	/// <summary>
	/// Read only by cycle mode, where it stops a whole-series selection from narrowing to a single
	/// point.
	/// </summary>
	private readonly bool _hasMultipleLabelTypes;
	private readonly SelectionMode _mode;
	private readonly PlotDefinitionKey _plotDefinitionKey;
	/// <summary>
	/// Read only by Resolve when the input belongs to another plot definition; a pie plot then
	/// selects labels by type instead of by series.
	/// </summary>
	private readonly PlotKind? _plotKind;
	private readonly SeriesKey _seriesKey;
	private readonly SeriesLabelType _type;

	public SelectSeriesLabelProcess(
		PlotDefinitionKey plotDefinitionKey,
		PlotKind? plotKind,
		SeriesKey seriesKey,
		StructureDimensionKey? categoryKey,
		SelectionMode mode,
		SeriesLabelType type,
		bool hasMultipleLabelTypes)
	{
		_plotDefinitionKey = plotDefinitionKey;
		_plotKind = plotKind;
		_seriesKey = seriesKey;
		_categoryKey = categoryKey;
		_mode = mode;
		_type = type;
		_hasMultipleLabelTypes = hasMultipleLabelTypes;
	}

	/// <summary>
	/// Shorthand for a data point target with the default label type and the multiple-label-types
	/// flag off.
	/// </summary>
	public SelectSeriesLabelProcess(
		PlotDefinitionKey plotDefinitionKey,
		PlotKind plotKind,
		SeriesKey seriesKey,
		StructureDimensionKey categoryKey,
		SelectionMode mode)
		: this(plotDefinitionKey, plotKind, seriesKey, categoryKey, mode, SeriesLabelType.Default, false) { }

	/// <summary>
	/// Union with a total or category label: pairs it with the target point when a category is set,
	/// else with this series' label of the current type.
	/// </summary>
	private CompositeLabelSelection ComposeUnionSelection(ILabelSelection labelSelection)
	{
		if (_categoryKey.HasValue)
		{
			return CompositeLabelSelection.Create(
				new DataPointLabelSelection(_seriesKey, _categoryKey.Value, _type),
				labelSelection);
		}
		else
		{
			return CompositeLabelSelection.Create(
				new SeriesLabelSelection(_seriesKey, _type),
				labelSelection);
		}
	}

	/// <summary>
	/// Range extension from a composite. Without a category, the range collapses to the Full label
	/// of this series. Otherwise it takes a category span and a series span from the composite's
	/// contents. It emits every point of that grid for each label type, plus total and category
	/// labels per category when the composite had them.
	/// </summary>
	private ILabelSelection CreateRangeFromCompositeSelection(PlotSelectionResult plotSelectionResult, CompositeLabelSelection css)
	{
		if (!_categoryKey.HasValue)
		{
			return new SeriesLabelSelection(_seriesKey, SeriesLabelType.Full);
		}

		var info = CompositeLabelSelectionInfo.Create(css, plotSelectionResult);

		IEnumerable<StructureDimensionKey> categoryKeys;
		{
			// When the composite covers as many categories as the plot has, all are kept;
			// otherwise the span runs between the outermost categories that are in the composite
			// or are the target, e.g. plot c1..c4 with c2 selected and target c4 gives c4, c3, c2.
			if (info.CategoryKeys.Length == plotSelectionResult.Categories.Length)
			{
				categoryKeys = plotSelectionResult.Categories.Select(x => x.StructureKey);
			}
			else
			{
				var existingCategoryKeys = info.CategoryKeys;
				if (!existingCategoryKeys.Contains(_categoryKey.Value))
				{
					existingCategoryKeys = existingCategoryKeys.Add(_categoryKey.Value);
				}

				// The skip, reverse, skip chain trims non-matching keys from both ends, so the
				// span comes out in reverse plot order; the sequence is lazy and is enumerated
				// again at each use below.
				categoryKeys =
					plotSelectionResult.Categories
						.Select(x => x.StructureKey)
						.SkipWhile(x => !existingCategoryKeys.Contains(x))
						.Reverse()
						.SkipWhile(x => !existingCategoryKeys.Contains(x));
			}
		}

		IEnumerable<SeriesKey> seriesKeys;
		{
			// Since we can't get ALL labels for both categories and series we must make additions to the selection to enable the roundtrip;

			if (info.HasCategoryLabels && info.HasTotalLabels)
			{
				// If we have both category AND total series labels we can get all of them.
				seriesKeys = plotSelectionResult.Series.OfType<SeriesResult>().Select(x => x.Key);
			}
			else if (info.HasTotalLabels)
			{
				// If we only have total series labels we must create a series range that starts from the selected series.
				seriesKeys = plotSelectionResult.Series.OfType<SeriesResult>().Select(x => x.Key).SkipWhile(x => x != _seriesKey);
			}
			else if (info.HasCategoryLabels)
			{
				// If we only have category labels we must create a series range that ends at the selected series.
				seriesKeys = plotSelectionResult.Series.OfType<SeriesResult>().Select(x => x.Key).Reverse().SkipWhile(x => x != _seriesKey);
			}
			else
			{
				// If we have neither, we must include the a range from the selected series in both directions;

				var existingSeriesKeys = info.SeriesKeys;
				if (!existingSeriesKeys.Contains(_seriesKey))
				{
					existingSeriesKeys = existingSeriesKeys.Add(_seriesKey);
				}

				seriesKeys =
					plotSelectionResult.Series
						.OfType<SeriesResult>()
						.Select(x => x.Key)
						.SkipWhile(x => !existingSeriesKeys.Contains(x))
						.Reverse()
						.SkipWhile(x => !existingSeriesKeys.Contains(x));
			}
		}

		var types = info.SeriesLabelTypes;
		if (!types.Contains(_type))
		{
			// This is the type that was selected through the process, but it is not a supported type given the selection.
			// This means that we must add it explicitly to reset the selection to what it was.
			// This would otherwise have the the selection of this process override the selection of the given argument;
			types = types.Add(_type);
		}

		// Points come first, then total labels and category labels over the same category span.
		var result = ImmutableArray.CreateBuilder<ILabelSelection>();
		result.AddRange(GenerateSelections(categoryKeys, seriesKeys, types.ToArray()));
		if (info.HasTotalLabels)
		{
			result.AddRange(GenerateTotalLabelSelections(categoryKeys));
		}
		if (info.HasCategoryLabels)
		{
			result.AddRange(GenerateCategoryLabelSelections(categoryKeys));
		}
		return new CompositeLabelSelection(result.ToImmutableArray());
	}

	/// <summary>
	/// Series span between the selected series and the target, e.g. series A..D with A selected and
	/// target C gives C, B, A. Each key gets a label of this process's type and, when it differs,
	/// also one of the existing selection's type.
	/// </summary>
	private CompositeLabelSelection CreateRangeFromSeriesLabelSelection(SeriesLabelSelection selection, PlotSelectionResult plotSelectionResult)
	{
		var keys =
			plotSelectionResult.Series
				.OfType<SeriesResult>()
				.Select(x => x.Key)
				.SkipWhile(x => x != _seriesKey && x != selection.SeriesKey)
				.Reverse()
				.SkipWhile(x => x != _seriesKey && x != selection.SeriesKey)
				.ToArray();

		var result = ImmutableArray.CreateBuilder<ILabelSelection>();
		result.AddRange(keys.Select(s => new SeriesLabelSelection(s, _type)));
		if (_type != selection.Type)
		{
			result.AddRange(keys.Select(s => new SeriesLabelSelection(s, selection.Type)));
		}

		return new CompositeLabelSelection(result.ToImmutable());
	}

	/// <summary>
	/// One category label selection per key, in the given order.
	/// </summary>
	private static IEnumerable<ILabelSelection> GenerateCategoryLabelSelections(IEnumerable<StructureDimensionKey> categoryKeys)
	{
		foreach (var categoryKey in categoryKeys)
		{
			yield return new CategoryLabelSelection(categoryKey);
		}
	}

	/// <summary>
	/// Wraps the default-type points of the category by series grid in one composite.
	/// </summary>
	private static CompositeLabelSelection GenerateCompositeSelection(
		IEnumerable<StructureDimensionKey> categoryKeys,
		IEnumerable<SeriesKey> seriesKeys)
	{
		return GenerateSelections(categoryKeys, seriesKeys)
			.ToImmutableArray<ILabelSelection>()
			.Pipe(x => new CompositeLabelSelection(x));
	}

	/// <summary>
	/// Cycle mode steps the current selection to a narrower or wider one for this series. With the
	/// Full type, an existing Full selection narrows to this series' Full label, and anything else
	/// becomes a selection by the Full type alone, without a series.
	/// </summary>
	private ILabelSelection GenerateSelectionCycle(ILabelSelection labelSelection)
	{
		if (_type == SeriesLabelType.Full)
		{
			// If everything is a subset of full, full is all

			return labelSelection switch
			{
				SeriesLabelOfTypeSelection { Type: SeriesLabelType.Full } => new SeriesLabelSelection(_seriesKey, _type),
				SeriesLabelSelection { Type: SeriesLabelType.Full } => new SeriesLabelSelection(_seriesKey, _type),
				_ => new SeriesLabelOfTypeSelection(_type),
			};
		}

		// For other types, several inputs step down to the point at the target category when one
		// is given: a whole-series label of this series with a single label type, a total or
		// category label, a default-type point, or a composite of single point types. A by-type
		// selection of another type switches to this type; anything else becomes this series'
		// label of this type.
		return labelSelection switch
		{
			SeriesLabelSelection
			{
				SeriesKey: var ss
			}
			when ss == _seriesKey &&
				 !_hasMultipleLabelTypes &&
				 _categoryKey is not null
			=> new DataPointLabelSelection(_seriesKey, _categoryKey.Value),
			TotalLabelSelection or CategoryLabelSelection when _categoryKey is not null => new DataPointLabelSelection(_seriesKey, _categoryKey.Value),
			DataPointLabelSelection when _categoryKey is not null && _type is SeriesLabelType.Default => new DataPointLabelSelection(_seriesKey, _categoryKey.Value),
			CompositeLabelSelection composite when _categoryKey is not null && composite.HasSinglePointTypes() => new DataPointLabelSelection(_seriesKey, _categoryKey.Value),
			SeriesLabelOfTypeSelection selection when selection.Type != _type => new SeriesLabelOfTypeSelection(_type),
			_ => new SeriesLabelSelection(_seriesKey, _type)
		};
	}

	/// <summary>
	/// Direct mode: a point on this series moves to the target category, while any other point or
	/// an empty selection becomes this series' default label. A series label of another series
	/// moves to this series, and anything else is returned unchanged. A point on this series with
	/// no target category falls through to the second arm.
	/// </summary>
	private ILabelSelection GenerateSelectionDirect(ILabelSelection labelSelection)
	{
		return labelSelection switch
		{
			DataPointLabelSelection { SeriesKey: var sk } when sk == _seriesKey && _categoryKey is not null => new DataPointLabelSelection(
				_seriesKey,
				_categoryKey.Value),
			DataPointLabelSelection or NoneLabelSelection => new SeriesLabelSelection(_seriesKey),
			SeriesLabelSelection { SeriesKey: var sk } when sk != _seriesKey => new SeriesLabelSelection(_seriesKey),
			_ => labelSelection
		};
	}

	/// <summary>
	/// Range mode extends the current selection towards the target. Each arm builds spans with the
	/// skip, reverse, skip pattern, which keeps the stretch between the two anchor keys in reverse
	/// plot order and is empty when neither anchor is present. Total labels pair with series from
	/// the target to the last one, and category labels with series from the target back to the
	/// first.
	/// </summary>
	private ILabelSelection? GenerateSelectionRange(PlotSelectionResult plotSelectionResult)
	{
		return plotSelectionResult.PlotSelection.LabelSelection switch
		{
			DataPointLabelSelection dataPoint =>
				GenerateCompositeSelection(
					plotSelectionResult.Categories.Select(x => x.StructureKey)
						.SkipWhile(x => x != _categoryKey && x != dataPoint.CategoryKey)
						.Reverse()
						.SkipWhile(x => x != _categoryKey && x != dataPoint.CategoryKey),
					plotSelectionResult.Series.OfType<SeriesResult>()
						.Select(x => x.Key)
						.SkipWhile(x => x != _seriesKey && x != dataPoint.SeriesKey)
						.Reverse()
						.SkipWhile(x => x != _seriesKey && x != dataPoint.SeriesKey)),
			SeriesLabelSelection s => CreateRangeFromSeriesLabelSelection(s, plotSelectionResult),
			AllTotalLabelsSelection =>
				new CompositeLabelSelection(
				[
					new AllTotalLabelsSelection(),
					.. GenerateSelections(
						plotSelectionResult.Categories.Select(x => x.StructureKey),
						plotSelectionResult.Series.OfType<SeriesResult>().Select(x => x.Key).SkipWhile(x => x != _seriesKey))
				]),
			TotalLabelSelection s when _categoryKey.HasValue =>
				new CompositeLabelSelection(
				[
					.. GenerateTotalLabelSelections(
						plotSelectionResult.Categories.Select(x => x.StructureKey)
							.SkipWhile(x => !s.CategoryKey.Equals(x) && x != _categoryKey)
							.Reverse()
							.SkipWhile(x => !s.CategoryKey.Equals(x) && x != _categoryKey)),
					.. GenerateSelections(
						plotSelectionResult.Categories.Select(x => x.StructureKey)
							.SkipWhile(x => !s.CategoryKey.Equals(x) && x != _categoryKey)
							.Reverse()
							.SkipWhile(x => !s.CategoryKey.Equals(x) && x != _categoryKey),
						plotSelectionResult.Series.OfType<SeriesResult>().Select(x => x.Key).SkipWhile(x => x != _seriesKey))
				]),
			PlotCategoryLabelSelection =>
				new CompositeLabelSelection(
				[
					new PlotCategoryLabelSelection(),
					.. GenerateSelections(
						plotSelectionResult.Categories.Select(x => x.StructureKey),
						plotSelectionResult.Series.OfType<SeriesResult>().Select(x => x.Key).Reverse().SkipWhile(x => x != _seriesKey))
				]),
			CategoryLabelSelection s when _categoryKey.HasValue =>
				new CompositeLabelSelection(
				[
					.. GenerateCategoryLabelSelections(
						plotSelectionResult.Categories.Select(x => x.StructureKey)
							.SkipWhile(x => !s.CategoryKey.Equals(x) && x != _categoryKey)
							.Reverse()
							.SkipWhile(x => !s.CategoryKey.Equals(x) && x != _categoryKey)),
					.. GenerateSelections(
						plotSelectionResult.Categories.Select(x => x.StructureKey)
							.SkipWhile(x => !s.CategoryKey.Equals(x) && x != _categoryKey)
							.Reverse()
							.SkipWhile(x => !s.CategoryKey.Equals(x) && x != _categoryKey),
						plotSelectionResult.Series.OfType<SeriesResult>().Select(x => x.Key).Reverse().SkipWhile(x => x != _seriesKey))
				]),
			CompositeLabelSelection composite => CreateRangeFromCompositeSelection(plotSelectionResult, composite),
			SeriesLabelOfTypeSelection selection when selection.Type != _type =>
				CompositeLabelSelection.Create(selection, new SeriesLabelOfTypeSelection(_type)),
			_ => _categoryKey.HasValue ? new DataPointLabelSelection(_seriesKey, _categoryKey.Value) : new SeriesLabelSelection(_seriesKey, SeriesLabelType.Full)
		};
	}

	/// <summary>
	/// Default-type overload for ranges that carry no label type.
	/// </summary>
	private static IEnumerable<DataPointLabelSelection> GenerateSelections(
		IEnumerable<StructureDimensionKey> categoryKeys,
		IEnumerable<SeriesKey> seriesKeys)
	{
		return GenerateSelections(categoryKeys, seriesKeys, new[] { SeriesLabelType.Default });
	}

	/// <summary>
	/// Cross product ordered by category, then type, then series: categories c1, c2 and series s1,
	/// s2 with one type give (s1,c1), (s2,c1), (s1,c2), (s2,c2). The series sequence is enumerated
	/// once per category and type, so lazy spans are recomputed each time.
	/// </summary>
	private static IEnumerable<DataPointLabelSelection> GenerateSelections(
		IEnumerable<StructureDimensionKey> categoryKeys,
		IEnumerable<SeriesKey> seriesKeys,
		params SeriesLabelType[] types)
	{
		return categoryKeys
			.SelectMany(
				c => types.SelectMany(
					t => seriesKeys.Select(s => new DataPointLabelSelection(s, c, t))));
	}

	/// <summary>
	/// Two totals per category, positive before negative.
	/// </summary>
	private static IEnumerable<ILabelSelection> GenerateTotalLabelSelections(IEnumerable<StructureDimensionKey> categoryKeys)
	{
		foreach (var key in categoryKeys)
		{
			yield return new TotalLabelSelection(key, TotalLabelType.Positive);
			yield return new TotalLabelSelection(key, TotalLabelType.Negative);
		}
	}

	/// <summary>
	/// Union with a composite toggles the target inside it. Returns null when nothing is left, the
	/// lone entry when exactly one remains, or otherwise a new composite.
	/// </summary>
	private ILabelSelection? GenerateUnionFromCompositeLabelSelection(CompositeLabelSelection s, PlotSelectionResult input)
	{
		var results = ImmutableArray.CreateBuilder<ILabelSelection>();

		var info = CompositeLabelSelectionInfo.Create(s, input);

		// Whole-series path: only for a default-type target, a composite without single point
		// types, and an info that reports union series mode.
		if (_type == SeriesLabelType.Default && !s.HasSinglePointTypes() && info.IsUnionSeriesMode(input))
		{
			// We are inside a union mode compatible with this change, keep this expansive,
			// but in plot order instead of selection order...
			foreach (var series in info.SeriesInfo)
			{
				// Skipping the target and re-adding it only when absent toggles it: a present
				// series is dropped, and an absent one is appended after the others.
				if (series.Key != _seriesKey)
				{
					results.Add(new SeriesLabelSelection(series.Key));
				}
			}
			if (!info.SeriesKeys.Contains(_seriesKey))
			{
				results.Add(new SeriesLabelSelection(_seriesKey));
			}
			// Category and total labels are kept here as plot-wide selections rather than per
			// category.
			if (info.HasCategoryLabels)
			{
				results.Add(new PlotCategoryLabelSelection());
			}
			if (info.HasTotalLabels)
			{
				results.Add(new AllTotalLabelsSelection());
			}
		}
		else
		{
			if (info.HasSeries)
			{
				// If the series already exist in the selection, we modify the set by the given arguments...
				foreach (var series in info.SeriesInfo)
				{
					if (series.Key == _seriesKey)
					{
						var categoryKeys = series.CategoryKeys;
						// A default-type target with a category toggles that category among the
						// series' points, e.g. points c1, c2 with target c2 leave only c1.
						if (_type == SeriesLabelType.Default && _categoryKey.HasValue)
						{
							categoryKeys = categoryKeys.Contains(_categoryKey.Value)
								? categoryKeys.Remove(_categoryKey.Value)
								: categoryKeys.Add(_categoryKey.Value);
						}

						results.AddRange(
							categoryKeys
								.Select(x => new DataPointLabelSelection(series.Key, x)));

						// Non-default label types are toggled the same way by a non-default target
						// type; Default is left out because the points already express it.
						var seriesTypes = series.LabelTypes.Where(x => x != SeriesLabelType.Default).ToImmutableHashSet();
						if (_type != SeriesLabelType.Default)
						{
							seriesTypes = seriesTypes.Contains(_type)
								? seriesTypes.Remove(_type)
								: seriesTypes.Add(_type);
						}

						results.AddRange(
							seriesTypes
								.Select(x => new SeriesLabelSelection(series.Key, x)));
					}
					else
					{
						// ...otherwise we add them.
						results.AddRange(series.CategoryKeys.Select(x => new DataPointLabelSelection(series.Key, x)));
						// Other series are copied unchanged: their points first, then their
						// non-default label types.
						results.AddRange(series.LabelTypes.Where(x => x != SeriesLabelType.Default).Select(x => new SeriesLabelSelection(series.Key, x)));
					}
				}
				if (!info.SeriesKeys.Contains(_seriesKey))
				{
					// We never found the currently modified series, add it.
					if (_categoryKey.HasValue)
					{
						results.Add(new DataPointLabelSelection(_seriesKey, _categoryKey.Value, _type));
					}
					else
					{
						results.Add(new SeriesLabelSelection(_seriesKey, _type));
					}
				}
			}
			else
			{
				// With no series in the composite, the target is simply added.
				if (_categoryKey.HasValue)
				{
					results.Add(new DataPointLabelSelection(_seriesKey, _categoryKey.Value, _type));
				}
				else
				{
					results.Add(new SeriesLabelSelection(_seriesKey, _type));
				}
			}

			// Per-category labels and totals of the composite are carried over unchanged.
			if (info.HasCategoryLabels)
			{
				results.AddRange(info.CategoryLabelInfo.Select(x => new CategoryLabelSelection(x)));
			}
			if (info.HasTotalLabels)
			{
				results.AddRange(info.TotalLabelInfos.Select(x => new TotalLabelSelection(x.CategoryKey, x.TotalLabelType)));
			}
		}

		if (results.IsEmpty())
		{
			return null;
		}
		else if (results.Count == 1)
		{
			return results.First();
		}
		else
		{
			return CompositeLabelSelection.Create(results.ToImmutable());
		}
	}

	/// <summary>
	/// Union with a single point. Picking the same point returns null, so Resolve yields a plot
	/// selection without a label selection. Otherwise the old point is combined with the target
	/// point or, without a category, with this series' label of this type.
	/// </summary>
	private CompositeLabelSelection? GenerateUnionFromDataPointLabelSelection(DataPointLabelSelection s)
	{
		if (s.SeriesKey == _seriesKey && s.CategoryKey == _categoryKey)
		{
			// We are selecting the same point in a category and series, so it doesn't matter that the selection has been augmented with the point.
			return null;
		}

		return _categoryKey.HasValue
			? CompositeLabelSelection.Create(s, new DataPointLabelSelection(_seriesKey, _categoryKey.Value))
			: CompositeLabelSelection.Create(s, new SeriesLabelSelection(_seriesKey, _type));
	}

	/// <summary>
	/// Union with a series label. With the same series and type plus a category, every category
	/// except the target becomes a point, which removes the target point: categories c1, c2, c3
	/// with target c2 give points c1 and c3.
	/// </summary>
	private CompositeLabelSelection? GenerateUnionFromSeriesLabelSelection(SeriesLabelSelection s, PlotSelectionResult input)
	{
		if (s.SeriesKey == _seriesKey)
		{
				// We selected a series that is already selected, create a union with the category selection given as a parameter.
				if (s.Type == _type)
				{
					if (!_categoryKey.HasValue)
					{
						// If we union with a selection that is identical and we don't have a category, the new selection doesn't change anything.
						return null;
					}

					// If the type is the same as the one given as parameter, we create the union selection by adding all
					// existing categories to the selection, to preserve all the existing points.
					return CompositeLabelSelection.Create(
						input.Categories.Where(x => x.StructureKey != _categoryKey!.Value)
							.Select(x => new DataPointLabelSelection(_seriesKey, x.StructureKey, _type)));
				}

				// Only if the selection type corresponds to a point type (but not the union type),
				// and we are given a category, we create a  union selection of complete points for the existing row.
				if (_categoryKey.HasValue)
				{
					// With a different type, the existing series label is kept and the point of
					// the new type is added next to it.
					return CompositeLabelSelection.Create(
						s,
						new DataPointLabelSelection(_seriesKey, _categoryKey.Value, _type));
				}

				return CompositeLabelSelection.Create(s, new SeriesLabelSelection(_seriesKey, _type));
		}

		// If neither selection has a specific label type and we are given a category,
		// we create the composite selection including the full series.
		if (_categoryKey.HasValue && _type == SeriesLabelType.Default && s.Type == _type)
		{
			// The whole target series is added here, not just its point at the target category.
			return CompositeLabelSelection.Create(s, new SeriesLabelSelection(_seriesKey));
		}

		// This selection is unrelated to the existing one, so we compose them.
		return _categoryKey.HasValue
			? CompositeLabelSelection.Create(s, new DataPointLabelSelection(_seriesKey, _categoryKey.Value, _type))
			: CompositeLabelSelection.Create(s, new SeriesLabelSelection(_seriesKey, _type));
	}

	/// <summary>
	/// Union mode: an empty selection becomes the target alone, and other kinds are combined case
	/// by case. A Full by-type selection with a Full target becomes Full labels of every other
	/// series, which drops the target series. Unmatched kinds pass through unchanged.
	/// </summary>
	private ILabelSelection GenerateUnionSelection(PlotSelectionResult input)
	{
		if (input.PlotSelection.LabelSelection is NoneLabelSelection)
		{
			if (_categoryKey.HasValue)
			{
				return new DataPointLabelSelection(_seriesKey, _categoryKey.Value, _type);
			}

			return new SeriesLabelSelection(_seriesKey, _type);
		}

		return input.PlotSelection.LabelSelection switch
		{
			DataPointLabelSelection s => GenerateUnionFromDataPointLabelSelection(s),
			SeriesLabelSelection s => GenerateUnionFromSeriesLabelSelection(s, input),
			CompositeLabelSelection s => GenerateUnionFromCompositeLabelSelection(s, input),
			AllTotalLabelsSelection or PlotCategoryLabelSelection =>
				CompositeLabelSelection.Create(
					new SeriesLabelSelection(_seriesKey, _type),
					input.PlotSelection.LabelSelection),
			TotalLabelSelection or CategoryLabelSelection => ComposeUnionSelection(input.PlotSelection.LabelSelection),
			SeriesLabelOfTypeSelection selection
				when _type == SeriesLabelType.Full && selection.Type == _type =>
					CompositeLabelSelection.Create(
						input.Series
							.OfType<SeriesResult>()
							.Where(x => x.Key != _seriesKey)
							.Select(x => new SeriesLabelSelection(x.Key, SeriesLabelType.Full))),
			_ => input.PlotSelection.LabelSelection
		};
	}

	private ILabelSelection? ResolveLabelSelection(PlotSelectionResult input)
	{
		// An unrecognised mode falls back to this series' default label.
		return _mode switch
		{
			SelectionMode.Cycle => GenerateSelectionCycle(input.PlotSelection.LabelSelection),
			SelectionMode.Direct => GenerateSelectionDirect(input.PlotSelection.LabelSelection),
			SelectionMode.Range => GenerateSelectionRange(input),
			SelectionMode.Union => GenerateUnionSelection(input),
			_ => new SeriesLabelSelection(_seriesKey)
		};
	}

	/// <summary>
	/// Equality and hashing use only the category, mode, definition and series keys, so processes
	/// that differ just in plot kind, label type or the multiple-types flag compare equal and hash
	/// alike.
	/// </summary>
	public override bool Equals(object? obj)
	{
		return obj is SelectSeriesLabelProcess process &&
			   EqualityComparer<StructureDimensionKey?>.Default.Equals(_categoryKey, process._categoryKey) &&
			   _mode == process._mode &&
			   EqualityComparer<PlotDefinitionKey>.Default.Equals(_plotDefinitionKey, process._plotDefinitionKey) &&
			   EqualityComparer<SeriesKey>.Default.Equals(_seriesKey, process._seriesKey);
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(_categoryKey, _mode, _plotDefinitionKey, _seriesKey);
	}

	/// <summary>
	/// A selection from another plot definition is not extended; it is replaced by a fresh one for
	/// this definition.
	/// </summary>
	public PlotSelection Resolve(PlotSelectionResult input)
	{
		if (input.PlotSelection.PlotDefinitionKey != _plotDefinitionKey)
		{
			if (_mode == SelectionMode.Union)
			{
				// A union arrises from a series label selection with the same definition as a series is defined by its definition.

				if (_categoryKey.HasValue)
				{
					// In union mode the fresh selection is just the target, as a point when a
					// category is given, else as a series label.
					return PlotSelection.Create(_plotDefinitionKey, new DataPointLabelSelection(_seriesKey, _categoryKey.Value, _type));
				}
				else
				{
					return PlotSelection.Create(_plotDefinitionKey, new SeriesLabelSelection(_seriesKey, _type));
				}
			}
			else
			{
				// Outside union mode, the Full and External types, and any pie plot, select labels
				// by type alone instead of by series.
				if (_type == SeriesLabelType.Full || _type == SeriesLabelType.External || _plotKind == PlotKind.Pie)
				{
					return PlotSelection.Create(_plotDefinitionKey, new SeriesLabelOfTypeSelection(_type));
				}
				else
				{
					return PlotSelection.Create(_plotDefinitionKey, new SeriesLabelSelection(_seriesKey, _type));
				}
			}
		}

		// Same definition, so the mode decides. A null result, which only the union builders
		// produce, yields a plot selection created with the definition key alone.
		var selection = ResolveLabelSelection(input);

		if (selection is not null)
		{
			return PlotSelection.Create(_plotDefinitionKey, selection);
		}

		return PlotSelection.Create(_plotDefinitionKey);
	}
}
