/*
 * Converts gauge, funnel and border modifiers into interchange rule objects, and converts color
 * pointers into rule colors. Each rule exporter reads the modifier's shared ModifierCore header
 * for domains, include and exclude targets, and then maps its type-specific settings. Most
 * settings are exported only when set: an inherited setting, a non-manual mode or a default value
 * becomes null so the field is left out of the rule. Colors go through ExportColor, which recurses
 * through alpha wrappers and uses ThemeBaseIndexToName for theme colors.
 */
using Dratanor.Dynamic.Settings;
using System.Linq;
using System.Numerics;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Theming;
using Grunt.Interchange.V1.ContentModel.Definitions;
using ThemeColor = Grunt.Interchange.V1.ContentModel.Definitions.ThemeColor;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Builds the interchange content-model rules and colors from the managed modifiers.
/// </summary>
public sealed partial class ContentModelExporter
{
    /// <summary>
    /// Builds a bar gauge rule. It writes the horizontal and vertical alignments with inline
    /// switches, while the pie and donut exporters call the shared alignment helpers.
    /// </summary>
    private static BarGaugeRule ExportBarGaugeRule(GaugeModifier gauge, RuleExportContext ctx)
    {
        // The header holds the fields that every rule carries: active domains and include and
        // exclude targets, resolved against ctx.
        ModifierCore header = gauge.ModifierCore;
        // The cast requires a BarGaugeDefinition. Any other definition type throws
        // InvalidCastException, and a null definition fails at the first member access below.
        BarGaugeDefinition definition = (BarGaugeDefinition)gauge.GaugeDefinition!;
        // The switch matches on the placement object's runtime type. None and any unrecognized
        // placement both give null, so the two cases look the same in the rule.
        string? labelPlacement = definition.BarGaugeLabelPlacement switch
        {
            BarGaugeLabelPlacementNone             => null,
            BarGaugeLabelPlacementLeftAligned      => "leftAligned",
            BarGaugeLabelPlacementRightAligned     => "rightAligned",
            BarGaugeLabelPlacementLeftFollow       => "leftFollow",
            BarGaugeLabelPlacementRightFollow      => "rightFollow",
            BarGaugeLabelPlacementCenter           => "center",
            _                                      => null,
        };

        // Width and Height are written for every mode except Inherit, but the mode is written only
        // for non-absolute modes. For example, an absolute width of 120 gives Width = 120 and
        // WidthMode = null, so a missing mode means absolute. CornerRadius 0 is omitted, while
        // BorderThickness is always written. Min and Max appear only in Manual mode.
        return new BarGaugeRule
        {
            FilterDomains = ExportMode(header.ActiveDomains),
            Include = ExportRuleTargets(header.Include, ctx),
            Exclude = ExportRuleTargets(header.Exclude, ctx),
            PrimaryColor = definition.FillColor.Mode == SettingMode.Inherit ? null : ExportColor(definition.FillColor.Value),
            SecondaryColor = definition.SecondaryFillColor.Mode == SettingMode.Inherit ? null : ExportColor(definition.SecondaryFillColor.Value),
            BorderColor = definition.BorderColor.Mode == SettingMode.Inherit ? null : ExportColor(definition.BorderColor.Value),
            CornerRadius = definition.CornerRadius == 0 ? null : definition.CornerRadius,
            BorderThickness = definition.BorderThickness,
            LabelPlacement = labelPlacement,
            Min = gauge.Min.Mode == SettingMode.Manual ? gauge.Min.Value : null,
            Max = gauge.Max.Mode == SettingMode.Manual ? gauge.Max.Value : null,
            Width = gauge.Width.Mode == SizeSettingMode.Inherit ? null : gauge.Width.Value,
            WidthMode = gauge.Width.Mode is SizeSettingMode.Inherit or SizeSettingMode.Absolute ? null : MapSizeMode(gauge.Width.Mode),
            Height = gauge.Height.Mode == SizeSettingMode.Inherit ? null : gauge.Height.Value,
            HeightMode = gauge.Height.Mode is SizeSettingMode.Inherit or SizeSettingMode.Absolute ? null : MapSizeMode(gauge.Height.Mode),
            Margin = ExportIconMargin(gauge.Margin),
            ValueSource = ExportValueSource(gauge.ValueSource, ctx.Structure),
            HorizontalAlignment = gauge.HorizontalAlignment.Mode == SettingMode.Manual
                ? gauge.HorizontalAlignment.Value switch
                {
                    HorizontalAlignment.Left    => "left",
                    HorizontalAlignment.Center  => "center",
                    HorizontalAlignment.Right   => "right",
                    HorizontalAlignment.Stretch => "stretch",
                    _                           => null,
                }
                : null,
            VerticalAlignment = gauge.VerticalAlignment.Mode == SettingMode.Manual
                ? gauge.VerticalAlignment.Value switch
                {
                    VerticalAlignment.Top     => "top",
                    VerticalAlignment.Center  => "center",
                    VerticalAlignment.Bottom  => "bottom",
                    VerticalAlignment.Stretch => "stretch",
                    _                         => null,
                }
                : null,
        };
    }

