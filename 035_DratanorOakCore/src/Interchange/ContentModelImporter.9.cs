/*
 * Turns interchange content-model definitions into Oak filters and modifiers: list-item, row,
 * column and cell targets become filters, and icon-conditional and shape rules become IconModifier
 * and ShapeModifier values. The target converters resolve string keys through key-to-index
 * dictionaries into the data row and column definitions, then turn each data key into a structure
 * key with Structure.GenerateDeterministicStructureKey. Keys that cannot be resolved are skipped
 * without error. The rule converters build include and exclude filters through ConvertRuleTargets,
 * start from the modifier's Default and chain immutable With* calls only for settings present in
 * the source. String options are matched exactly, and unknown values fall back to a fixed default.
 */
using Dratanor.Dynamic.Settings;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Calculations;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Filtering.Filters;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Grunt.Interchange.V1.ContentModel.Definitions;
using Dratanor.Elements.Primitives;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
{
    private static IFilter ConvertListItemTarget(ListItemTarget target)
    {
        // Any unmatched operator string, including null and "greaterThanOrEqual", falls to the
        // discard arm and becomes GreaterThanOrEqual. For example, Operator "lessThan" with Level
        // 2 yields a ListItemFilter on level 2 with LessThan.
        LevelComparisonOperation converted = target.Operator switch
        {
            "lessThan" => LevelComparisonOperation.LessThan,
            "lessThanOrEqual" => LevelComparisonOperation.LessThanOrEqual,
            "equal" => LevelComparisonOperation.Equal,
            "greaterThan" => LevelComparisonOperation.GreaterThan,
            _ => LevelComparisonOperation.GreaterThanOrEqual,
        };
        return new ListItemFilter(FilterCore.Default, target.Level, converted);
    }

    /// <summary>
    /// Returns null rather than an empty filter when no key resolves, so the caller gets no rows
    /// filter at all in that case. Keys whose generated structure keys compare equal collapse into
    /// one entry in the immutable hash set.
    /// </summary>
    private static RowsFilter? ConvertRowsTarget(
        RowsTarget target,
        Dictionary<string, int> rowKeyToIndex,
        ImmutableArray<DataDimensionDefinition> dataRows)
    {
        var keys = new List<StructureDimensionKey>();
        foreach (string keyStr in target.Keys)
        {
            // A key counts only if the dictionary knows it and its index lies inside dataRows.
            // With three data rows, a key mapped to index 3 is dropped.
            if (rowKeyToIndex.TryGetValue(keyStr, out int idx) && idx >= 0 && idx < dataRows.Length)
            {
                // The filter stores the structure key derived from the data row's key, not the
                // data key or the index.
                keys.Add(Structure.GenerateDeterministicStructureKey(dataRows[idx].Key));
            }
        }

        if (keys.Count <= 0)
        {
            return null;
        }
        return RowsFilter.Create(FilterKey.CreateUnique(),
            System.Collections.Immutable.ImmutableHashSet.ToImmutableHashSet(keys));
    }

    /// <summary>
    /// Mirrors ConvertRowsTarget for columns: unresolved or out-of-range keys are skipped, and null
    /// is returned when none remain.
    /// </summary>
    private static ColumnsFilter? ConvertColumnsTarget(
        ColumnsTarget target,
        Dictionary<string, int> colKeyToIndex,
        ImmutableArray<DataDimensionDefinition> dataColumns)
    {
        var keys = new List<StructureDimensionKey>();
        foreach (string keyStr in target.Keys)
        {
            if (colKeyToIndex.TryGetValue(keyStr, out int idx) && idx >= 0 && idx < dataColumns.Length)
            {
                keys.Add(Structure.GenerateDeterministicStructureKey(dataColumns[idx].Key));
            }
        }

        if (keys.Count <= 0)
        {
            return null;
        }
        return ColumnsFilter.Create(FilterKey.CreateUnique(),
            System.Collections.Immutable.ImmutableHashSet.ToImmutableHashSet(keys));
    }

    /// <summary>
    /// Each entry in target.Cells is read as column key first and row key second. An entry is
    /// dropped if it has fewer than two elements, if either key is unknown, or if either index is
    /// out of range. Elements past the second are ignored. Unlike the row and column converters,
    /// this one never returns null: if every entry is dropped, the filter holds an empty set.
    /// </summary>
    private static SpecificCellsFilter? ConvertCellsTarget(
        CellsTarget target,
        Dictionary<string, int> rowKeyToIndex,
        Dictionary<string, int> colKeyToIndex,
        ImmutableArray<DataDimensionDefinition> dataRows,
        ImmutableArray<DataDimensionDefinition> dataColumns)
    {
        var cellKeys = new List<CellStructureKey>();
        foreach (string[] cell in target.Cells)
        {
            if (cell.Length < 2)
            {
                continue;
            }

            // The order matters here: for ["c1", "r2"], "c1" is looked up in the column map and
            // "r2" in the row map. Swapping the two would look each key up in the wrong
            // dictionary.
            if (!colKeyToIndex.TryGetValue(cell[0], out int colIdx)
                || !rowKeyToIndex.TryGetValue(cell[1], out int rowIdx))
            {
                continue;
            }

            if (colIdx < 0 || colIdx >= dataColumns.Length || rowIdx < 0 || rowIdx >= dataRows.Length)
            {
                continue;
            }

            StructureDimensionKey colStructKey = Structure.GenerateDeterministicStructureKey(dataColumns[colIdx].Key);
            StructureDimensionKey rowStructKey = Structure.GenerateDeterministicStructureKey(dataRows[rowIdx].Key);
            // Each CellStructureKey pairs the column structure key with the row structure key, in
            // that order.
            cellKeys.Add(new CellStructureKey(colStructKey, rowStructKey));
        }

        return SpecificCellsFilter.Create(FilterKey.CreateUnique(),
            System.Collections.Immutable.ImmutableHashSet.ToImmutableHashSet(cellKeys));
    }

    /// <summary>
    /// Builds the ModifierCore first, using include and exclude filters from the rule and
    /// FilterDomain.Cells as the fallback passed to ParseMode. It then layers each optional setting
    /// onto IconModifier.Default and attaches the core last.
    /// </summary>
    private static IconModifier ConvertIconConditionalRule(
        IconConditionalRule rule,
        RuleConversionContext ctx)
    {
        var includeFilters = ConvertRuleTargets(rule.Include, ctx);
        var excludeFilters = ConvertRuleTargets(rule.Exclude, ctx);
        var modifierCore = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            ParseMode(rule.FilterDomains, FilterDomain.Cells),
            includeFilters,
            excludeFilters);

        var modifier = IconModifier.Default;

        // When Conditions is null or empty, the default modifier's calculated value is left
        // untouched.
        if (rule.Conditions is { Count: > 0 })
        {
            // Conditions keep their source order, and each one gets a fresh unique condition key.
            var calcBuilder = ImmutableArray.CreateBuilder<CalculatedValueCondition<CalculatedValueIconContainer>>(rule.Conditions.Count);
            foreach (var cond in rule.Conditions)
            {
                ICalculatedValueCriteria criteria = ConvertCriteria(cond.Criteria);

                // A condition without an icon inherits a default IconKey, and one without a color
                // inherits a NoneColorPointer. Both are still wrapped in a container, so every
                // condition yields exactly one CalculatedValueCondition.
                ModableValue<IconKey> iconValue = cond.Icon is not null
                    ? ModableValue<IconKey>.Manual(IconKey.FromIndex(cond.Icon.Index))
                    : ModableValue<IconKey>.Inherit(default);

                ModableValue<IColorPointer> colorValue = cond.Color is not null
                    ? ModableValue<IColorPointer>.Manual(ConvertColor(cond.Color))
                    : ModableValue<IColorPointer>.Inherit(new NoneColorPointer());

                var container = new CalculatedValueIconContainer(iconValue, colorValue);
                calcBuilder.Add(CalculatedValueCondition<CalculatedValueIconContainer>.Create(
                    CalculatedValueConditionKey.CreateUnique(), container, criteria));
            }

            modifier = modifier.WithCalculatedValue(new CalculatedValue<CalculatedValueIconContainer>(
                calcBuilder.ToImmutable()));
        }

        if (rule.ValueSource is not null)
        {
            // The column index is used only when it is present and below DataColumns.Length.
            // Otherwise the source falls back to Automatic. With four data columns, Column 1
            // selects that column's key, while Column 4 or a null Column gives Automatic. The row
            // source below follows the same rule against DataRows.
            ModableValue<DataDimensionKey> colSource = rule.ValueSource.Column is not null
                && rule.ValueSource.Column < ctx.DataColumns.Length
                    ? ModableValue<DataDimensionKey>.Manual(
                        ctx.DataColumns[rule.ValueSource.Column.Value].Key)
                    : ModableValue<DataDimensionKey>.Automatic();

            ModableValue<DataDimensionKey> rowSource = rule.ValueSource.Row is not null
                && rule.ValueSource.Row < ctx.DataRows.Length
                    ? ModableValue<DataDimensionKey>.Manual(
                        ctx.DataRows[rule.ValueSource.Row.Value].Key)
                    : ModableValue<DataDimensionKey>.Automatic();

            // The value source is replaced only when the rule carries one. Either side can still
            // be Automatic.
            modifier = modifier.WithValueSource(new ValueSource(colSource, rowSource));
        }

        if (rule.Width is not null)
        {
            // Width and height each parse their own mode, so a rule can pair one sizing mode for
            // width with another for height.
            var sizeMode = ParseSizeMode(rule.WidthMode);
            modifier = modifier.WithWidth(
                ModableValue<double, SizeSettingMode>.Create(rule.Width.Value, sizeMode));
        }

        if (rule.Height is not null)
        {
            var sizeMode = ParseSizeMode(rule.HeightMode);
            modifier = modifier.WithHeight(
                ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, sizeMode));
        }

        if (rule.Margin is not null)
        {
            // Thickness takes its arguments as left, top, right, bottom, which is not the order of
            // the interchange margin's field names.
            var thickness = new Thickness(
                rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom);
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(thickness));
        }

        if (rule.Placement is not null)
        {
            var layoutPlacement = ConvertIconPlacement(rule.Placement);
            modifier = modifier.WithLayoutPlacementSettings(layoutPlacement);
        }

        // The core is attached after all other With* calls, and the result is cast back to
        // IconModifier.
        return (IconModifier)modifier.WithModifierCore(modifierCore);
    }

    /// <summary>
    /// Chooses the criteria by the runtime type of the source. A null criteria, or any type other
    /// than NumberCriteria and StringCriteria, yields the shared CalculatedValueCriteriaEverything
    /// instance.
    /// </summary>
    private static ICalculatedValueCriteria ConvertCriteria(Criteria criteria)
    {
        if (criteria is NumberCriteria nc)
        {
            // An unknown number operator becomes Equals. For example, "greaterThan" with Value 10
            // yields a number criteria of GreaterThan 10.
            NumberValueFilterOperator op = nc.Operator switch
            {
                "equals" => NumberValueFilterOperator.Equals,
                "notEquals" => NumberValueFilterOperator.NotEquals,
                "greaterThan" => NumberValueFilterOperator.GreaterThan,
                "greaterThanOrEquals" => NumberValueFilterOperator.GreaterThanOrEquals,
                "lessThan" => NumberValueFilterOperator.LessThan,
                "lessThanOrEquals" => NumberValueFilterOperator.LessThanOrEquals,
                _ => NumberValueFilterOperator.Equals,
            };
            return new CalculatedValueCriteriaNumber(op, nc.Value);
        }

        if (criteria is StringCriteria sc)
        {
            // An unknown string operator also becomes Equals. Note that the source spelling
            // "notEquals" maps to StringComparisonOperator.NotEqual.
            StringComparisonOperator op = sc.Operator switch
            {
                "equals" => StringComparisonOperator.Equals,
                "contains" => StringComparisonOperator.Contains,
                "startsWith" => StringComparisonOperator.StartsWith,
                "endsWith" => StringComparisonOperator.EndsWith,
                "notEquals" => StringComparisonOperator.NotEqual,
                "notContains" => StringComparisonOperator.NotContains,
                "isBlank" => StringComparisonOperator.IsBlank,
                "isNotBlank" => StringComparisonOperator.IsNotBlank,
                _ => StringComparisonOperator.Equals,
            };
            // A null Text is passed on as an empty string, so the criteria always receives a
            // non-null string, including for isBlank and isNotBlank.
            return new CalculatedValueCriteriaString(op, sc.Text ?? string.Empty);
        }

        return CalculatedValueCriteriaEverything.Instance;
    }

    /// <summary>
    /// Maps a position name to a horizontal and vertical pair, then picks a constructor by Mode. An
    /// unknown position gives Left/Middle, the same result as "middleLeft". The edge variants cover
    /// the top and bottom rows and the left and right of the middle row.
    /// </summary>
    private static LayoutPlacementSettings ConvertIconPlacement(IconPlacement placement)
    {
        (AdornerHorizontalPosition horizontal, AdornerVerticalPosition vertical) = placement.Position switch
        {
            "topLeftEdge" => (AdornerHorizontalPosition.LeftEdge, AdornerVerticalPosition.TopEdge),
            "topEdgeCenter" => (AdornerHorizontalPosition.Center, AdornerVerticalPosition.TopEdge),
            "topRightEdge" => (AdornerHorizontalPosition.RightEdge, AdornerVerticalPosition.TopEdge),
            "topLeft" => (AdornerHorizontalPosition.Left, AdornerVerticalPosition.Top),
            "topCenter" => (AdornerHorizontalPosition.Center, AdornerVerticalPosition.Top),
            "topRight" => (AdornerHorizontalPosition.Right, AdornerVerticalPosition.Top),
            "middleLeftEdge" => (AdornerHorizontalPosition.LeftEdge, AdornerVerticalPosition.Middle),
            "middleLeft" => (AdornerHorizontalPosition.Left, AdornerVerticalPosition.Middle),
            "middleCenter" => (AdornerHorizontalPosition.Center, AdornerVerticalPosition.Middle),
            "middleRight" => (AdornerHorizontalPosition.Right, AdornerVerticalPosition.Middle),
            "middleRightEdge" => (AdornerHorizontalPosition.RightEdge, AdornerVerticalPosition.Middle),
            "bottomLeft" => (AdornerHorizontalPosition.Left, AdornerVerticalPosition.Bottom),
            "bottomCenter" => (AdornerHorizontalPosition.Center, AdornerVerticalPosition.Bottom),
            "bottomRight" => (AdornerHorizontalPosition.Right, AdornerVerticalPosition.Bottom),
            "bottomLeftEdge" => (AdornerHorizontalPosition.LeftEdge, AdornerVerticalPosition.BottomEdge),
            "bottomEdgeCenter" => (AdornerHorizontalPosition.Center, AdornerVerticalPosition.BottomEdge),
            "bottomRightEdge" => (AdornerHorizontalPosition.RightEdge, AdornerVerticalPosition.BottomEdge),
            _ => (AdornerHorizontalPosition.Left, AdornerVerticalPosition.Middle),
        };

        // "iconOnly" and any unknown mode use the two-argument constructor. "iconAndText" and
        // "adorner" both pass true first, then differ in the three trailing flags: true, false,
        // false against false, true, true.
        return placement.Mode switch
        {
            "iconOnly" => new LayoutPlacementSettings(horizontal, vertical),
            "iconAndText" => new LayoutPlacementSettings(true, horizontal, vertical,
                true, false, false),
            "adorner" => new LayoutPlacementSettings(true, horizontal, vertical,
                false, true, true),
            _ => new LayoutPlacementSettings(horizontal, vertical),
        };
    }

    /// <summary>
    /// Follows the same pattern as ConvertIconConditionalRule: the core is built from the rule's
    /// targets, each present setting is applied to ShapeModifier.Default, and the core is attached
    /// last before the cast back.
    /// </summary>
    private static ShapeModifier ConvertShapeRule(
        ShapeRule rule,
        RuleConversionContext ctx)
    {
        var includeFilters = ConvertRuleTargets(rule.Include, ctx);
        var excludeFilters = ConvertRuleTargets(rule.Exclude, ctx);
        var modifierCore = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            ParseMode(rule.FilterDomains, FilterDomain.Cells),
            includeFilters,
            excludeFilters);

        var modifier = ShapeModifier.Default;

        if (rule.ShapeType is not null)
        {
            // The mapping runs only when ShapeType is non-null. A null ShapeType keeps the default
            // modifier's shape, while an unknown string becomes RoundedRectangle.
            var shapeType = rule.ShapeType switch
            {
                "ellipse" => Modification.Modifiers.ShapeType.Ellipse,
                "rectangle" => Modification.Modifiers.ShapeType.Rectangle,
                "hexagon" => Modification.Modifiers.ShapeType.Hexagon,
                _ => Modification.Modifiers.ShapeType.RoundedRectangle,
            };
            modifier = modifier.WithShapeType(shapeType);
        }

        if (rule.FillColor is not null)
        {
            modifier = modifier.WithFillColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.FillColor)));
        }

        if (rule.BorderColor is not null)
        {
            modifier = modifier.WithBorderColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.BorderColor)));
        }

        if (rule.BorderThickness is not null)
        {
            // Border thickness is passed as a plain value, unlike the colors and sizes, which are
            // wrapped in a ModableValue.
            modifier = modifier.WithBorderThickness(rule.BorderThickness.Value);
        }

        if (rule.Width is not null)
        {
            var sizeMode = ParseSizeMode(rule.WidthMode);
            modifier = modifier.WithWidth(
                ModableValue<double, SizeSettingMode>.Create(rule.Width.Value, sizeMode));
        }

        if (rule.Height is not null)
        {
            var sizeMode = ParseSizeMode(rule.HeightMode);
            modifier = modifier.WithHeight(
                ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, sizeMode));
        }

        if (rule.Margin is not null)
        {
            var thickness = new Thickness(
                rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom);
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(thickness));
        }

        if (rule.HorizontalAlignment is not null)
        {
            // Any unrecognised horizontal alignment string becomes Center. The vertical mapping
            // below does the same.
            var alignment = rule.HorizontalAlignment switch
            {
                "left" => Dratanor.Elements.Primitives.HorizontalAlignment.Left,
                "right" => Dratanor.Elements.Primitives.HorizontalAlignment.Right,
                "stretch" => Dratanor.Elements.Primitives.HorizontalAlignment.Stretch,
                _ => Dratanor.Elements.Primitives.HorizontalAlignment.Center,
            };
            modifier = modifier.WithHorizontalAlignment(
                ModableValue<Dratanor.Elements.Primitives.HorizontalAlignment>.Manual(alignment));
        }

        if (rule.VerticalAlignment is not null)
        {
            var alignment = rule.VerticalAlignment switch
            {
                "top" => Dratanor.Elements.Primitives.VerticalAlignment.Top,
                "bottom" => Dratanor.Elements.Primitives.VerticalAlignment.Bottom,
                "stretch" => Dratanor.Elements.Primitives.VerticalAlignment.Stretch,
                _ => Dratanor.Elements.Primitives.VerticalAlignment.Center,
            };
            modifier = modifier.WithVerticalAlignment(
                ModableValue<Dratanor.Elements.Primitives.VerticalAlignment>.Manual(alignment));
        }

        // Works on a copy of the modifier's existing font settings container, so any font fields
        // the rule leaves unset keep their current values. The container is written back only if
        // at least one field was set. A LabelFont with every field null therefore leaves the
        // modifier's font settings as they were.
        if (rule.LabelFont is not null)
        {
            var fontSettings = rule.LabelFont;
            var container = modifier.FontSettingsContainer;
            bool anyFontSet = false;

            if (fontSettings.Color is not null)
            {
                // The font color is set with LinkedColorMode.Manual.
                container = container.WithFontColor(ModableValue<IColorPointer, LinkedColorMode>.Create(
                    ConvertColor(fontSettings.Color),
                    LinkedColorMode.Manual));
                anyFontSet = true;
            }

            if (fontSettings.Family is not null)
            {
                container = container.WithFontKey(ModableValue<FontFamilyKey>.Manual(
                    new FontFamilyKey(fontSettings.Family)));
                anyFontSet = true;
            }

            if (fontSettings.Size is not null)
            {
                container = container.WithFontSize(ModableValue<double>.Manual(fontSettings.Size.Value));
                anyFontSet = true;
            }

            // The style is rewritten as soon as any of the four flags is non-null, even if all of
            // them are false. Flags can only add to the existing style. For example, Bold=false
            // with Italic=true adds italic but does not remove a bold weight already on the
            // container's style.
            if (fontSettings.Bold is not null || fontSettings.Italic is not null
                || fontSettings.Underline is not null || fontSettings.Strikethrough is not null)
            {
                // Starts from the container's current style value, so properties not touched below
                // carry over into the new Manual style.
                var fontStyle = container.FontStyle.Value;

                if (fontSettings.Bold == true)
                {
                    fontStyle = fontStyle.WithWeight(FontWeights.Bold);
                }

                if (fontSettings.Italic == true)
                {
                    fontStyle = fontStyle.WithStyle(FontStyles.Italic);
                }

                if (fontSettings.Underline == true)
                {
                    fontStyle = fontStyle.WithUnderline(true);
                }

                if (fontSettings.Strikethrough == true)
                {
                    fontStyle = fontStyle.WithStrikethrough(true);
                }

                container = container.WithFontStyle(ModableValue<ImmutableFontStyle>.Manual(fontStyle));
                anyFontSet = true;
            }

            if (anyFontSet)
            {
                modifier = modifier.WithFontSettingsContainer(container);
            }
        }

        // The core is attached last, and the result is cast back to ShapeModifier.
        return (ShapeModifier)modifier.WithModifierCore(modifierCore);
    }
}
