/*
 * Converts interchange rule definitions (donut gauges, funnel plots, chevrons, borders, merges,
 * alignment, margins and character styles) into immutable modifier objects. Each converter follows
 * the same path. It turns the rule's include and exclude targets into filters with
 * ConvertRuleTargets. It combines those filters with a fresh unique key and a filter domain into a
 * ModifierCore; ParseMode reads the domain and falls back to a default that differs per rule kind.
 * It then starts from a default or factory-built modifier and applies a With call only for fields
 * the rule actually sets. The core is attached last through WithModifierCore, and the result is
 * cast back to the concrete modifier type.
 */
using Dratanor.Dynamic.Settings;
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Library.Serializable.References;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelImporter
{
    /// <summary>
    /// Builds in two stages: first a DonutGaugeDefinition holding the ring's look and label font,
    /// then a GaugeModifier wrapping it with range, size, margin, value source and alignment. Any
    /// field left null keeps whatever DonutGaugeDefinition.Create or GaugeModifier.Create supplies.
    /// </summary>
    private static GaugeModifier ConvertDonutGaugeRule(global::Grunt.Interchange.V1.ContentModel.Definitions.DonutGaugeRule rule, RuleConversionContext ctx)
    {
        var includeFilters = ConvertRuleTargets(rule.Include, ctx);
        var excludeFilters = ConvertRuleTargets(rule.Exclude, ctx);
        // The core is created up front but attached only by the final WithModifierCore call; when
        // the rule gives no domain, the gauge applies to cells.
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), ParseMode(rule.FilterDomains, FilterDomain.Cells), includeFilters, excludeFilters);

        var gaugeDefinition = DonutGaugeDefinition.Create();
        if (rule.PrimaryColor is not null)
        {
            // The first four setters on the definition need a cast back to DonutGaugeDefinition,
            // while the angle, thickness, corner, fill and label setters below are assigned
            // without one.
            gaugeDefinition = (DonutGaugeDefinition)gaugeDefinition.WithFillColor(ModableValue<IColorPointer>.Manual(ConvertColor(rule.PrimaryColor)));
        }
        
        if (rule.SecondaryColor is not null)
        {
            gaugeDefinition = (DonutGaugeDefinition)gaugeDefinition.WithSecondaryFillColor(ModableValue<IColorPointer>.Manual(ConvertColor(rule.SecondaryColor)));
        }

        if (rule.BorderColor is not null)
        {
            gaugeDefinition = (DonutGaugeDefinition)gaugeDefinition.WithBorderColor(ModableValue<IColorPointer>.Manual(ConvertColor(rule.BorderColor)));
        }

        if (rule.BorderThickness is not null)
        {
            gaugeDefinition = (DonutGaugeDefinition)gaugeDefinition.WithBorderThickness(rule.BorderThickness.Value);
        }

        if (rule.StartAngle is not null)
        {
            gaugeDefinition = gaugeDefinition.WithStartAngle(rule.StartAngle.Value);
        }

        if (rule.SweepAngle is not null)
        {
            gaugeDefinition = gaugeDefinition.WithSweepAngle(rule.SweepAngle.Value);
        }

        if (rule.Thickness is not null)
        {
            gaugeDefinition = gaugeDefinition.WithThickness(rule.Thickness.Value);
        }

        if (rule.CornerStyle is not null)
        {
            // Only the exact, case-sensitive string "rounded" yields Rounded; "Rounded", "flat" or
            // any unknown value all give Flat.
            gaugeDefinition = gaugeDefinition.WithCornerStyle(rule.CornerStyle == "rounded" ? DonutCornerStyle.Rounded : DonutCornerStyle.Flat);
        }

        if (rule.FillMode is not null)
        {
            // Unrecognised strings fall to Normal, so "normal", an empty string and a misspelling
            // such as "outeredge" all produce the same fill mode.
            gaugeDefinition = gaugeDefinition.WithFillMode(rule.FillMode switch
            {
                "innerEdge" => DonutFillMode.InnerEdge,
                "outerEdge" => DonutFillMode.OuterEdge,
                "center" => DonutFillMode.Center,
                "overhanging" => DonutFillMode.Overhanging,
                _ => DonutFillMode.Normal,
            });
        }

        if (rule.ShowLabel is not null)
        {
            gaugeDefinition = gaugeDefinition.WithShowLabel(rule.ShowLabel.Value);
        }

        // Font edits go to a local copy of the definition's container and are written back only if
        // some field changed, so a LabelFont whose members are all null leaves the container
        // exactly as it was.
        if (rule.LabelFont is not null)
        {
            var labelFont = rule.LabelFont;
            var fontSettings = gaugeDefinition.FontSettingsContainer;
            var anyFontChanged = false;

            if (labelFont.Color is not null)
            {
                // Label font colors use the two-argument ModableValue with LinkedColorMode.Manual
                // rather than the single-argument Manual used for the gauge colors above.
                fontSettings = fontSettings.WithFontColor(
                    ModableValue<IColorPointer, LinkedColorMode>.Create(
                        ConvertColor(labelFont.Color),
                        LinkedColorMode.Manual));
                anyFontChanged = true;
            }

            if (labelFont.Family is not null)
            {
                fontSettings = fontSettings.WithFontKey(ModableValue<FontFamilyKey>.Manual(
                    new FontFamilyKey(labelFont.Family)));
                anyFontChanged = true;
            }

            if (labelFont.Size is not null)
            {
                fontSettings = fontSettings.WithFontSize(ModableValue<double>.Manual(labelFont.Size.Value));
                anyFontChanged = true;
            }

            // The block is entered when any flag is present, even if set to false. A false flag
            // never clears anything: Bold = false on an already bold base style leaves it bold.
            // The style is still stored as a manual value, and anyFontChanged is set.
            if (labelFont.Bold is not null ||
                labelFont.Italic is not null ||
                labelFont.Underline is not null ||
                labelFont.Strikethrough is not null)
            {
                // Starting from the container's current style keeps every attribute the rule does
                // not mention, so only the flags that are true are layered on top.
                var currentStyle = fontSettings.FontStyle.Value;
                if (labelFont.Bold == true)
                {
                    currentStyle = currentStyle.WithWeight(FontWeights.Bold);
                }

                if (labelFont.Italic == true)
                {
                    currentStyle = currentStyle.WithStyle(FontStyles.Italic);
                }

                if (labelFont.Underline == true)
                {
                    currentStyle = currentStyle.WithUnderline(true);
                }

                if (labelFont.Strikethrough == true)
                {
                    currentStyle = currentStyle.WithStrikethrough(true);
                }

                fontSettings = fontSettings.WithFontStyle(ModableValue<ImmutableFontStyle>.Manual(currentStyle));
                anyFontChanged = true;
            }

            if (anyFontChanged)
            {
                gaugeDefinition = gaugeDefinition.WithFontSettingsContainer(fontSettings);
            }
        }

        // The definition must be complete at this point, since later steps only touch the modifier
        // and never go back to the definition.
        var modifier = GaugeModifier.Create(gaugeDefinition);

        if (rule.Min is not null)
        {
            modifier = modifier.WithMin(ModableValue<double>.Manual(rule.Min.Value));
        }

        if (rule.Max is not null)
        {
            modifier = modifier.WithMax(ModableValue<double>.Manual(rule.Max.Value));
        }

        if (rule.Width is not null)
        {
            // WidthMode is read only when Width is set; a mode given without a width is ignored.
            // Height and HeightMode below follow the same rule.
            modifier = modifier.WithWidth(ModableValue<double, SizeSettingMode>.Create(rule.Width.Value, ParseSizeMode(rule.WidthMode)));
        }

        if (rule.Height is not null)
        {
            modifier = modifier.WithHeight(ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, ParseSizeMode(rule.HeightMode)));
        }

        if (rule.Margin is not null)
        {
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(
                new Thickness(rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom)));
        }

        if (rule.ValueSource is not null)
        {
            // The value source is resolved against the data rows and columns carried in the
            // conversion context, so ctx must describe the same table the rule targets.
            modifier = modifier.WithValueSource(ConvertValueSource(rule.ValueSource, ctx.DataRows, ctx.DataColumns));
        }

        if (rule.HorizontalAlignment is not null)
        {
            modifier = modifier.WithHorizontalAlignment(ModableValue<HorizontalAlignment>.Manual(
                ParseHorizontalAlignment(rule.HorizontalAlignment)));
        }

        if (rule.VerticalAlignment is not null)
        {
            modifier = modifier.WithVerticalAlignment(ModableValue<VerticalAlignment>.Manual(
                ParseVerticalAlignment(rule.VerticalAlignment)));
        }

        // Attaching the core last means every preceding With call works on the modifier's default
        // core, and only this step installs the rule's key, domain and filters.
        return (GaugeModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts a funnel rule; the orientation is picked first because it selects the starting
    /// modifier, and fill, margin and labels are then layered on.
    /// </summary>
    private static FunnelPlotModifier ConvertFunnelPlotRule(global::Grunt.Interchange.V1.ContentModel.Definitions.FunnelPlotRule rule, RuleConversionContext ctx)
    {
        var includeFilters = ConvertRuleTargets(rule.Include, ctx);
        var excludeFilters = ConvertRuleTargets(rule.Exclude, ctx);
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), ParseMode(rule.FilterDomains, FilterDomain.Cells), includeFilters, excludeFilters);

        // Only the exact string "horizontal" gives a horizontal funnel; null, "vertical" or any
        // other value yields Vertical.
        var modifier = rule.Direction == "horizontal"
            ? FunnelPlotModifier.Horizontal
            : FunnelPlotModifier.Vertical;

        if (rule.FillColor is not null)
        {
            // Unlike the gauge and chevron colors, the converted fill color is passed straight in
            // without a ModableValue wrapper.
            modifier = modifier.WithFillColor(ConvertColor(rule.FillColor));
        }

        if (rule.Margin is not null)
        {
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(
                new Thickness(rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom)));
        }

        if (rule.LabelPlacement is not null)
        {
            // AutoHideLabels is read only when LabelPlacement is set, and only the inside
            // placement uses it. Null or false gives Overflow, and true gives Hidden.
            var overflowStrategy = rule.AutoHideLabels == true ? OverflowStrategy.Hidden : OverflowStrategy.Overflow;
            // Unknown placement strings produce LabelPlacementNone. For example, "Inside" with a
            // capital letter turns labels off instead of placing them inside.
            ILabelPlacement placement = rule.LabelPlacement switch
            {
                "inside" => new LabelPlacementInside(InsideLabelAlignment.Center, overflowStrategy),
                "outside" => new LabelPlacementOutside(),
                _ => new LabelPlacementNone(),
            };
            // Placement is replaced wholesale, so the default placement of the chosen funnel
            // variant is lost whenever LabelPlacement is present.
            modifier = modifier.WithLabelPlacement(placement);
        }

        return (FunnelPlotModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts a chevron rule by the same field-by-field pattern as the gauge, but every setting,
    /// including the label font, goes directly onto the ChevronModifier, with no separate
    /// definition object.
    /// </summary>
    private static ChevronModifier ConvertChevronRule(global::Grunt.Interchange.V1.ContentModel.Definitions.ChevronRule rule, RuleConversionContext ctx)
    {
        var includeFilters = ConvertRuleTargets(rule.Include, ctx);
        var excludeFilters = ConvertRuleTargets(rule.Exclude, ctx);
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), ParseMode(rule.FilterDomains, FilterDomain.Cells), includeFilters, excludeFilters);

        var modifier = ChevronModifier.Default;

        if (rule.FillColor is not null)
        {
            modifier = modifier.WithFillColor(ModableValue<IColorPointer>.Manual(ConvertColor(rule.FillColor)));
        }

        if (rule.BorderColor is not null)
        {
            modifier = modifier.WithBorderColor(ModableValue<IColorPointer>.Manual(ConvertColor(rule.BorderColor)));
        }

        if (rule.BorderThickness is not null)
        {
            // Border thickness and FirstFlat are passed as raw values, while skew, colors and
            // sizes are wrapped as manual ModableValues.
            modifier = modifier.WithBorderThickness(rule.BorderThickness.Value);
        }

        if (rule.Skew is not null)
        {
            modifier = modifier.WithSkew(ModableValue<double>.Manual(rule.Skew.Value));
        }

        if (rule.FirstFlat is not null)
        {
            modifier = modifier.WithFirstFlat(rule.FirstFlat.Value);
        }

        if (rule.Direction is not null)
        {
            // Values other than the three listed, including null-free typos and "leftToRight"
            // itself, resolve to LeftToRight.
            ShapeDirection direction = rule.Direction switch
            {
                "rightToLeft" => ShapeDirection.RightToLeft,
                "topToBottom" => ShapeDirection.TopToBottom,
                "bottomToTop" => ShapeDirection.BottomToTop,
                _ => ShapeDirection.LeftToRight,
            };

            modifier = modifier.WithDirection(direction);
        }

        if (rule.Width is not null)
        {
            modifier = modifier.WithWidth(ModableValue<double, SizeSettingMode>.Create(rule.Width.Value, ParseSizeMode(rule.WidthMode)));
        }

        if (rule.Height is not null)
        {
            modifier = modifier.WithHeight(ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, ParseSizeMode(rule.HeightMode)));
        }

        if (rule.Margin is not null)
        {
            modifier = modifier.WithMargin(ModableValue<Thickness>.Manual(
                new Thickness(rule.Margin.Left, rule.Margin.Top, rule.Margin.Right, rule.Margin.Bottom)));
        }

        if (rule.HorizontalAlignment is not null)
        {
            modifier = modifier.WithHorizontalAlignment(ModableValue<HorizontalAlignment>.Manual(
                ParseHorizontalAlignment(rule.HorizontalAlignment)));
        }

        if (rule.VerticalAlignment is not null)
        {
            modifier = modifier.WithVerticalAlignment(ModableValue<VerticalAlignment>.Manual(
                ParseVerticalAlignment(rule.VerticalAlignment)));
        }

        if (rule.LabelFont is not null)
        {
            var labelFont = rule.LabelFont;
            // The font container comes from the modifier itself. The edit-then-write-back logic
            // below mirrors the gauge label font, including the rule that false flags add nothing.
            var fontSettings = modifier.FontSettingsContainer;
            var anyFontChanged = false;

            if (labelFont.Color is not null)
            {
                fontSettings = fontSettings.WithFontColor(
                    ModableValue<IColorPointer, LinkedColorMode>.Create(
                        ConvertColor(labelFont.Color),
                        LinkedColorMode.Manual));
                anyFontChanged = true;
            }

            if (labelFont.Family is not null)
            {
                fontSettings = fontSettings.WithFontKey(ModableValue<FontFamilyKey>.Manual(
                    new FontFamilyKey(labelFont.Family)));
                anyFontChanged = true;
            }

            if (labelFont.Size is not null)
            {
                fontSettings = fontSettings.WithFontSize(ModableValue<double>.Manual(labelFont.Size.Value));
                anyFontChanged = true;
            }

            if (labelFont.Bold is not null ||
                labelFont.Italic is not null ||
                labelFont.Underline is not null ||
                labelFont.Strikethrough is not null)
            {
                var currentStyle = fontSettings.FontStyle.Value;
                if (labelFont.Bold == true)
                {
                    currentStyle = currentStyle.WithWeight(FontWeights.Bold);
                }

                if (labelFont.Italic == true)
                {
                    currentStyle = currentStyle.WithStyle(FontStyles.Italic);
                }

                if (labelFont.Underline == true)
                {
                    currentStyle = currentStyle.WithUnderline(true);
                }

                if (labelFont.Strikethrough == true)
                {
                    currentStyle = currentStyle.WithStrikethrough(true);
                }

                fontSettings = fontSettings.WithFontStyle(ModableValue<ImmutableFontStyle>.Manual(currentStyle));
                anyFontChanged = true;
            }

            if (anyFontChanged)
            {
                // Writing back only on change keeps the modifier's own container untouched when
                // the rule supplies an empty LabelFont object.
                modifier = modifier.WithFontSettingsContainer(fontSettings);
            }
        }

        return (ChevronModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts a border rule. Unlike the other converters, color, line style and thickness are
    /// applied unconditionally rather than only when set.
    /// </summary>
    private static BorderModifier ConvertBorderRule(global::Grunt.Interchange.V1.ContentModel.Definitions.BorderRule rule, RuleConversionContext ctx)
    {
        var includeFilters = ConvertRuleTargets(rule.Include, ctx);
        var excludeFilters = ConvertRuleTargets(rule.Exclude, ctx);
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), ParseMode(rule.FilterDomains, FilterDomain.Cells), includeFilters, excludeFilters);

        var color = ConvertColor(rule.Color);
        var line = MapLineStyle(rule.LineStyle);
        var thickness = rule.Thickness;
        // Without an Edges object every edge falls back to BorderSwitch.Default. When Edges is
        // present, all six flags, including the inner vertical and inner horizontal lines, are
        // taken from the rule.
        var switches = rule.Edges is not null
            ? new BorderSwitch(rule.Edges.North, rule.Edges.East, rule.Edges.South, rule.Edges.West, rule.Edges.InnerVertical, rule.Edges.InnerHorizontal)
            : BorderSwitch.Default;

        // The With calls are chained on BorderModifier.Default, and the core is again applied
        // last, then cast back from the base type it returns.
        return (BorderModifier)BorderModifier.Default
            .WithColor(color)
            .WithLine(line)
            .WithThickness(thickness)
            .WithBorderSwitch(switches)
            .WithModifierCore(core);
    }

    /// <summary>
    /// Converts a merge rule by mapping two strings, the merge mode and the primary direction, onto
    /// MergeCellModifier.Default.
    /// </summary>
    private static MergeCellModifier ConvertMergeRule(global::Grunt.Interchange.V1.ContentModel.Definitions.MergeRule rule, RuleConversionContext ctx)
    {
        var includeFilters = ConvertRuleTargets(rule.Include, ctx);
        var excludeFilters = ConvertRuleTargets(rule.Exclude, ctx);
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), ParseMode(rule.FilterDomains, FilterDomain.Cells), includeFilters, excludeFilters);

        // Null or unknown modes become ByTarget, so only the exact strings "similarValues" and
        // "emptyCells" select the other two modes.
        var mode = rule.Mode switch
        {
            "similarValues" => Modification.Modifiers.MergeMode.SimilarValues,
            "emptyCells" => Modification.Modifiers.MergeMode.EmptyCells,
            _ => Modification.Modifiers.MergeMode.ByTarget,
        };

        // Any direction other than the three named strings, including null, resolves to
        // RowsThenColumns.
        var direction = rule.Direction switch
        {
            "columns" => PrimaryMergeDirection.Columns,
            "rows" => PrimaryMergeDirection.Rows,
            "columnsThenRows" => PrimaryMergeDirection.ColumnsThenRows,
            _ => PrimaryMergeDirection.RowsThenColumns,
        };

        return (MergeCellModifier)MergeCellModifier.Default
            .WithMode(mode)
            .WithDirection(direction)
            .WithModifierCore(core);
    }

    /// <summary>
    /// Converts an alignment rule. Each axis is set only when the rule provides it, so an absent
    /// axis keeps AlignmentModifier.Default's value.
    /// </summary>
    private static AlignmentModifier ConvertAlignmentRule(global::Grunt.Interchange.V1.ContentModel.Definitions.AlignmentRule rule, RuleConversionContext ctx)
    {
        var includeFilters = ConvertRuleTargets(rule.Include, ctx);
        var excludeFilters = ConvertRuleTargets(rule.Exclude, ctx);
        // The fallback domain combines the Graphics and Text flags, so without explicit domains
        // the rule targets both kinds of content.
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), ParseMode(rule.FilterDomains, FilterDomain.Graphics | FilterDomain.Text), includeFilters, excludeFilters);

        var modifier = AlignmentModifier.Default;

        if (rule.Horizontal is not null)
        {
            // Anything other than "left", "right" or "stretch", including "center" and
            // misspellings, centers horizontally.
            var horizontal = rule.Horizontal switch
            {
                "left" => HorizontalAlignment.Left,
                "right" => HorizontalAlignment.Right,
                "stretch" => HorizontalAlignment.Stretch,
                _ => HorizontalAlignment.Center,
            };
            modifier = modifier.WithHorizontalAlignment(ModableValue<HorizontalAlignment>.Manual(horizontal));
        }

        if (rule.Vertical is not null)
        {
            // Vertical mapping mirrors the horizontal one: unmatched strings center the content.
            var vertical = rule.Vertical switch
            {
                "top" => VerticalAlignment.Top,
                "bottom" => VerticalAlignment.Bottom,
                "stretch" => VerticalAlignment.Stretch,
                _ => VerticalAlignment.Center,
            };
            modifier = modifier.WithVerticalAlignment(ModableValue<VerticalAlignment>.Manual(vertical));
        }

        return (AlignmentModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts a margin rule; all four sides are always read from the rule and applied together as
    /// one manual Thickness.
    /// </summary>
    private static MarginModifier ConvertMarginRule(global::Grunt.Interchange.V1.ContentModel.Definitions.MarginRule rule, RuleConversionContext ctx)
    {
        var includeFilters = ConvertRuleTargets(rule.Include, ctx);
        var excludeFilters = ConvertRuleTargets(rule.Exclude, ctx);
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), ParseMode(rule.FilterDomains, FilterDomain.Graphics | FilterDomain.Text), includeFilters, excludeFilters);

        // Arguments are given in left, top, right, bottom order, matching the Thickness
        // construction used for rule margins elsewhere in this file.
        var thickness = new Thickness(rule.Left, rule.Top, rule.Right, rule.Bottom);

        return (MarginModifier)MarginModifier.Default
            .WithMargin(ModableValue<Thickness>.Manual(thickness))
            .WithModifierCore(core);
    }

    /// <summary>
    /// Converts a character style rule into a CharacterStyleModifier whose domain falls back to
    /// Text only.
    /// </summary>
    private static CharacterStyleModifier ConvertCharacterStyleRule(global::Grunt.Interchange.V1.ContentModel.Definitions.CharacterStyleRule rule, RuleConversionContext ctx)
    {
        var includeFilters = ConvertRuleTargets(rule.Include, ctx);
        var excludeFilters = ConvertRuleTargets(rule.Exclude, ctx);
        var core = ModifierCore.Create(ModifierKey.CreateUnique(), ParseMode(rule.FilterDomains, FilterDomain.Text), includeFilters, excludeFilters);

        var modifier = CharacterStyleModifier.Default;

        if (rule.Color is not null)
        {
            modifier = modifier.WithColor(ModableValue<IColorPointer>.Manual(ConvertColor(rule.Color)));
        }

        if (rule.FontFamily is not null)
        {
            modifier = modifier.WithFontKey(ModableValue<FontFamilyKey>.Manual(new FontFamilyKey(rule.FontFamily)));
        }

        if (rule.FontSize is not null)
        {
            modifier = modifier.WithFontSize(ModableValue<double>.Manual(rule.FontSize.Value));
        }

        // Same flag handling as the label fonts: the block runs if any flag is non-null, only true
        // values add formatting, and the resulting style is stored as a manual value.
        if (rule.Bold is not null || rule.Italic is not null || rule.Underline is not null || rule.Strikethrough is not null)
        {
            // The base style comes from the modifier being built, so attributes the rule leaves
            // unset keep CharacterStyleModifier.Default's values.
            var style = modifier.Style.Value;

            if (rule.Bold == true)
            {
                style = style.WithWeight(FontWeights.Bold);
            }

            if (rule.Italic == true)
            {
                style = style.WithStyle(FontStyles.Italic);
            }

            if (rule.Underline == true)
            {
                style = style.WithUnderline(true);
            }

            if (rule.Strikethrough == true)
            {
                style = style.WithStrikethrough(true);
            }

            // No changed-flag is needed here because each setting goes directly onto the modifier
            // rather than onto a separate container that must be written back.
            modifier = modifier.WithStyle(ModableValue<ImmutableFontStyle>.Manual(style));
        }

        return (CharacterStyleModifier)modifier.WithModifierCore(core);
    }
}