    /// <summary>
    /// Builds a pie gauge rule, using the same header, color, size and bounds mapping as the bar
    /// gauge but with no corner radius or label placement.
    /// </summary>
    private static PieGaugeRule ExportPieGaugeRule(GaugeModifier gauge, RuleExportContext ctx)
    {
        ModifierCore header = gauge.ModifierCore;
        // An InvalidCastException is thrown unless the gauge definition is a PieGaugeDefinition.
        PieGaugeDefinition definition = (PieGaugeDefinition)gauge.GaugeDefinition!;

        // Each color is null when inherited and otherwise goes through ExportColor. Alignments use
        // the shared helpers instead of inline switches.
        return new PieGaugeRule
        {
            FilterDomains = ExportMode(header.ActiveDomains),
            Include = ExportRuleTargets(header.Include, ctx),
            Exclude = ExportRuleTargets(header.Exclude, ctx),
            PrimaryColor = definition.FillColor.Mode == SettingMode.Inherit ? null : ExportColor(definition.FillColor.Value),
            SecondaryColor = definition.SecondaryFillColor.Mode == SettingMode.Inherit ? null : ExportColor(definition.SecondaryFillColor.Value),
            BorderColor = definition.BorderColor.Mode == SettingMode.Inherit ? null : ExportColor(definition.BorderColor.Value),
            BorderThickness = definition.BorderThickness,
            Min = gauge.Min.Mode == SettingMode.Manual ? gauge.Min.Value : null,
            Max = gauge.Max.Mode == SettingMode.Manual ? gauge.Max.Value : null,
            Width = gauge.Width.Mode == SizeSettingMode.Inherit ? null : gauge.Width.Value,
            WidthMode = gauge.Width.Mode is SizeSettingMode.Inherit or SizeSettingMode.Absolute ? null : MapSizeMode(gauge.Width.Mode),
            Height = gauge.Height.Mode == SizeSettingMode.Inherit ? null : gauge.Height.Value,
            HeightMode = gauge.Height.Mode is SizeSettingMode.Inherit or SizeSettingMode.Absolute ? null : MapSizeMode(gauge.Height.Mode),
            Margin = ExportIconMargin(gauge.Margin),
            ValueSource = ExportValueSource(gauge.ValueSource, ctx.Structure),
            HorizontalAlignment = ExportHorizontalAlignment(gauge.HorizontalAlignment),
            VerticalAlignment = ExportVerticalAlignment(gauge.VerticalAlignment),
        };
    }

    /// <summary>
    /// Builds a donut gauge rule, adding arc geometry, corner style, fill mode and label font to
    /// the common gauge fields.
    /// </summary>
    private static DonutGaugeRule ExportDonutGaugeRule(GaugeModifier gauge, RuleExportContext ctx)
    {
        ModifierCore header = gauge.ModifierCore;
        // An InvalidCastException is thrown unless the gauge definition is a DonutGaugeDefinition.
        DonutGaugeDefinition definition = (DonutGaugeDefinition)gauge.GaugeDefinition!;

        // StartAngle, SweepAngle, Thickness and ShowLabel are copied unconditionally. CornerStyle
        // is "flat" for every style other than Rounded, and any unlisted fill mode becomes
        // "normal", so both fields always have a value.
        return new DonutGaugeRule
        {
            FilterDomains = ExportMode(header.ActiveDomains),
            Include = ExportRuleTargets(header.Include, ctx),
            Exclude = ExportRuleTargets(header.Exclude, ctx),
            PrimaryColor = definition.FillColor.Mode == SettingMode.Inherit ? null : ExportColor(definition.FillColor.Value),
            SecondaryColor = definition.SecondaryFillColor.Mode == SettingMode.Inherit ? null : ExportColor(definition.SecondaryFillColor.Value),
            BorderColor = definition.BorderColor.Mode == SettingMode.Inherit ? null : ExportColor(definition.BorderColor.Value),
            BorderThickness = definition.BorderThickness,
            StartAngle = definition.StartAngle,
            SweepAngle = definition.SweepAngle,
            Thickness = definition.Thickness,
            CornerStyle = definition.CornerStyle == DonutCornerStyle.Rounded ? "rounded" : "flat",
            FillMode = definition.FillMode switch
            {
                DonutFillMode.InnerEdge   => "innerEdge",
                DonutFillMode.OuterEdge   => "outerEdge",
                DonutFillMode.Center      => "center",
                DonutFillMode.Overhanging => "overhanging",
                _                         => "normal",
            },
            ShowLabel = definition.ShowLabel,
            LabelFont = ExportLabelFont(definition.FontSettingsContainer),
            Min = gauge.Min.Mode == SettingMode.Manual ? gauge.Min.Value : null,
            Max = gauge.Max.Mode == SettingMode.Manual ? gauge.Max.Value : null,
            Width = gauge.Width.Mode == SizeSettingMode.Inherit ? null : gauge.Width.Value,
            WidthMode = gauge.Width.Mode is SizeSettingMode.Inherit or SizeSettingMode.Absolute ? null : MapSizeMode(gauge.Width.Mode),
            Height = gauge.Height.Mode == SizeSettingMode.Inherit ? null : gauge.Height.Value,
            HeightMode = gauge.Height.Mode is SizeSettingMode.Inherit or SizeSettingMode.Absolute ? null : MapSizeMode(gauge.Height.Mode),
            Margin = ExportIconMargin(gauge.Margin),
            ValueSource = ExportValueSource(gauge.ValueSource, ctx.Structure),
            HorizontalAlignment = ExportHorizontalAlignment(gauge.HorizontalAlignment),
            VerticalAlignment = ExportVerticalAlignment(gauge.VerticalAlignment),
        };
    }

