/*
 * Turns interchange rule objects into runtime modifiers for number formatting, plain, alternating
 * and value-driven fills, value-driven font colors, underlined headers and flags. Every converter
 * follows the same sequence: it converts the rule's include and exclude targets with
 * ConvertRuleTargets and the shared context, and builds a ModifierCore with a fresh unique key and
 * a filter domain from ParseMode with a per-rule fallback. It then starts from the modifier's
 * Default, applies as a manual value each property the rule sets, and attaches the core last. The
 * value-driven and flag converters resolve value sources by index into the context's DataColumns
 * and DataRows.
 */
using Dratanor.Dynamic.Settings;
using System.Collections.Immutable;

using Dratanor.Data.Infrastructure;
using Dratanor.Data.NumberFormatting;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Modification;

using Grunt.Interchange.V1.ContentModel;
using Grunt.Interchange.V1.ContentModel.Definitions;


namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Converts an interchange <see cref="ContentModel"/> (the wire DTO) into runtime types consumed by the rendering pipeline.
/// </summary>
public sealed partial class ContentModelImporter
{
    /// <summary>
    /// Any property left null on the rule keeps the value from NumberFormatModifier.Default. The
    /// result of each With call is assigned back to the container, and only that final container
    /// reaches the modifier.
    /// </summary>
    static NumberFormatModifier ConvertNumberFormatRule(NumberFormatRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        // FilterDomain.Text is the fallback domain handed to ParseMode here; the other converters
        // pass their own fallbacks.
        ModifierCore core = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            ParseMode(rule.FilterDomains, FilterDomain.Text),
            include,
            exclude);

        NumberFormatModifier modifier = NumberFormatModifier.Default;
        NumberFormatSettingsContainer container = modifier.NumberFormatSettings;

        // Only a null separator is skipped, so an empty string still counts as set and is stored
        // wrapped in a Maybe.
        if (rule.ThousandSeparator is not null)
            container = container.WithThousandSeparator(ModableValue<Maybe<string>>.Manual(new Maybe<string>(rule.ThousandSeparator)));
        if (rule.DecimalSymbol is not null)
            container = container.WithDecimalSymbol(ModableValue<string>.Manual(rule.DecimalSymbol));
        // The property pattern unwraps the nullable count, so a rule value of 0 is applied rather
        // than treated as absent.
        if (rule.DecimalCount is { } decimalCount)
            container = container.WithDecimals(ModableValue<int>.Manual(decimalCount));
        if (rule.Magnitude is { } magnitude)
            container = container.WithMagnitude(ModableValue<int>.Manual(magnitude));
        if (rule.Prefix is not null)
            container = container.WithPrefix(ModableValue<string>.Manual(rule.Prefix));
        if (rule.Postfix is not null)
            container = container.WithPostfix(ModableValue<string>.Manual(rule.Postfix));
        if (rule.NegativeDisplay is not null)
        {
            // The string match is ordinal and case-sensitive, so any other text, including
            // "Parentheses" with a capital letter, falls to MinusSign.
            NegativeDisplayMode mode = rule.NegativeDisplay switch
            {
                "parentheses" => NegativeDisplayMode.Parentheses,
                "absolute" => NegativeDisplayMode.Absolute,
                _ => NegativeDisplayMode.MinusSign
            };
            container = container.WithNegativeDisplay(ModableValue<NegativeDisplayMode>.Manual(mode));
        }
        if (rule.ZeroDisplay is not null)
        {
            // As with negatives, any unrecognised text yields Zero, which is also the result when
            // no branch matches.
            ZeroDisplayMode mode = rule.ZeroDisplay switch
            {
                "empty" => ZeroDisplayMode.Empty,
                "dash" => ZeroDisplayMode.Dash,
                _ => ZeroDisplayMode.Zero
            };
            container = container.WithZeroDisplay(ModableValue<ZeroDisplayMode>.Manual(mode));
        }

