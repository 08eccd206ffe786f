/*
 * Turns interchange content-model data into the core table model. Per-cell static styles are
 * layered onto a table's style, and rule targets become filter objects. Row and column keys in the
 * input are first looked up in key-to-index dictionaries, then read from the data dimension
 * arrays, so each map must index into its matching array. Unknown option strings fall back to a
 * default instead of failing. Rule targets that cannot be resolved are dropped, and are reported
 * as warnings when a diagnostics list is supplied.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Filtering.TextFilters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Grunt.Interchange.V1.ContentModel;
using Grunt.Interchange.V1.ContentModel.Definitions;
using StringComparisonOperator = Dratanor.Oak.Core.Enums.StringComparisonOperator;
using NumberValueFilterOperator = Dratanor.Oak.Core.Enums.NumberValueFilterOperator;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
	{
	/// <summary>
	/// Folds every usable entry of staticStyles into the table's style and applies the result once
	/// at the end. An entry is skipped silently when its Cell is null or its key cannot be parsed.
	/// Each property that is set pushes one entry aimed at that single cell, and entries are pushed
	/// in list order, so a cell styled twice gets both pushes.
	/// </summary>
	private static TableObject ApplyStaticStyles(
		TableObject tableObject,
		IReadOnlyList<StaticCellStyle> staticStyles,
		Dictionary<string, int> rowKeyToIndex,
		Dictionary<string, int> colKeyToIndex,
		ImmutableArray<DataDimensionDefinition> dataRows,
		ImmutableArray<DataDimensionDefinition> dataColumns)
		{
		// The style is threaded through the loop by reassignment, because each With call returns
		// the style to keep using rather than changing this one.
		IStaticTableObjectStyle style = tableObject.Style;
		foreach (StaticCellStyle cellStyle in staticStyles)
			{
			if (cellStyle.Cell == null)
				continue;

			if (!TryParseCellKey(cellStyle.Cell, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns, out CellStructureKey cellKey))
				continue;

			// A one-element set, so every pushed entry below targets exactly this cell.
			ImmutableHashSet<CellStructureKey> cellKeySet = ImmutableHashSet.Create(cellKey);

			if (cellStyle.BackgroundColor != null)
				{
				// Background and alignment use a cell-level target, while font colour, size,
				// weight, style and underline use a text-in-cells target.
				var backgroundTarget = new SpecificCellsCustomizationTarget(cellKeySet);
				var color = ConvertColor(cellStyle.BackgroundColor);
				style = style.WithBackground(style.Background.Push(backgroundTarget, color));
				}

			if (cellStyle.FontColor != null)
				{
				var fontColorTarget = new TextInSpecificCellsCustomizationTarget(cellKeySet);
				var fontColor = ConvertColor(cellStyle.FontColor);
				// The cast keeps the loop variable's declared type. It throws InvalidCastException
				// if the returned style does not implement IStaticTableObjectStyle.
				style = (IStaticTableObjectStyle)style.WithFontColor(style.FontColor.Push(fontColorTarget, new ActualFontColorValue(fontColor)));
				}

			if (cellStyle.FontSize.HasValue)
				{
				var fontSizeTarget = new TextInSpecificCellsCustomizationTarget(cellKeySet);
				style = (IStaticTableObjectStyle)style.WithFontSize(style.FontSize.Push(fontSizeTarget, new ActualFontSizeValue(cellStyle.FontSize.Value)));
				}

			if (cellStyle.Bold.HasValue)
				{
				var boldTarget = new TextInSpecificCellsCustomizationTarget(cellKeySet);
				// An explicit false is not ignored: it pushes Normal weight for the cell. The same
				// holds for Italic below.
				var weight = cellStyle.Bold.Value
					? Library.Serializable.Typography.FontWeights.Bold
					: Library.Serializable.Typography.FontWeights.Normal;
				style = (IStaticTableObjectStyle)style.WithFontWeight(style.FontWeight.Push(boldTarget, new ActualFontWeightValue(weight)));
				}

			if (cellStyle.Italic.HasValue)
				{
				var italicTarget = new TextInSpecificCellsCustomizationTarget(cellKeySet);
				var fontStyle = cellStyle.Italic.Value
					? Library.Serializable.Typography.FontStyles.Italic
					: Library.Serializable.Typography.FontStyles.Normal;
				style = (IStaticTableObjectStyle)style.WithFontStyle(style.FontStyle.Push(italicTarget, new ActualFontStyleValue(fontStyle)));
				}

			if (cellStyle.Underline.HasValue)
				{
				var underlineTarget = new TextInSpecificCellsCustomizationTarget(cellKeySet);
				style = (IStaticTableObjectStyle)style.WithFontUnderline(style.FontUnderline.Push(underlineTarget, new ActualFontUnderlineValue(cellStyle.Underline.Value)));
				}

			if (cellStyle.HorizontalAlignment != null)
				{
				var horizontalTarget = new SpecificCellsCustomizationTarget(cellKeySet);
				// Unknown or unlisted strings map to Left here, whereas ParseHorizontalAlignment
				// maps them to Center.
				var horizontalAlignment = cellStyle.HorizontalAlignment switch
					{
					"left" => HorizontalAlignment.Left,
					"center" => HorizontalAlignment.Center,
					"right" => HorizontalAlignment.Right,
					"stretch" => HorizontalAlignment.Stretch,
					_ => HorizontalAlignment.Left,
					};
				style = style.WithHorizontalAlignment(style.HorizontalAlignment.Push(horizontalTarget, horizontalAlignment));
				}

			if (cellStyle.ParagraphSpacing.HasValue)
				{
				var paragraphSpacingTarget = new SpecificCellsCustomizationTarget(cellKeySet);
				style = style.WithParagraphSpacing(style.ParagraphSpacing.Push(paragraphSpacingTarget, new ActualParagraphSpacingValue(cellStyle.ParagraphSpacing.Value)));
				}
			}

		// The accumulated style is only attached here. If every entry was skipped, the table gets
		// back the style it already had.
		return tableObject.WithStaticStyle(style);
		}

	/// <summary>
	/// Any other string, including null (a null string matches the discard), gives Automatic.
	/// </summary>
	private static CalculationValueMode ParseCalculationValueMode(string value) => value switch
		{
		"absolute" => CalculationValueMode.Absolute,
		"relative" => CalculationValueMode.Relative,
		_ => CalculationValueMode.Automatic,
		};

	/// <summary>
	/// Resolves positional indices rather than key strings. An index that is absent or not below
	/// the array length leaves that side Automatic. For example, with three data columns, Column 2
	/// gives Manual(dataColumns[2].Key) and Column 3 gives Automatic.
	/// </summary>
	private static ValueSource ConvertValueSource(global::Grunt.Interchange.V1.ContentModel.Definitions.IconValueSource vs, ImmutableArray<DataDimensionDefinition> dataRows, ImmutableArray<DataDimensionDefinition> dataColumns)
		{
		var columnKey = vs.Column.HasValue && vs.Column.Value < dataColumns.Length
			? ModableValue<DataDimensionKey>.Manual(dataColumns[vs.Column.Value].Key)
			: ModableValue<DataDimensionKey>.Automatic();

		var rowKey = vs.Row.HasValue && vs.Row.Value < dataRows.Length
			? ModableValue<DataDimensionKey>.Manual(dataRows[vs.Row.Value].Key)
			: ModableValue<DataDimensionKey>.Automatic();
		return new ValueSource(columnKey, rowKey);
		}

	/// <summary>
	/// "center" has no arm of its own because the fallback already gives Center.
	/// </summary>
	private static HorizontalAlignment ParseHorizontalAlignment(string value) => value switch
		{
		"left" => HorizontalAlignment.Left,
		"right" => HorizontalAlignment.Right,
		"stretch" => HorizontalAlignment.Stretch,
		_ => HorizontalAlignment.Center,
		};

	/// <summary>
	/// "center" and any unknown value, including null, give Center.
	/// </summary>
	private static VerticalAlignment ParseVerticalAlignment(string value) => value switch
		{
		"top" => VerticalAlignment.Top,
		"bottom" => VerticalAlignment.Bottom,
		"stretch" => VerticalAlignment.Stretch,
		_ => VerticalAlignment.Center,
		};

	// ── Rule target conversion ──────────────────────────────────────

	private static ImmutableArray<IFilter> ConvertRuleTargets(IReadOnlyList<RuleTarget> targets, RuleConversionContext ctx)
		=> ConvertRuleTargets(
			targets, ctx.RowKeyToIndex, ctx.ColKeyToIndex, ctx.DataRows, ctx.DataColumns,
			ctx.TagNameToKey, ctx.RuleIndexToModifierKey, ctx.Diagnostics);

	/// <summary>
	/// Maps each target by its runtime type and keeps input order, leaving out targets that give no
	/// filter. A null or empty list gives an empty array. The optional maps and diagnostics let
	/// callers without tag or rule lookups use the same path.
	/// </summary>
	private static ImmutableArray<IFilter> ConvertRuleTargets(
		IReadOnlyList<RuleTarget> targets,
		Dictionary<string, int> rowKeyToIndex,
		Dictionary<string, int> colKeyToIndex,
		ImmutableArray<DataDimensionDefinition> dataRows,
		ImmutableArray<DataDimensionDefinition> dataColumns,
		Dictionary<string, TagKey>? tagNameToKey = null,
		Dictionary<int, ModifierKey>? ruleIndexToModifierKey = null,
		List<ConversionDiagnostic>? diagnostics = null)
		{
		if (targets == null || targets.Count == 0)
			return ImmutableArray<IFilter>.Empty;

		// The capacity is only a size hint. ToImmutable (unlike MoveToImmutable) still succeeds
		// when fewer items are added because some targets were dropped.
		var builder = ImmutableArray.CreateBuilder<IFilter>(targets.Count);

		foreach (RuleTarget target in targets)
			{
			// The TagTarget and RuleReferenceTarget arms are guarded. A tag name or rule index
			// that is missing from its map, or a map that is null, falls through to the discard
			// and yields null. For RuleReferenceTarget, only "producedBy" selects ProducedBy; any
			// other AppliesTo value gives SameAs.
			IFilter? filter = target switch
				{
				RowsTarget t => ConvertRowsTarget(t, rowKeyToIndex, dataRows),
				ColumnsTarget t => ConvertColumnsTarget(t, colKeyToIndex, dataColumns),
				AlternatingTarget t => AlternatingFilter.Default.WithMode(t.Mode == "columns" ? AlternationMode.Cols : AlternationMode.Rows),
				TagTarget t when tagNameToKey?.TryGetValue(t.Tag, out TagKey tagKey) == true => TagFilter.Create(tagKey),
				CellsTarget t => ConvertCellsTarget(t, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns),
				RowTypeTarget t => RowTypeFilter.Create(ParseDimensionType(t.DimensionType)),
				ColumnTypeTarget t => ColumnTypeFilter.Create(ParseDimensionType(t.DimensionType)),
				EmptyTarget t => ApplyValueSource(EmptyFilter.Default, t.ColumnKey, t.RowKey, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns),
				MatchTextTarget t => ConvertMatchTextTarget(t, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns),
				MatchNumberTarget t => ConvertMatchNumberTarget(t, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns),
				RuleReferenceTarget t when ruleIndexToModifierKey?.TryGetValue(t.RuleIndex, out ModifierKey modifierKey) == true =>
					ModifierFilter.Create(
						FilterKey.CreateUnique(),
						modifierKey,
						t.AppliesTo == "producedBy"
							? ContextApplicationSetting.ProducedBy
							: ContextApplicationSetting.SameAs),

				FirstParagraphTarget t => FirstParagraphCriteria.Default.WithNumber(t.Count),
				LastParagraphTarget t => LastParagraphCriteria.Default.WithNumber(t.Count),
				NegativeValueTarget t => ApplyValueSource(NumberValueFilter.DefaultNegative, t.ColumnKey, t.RowKey, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns),
				PositiveValueTarget t => ApplyValueSource(NumberValueFilter.DefaultPositive, t.ColumnKey, t.RowKey, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns),
				ZeroValueTarget t => ApplyValueSource(ZeroValueFilter.Default, t.ColumnKey, t.RowKey, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns),

				EmptyDimensionTarget t => EmptyDimensionFilter.Create(t.Direction == "column" ? DimensionDirection.Column : DimensionDirection.Row),
				ListItemTarget t => ConvertListItemTarget(t),
				TextInParenthesisTarget => TextInParenthesisFilter.Default,
				FirstColumnTarget => FirstColumnFilter.Default,
				LastColumnTarget => LastColumnFilter.Default,
				FirstRowTarget => FirstRowFilter.Default,
				LastRowTarget => LastRowFilter.Default,
				GraphicsModeTarget => GraphicsModeFilter.Default,
				_ => null,
				};

			// With no diagnostics list, an unresolved target is dropped without any record.
			if (filter != null)
				builder.Add(filter);
			else
				diagnostics?.Add(new ConversionDiagnostic(
					DiagnosticSeverity.Warning,
					$"Rule target of type '{target.GetType().Name}' could not be resolved",
					nameof(ConvertRuleTargets)));
			}

		return builder.ToImmutable();
		}

	/// <summary>
	/// An unknown or missing operator becomes Equals, and an unknown context becomes Text.
	/// </summary>
	private static StringFilter ConvertMatchTextTarget(MatchTextTarget target, Dictionary<string, int> rowKeyToIndex, Dictionary<string, int> colKeyToIndex, ImmutableArray<DataDimensionDefinition> dataRows, ImmutableArray<DataDimensionDefinition> dataColumns)
		{
		var op = target.Operator switch
			{
			"contains" => StringComparisonOperator.Contains,
			"startsWith" => StringComparisonOperator.StartsWith,
			"endsWith" => StringComparisonOperator.EndsWith,
			"notEquals" => StringComparisonOperator.NotEqual,
			"notContains" => StringComparisonOperator.NotContains,
			"isBlank" => StringComparisonOperator.IsBlank,
			"isNotBlank" => StringComparisonOperator.IsNotBlank,
			_ => StringComparisonOperator.Equals
			};

		var ctx = target.Context switch
			{
			"dataType" => StringFilterContext.DataType,
			"paragraph" => StringFilterContext.Paragraph,
			"word" => StringFilterContext.Word,
			_ => StringFilterContext.Text
			};

		var filter = StringFilter.Default.WithOperator(op).WithContext(ctx);
		// A null or empty Comparand leaves the default filter's comparand in place instead of
		// setting an empty one.
		if (!string.IsNullOrEmpty(target.Comparand))
			filter = filter.WithComparand(target.Comparand);

		// When no key resolves, ApplyValueSource hands back this same StringFilter. Otherwise the
		// cast requires WithValueSource to return a StringFilter.
		return (StringFilter)ApplyValueSource(filter, target.ColumnKey, target.RowKey, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns);
		}

	/// <summary>
	/// Operator strings map as in the text case, and unknown values become Equals. There are no
	/// blank or contains operators for numbers.
	/// </summary>
	private static NumberValueFilter ConvertMatchNumberTarget(MatchNumberTarget target, Dictionary<string, int> rowKeyToIndex, Dictionary<string, int> colKeyToIndex, ImmutableArray<DataDimensionDefinition> dataRows, ImmutableArray<DataDimensionDefinition> dataColumns)
		{
		var op = target.Operator switch
			{
			"notEquals" => NumberValueFilterOperator.NotEquals,
			"greaterThan" => NumberValueFilterOperator.GreaterThan,
			"greaterThanOrEquals" => NumberValueFilterOperator.GreaterThanOrEquals,
			"lessThan" => NumberValueFilterOperator.LessThan,
			"lessThanOrEquals" => NumberValueFilterOperator.LessThanOrEquals,
			_ => NumberValueFilterOperator.Equals
			};

		// Only "dataType" selects DataType; any other value, including null, gives Value.
		var ctx = target.Context == "dataType"
			? NumberFilterContext.DataType
			: NumberFilterContext.Value;

		// Unlike the text case, the comparand is always applied, whatever its value.
		var filter = NumberValueFilter.DefaultValue
			.WithOperator(op)
			.WithComparand(target.Comparand)
			.WithContext(ctx);

		return (NumberValueFilter)ApplyValueSource(filter, target.ColumnKey, target.RowKey, rowKeyToIndex, colKeyToIndex, dataRows, dataColumns);
		}

	/// <summary>
	/// Attaches a value source built from column and row key strings, and only for filters
	/// implementing IValueMappedFilter; other filters come back unchanged. Each key must be in its
	/// map and give an index inside its dimension array, otherwise that key is ignored. For
	/// example, columnKey "c1" mapped to index 0 with rowKey "r9" absent sets only the column side
	/// to Manual(dataColumns[0].Key).
	/// </summary>
	private static IFilter ApplyValueSource(IFilter filter, string? columnKey, string? rowKey, Dictionary<string, int> rowKeyToIndex, Dictionary<string, int> colKeyToIndex, ImmutableArray<DataDimensionDefinition> dataRows, ImmutableArray<DataDimensionDefinition> dataColumns)
		{
		if (filter is not IValueMappedFilter valueMapped)
			return filter;

		if (columnKey == null && rowKey == null)
			return filter;

		// Starts from Empty, so a side whose key does not resolve keeps Empty's value for that
		// side.
		ValueSource valueSource = ValueSource.Empty;
		bool hasValue = false;

		if (columnKey != null && colKeyToIndex.TryGetValue(columnKey, out int colIdx) && colIdx >= 0 && colIdx < dataColumns.Length)
			{
			valueSource = valueSource.WithColumnKey(ModableValue<DataDimensionKey>.Manual(dataColumns[colIdx].Key));
			hasValue = true;
			}

		if (rowKey != null && rowKeyToIndex.TryGetValue(rowKey, out int rowIdx) && rowIdx >= 0 && rowIdx < dataRows.Length)
			{
			valueSource = valueSource.WithRowKey(ModableValue<DataDimensionKey>.Manual(dataRows[rowIdx].Key));
			hasValue = true;
			}

		// If neither key resolved, the original filter is returned untouched, and any value source
		// it already had is kept.
		return hasValue ? valueMapped.WithValueSource(valueSource) : filter;
		}
	}