    /// <summary>
    /// Maps a font settings container to label font settings, writing only the parts that are set
    /// manually.
    /// </summary>
    private static LabelFontSettings ExportLabelFont(FontSettingsContainer font)
    {
        // Each flag starts as null and is only ever set to true, never to false. A non-manual
        // style therefore leaves all four flags out.
        bool? bold = null, italic = null, underline = null, strikethrough = null;
        if (font.FontStyle.Mode == SettingMode.Manual)
        {
            ImmutableFontStyle style = font.FontStyle.Value;
            // The weight threshold is 700. A weight of 600 gives null rather than bold, and 700 or
            // 800 gives true.
            bold = style.Weight.Weight >= 700 ? true : null;
            italic = style.Style == FontStyles.Italic ? true : null;
            underline = style.Underline ? true : null;
            strikethrough = style.Strikethrough ? true : null;
        }

        // The color is exported only in LinkedColorMode.Manual. The family is the font key's
        // invariant name, and the size is the raw manual value.
        return new LabelFontSettings
        {
            Color = font.FontColor.Mode == LinkedColorMode.Manual ? ExportColor(font.FontColor.Value) : null,
            Family = font.FontKey.Mode == SettingMode.Manual ? font.FontKey.Value.InvariantName : null,
            Size = font.FontSize.Mode == SettingMode.Manual ? font.FontSize.Value : null,
            Bold = bold,
            Italic = italic,
            Underline = underline,
            Strikethrough = strikethrough,
        };
    }

    /// <summary>
    /// Builds a funnel plot rule. Direction, fill color, margin and vertical alignment are always
    /// written, unlike the optional fields in the gauge rules.
    /// </summary>
    private static FunnelPlotRule ExportFunnelPlotRule(FunnelPlotModifier funnel, RuleExportContext ctx)
    {
        ModifierCore header = funnel.ModifierCore;

        // Any direction other than Horizontal becomes "vertical". Any vertical alignment other
        // than Top or Bottom, including Stretch, becomes "center". AutoHideLabels is true only for
        // an inside placement whose overflow strategy is Hidden; in every other case it is null.
        return new FunnelPlotRule
        {
            FilterDomains = ExportMode(header.ActiveDomains),
            Include = ExportRuleTargets(header.Include, ctx),
            Exclude = ExportRuleTargets(header.Exclude, ctx),
            Direction = funnel.ChartDirection == ChartDirection.Horizontal ? "horizontal" : "vertical",
            FillColor = ExportColor(funnel.FillColor),
            Margin = ExportIconMargin(funnel.Margin),
            LabelPlacement = funnel.LabelSetting.Label switch
            {
                LabelPlacementInside  => "inside",
                LabelPlacementOutside => "outside",
                LabelPlacementNone    => "none",
                _                     => null,
            },
            VerticalAlignment = funnel.VerticalAlignment switch
            {
                VerticalAlignment.Top    => "top",
                VerticalAlignment.Bottom => "bottom",
                _                        => "center",
            },
            AutoHideLabels = funnel.LabelSetting.Label is LabelPlacementInside inside
                && inside.OverflowStrategy == PlotRendering.OverflowStrategy.Hidden ? true : null,
        };
    }

