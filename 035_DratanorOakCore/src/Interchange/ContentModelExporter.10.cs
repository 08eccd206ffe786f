/*
 * Converts criteria, value sources, icon margins, icon placements and four rule modifiers (shape,
 * Harvey ball, rating gauge, simple icon) into interchange DTOs. Each rule export takes its filter
 * domains and include/exclude targets from the modifier's ModifierCore through ExportMode and
 * ExportRuleTargets, then fills the rule-specific fields. An optional setting is emitted only when
 * its mode says it was set, and is left null otherwise. Value sources are turned from data keys
 * into column and row positions against the structure snapshot carried by RuleExportContext. Icons
 * are exported as repository indexes, and enum values become camel-case strings with fixed
 * fallbacks for values a switch does not list.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Diagnostics;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Data;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using static Dratanor.Oak.Core.Tables.Structure;
using Grunt.Interchange.V1;
using Grunt.Interchange.V1.ContentModel;
using Grunt.Interchange.V1.ContentModel.Definitions;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Converts runtime ContentModel objects into portable definition DTOs for export.
/// Every type in the ContentModel object graph gets an *Export method here.
/// </summary>
public sealed partial class ContentModelExporter
{
    /// <summary>
    /// Picks the DTO by the runtime type of the criteria. Number and string operators map to
    /// camel-case names, and any unlisted operator falls back to "equals".
    /// StringComparisonOperator.NotEqual is written as "notEquals", so both criteria kinds use the
    /// same word. The everything type, any other implementation and a null argument all produce
    /// EverythingCriteria, because the discard arm also matches null.
    /// </summary>
    private static Criteria ExportCriteria(ICalculatedValueCriteria criteria)
    {
        return criteria switch
        {
            CalculatedValueCriteriaNumber c => new NumberCriteria
            {
                Operator = c.Operator switch
                {
                    NumberValueFilterOperator.Equals => "equals",
                    NumberValueFilterOperator.NotEquals => "notEquals",
                    NumberValueFilterOperator.GreaterThan => "greaterThan",
                    NumberValueFilterOperator.GreaterThanOrEquals => "greaterThanOrEquals",
                    NumberValueFilterOperator.LessThan => "lessThan",
                    NumberValueFilterOperator.LessThanOrEquals => "lessThanOrEquals",
                    _ => "equals"
                },
                Value = c.Value
            },
            CalculatedValueCriteriaString c => new StringCriteria
            {
                Operator = c.Operator switch
                {
                    StringComparisonOperator.Equals => "equals",
                    StringComparisonOperator.Contains => "contains",
                    StringComparisonOperator.StartsWith => "startsWith",
                    StringComparisonOperator.EndsWith => "endsWith",
                    StringComparisonOperator.NotEqual => "notEquals",
                    StringComparisonOperator.NotContains => "notContains",
                    StringComparisonOperator.IsBlank => "isBlank",
                    StringComparisonOperator.IsNotBlank => "isNotBlank",
                    _ => "equals"
                },
                Text = c.Text
            },
            CalculatedValueCriteriaEverything => new EverythingCriteria(),
            _ => new EverythingCriteria()
        };
    }

    // ========================================================================
    // INFRASTRUCTURE HELPERS
    // ========================================================================

    private static IconValueSource? ExportValueSource(ValueSource valueSource, Snapshot structure)
    {
        // Each index stays null unless its key is Manual and also matches an entry in the
        // snapshot.
        int? col = null;
        int? row = null;

        // Only a manually chosen key is resolved, so inherited keys export no position.
        if (valueSource.ColumnKey.Mode == SettingMode.Manual)
        {
            DataDimensionKey target = valueSource.ColumnKey.Value;

            // Linear search where the first match wins. The exported value is the position in
            // AllColumns: if the key equals the DataKey of the third column, col becomes 2.
            for (int i = 0; i < structure.AllColumns.Length; i++)
                if (structure.AllColumns[i].DataKey == target) { col = i; break; }
        }

        // Rows are resolved the same way as columns, but against AllRows.
        if (valueSource.RowKey.Mode == SettingMode.Manual)
        {
            DataDimensionKey target = valueSource.RowKey.Value;

            for (int i = 0; i < structure.AllRows.Length; i++)
                if (structure.AllRows[i].DataKey == target) { row = i; break; }
        }

        // If neither index resolves, no value source is exported at all. An unmatched manual key
        // therefore looks the same as no key. Example: column found at 1 and a non-manual row
        // gives Column = 1 and Row = null.
        return col is null && row is null
            ? null
            : new IconValueSource
            {
                Column = col,
                Row = row
            };
    }

    /// <summary>
    /// Returns null unless the margin was set manually, so the importer's default margin applies.
    /// Otherwise the four Thickness sides are copied one to one.
    /// </summary>
    private static IconMargin? ExportIconMargin(ModableValue<Thickness> margin)
    {
        if (margin.Mode != SettingMode.Manual)
            return null;

        Thickness value = margin.Value;

        return new IconMargin
        {
            Left = value.Left,
            Top = value.Top,
            Right = value.Right,
            Bottom = value.Bottom
        };
    }

    private static IconPlacement ExportIconPlacement(LayoutPlacementSettings settings)
    {
        // Without an adorner the mode is "iconOnly", whatever the push flags say. With an adorner,
        // "iconAndText" needs PushHorizontal true and PushSymmetric false. Any other combination,
        // for example both push flags true, gives "adorner".
        string mode = !settings.UseAdorner
            ? "iconOnly"
            : settings.PushHorizontal && !settings.PushSymmetric
                ? "iconAndText"
                : "adorner";

        // Two-level lookup of the vertical position, then the horizontal one. The edge rows
        // (TopEdge, BottomEdge) accept only LeftEdge, Center and RightEdge. Top and Bottom accept
        // only Left, Center and Right. Middle accepts all five. Any other pairing, such as TopEdge
        // with Left, becomes "middleLeft", which is also the result for an unknown vertical value.
        string position = settings.VerticalPosition switch
        {
            AdornerVerticalPosition.TopEdge => settings.HorizontalPosition switch
            {
                AdornerHorizontalPosition.LeftEdge => "topLeftEdge",
                AdornerHorizontalPosition.Center => "topEdgeCenter",
                AdornerHorizontalPosition.RightEdge => "topRightEdge",
                _ => "middleLeft"
            },
            AdornerVerticalPosition.Top => settings.HorizontalPosition switch
            {
                AdornerHorizontalPosition.Left => "topLeft",
                AdornerHorizontalPosition.Center => "topCenter",
                AdornerHorizontalPosition.Right => "topRight",
                _ => "middleLeft"
            },
            AdornerVerticalPosition.Middle => settings.HorizontalPosition switch
            {
                AdornerHorizontalPosition.LeftEdge => "middleLeftEdge",
                AdornerHorizontalPosition.Left => "middleLeft",
                AdornerHorizontalPosition.Center => "middleCenter",
                AdornerHorizontalPosition.Right => "middleRight",
                AdornerHorizontalPosition.RightEdge => "middleRightEdge",
                _ => "middleLeft"
            },
            AdornerVerticalPosition.Bottom => settings.HorizontalPosition switch
            {
                AdornerHorizontalPosition.Left => "bottomLeft",
                AdornerHorizontalPosition.Center => "bottomCenter",
                AdornerHorizontalPosition.Right => "bottomRight",
                _ => "middleLeft"
            },
            AdornerVerticalPosition.BottomEdge => settings.HorizontalPosition switch
            {
                AdornerHorizontalPosition.LeftEdge => "bottomLeftEdge",
                AdornerHorizontalPosition.Center => "bottomEdgeCenter",
                AdornerHorizontalPosition.RightEdge => "bottomRightEdge",
                _ => "middleLeft"
            },
            _ => "middleLeft"
        };

        // Mode and position are exported independently, so the position string is written even
        // when the mode is "iconOnly".
        return new IconPlacement
        {
            Mode = mode,
            Position = position
        };
    }

    // ========================================================================
    // RULE EXPORTS
    // ========================================================================

    private static ShapeRule ExportShapeRule(ShapeModifier shape, RuleExportContext ctx)
    {
        ModifierCore core = shape.ModifierCore;

        // Fill and border colours are exported only when set manually; null leaves the importer's
        // default.
        RuleColor? fillColor = shape.FillColor.Mode == SettingMode.Manual
            ? ExportColor(shape.FillColor.Value) : null;

        RuleColor? borderColor = shape.BorderColor.Mode == SettingMode.Manual
            ? ExportColor(shape.BorderColor.Value) : null;

        // Width is null only for Inherit. Absolute and the other size modes all export the numeric
        // value.
        double? width = shape.Width.Mode == SizeSettingMode.Inherit
            ? null : shape.Width.Value;

        // A mode string is written only for modes other than Inherit and Absolute. A non-null
        // Width with a null WidthMode therefore means an absolute size. Example: Absolute 24 gives
        // Width 24 and WidthMode null.
        string? widthMode = shape.Width.Mode != SizeSettingMode.Inherit
            && shape.Width.Mode != SizeSettingMode.Absolute
            ? MapSizeMode(shape.Width.Mode) : null;

        double? height = shape.Height.Mode == SizeSettingMode.Inherit
            ? null : shape.Height.Value;

        // Height follows the same Inherit/Absolute rule as width.
        string? heightMode = shape.Height.Mode != SizeSettingMode.Inherit
            && shape.Height.Mode != SizeSettingMode.Absolute
            ? MapSizeMode(shape.Height.Mode) : null;

        // Built inline as a ShapeMargin rather than through ExportIconMargin, because the shape
        // rule uses its own margin DTO.
        ShapeMargin? margin = shape.Margin.Mode == SettingMode.Manual
            ? new ShapeMargin
            {
                Left = shape.Margin.Value.Left,
                Top = shape.Margin.Value.Top,
                Right = shape.Margin.Value.Right,
                Bottom = shape.Margin.Value.Bottom
            }
            : null;

        // Stays null when the alignment is not manual or its value is not one of the four listed.
        string? hAlign = null;
        if (shape.HorizontalAlignment.Mode == SettingMode.Manual)
        {
            hAlign = shape.HorizontalAlignment.Value switch
            {
                HorizontalAlignment.Left => "left",
                HorizontalAlignment.Center => "center",
                HorizontalAlignment.Right => "right",
                HorizontalAlignment.Stretch => "stretch",
                _ => null
            };
        }

        string? vAlign = null;
        if (shape.VerticalAlignment.Mode == SettingMode.Manual)
        {
            // Vertical alignment uses the same manual-only rule, with top, center, bottom and
            // stretch.
            vAlign = shape.VerticalAlignment.Value switch
            {
                VerticalAlignment.Top => "top",
                VerticalAlignment.Center => "center",
                VerticalAlignment.Bottom => "bottom",
                VerticalAlignment.Stretch => "stretch",
                _ => null
            };
        }

        // An unlisted shape type is exported as "roundedRectangle". BorderThickness is copied
        // without a mode check, so it is always present in the rule.
        return new ShapeRule
        {
            FilterDomains = ExportMode(core.ActiveDomains),
            Include = ExportRuleTargets(core.Include, ctx),
            Exclude = ExportRuleTargets(core.Exclude, ctx),

            ShapeType = shape.ShapeType switch
            {
                ShapeType.Ellipse => "ellipse",
                ShapeType.Rectangle => "rectangle",
                ShapeType.RoundedRectangle => "roundedRectangle",
                ShapeType.Hexagon => "hexagon",
                _ => "roundedRectangle"
            },

            BorderThickness = shape.BorderThickness,
            FillColor = fillColor,
            BorderColor = borderColor,
            Width = width,
            WidthMode = widthMode,
            Height = height,
            HeightMode = heightMode,
            Margin = margin,
            HorizontalAlignment = hAlign,
            VerticalAlignment = vAlign,
            LabelFont = ExportLabelFont(shape.FontSettingsContainer)
        };
    }

    private static HarveyBallRule ExportHarveyBallRule(HarveyBallModifier harvey, RuleExportContext ctx)
    {
        ModifierCore core = harvey.ModifierCore;
        // Steps is the step array length minus one: five entries give 4, and an empty array gives
        // null. Width, height and margin follow the same rules as the shape export. The value
        // source and placement go through the shared helpers, the value source using the structure
        // from ctx.
        return new HarveyBallRule
        {
            FilterDomains = ExportMode(core.ActiveDomains),
            Include = ExportRuleTargets(core.Include, ctx),
            Exclude = ExportRuleTargets(core.Exclude, ctx),
            Steps = harvey.Steps.Length > 0 ? harvey.Steps.Length - 1 : null,
            ShowBorder = harvey.ShowBorder,

            PrimaryColor = harvey.PrimaryColor.Mode == SettingMode.Manual ? ExportColor(harvey.PrimaryColor.Value) : null,
            SecondaryColor = harvey.SecondaryColor.Mode == SettingMode.Manual ? ExportColor(harvey.SecondaryColor.Value) : null,

            Width = harvey.Width.Mode == SizeSettingMode.Inherit ? null : harvey.Width.Value,
            WidthMode = harvey.Width.Mode != SizeSettingMode.Inherit
                && harvey.Width.Mode != SizeSettingMode.Absolute
                ? MapSizeMode(harvey.Width.Mode) : null,

            Height = harvey.Height.Mode == SizeSettingMode.Inherit ? null : harvey.Height.Value,
            HeightMode = harvey.Height.Mode != SizeSettingMode.Inherit
                && harvey.Height.Mode != SizeSettingMode.Absolute
                ? MapSizeMode(harvey.Height.Mode) : null,

            Margin = ExportIconMargin(harvey.Margin),
            ValueSource = ExportValueSource(harvey.ValueSource, ctx.Structure),
            Placement = ExportIconPlacement(harvey.LayoutPlacementSettings)
        };
    }

    private static RatingGaugeRule ExportRatingGaugeRule(RatingGaugeModifier rating, RuleExportContext ctx)
    {
        ModifierCore core = rating.ModifierCore;
        // The boolean result of TryGetIndex is discarded; only the out index decides the export,
        // and a negative index produces no icon reference.
        IconRepository.Instance.TryGetIndex(rating.IconKey, out int iconIndex);

        // Min and Max are exported only when set manually; otherwise they stay null, leaving the
        // range to the importer. Unlike the Harvey ball rule, this rule has no placement, only
        // alignment strings mapped the same way as for shapes.
        return new RatingGaugeRule
        {
            FilterDomains = ExportMode(core.ActiveDomains),
            Include = ExportRuleTargets(core.Include, ctx),
            Exclude = ExportRuleTargets(core.Exclude, ctx),

            Icon = iconIndex < 0 ? null : new IconReference { Index = iconIndex },
            IconCount = rating.IconCount,

            PrimaryColor = rating.PrimaryColor.Mode == SettingMode.Manual ? ExportColor(rating.PrimaryColor.Value) : null,
            SecondaryColor = rating.SecondaryColor.Mode == SettingMode.Manual ? ExportColor(rating.SecondaryColor.Value) : null,

            Min = rating.Min.Mode == SettingMode.Manual ? rating.Min.Value : null,
            Max = rating.Max.Mode == SettingMode.Manual ? rating.Max.Value : null,

            Margin = ExportIconMargin(rating.Margin),

            HorizontalAlignment = rating.HorizontalAlignment.Mode == SettingMode.Manual ? rating.HorizontalAlignment.Value switch
            {
                HorizontalAlignment.Left => "left",
                HorizontalAlignment.Center => "center",
                HorizontalAlignment.Right => "right",
                HorizontalAlignment.Stretch => "stretch",
                _ => null
            } : null,

            VerticalAlignment = rating.VerticalAlignment.Mode == SettingMode.Manual ? rating.VerticalAlignment.Value switch
            {
                VerticalAlignment.Top => "top",
                VerticalAlignment.Center => "center",
                VerticalAlignment.Bottom => "bottom",
                VerticalAlignment.Stretch => "stretch",
                _ => null
            } : null,

            ValueSource = ExportValueSource(rating.ValueSource, ctx.Structure)
        };
    }

    private static SimpleIconRule ExportSimpleIconRule(SimpleIconModifier simpleIcon, RuleExportContext ctx)
    {
        ModifierCore core = simpleIcon.ModifierCore;

        // Starts at -1 so that a non-manual icon leaves Icon null, because the repository is
        // queried only for a manual icon.
        int iconIndex = -1;
        if (simpleIcon.ModableIcon.Mode == SettingMode.Manual)
            IconRepository.Instance.TryGetIndex(simpleIcon.ModableIcon.Value, out iconIndex);

        // Unlike the other colour checks in this file, any FillColor mode other than Inherit
        // exports the colour. Size, margin, placement and value source use the same helpers and
        // rules as the Harvey ball export.
        return new SimpleIconRule
        {
            FilterDomains = ExportMode(core.ActiveDomains),
            Include = ExportRuleTargets(core.Include, ctx),
            Exclude = ExportRuleTargets(core.Exclude, ctx),

            Icon = iconIndex < 0 ? null : new IconReference { Index = iconIndex },
            FillColor = simpleIcon.FillColor.Mode != SettingMode.Inherit ? ExportColor(simpleIcon.FillColor.Value) : null,

            Width = simpleIcon.Width.Mode == SizeSettingMode.Inherit ? null : simpleIcon.Width.Value,
            WidthMode = simpleIcon.Width.Mode != SizeSettingMode.Inherit
                && simpleIcon.Width.Mode != SizeSettingMode.Absolute
                ? MapSizeMode(simpleIcon.Width.Mode) : null,

            Height = simpleIcon.Height.Mode == SizeSettingMode.Inherit ? null : simpleIcon.Height.Value,
            HeightMode = simpleIcon.Height.Mode != SizeSettingMode.Inherit
                && simpleIcon.Height.Mode != SizeSettingMode.Absolute
                ? MapSizeMode(simpleIcon.Height.Mode) : null,

            Margin = ExportIconMargin(simpleIcon.Margin),
            Placement = ExportIconPlacement(simpleIcon.LayoutPlacementSettings),
            ValueSource = ExportValueSource(simpleIcon.ValueSource, ctx.Structure)
        };
    }
}