        // The core is attached after the settings, and the cast assumes WithModifierCore returns a
        // NumberFormatModifier; any other runtime type would throw InvalidCastException.
        return (NumberFormatModifier)modifier.WithNumberFormatSettings(container).WithModifierCore(core);
    }
    /// <summary>
    /// Maps line style names to integer keys 0 to 5; an unrecognised name returns key 0, the same
    /// key as "solid".
    /// </summary>
    static Key MapLineStyle(string lineStyle) => lineStyle switch
    {
        "solid" => Key.FromInt32(0),
        "spacedDot" => Key.FromInt32(1),
        "dash" => Key.FromInt32(2),
        "mediumDash" => Key.FromInt32(3),
        "longDash" => Key.FromInt32(4),
        "dot" => Key.FromInt32(5),
        _ => Key.FromInt32(0),
    };

    /// <summary>
    /// Fill rules default to the Cells, Graphics and Canvas domains combined. Color and blending
    /// mode are each applied only when present, so either can be omitted without affecting the
    /// other.
    /// </summary>
    static FillModifier ConvertFillRule(FillRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        ModifierCore core = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            ParseMode(rule.FilterDomains, FilterDomain.Cells | FilterDomain.Graphics | FilterDomain.Canvas),
            include,
            exclude);

        FillModifier modifier = FillModifier.Default;
        if (rule.Color is not null)
            modifier = modifier.WithColor(ConvertColor(rule.Color));
        if (rule.BlendingMode is not null)
            modifier = modifier.WithBlendingMode(Key.FromSerializedString(rule.BlendingMode));

        return (FillModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Builds a modifier whose fill color is chosen per condition from a calculated value, with
    /// Cells and Graphics as the fallback domains.
    /// </summary>
    static FillConditionalDiscreteModifier ConvertFillConditionalDiscreteRule(FillConditionalDiscreteRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        ModifierCore core = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            ParseMode(rule.FilterDomains, FilterDomain.Cells | FilterDomain.Graphics),
            include,
            exclude);

        FillConditionalDiscreteModifier modifier = FillConditionalDiscreteModifier.Default;

        // A null or empty condition list leaves the default calculated value in place rather than
        // replacing it with an empty one.
        if (rule.Conditions is { Count: > 0 })
        {
            // The builder's capacity is preset to the condition count, and conditions are added in
            // rule order, so their order carries over to the calculated value.
            ImmutableArray<CalculatedValueCondition<IColorPointer>>.Builder builder = ImmutableArray.CreateBuilder<CalculatedValueCondition<IColorPointer>>(rule.Conditions.Count);
            foreach (FillConditionalDiscreteCondition cond in rule.Conditions)
            {
                ICalculatedValueCriteria criteria = ConvertCriteria(cond.Criteria);
                // A condition without a color gets the fixed gray RGB(217, 217, 217); each
                // condition also receives its own fresh unique key.
                IColorPointer color = cond.Color is not null ? ConvertColor(cond.Color) : ColorPointer.FromRgb(217, 217, 217);
                builder.Add(CalculatedValueCondition<IColorPointer>.Create(CalculatedValueConditionKey.CreateUnique(), color, criteria));
            }
            modifier = modifier.WithCalculatedValue(new CalculatedValue<IColorPointer>(builder.ToImmutable()));
        }

        if (rule.ValueSource is { } valueSource)
        {
            // The column index is used only when present and below DataColumns.Length; otherwise
            // the column stays Automatic. With three data columns, Column 2 picks the third
            // column's key and Column 3 becomes Automatic.
            ModableValue<DataDimensionKey> column = valueSource.Column.HasValue && valueSource.Column.Value < ctx.DataColumns.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataColumns[valueSource.Column.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();
            // Rows follow the same rule against DataRows, independently of the column, so one axis
            // can be manual while the other is automatic.
            ModableValue<DataDimensionKey> row = valueSource.Row.HasValue && valueSource.Row.Value < ctx.DataRows.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataRows[valueSource.Row.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();
            modifier = modifier.WithValueSource(new ValueSource(column, row));
        }

        if (rule.BlendingMode is not null)
            modifier = modifier.WithBlendingMode(Key.FromSerializedString(rule.BlendingMode));

        return (FillConditionalDiscreteModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Mirrors the value-driven fill conversion for font colors, but with Text as the fallback
    /// domain, a default color of RGB(51, 51, 51) and no blending mode.
    /// </summary>
    static FontColorConditionalDiscreteModifier ConvertFontColorConditionalDiscreteRule(FontColorConditionalDiscreteRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        ModifierCore core = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            ParseMode(rule.FilterDomains, FilterDomain.Text),
            include,
            exclude);

        FontColorConditionalDiscreteModifier modifier = FontColorConditionalDiscreteModifier.Default;

        if (rule.Conditions is { Count: > 0 })
        {
            ImmutableArray<CalculatedValueCondition<IColorPointer>>.Builder builder = ImmutableArray.CreateBuilder<CalculatedValueCondition<IColorPointer>>(rule.Conditions.Count);
            foreach (FontColorConditionalDiscreteCondition cond in rule.Conditions)
            {
                ICalculatedValueCriteria criteria = ConvertCriteria(cond.Criteria);
                IColorPointer color = cond.Color is not null ? ConvertColor(cond.Color) : ColorPointer.FromRgb(51, 51, 51);
                builder.Add(CalculatedValueCondition<IColorPointer>.Create(CalculatedValueConditionKey.CreateUnique(), color, criteria));
            }
            modifier = modifier.WithCalculatedValue(new CalculatedValue<IColorPointer>(builder.ToImmutable()));
        }

        if (rule.ValueSource is { } valueSource)
        {
            ModableValue<DataDimensionKey> column = valueSource.Column.HasValue && valueSource.Column.Value < ctx.DataColumns.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataColumns[valueSource.Column.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();
            ModableValue<DataDimensionKey> row = valueSource.Row.HasValue && valueSource.Row.Value < ctx.DataRows.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataRows[valueSource.Row.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();
            modifier = modifier.WithValueSource(new ValueSource(column, row));
        }

        return (FontColorConditionalDiscreteModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Cells is the fallback domain. Line, margin, font and alignment settings are each applied
    /// only when the rule supplies them.
    /// </summary>
    static HeaderUnderlinedModifier ConvertHeaderUnderlinedRule(HeaderUnderlinedRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        ModifierCore core = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            ParseMode(rule.FilterDomains, FilterDomain.Cells),
            include,
            exclude);

        HeaderUnderlinedModifier modifier = HeaderUnderlinedModifier.Default;

        if (rule.LineColor is not null)
            modifier = modifier.WithLineColor(ModableValue<IColorPointer>.Manual(ConvertColor(rule.LineColor)));
        if (rule.LineWidth is not null)
            modifier = modifier.WithLineWidth(ModableValue<double>.Manual(rule.LineWidth.Value));
        if (rule.LineThickness is not null)
            modifier = modifier.WithLineThickness(ModableValue<double>.Manual(rule.LineThickness.Value));
        if (rule.Margin is not null)
        {
            // The margin's four sides are passed to Thickness in left, top, right, bottom order.
            Thickness margin = new(rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom);
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(margin));
        }

        // The font container is copied out, changed locally, and written back only when
        // fontChanged is set, so a rule with no font fields leaves the default font settings
        // untouched.
        FontSettingsContainer fontContainer = modifier.FontSettingsContainer;
        bool fontChanged = false;
        if (rule.FontColor is not null)
        {
            // Font color uses the two-argument ModableValue with LinkedColorMode.Manual instead of
            // the single-argument Manual factory used elsewhere.
            fontContainer = fontContainer.WithFontColor(ModableValue<IColorPointer, LinkedColorMode>.Create(ConvertColor(rule.FontColor), LinkedColorMode.Manual));
            fontChanged = true;
        }
        if (rule.FontFamily is not null)
        {
            fontContainer = fontContainer.WithFontKey(ModableValue<FontFamilyKey>.Manual(new FontFamilyKey(rule.FontFamily)));
            fontChanged = true;
        }
        if (rule.FontSize is not null)
        {
            fontContainer = fontContainer.WithFontSize(ModableValue<double>.Manual(rule.FontSize.Value));
            fontChanged = true;
        }
        // The style starts from the container's current style, and only true flags alter it; false
        // never clears anything. With Bold false and Italic true, only italic is added, and even
        // with all four false the unchanged style is still stored as a manual value.
        if (rule.Bold is not null || rule.Italic is not null || rule.Underline is not null || rule.Strikethrough is not null)
        {
            ImmutableFontStyle fontStyle = fontContainer.FontStyle.Value;
            if (rule.Bold == true)
                fontStyle = fontStyle.WithWeight(FontWeights.Bold);
            if (rule.Italic == true)
                fontStyle = fontStyle.WithStyle(FontStyles.Italic);
            if (rule.Underline == true)
                fontStyle = fontStyle.WithUnderline(true);
            if (rule.Strikethrough == true)
                fontStyle = fontStyle.WithStrikethrough(true);
            fontContainer = fontContainer.WithFontStyle(ModableValue<Dratanor.Library.Serializable.Typography.ImmutableFontStyle>.Manual(fontStyle));
            fontChanged = true;
        }
        if (fontChanged)
            modifier = modifier.WithFontSettingsContainer(fontContainer);

        if (rule.HorizontalAlignment is not null)
        {
            // An unrecognised horizontal alignment falls back to Center, the same result as
            // "center".
            HorizontalAlignment alignment = rule.HorizontalAlignment switch
            {
                "left" => HorizontalAlignment.Left,
                "right" => HorizontalAlignment.Right,
                "center" => HorizontalAlignment.Center,
                _ => HorizontalAlignment.Center
            };
            modifier = modifier.WithHorizontalAlignment(ModableValue<HorizontalAlignment>.Manual(alignment));
        }
        if (rule.VerticalAlignment is not null)
        {
            // Vertical alignment uses the same fallback, so unknown text also yields Center.
            VerticalAlignment alignment = rule.VerticalAlignment switch
            {
                "top" => VerticalAlignment.Top,
                "bottom" => VerticalAlignment.Bottom,
                "center" => VerticalAlignment.Center,
                _ => VerticalAlignment.Center
            };
            modifier = modifier.WithVerticalAlignment(ModableValue<VerticalAlignment>.Manual(alignment));
        }

        return (HeaderUnderlinedModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Cells is the fallback domain. Size, margin, placement, value source and no-match behavior
    /// are each optional.
    /// </summary>
    static FlagModifier ConvertFlagRule(FlagRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        ModifierCore core = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            ParseMode(rule.FilterDomains, FilterDomain.Cells),
            include,
            exclude);

        FlagModifier modifier = FlagModifier.Default;

        if (rule.Width is not null)
        {
            // The width mode is parsed only when Width is present, so a WidthMode without a Width
            // is ignored.
            SizeSettingMode mode = ParseSizeMode(rule.WidthMode);
            modifier = modifier.WithWidth(ModableValue<double, SizeSettingMode>.Create(rule.Width.Value, mode));
        }
        if (rule.Height is not null)
        {
            // Height follows the same pattern, with HeightMode read only alongside a Height.
            SizeSettingMode mode = ParseSizeMode(rule.HeightMode);
            modifier = modifier.WithHeight(ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, mode));
        }
        if (rule.Margin is not null)
        {
            Thickness margin = new(rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom);
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(margin));
        }
        if (rule.Placement is not null)
            modifier = modifier.WithLayoutPlacementSettings(ConvertIconPlacement(rule.Placement));
        if (rule.ValueSource is { } valueSource)
        {
            // The value source is resolved with the same bounds test as in the value-driven
            // converters: indexes within DataColumns or DataRows become manual keys, and anything
            // else becomes Automatic.
            ModableValue<DataDimensionKey> column = valueSource.Column.HasValue && valueSource.Column.Value < ctx.DataColumns.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataColumns[valueSource.Column.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();
            ModableValue<DataDimensionKey> row = valueSource.Row.HasValue && valueSource.Row.Value < ctx.DataRows.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataRows[valueSource.Row.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();
            modifier = modifier.WithValueSource(new ValueSource(column, row));
        }
        if (rule.NoMatchBehavior is not null)
        {
            // "showEmpty" and any unrecognised text both give ShowAsEmpty; only "showText" selects
            // ShowText.
            FlagModifier.FlagNoMatchBehavior behavior = rule.NoMatchBehavior switch
            {
                "showText" => FlagModifier.FlagNoMatchBehavior.ShowText,
                "showEmpty" => FlagModifier.FlagNoMatchBehavior.ShowAsEmpty,
                _ => FlagModifier.FlagNoMatchBehavior.ShowAsEmpty
            };
            modifier = modifier.WithNoMatchBehavior(behavior);
        }

        return (FlagModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Cells and Graphics are the fallback domains. Mode, both colors and blending mode are applied
    /// independently when present.
    /// </summary>
    static FillAlternatingModifier ConvertFillAlternatingRule(FillAlternatingRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        ModifierCore core = ModifierCore.Create(
            ModifierKey.CreateUnique(),
            ParseMode(rule.FilterDomains, FilterDomain.Cells | FilterDomain.Graphics),
            include,
            exclude);

        FillAlternatingModifier modifier = FillAlternatingModifier.Default;
        if (rule.Mode is not null)
        {
            // The wire value "columns" maps to AlternationMode.Cols, and unknown text falls back
            // to Rows, the same as "rows".
            AlternationMode mode = rule.Mode switch
            {
                "rows" => AlternationMode.Rows,
                "columns" => AlternationMode.Cols,
                "cells" => AlternationMode.Cells,
                _ => AlternationMode.Rows
            };
            modifier = modifier.WithMode(mode);
        }
        if (rule.PrimaryColor is not null)
            modifier = modifier.WithPrimaryColor(ConvertColor(rule.PrimaryColor));
        if (rule.SecondaryColor is not null)
            modifier = modifier.WithSecondaryColor(ConvertColor(rule.SecondaryColor));
        if (rule.BlendingMode is not null)
            modifier = modifier.WithBlendingMode(Key.FromSerializedString(rule.BlendingMode));

        return (FillAlternatingModifier)modifier.WithModifierCore(core);
    }
}