    /// <summary>
    /// Builds a border rule from color, thickness, line style and the edge switches.
    /// </summary>
    private static BorderRule ExportBorderRule(BorderModifier border, RuleExportContext ctx)
    {
        ModifierCore header = border.ModifierCore;

        // Edges is always written with all six flags copied from BorderSwitch, whether each flag
        // is on or off.
        return new BorderRule
        {
            FilterDomains = ExportMode(header.ActiveDomains),
            Include = ExportRuleTargets(header.Include, ctx),
            Exclude = ExportRuleTargets(header.Exclude, ctx),
            Color = ExportColor(border.Color),
            Thickness = border.Thickness,
            LineStyle = MapLineKey(border.LineKey),
            Edges = new BorderEdges
            {
                North = border.BorderSwitch.North,
                South = border.BorderSwitch.South,
                East = border.BorderSwitch.East,
                West = border.BorderSwitch.West,
                InnerVertical = border.BorderSwitch.InnerVertical,
                InnerHorizontal = border.BorderSwitch.InnerHorizontal,
            },
        };
    }

    /// <summary>
    /// Recursively maps a color pointer to a solid, theme or none color. A null pointer or an
    /// unrecognized pointer type gives null.
    /// </summary>
    private static RuleColor? ExportColor(IColorPointer? color)
    {
        switch (color)
        {
            // Components are written in A, R, G, B order as two-digit uppercase hex. For example,
            // A=128, R=255, G=0, B=0 gives "#80FF0000", and the same color with A=255 gives
            // "#FF0000".
            case ColorPointer solid:
                // Channel-ordered hex; the alpha channel is written only when the color is not opaque.
                return new SolidColor
                {
                    Hex = solid.A < 255
                        ? new HexColor($"#{solid.A:X2}{solid.R:X2}{solid.G:X2}{solid.B:X2}")
                        : new HexColor($"#{solid.R:X2}{solid.G:X2}{solid.B:X2}"),
                };

            // The variation index is cast to int. ThemeBaseIndexToName throws for an index outside
            // the ten named bases, so that exception passes out of ExportColor.
            case PageColorPointer pagecolor:
                // Theme base index -> the base name.
                return new ThemeColor
                {
                    Base = ThemeBaseIndexToName(pagecolor.BaseIndex),
                    Variation = (int)pagecolor.VariationIndex,
                };

            // This case must come before the general AlphaColorPointer case, or theme colors would
            // lose their transparency. As an example, Alpha 64 gives 1 − 64/255 ≈ 0.74902, which
            // rounds to 0.749, and Alpha 255 gives 0.
            case AlphaColorPointer translucent when translucent.Inner is PageColorPointer pageInner:
                // The rule surface carries the complement "transparency" (0 = opaque) plus the themeColor inner.
                return new ThemeColor
                {
                    Base = ThemeBaseIndexToName(pageInner.BaseIndex),
                    Variation = (int)pageInner.VariationIndex,
                    Transparency = System.Math.Round(1.0 - translucent.Alpha / 255.0, 4),
                };

            // The wrapper's own Alpha is not applied here, so a solid inner color keeps its own A
            // channel. Nested wrappers are unwrapped one level per call until one of the cases
            // above matches.
            case AlphaColorPointer translucent:
                // Any other inner is exported with its own shape.
                return ExportColor(translucent.Inner);

            // An explicit "no color" is exported as NoneColor, which keeps it distinct from the
            // null used for inherited or unknown colors.
            case NoneColorPointer:
                return new NoneColor();

            // Both a null input and pointer types not listed above reach this case.
            default:
                return null;
        }
    }

    /// <summary>Theme base index -> the base name used on the rule surface.</summary>
    private static string ThemeBaseIndexToName(ThemeBaseIndex index) => index switch
    {
        ThemeBaseIndex.Text1       => "text1",
        ThemeBaseIndex.Background1 => "background1",
        ThemeBaseIndex.Text2       => "text2",
        ThemeBaseIndex.Background2 => "background2",
        ThemeBaseIndex.Accent1     => "accent1",
        ThemeBaseIndex.Accent2     => "accent2",
        ThemeBaseIndex.Accent3     => "accent3",
        ThemeBaseIndex.Accent4     => "accent4",
        ThemeBaseIndex.Accent5     => "accent5",
        ThemeBaseIndex.Accent6     => "accent6",
        _                          => throw new System.ArgumentOutOfRangeException(nameof(index), index, "Unknown theme base index"),
    };
}
