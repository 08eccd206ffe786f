/*
 * Converts in-memory filters, text-customization targets, alignment, border and icon-rule settings
 * into interchange objects. ExportRuleTargets sends each filter to a per-type helper. Helpers that
 * depend on structure translate row, column, cell and tag keys into strings through the maps
 * carried in RuleExportContext, and drop any key that has no mapping. Filters that are unsupported
 * or cannot be resolved yield null and are skipped, and an empty result list becomes null.
 * ExportIconConditionalRule combines these targets with exported icon conditions to build one
 * rule.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Filtering.TextFilters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.DocumentModel;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Exports the ContentModel (structure, definitions, styles, rules) of a document into interchange format.
/// </summary>
public sealed partial class ContentModelExporter
{
	/// <summary>
	/// Target types listed here match as follows: the all-cells target matches every cell; the
	/// specific-cells, columns and rows targets test the cell key, its column key or its row key
	/// for membership. Any other target type matches nothing.
	/// </summary>
	private static bool TargetMatchesCellText( IStaticCustomizationTarget target, CellStructureKey cellKey )
	{
		return target switch
		{
			TextInAllCellsCustomizationTarget => true,
			TextInSpecificCellsCustomizationTarget t => t.CellKeys.Contains( cellKey ),
			TextInColumnsCustomizationTarget t => t.ColumnKeys.Contains( cellKey.ColumnKey ),
			TextInRowsCustomizationTarget t => t.RowKeys.Contains( cellKey.RowKey ),
			_ => false
		};
	}

	/// <summary>
	/// Values other than the four listed fall back to "left", so an unknown alignment still exports
	/// as a valid string.
	/// </summary>
	private static string ExportHorizontalAlignment( HorizontalAlignment alignment )
	{
		return alignment switch
		{
			HorizontalAlignment.Left => "left",
			HorizontalAlignment.Center => "center",
			HorizontalAlignment.Right => "right",
			HorizontalAlignment.Stretch => "stretch",
			_ => "left"
		};
	}

	/// <summary>
	/// A missing style exports as a null edge rather than a default edge, so "no border" stays
	/// distinct from a zero-thickness border.
	/// </summary>
	private static StaticBorderEdge? ExportStaticBorderEdge( StaticBorderStyle? style )
	{
		if ( style == null )
			return null;

		return new StaticBorderEdge
		{
			Color = ExportColor( style.ColorPointer ),
			Thickness = style.Thickness,
			LineStyle = MapBorderLineStyle( style.LineStyle )
		};
	}

	/// <summary>Checks whether a filter instance is exportable.</summary>
	public static bool CanExportFilter( IFilter filter )
	{
		// This set names the same 22 filter types that the switch in ExportRuleTargets handles,
		// and the two must be kept in step. A true result only means the type is recognised: a
		// filter can still export to nothing if its keys are not in the maps.
		return filter is AlternatingFilter or
		                ColumnsFilter or
		                ColumnTypeFilter or
		                EmptyFilter or
		                ModifierFilter or
		                NumberValueFilter or
		                RowsFilter or
		                RowTypeFilter or
		                SpecificCellsFilter or
		                StringFilter or
		                TagFilter or
		                FirstParagraphCriteria or
		                LastParagraphCriteria or
		                ZeroValueFilter or
		                EmptyDimensionFilter or
		                ListItemFilter or
		                TextInParenthesisFilter or
		                FirstColumnFilter or
		                LastColumnFilter or
		                FirstRowFilter or
		                LastRowFilter or
		                GraphicsModeFilter;
	}

	/// <summary>
	/// Returns null for a default or empty array as well as when every filter is dropped, so
	/// callers see a single "no targets" value.
	/// </summary>
	private static List<RuleTarget>? ExportRuleTargets( ImmutableArray<IFilter> filters, RuleExportContext ctx )
	{
		if ( filters.IsDefaultOrEmpty )
			return null;

		// The list capacity is the filter count, an upper bound, because filters can only be
		// dropped and never multiplied.
		var targets = new List<RuleTarget>( filters.Length );

		foreach ( var filter in filters )
		{
			// Dispatches on the concrete filter type. ModifierFilter becomes a reference to
			// another rule's export index and yields null if that modifier was not indexed.
			// AppliesTo is set only for ProducedBy and is otherwise left null. Alternation modes
			// and list-level operators outside the listed values fall back to "rows" and
			// "greaterThanOrEqual".
			RuleTarget? target = filter switch
			{
				RowsFilter f => ExportRowsTarget( f, ctx.RowKeyMap ),
				ColumnsFilter f => ExportColumnsTarget( f, ctx.ColKeyMap ),
				AlternatingFilter f => new AlternatingTarget
				{
					Mode = f.Mode switch
					{
						AlternationMode.Rows => "rows",
						AlternationMode.Cols => "columns",
						_ => "rows"
					}
				},
				TagFilter f => ExportTagTarget( f, ctx.TagKeyMap ),
				SpecificCellsFilter f => ExportCellsTarget( f, ctx.RowKeyMap, ctx.ColKeyMap ),
				RowTypeFilter f => new RowTypeTarget
				{
					DimensionType = MapDimensionType( f.DimensionType )
				},
				ColumnTypeFilter f => new ColumnTypeTarget
				{
					DimensionType = MapDimensionType( f.DimensionType )
				},
				EmptyFilter f => ExportEmptyTarget( f, ctx.RowKeyMap, ctx.ColKeyMap ),
				StringFilter f => ExportMatchTextTarget( f, ctx.RowKeyMap, ctx.ColKeyMap ),
				NumberValueFilter f => ExportMatchNumberTarget( f, ctx.RowKeyMap, ctx.ColKeyMap ),
				ModifierFilter f => ctx.ModifierKeyToIndex.TryGetValue( f.ModifierKey, out var idx )
					? new RuleReferenceTarget
					{
						RuleIndex = idx,
						AppliesTo = f.AppliesTo == ContextApplicationSetting.ProducedBy ? "producedBy" : null
					}
					: null,
				FirstParagraphCriteria f => new FirstParagraphTarget
				{
					Count = f.Number
				},
				LastParagraphCriteria f => new LastParagraphTarget
				{
					Count = f.Number
				},
				ZeroValueFilter f => ExportZeroValueTarget( f, ctx.RowKeyMap, ctx.ColKeyMap ),
				EmptyDimensionFilter f => new EmptyDimensionTarget
				{
					Direction = f.DimensionDirection
					            == Dratanor.Oak.Core.Tables.DimensionDirection.Column
						? "column"
						: "row"
				},
				ListItemFilter f => new ListItemTarget
				{
					Level = f.Level,
					Operator = f.Operation switch
					{
						LevelComparisonOperation.LessThan => "lessThan",
						LevelComparisonOperation.LessThanOrEqual => "lessThanOrEqual",
						LevelComparisonOperation.Equal => "equal",
						LevelComparisonOperation.GreaterThan => "greaterThan",
						LevelComparisonOperation.GreaterThanOrEqual => "greaterThanOrEqual",
						_ => "greaterThanOrEqual"
					}
				},
				TextInParenthesisFilter => new TextInParenthesisTarget(),
				FirstColumnFilter => new FirstColumnTarget(),
				LastColumnFilter => new LastColumnTarget(),
				FirstRowFilter => new FirstRowTarget(),
				LastRowFilter => new LastRowTarget(),
				GraphicsModeFilter => new GraphicsModeTarget(),
				_ => null
			};

			// Null targets come from unsupported types or unresolved keys and are dropped
			// silently. For example, three filters where a TagFilter's key is missing from
			// TagKeyMap export as two targets.
			if ( target != null )
				targets.Add( target );
		}

		return targets.Count > 0 ? targets : null;
	}

	/// <summary>
	/// Operators outside the listed values fall back to "equals", and contexts outside the listed
	/// values fall back to null. An empty comparand is written as null, so an empty string and a
	/// missing comparand export the same way.
	/// </summary>
	private static MatchTextTarget ExportMatchTextTarget(
		StringFilter str,
		Dictionary<StructureDimensionKey, string> rowKeyMap,
		Dictionary<StructureDimensionKey, string> colKeyMap )
	{
		var op = str.Operator switch
		{
			Dratanor.Oak.Core.Enums.StringComparisonOperator.Equals => "equals",
			Dratanor.Oak.Core.Enums.StringComparisonOperator.Contains => "contains",
			Dratanor.Oak.Core.Enums.StringComparisonOperator.StartsWith => "startsWith",
			Dratanor.Oak.Core.Enums.StringComparisonOperator.EndsWith => "endsWith",
			Dratanor.Oak.Core.Enums.StringComparisonOperator.NotEqual => "notEquals",
			Dratanor.Oak.Core.Enums.StringComparisonOperator.NotContains => "notContains",
			Dratanor.Oak.Core.Enums.StringComparisonOperator.IsBlank => "isBlank",
			Dratanor.Oak.Core.Enums.StringComparisonOperator.IsNotBlank => "isNotBlank",
			_ => "equals"
		};

		var context = str.Context switch
		{
			Dratanor.Oak.Core.Filtering.Filters.StringFilterContext.DataType => "dataType",
			Dratanor.Oak.Core.Filtering.Filters.StringFilterContext.Paragraph => "paragraph",
			Dratanor.Oak.Core.Filtering.Filters.StringFilterContext.Word => "word",
			_ => null
		};

		// Either key may be null when the value source is not in manual mode or its key has no
		// mapping.
		var (columnKey, rowKey) = ExportValueSourceKeys( str.ValueSource, rowKeyMap, colKeyMap );

		return new MatchTextTarget
		{
			Operator = op,
			Comparand = string.IsNullOrEmpty( str.Comparand ) ? null : str.Comparand,
			Context = context,
			ColumnKey = columnKey,
			RowKey = rowKey
		};
	}

	/// <summary>
	/// Same shape as the text variant, but only the DataType context has a string form. The numeric
	/// comparand is copied as is.
	/// </summary>
	private static MatchNumberTarget ExportMatchNumberTarget(
		NumberValueFilter num,
		Dictionary<StructureDimensionKey, string> rowKeyMap,
		Dictionary<StructureDimensionKey, string> colKeyMap )
	{
		var op = num.Operator switch
		{
			Dratanor.Oak.Core.Enums.NumberValueFilterOperator.Equals => "equals",
			Dratanor.Oak.Core.Enums.NumberValueFilterOperator.NotEquals => "notEquals",
			Dratanor.Oak.Core.Enums.NumberValueFilterOperator.GreaterThan => "greaterThan",
			Dratanor.Oak.Core.Enums.NumberValueFilterOperator.GreaterThanOrEquals => "greaterThanOrEquals",
			Dratanor.Oak.Core.Enums.NumberValueFilterOperator.LessThan => "lessThan",
			Dratanor.Oak.Core.Enums.NumberValueFilterOperator.LessThanOrEquals => "lessThanOrEquals",
			_ => "equals"
		};

		var context = num.Context switch
		{
			Dratanor.Oak.Core.Filtering.Filters.NumberFilterContext.DataType => "dataType",
			_ => null
		};

		var (columnKey, rowKey) = ExportValueSourceKeys( num.ValueSource, rowKeyMap, colKeyMap );

		return new MatchNumberTarget
		{
			Operator = op,
			Comparand = num.Comparand,
			Context = context,
			ColumnKey = columnKey,
			RowKey = rowKey
		};
	}

	/// <summary>
	/// Carries only the value-source keys; the emptiness test itself needs no parameters in the
	/// interchange form.
	/// </summary>
	private static EmptyTarget ExportEmptyTarget(
		EmptyFilter filter,
		Dictionary<StructureDimensionKey, string> rowKeyMap,
		Dictionary<StructureDimensionKey, string> colKeyMap )
	{
		var (columnKey, rowKey) = ExportValueSourceKeys( filter.ValueSource, rowKeyMap, colKeyMap );

		return new EmptyTarget
		{
			ColumnKey = columnKey,
			RowKey = rowKey
		};
	}

	/// <summary>
	/// Like the empty target, the only data here is which column and row key the value is read
	/// from.
	/// </summary>
	private static ZeroValueTarget ExportZeroValueTarget(
		ZeroValueFilter filter,
		Dictionary<StructureDimensionKey, string> rowKeyMap,
		Dictionary<StructureDimensionKey, string> colKeyMap )
	{
		var (columnKey, rowKey) = ExportValueSourceKeys( filter.ValueSource, rowKeyMap, colKeyMap );

		return new ZeroValueTarget
		{
			ColumnKey = columnKey,
			RowKey = rowKey
		};
	}

	/// <summary>
	/// Resolves a value source's column and row settings to exported key strings. Only a setting in
	/// Manual mode is considered: its value is turned into a structure key with
	/// GenerateDeterministicStructureKey and then looked up in the matching map. Any other mode, or
	/// a failed lookup, leaves that half of the pair null.
	/// </summary>
	private static (string? ColumnKey, string? RowKey) ExportValueSourceKeys(
		ValueSource valueSource,
		Dictionary<StructureDimensionKey, string> rowKeyMap,
		Dictionary<StructureDimensionKey, string> colKeyMap )
	{
		string? columnKey = null;
		string? rowKey = null;

		if ( valueSource.ColumnKey.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual )
		{
			var colStructKey = Structure.GenerateDeterministicStructureKey( valueSource.ColumnKey.Value );

			// When the lookup fails, TryGetValue sets columnKey to null, so an unmapped column
			// gives the same result as a non-manual one.
			colKeyMap.TryGetValue( colStructKey, out columnKey );
		}

		if ( valueSource.RowKey.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual )
		{
			var rowStructKey = Structure.GenerateDeterministicStructureKey( valueSource.RowKey.Value );
			rowKeyMap.TryGetValue( rowStructKey, out rowKey );
		}

		return (columnKey, rowKey);
	}

	private static TagTarget? ExportTagTarget(
		TagFilter tagFilter,
		Dictionary<TagKey, string> tagKeyMap )
	{
		// An unknown tag yields null, and ExportRuleTargets then drops the whole target.
		if ( !tagKeyMap.TryGetValue( tagFilter.TagKey, out var tagString ) )
			return null;

		return new TagTarget
		{
			Tag = tagString
		};
	}

	private static RowsTarget? ExportRowsTarget(
		RowsFilter filter,
		Dictionary<StructureDimensionKey, string> rowKeyMap )
	{
		// Keys without a mapping are skipped one by one. A filter on three rows of which only one
		// is mapped exports a one-key target. If no key is mapped, the method returns null and the
		// target is dropped.
		var keys = new List<string>();

		foreach ( var key in filter.DimensionKeys )
		{
			var resolved = key;

			if ( rowKeyMap.TryGetValue( resolved, out var keyString ) )
				keys.Add( keyString );
		}

		return keys.Count > 0
			? new RowsTarget { Keys = keys }
			: null;
	}

	private static ColumnsTarget? ExportColumnsTarget(
		ColumnsFilter filter,
		Dictionary<StructureDimensionKey, string> colKeyMap )
	{
		// Mirrors ExportRowsTarget but resolves through the column map.
		var keys = new List<string>();

		foreach ( var key in filter.DimensionKeys )
		{
			var resolved = key;

			if ( colKeyMap.TryGetValue( resolved, out var keyString ) )
				keys.Add( keyString );
		}

		return keys.Count > 0
			? new ColumnsTarget { Keys = keys }
			: null;
	}

	/// <summary>
	/// A cell is kept only when both its column and its row resolve, and it is written as a
	/// [column, row] pair. Unlike the rows and columns exporters, this method returns a target even
	/// when Cells ends up empty.
	/// </summary>
	private static CellsTarget? ExportCellsTarget(
		SpecificCellsFilter filter,
		Dictionary<StructureDimensionKey, string> rowKeyMap,
		Dictionary<StructureDimensionKey, string> colKeyMap )
	{
		var cells = new List<string[]>();

		foreach ( var cellKey in filter.CellKeys )
		{
			var resolvedCellKey = cellKey;

			if ( colKeyMap.TryGetValue( resolvedCellKey.ColumnKey, out var colString )
			     && rowKeyMap.TryGetValue( resolvedCellKey.RowKey, out var rowString ) )
				cells.Add( new[]
				{
					colString,
					rowString
				} );
		}

		return new CellsTarget
		{
			Cells = cells
		};
	}

	/// <summary>
	/// Builds an icon rule from the modifier's domains, include and exclude targets, conditions,
	/// value source, size, margin and placement. For width and height, Inherit exports neither
	/// value nor mode. Absolute exports only the value, and other modes export both. For example,
	/// an absolute width of 12 gives Width 12 and WidthMode null.
	/// </summary>
	private static IconConditionalRule ExportIconConditionalRule( IconModifier icon, RuleExportContext ctx )
	{
		var modifierCore = icon.ModifierCore;

		return new IconConditionalRule
		{
			FilterDomains = ExportMode( modifierCore.ActiveDomains! ),
			Include = ExportRuleTargets( modifierCore.Include, ctx ),
			Exclude = ExportRuleTargets( modifierCore.Exclude, ctx ),
			Conditions = ExportIconConditions( icon.CalculatedValue ),
			ValueSource = ExportValueSource( icon.ValueSource, ctx.Structure ),
			Width = icon.Width.Mode == Dratanor.Dynamic.Settings.SizeSettingMode.Inherit
				? null
				: icon.Width.Value,
			WidthMode = icon.Width.Mode != Dratanor.Dynamic.Settings.SizeSettingMode.Inherit
			            && icon.Width.Mode != Dratanor.Dynamic.Settings.SizeSettingMode.Absolute
				? MapSizeMode( icon.Width.Mode )
				: null,
			Height = icon.Height.Mode == Dratanor.Dynamic.Settings.SizeSettingMode.Inherit
				? null
				: icon.Height.Value,
			HeightMode = icon.Height.Mode != Dratanor.Dynamic.Settings.SizeSettingMode.Inherit
			             && icon.Height.Mode != Dratanor.Dynamic.Settings.SizeSettingMode.Absolute
				? MapSizeMode( icon.Height.Mode )
				: null,
			Margin = ExportIconMargin( icon.Margin ),
			Placement = ExportIconPlacement( icon.LayoutPlacementSettings ),
		};
	}

	/// <summary>
	/// Each condition becomes one entry, in order, even if neither its icon nor its color can be
	/// exported.
	/// </summary>
	private static List<IconCondition>? ExportIconConditions(
		CalculatedValue<CalculatedValueIconContainer> calculatedValue )
	{
		if ( calculatedValue.Conditions.IsDefaultOrEmpty )
			return null;

		var conditions = new List<IconCondition>( calculatedValue.Conditions.Length );

		foreach ( var condition in calculatedValue.Conditions )
		{
			// The icon is referenced by its index in IconRepository, and only when the key is set
			// manually and the repository knows it. Otherwise Icon is null. Color is likewise
			// exported only when it is set manually.
			var conditionItem = new IconCondition
			{
				Criteria = ExportCriteria( condition.Criteria ),
				Icon = condition.Value.IconKey is { Mode: Dratanor.Dynamic.Settings.SettingMode.Manual } ikp
				       && IconRepository.Instance.TryGetIndex( ikp.Value, out var index )
					? new IconReference
					{
						Index = index
					}
					: null,
				Color = condition.Value.Color.Mode == Dratanor.Dynamic.Settings.SettingMode.Manual
					? ExportColor( condition.Value.Color.Value )
					: null
			};

			conditions.Add( conditionItem );
		}

		return conditions.Count > 0 ? conditions : null;
	}
}
