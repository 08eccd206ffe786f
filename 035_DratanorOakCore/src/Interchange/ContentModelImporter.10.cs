/*
 * Turns interchange modifier rules into immutable modifier objects for harvey balls, rating
 * gauges, bar gauges, simple icons and pie gauges. Each converter follows the same sequence. It
 * converts the rule's include and exclude targets, resolves the filter domain, and builds a
 * ModifierCore with a freshly created unique key. It then starts from a default modifier and
 * applies each optional rule field with a With call that returns a new value. Fields left null
 * keep the default. The core is attached as the last step, and the result is cast back to the
 * concrete modifier type. The shared RuleConversionContext supplies the data rows and columns used
 * to resolve value sources by index.
 */
using Dratanor.Dynamic.Settings;
using System.Collections.Immutable;

using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Theming;

using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
{
    // ==================== Modifier Rules ====================

private static HarveyBallModifier ConvertHarveyBallRule(HarveyBallRule rule, RuleConversionContext ctx)
    {
        // Include and exclude use the same context, so both filter lists resolve targets against
        // the same set of data rows and columns.
        var include = ConvertRuleTargets(rule.Include, ctx);
        var exclude = ConvertRuleTargets(rule.Exclude, ctx);

        // The fallback handed to ParseMode here is Cells | Graphics, while every other converter
        // in this class passes only Cells. Harvey balls are therefore the one rule type here whose
        // fallback domain also covers graphics.
        var mode = ParseMode(rule.FilterDomains, FilterDomain.Cells | FilterDomain.Graphics);
        // A new key is created on every call, so converting the same rule twice yields two
        // modifiers with distinct keys.
        var modifierCore = ModifierCore.Create(ModifierKey.CreateUnique(), mode, include, exclude);

        // Each With call returns a new modifier that must be reassigned, or the setting is lost.
        // Steps is only applied when it is greater than zero, so null, zero and negative values
        // all keep the default step count.
        var modifier = HarveyBallModifier.Default;

        // Apply steps
        if (rule.Steps is > 0)
            modifier = modifier.WithSteps(rule.Steps.Value);

        // Apply colors
        if (rule.PrimaryColor is not null)
            modifier = modifier.WithPrimaryColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.PrimaryColor)));
        // Colors are wrapped in Manual, which marks them as explicitly chosen rather than
        // Automatic. The primary and secondary colors are set independently, so a rule may
        // override just one of them.
        if (rule.SecondaryColor is not null)
            modifier = modifier.WithSecondaryColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.SecondaryColor)));

        // Apply border
        if (rule.ShowBorder is not null)
            modifier = modifier.WithShowBorder(rule.ShowBorder.Value);

        // Apply sizing
        if (rule.Width is not null)
        {
            // WidthMode is read only when Width is present, so a WidthMode without a Width has no
            // effect.
            SizeSettingMode widthMode = ParseSizeMode(rule.WidthMode);
            modifier = modifier.WithWidth(ModableValue<double, SizeSettingMode>.Create(rule.Width.Value, widthMode));
        }
        if (rule.Height is not null)
        {
            SizeSettingMode heightMode = ParseSizeMode(rule.HeightMode);
            modifier = modifier.WithHeight(ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, heightMode));
        }

        // Apply margin
        if (rule.Margin is not null)
        {
            // Margin fields are passed in Left, Top, Right, Bottom order to the Thickness
            // constructor.
            Thickness margin = new(rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom);
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(margin));
        }

        // Apply icon placement
        if (rule.Placement is not null)
            modifier = modifier.WithLayoutPlacementSettings(ConvertIconPlacement(rule.Placement));

        // Apply value source
        if (rule.ValueSource is not null)
        {
            // The column index only becomes a Manual key when it is below DataColumns.Length. For
            // example, with three columns, Column = 2 selects the third column's key, while Column
            // = 5 or a missing Column falls back to Automatic.
            ModableValue<DataDimensionKey> xKey = rule.ValueSource.Column is not null &&
                rule.ValueSource.Column.Value < ctx.DataColumns.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataColumns[rule.ValueSource.Column.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();

            // Rows are resolved independently of columns. A valid Column paired with an
            // out-of-range Row therefore gives a Manual x key and an Automatic y key.
            ModableValue<DataDimensionKey> yKey = rule.ValueSource.Row is not null &&
                rule.ValueSource.Row.Value < ctx.DataRows.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataRows[rule.ValueSource.Row.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();

            // The ValueSource always pairs the column-derived key as x with the row-derived key as
            // y.
            modifier = modifier.WithValueSource(new ValueSource(xKey, yKey));
        }

        // WithModifierCore is applied last and returns a type that needs the cast back. The
        // include and exclude filters, domain and unique key exist only on the value returned
        // here.
        return (HarveyBallModifier)modifier.WithModifierCore(modifierCore);
    }

    /// <summary>
    /// Unlike the harvey ball, the rating gauge is created through CreateDefault, which requires an
    /// icon up front. It also supports thresholds and alignment but has no sizing or placement
    /// settings.
    /// </summary>
    private static RatingGaugeModifier ConvertRatingGaugeRule(RatingGaugeRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        // Only Cells is passed as the fallback domain here.
        FilterDomain mode = ParseMode(rule.FilterDomains, FilterDomain.Cells);
        ModifierCore modifierCore = ModifierCore.Create(ModifierKey.CreateUnique(), mode, include, exclude);

        // A missing Icon falls back to icon index 0 rather than leaving the icon unset.
        RatingGaugeModifier modifier = RatingGaugeModifier.CreateDefault(
            rule.Icon is not null ? IconKey.FromIndex(rule.Icon.Index) : IconKey.FromIndex(0));

        // Apply icon count
        if (rule.IconCount is > 0)
            modifier = modifier.WithIconCount(rule.IconCount.Value);

        // Apply colors
        if (rule.PrimaryColor is not null)
            modifier = modifier.WithPrimaryColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.PrimaryColor)));
        // As with IconCount, only values greater than zero change the count. Each color applies
        // only when present.
        if (rule.SecondaryColor is not null)
            modifier = modifier.WithSecondaryColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.SecondaryColor)));

        // Apply thresholds
        if (rule.Min.HasValue)
            modifier = modifier.WithMin(ModableValue<double>.Manual(rule.Min.Value));
        // Min and Max are applied independently, and nothing here checks that Min is below Max.
        if (rule.Max.HasValue)
            modifier = modifier.WithMax(ModableValue<double>.Manual(rule.Max.Value));

        // Apply margin
        if (rule.Margin is not null)
        {
            Thickness margin = new(rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom);
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(margin));
        }

        // Apply value source
        if (rule.ValueSource is not null)
        {
            // The column and row lookups follow the same bounds rule as the harvey ball
            // conversion: an index at or past Length becomes Automatic.
            ModableValue<DataDimensionKey> xKey = rule.ValueSource.Column is not null &&
                rule.ValueSource.Column.Value < ctx.DataColumns.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataColumns[rule.ValueSource.Column.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();

            ModableValue<DataDimensionKey> yKey = rule.ValueSource.Row is not null &&
                rule.ValueSource.Row.Value < ctx.DataRows.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataRows[rule.ValueSource.Row.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();

            modifier = modifier.WithValueSource(new ValueSource(xKey, yKey));
        }

        // Apply alignment
        if (rule.HorizontalAlignment is not null)
        {
            // The match is exact and case-sensitive. Any other string, including "center" but also
            // "Left" or "middle", becomes Center. A null value leaves the default alignment
            // untouched.
            HorizontalAlignment ha = rule.HorizontalAlignment switch
            {
                "left" => HorizontalAlignment.Left,
                "right" => HorizontalAlignment.Right,
                "stretch" => HorizontalAlignment.Stretch,
                _ => HorizontalAlignment.Center
            };
            modifier = modifier.WithHorizontalAlignment(ModableValue<HorizontalAlignment>.Manual(ha));
        }
        if (rule.VerticalAlignment is not null)
        {
            // The vertical mapping works the same way: only "top", "bottom" and "stretch" are
            // recognised, and everything else maps to Center.
            VerticalAlignment va = rule.VerticalAlignment switch
            {
                "top" => VerticalAlignment.Top,
                "bottom" => VerticalAlignment.Bottom,
                "stretch" => VerticalAlignment.Stretch,
                _ => VerticalAlignment.Center
            };
            modifier = modifier.WithVerticalAlignment(ModableValue<VerticalAlignment>.Manual(va));
        }

        return (RatingGaugeModifier)modifier.WithModifierCore(modifierCore);
    }

    /// <summary>
    /// Returns the general GaugeModifier rather than a bar-specific type. Bar appearance lives in a
    /// BarGaugeDefinition that is finished before the modifier is created from it.
    /// </summary>
    private static GaugeModifier ConvertBarGaugeRule(BarGaugeRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        FilterDomain mode = ParseMode(rule.FilterDomains, FilterDomain.Cells);
        ModifierCore modifierCore = ModifierCore.Create(ModifierKey.CreateUnique(), mode, include, exclude);

        // Some definition With calls return a base type and need a cast back to
        // BarGaugeDefinition. WithCornerRadius and WithLabelPlacement are assigned without a cast.
        BarGaugeDefinition barDef = BarGaugeDefinition.Create();

        if (rule.PrimaryColor is not null)
            barDef = (BarGaugeDefinition)barDef.WithFillColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.PrimaryColor)));
        if (rule.SecondaryColor is not null)
            barDef = (BarGaugeDefinition)barDef.WithSecondaryFillColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.SecondaryColor)));
        if (rule.BorderColor is not null)
            barDef = (BarGaugeDefinition)barDef.WithBorderColor(
                 ModableValue<IColorPointer>.Manual(ConvertColor(rule.BorderColor)));
        // Corner radius is a bar-only setting; the pie conversion has no equivalent.
        if (rule.CornerRadius is not null)
            barDef = barDef.WithCornerRadius(rule.CornerRadius.Value);
        if (rule.BorderThickness is not null)
            barDef = (BarGaugeDefinition)barDef.WithBorderThickness(rule.BorderThickness.Value);
        if (rule.LabelPlacement is not null)
        {
            // Unrecognised values map to BarGaugeLabelPlacementNone, so a misspelled value such as
            // "Center" hides the label instead of failing.
            IBarGaugeLabelPlacement placement = rule.LabelPlacement switch
            {
                "leftAligned" => BarGaugeLabelPlacementLeftAligned.Instance,
                "rightAligned" => BarGaugeLabelPlacementRightAligned.Instance,
                "leftFollow" => BarGaugeLabelPlacementLeftFollow.Instance,
                "rightFollow" => BarGaugeLabelPlacementRightFollow.Instance,
                "center" => BarGaugeLabelPlacementCenter.Instance,
                _ => BarGaugeLabelPlacementNone.Instance
            };

            barDef = barDef.WithLabelPlacement(placement);
        }

        // All definition settings must be applied before this call, because every later step works
        // only on the modifier.
        GaugeModifier modifier = GaugeModifier.Create(barDef);

        // Min and Max use "is not null" here instead of HasValue; for nullable values the two
        // checks behave the same.
        if (rule.Min is not null)
            modifier = modifier.WithMin(ModableValue<double>.Manual(rule.Min.Value));
        if (rule.Max is not null)
            modifier = modifier.WithMax(ModableValue<double>.Manual(rule.Max.Value));

        // Apply sizing
        if (rule.Width is not null)
        {
            SizeSettingMode widthMode = ParseSizeMode(rule.WidthMode);
            modifier = modifier.WithWidth(ModableValue<double, SizeSettingMode>.Create(rule.Width.Value, widthMode));
        }
        if (rule.Height is not null)
        {
            SizeSettingMode heightMode = ParseSizeMode(rule.HeightMode);
            modifier = modifier.WithHeight(ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, heightMode));
        }

        // Apply margin
        if (rule.Margin is not null)
        {
            Thickness margin = new(rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom);
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(margin));
        }

        // Apply value source
        if (rule.ValueSource is not null)
        {
            ModableValue<DataDimensionKey> xKey = rule.ValueSource.Column is not null &&
                rule.ValueSource.Column.Value < ctx.DataColumns.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataColumns[rule.ValueSource.Column.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();

            ModableValue<DataDimensionKey> yKey = rule.ValueSource.Row is not null &&
                rule.ValueSource.Row.Value < ctx.DataRows.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataRows[rule.ValueSource.Row.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();

            modifier = modifier.WithValueSource(new ValueSource(xKey, yKey));
        }

        // Apply alignment
        if (rule.HorizontalAlignment is not null)
        {
            // This uses the same case-sensitive mapping as the rating gauge, with Center as the
            // catch-all.
            HorizontalAlignment ha = rule.HorizontalAlignment switch
            {
                "left" => HorizontalAlignment.Left,
                "right" => HorizontalAlignment.Right,
                "stretch" => HorizontalAlignment.Stretch,
                _ => HorizontalAlignment.Center
            };
            modifier = modifier.WithHorizontalAlignment(ModableValue<HorizontalAlignment>.Manual(ha));
        }
        if (rule.VerticalAlignment is not null)
        {
            VerticalAlignment va = rule.VerticalAlignment switch
            {
                "top" => VerticalAlignment.Top,
                "bottom" => VerticalAlignment.Bottom,
                "stretch" => VerticalAlignment.Stretch,
                _ => VerticalAlignment.Center
            };
            modifier = modifier.WithVerticalAlignment(ModableValue<VerticalAlignment>.Manual(va));
        }

        // The core is attached last, so the filters and key apply to the fully configured bar
        // gauge.
        return (GaugeModifier)modifier.WithModifierCore(modifierCore);
    }

    /// <summary>
    /// Simple icons support an icon, fill color, sizing, margin, placement and value source, but no
    /// thresholds or alignment.
    /// </summary>
    private static SimpleIconModifier ConvertSimpleIconRule(SimpleIconRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        FilterDomain mode = ParseMode(rule.FilterDomains, FilterDomain.Cells);
        ModifierCore modifierCore = ModifierCore.Create(ModifierKey.CreateUnique(), mode, include, exclude);

        SimpleIconModifier modifier = SimpleIconModifier.Default;

        // Without an Icon, the default modifier's icon is kept. This differs from the rating
        // gauge, which falls back to index 0 explicitly.
        if (rule.Icon is not null)
            modifier = modifier.WithIcon(ModableValue<IconKey>.Manual(IconKey.FromIndex(rule.Icon.Index)));
        // Only a single fill color is supported; there is no secondary color.
        if (rule.FillColor is not null)
            modifier = modifier.WithFillColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.FillColor)));

        // Apply sizing
        if (rule.Width is not null)
        {
            SizeSettingMode widthMode = ParseSizeMode(rule.WidthMode);
            modifier = modifier.WithWidth(ModableValue<double, SizeSettingMode>.Create(rule.Width.Value, widthMode));
        }
        if (rule.Height is not null)
        {
            SizeSettingMode heightMode = ParseSizeMode(rule.HeightMode);
            modifier = modifier.WithHeight(ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, heightMode));
        }

        // Apply margin
        if (rule.Margin is not null)
        {
            Thickness margin = new(rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom);
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(margin));
        }

        // Apply icon placement
        if (rule.Placement is not null)
            modifier = modifier.WithLayoutPlacementSettings(ConvertIconPlacement(rule.Placement));

        // Apply value source
        if (rule.ValueSource is not null)
        {
            // The bounds rule matches the other converters: out-of-range or missing indexes yield
            // Automatic keys.
            ModableValue<DataDimensionKey> xKey = rule.ValueSource.Column is not null &&
                rule.ValueSource.Column.Value < ctx.DataColumns.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataColumns[rule.ValueSource.Column.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();

            ModableValue<DataDimensionKey> yKey = rule.ValueSource.Row is not null &&
                rule.ValueSource.Row.Value < ctx.DataRows.Length
                ? ModableValue<DataDimensionKey>.Manual(ctx.DataRows[rule.ValueSource.Row.Value].Key)
                : ModableValue<DataDimensionKey>.Automatic();

            modifier = modifier.WithValueSource(new ValueSource(xKey, yKey));
        }

        // The cast restores the concrete SimpleIconModifier type after WithModifierCore.
        return (SimpleIconModifier)modifier.WithModifierCore(modifierCore);
    }

    /// <summary>
    /// This mirrors the bar gauge conversion without corner radius or label placement. The value
    /// source and alignment go through the ConvertValueSource, ParseHorizontalAlignment and
    /// ParseVerticalAlignment helpers rather than inline code.
    /// </summary>
    private static GaugeModifier ConvertPieGaugeRule(PieGaugeRule rule, RuleConversionContext ctx)
    {
        ImmutableArray<IFilter> include = ConvertRuleTargets(rule.Include, ctx);
        ImmutableArray<IFilter> exclude = ConvertRuleTargets(rule.Exclude, ctx);

        FilterDomain mode = ParseMode(rule.FilterDomains, FilterDomain.Cells);
        ModifierCore modifierCore = ModifierCore.Create(ModifierKey.CreateUnique(), mode, include, exclude);

        // The border, fill and secondary colors plus the border thickness are set on the pie
        // definition. Each With call there is cast back to PieGaugeDefinition.
        PieGaugeDefinition pieDef = PieGaugeDefinition.Create();

        if (rule.PrimaryColor is not null)
            pieDef = (PieGaugeDefinition)pieDef.WithFillColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.PrimaryColor)));
        if (rule.SecondaryColor is not null)
            pieDef = (PieGaugeDefinition)pieDef.WithSecondaryFillColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.SecondaryColor)));
        if (rule.BorderColor is not null)
            pieDef = (PieGaugeDefinition)pieDef.WithBorderColor(
                ModableValue<IColorPointer>.Manual(ConvertColor(rule.BorderColor)));
        if (rule.BorderThickness is not null)
            pieDef = (PieGaugeDefinition)pieDef.WithBorderThickness(rule.BorderThickness.Value);

        // The finished pie definition is wrapped in the same GaugeModifier type that the bar gauge
        // uses, so callers receive one type for both gauges.
        GaugeModifier modifier = GaugeModifier.Create(pieDef);

        if (rule.Min is not null)
            modifier = modifier.WithMin(ModableValue<double>.Manual(rule.Min.Value));
        if (rule.Max is not null)
            modifier = modifier.WithMax(ModableValue<double>.Manual(rule.Max.Value));

        // Apply sizing
        if (rule.Width is not null)
            modifier = modifier.WithWidth(ModableValue<double, SizeSettingMode>.Create(rule.Width.Value, ParseSizeMode(rule.WidthMode)));
        // Width and height each take their own size mode, parsed from WidthMode and HeightMode
        // respectively.
        if (rule.Height is not null)
            modifier = modifier.WithHeight(ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, ParseSizeMode(rule.HeightMode)));

        // Apply margin
        if (rule.Margin is not null)
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(
                new Thickness(rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom)));

        // Apply value source
        if (rule.ValueSource is not null)
            modifier = modifier.WithValueSource(ConvertValueSource(rule.ValueSource, ctx.DataRows, ctx.DataColumns));

        // Apply alignment
        if (rule.HorizontalAlignment is not null)
            modifier = modifier.WithHorizontalAlignment(
                ModableValue<HorizontalAlignment>.Manual(ParseHorizontalAlignment(rule.HorizontalAlignment)));
        // The alignment mapping here depends on ParseVerticalAlignment and
        // ParseHorizontalAlignment, not on the inline switches above.
        if (rule.VerticalAlignment is not null)
            modifier = modifier.WithVerticalAlignment(
                ModableValue<VerticalAlignment>.Manual(ParseVerticalAlignment(rule.VerticalAlignment)));

        // The core is attached last, as in the other converters, and the result is cast back to
        // GaugeModifier.
        return (GaugeModifier)modifier.WithModifierCore(modifierCore);
    }
}
