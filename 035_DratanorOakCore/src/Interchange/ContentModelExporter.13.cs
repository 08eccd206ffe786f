/*
 * Turns modifier objects into V1 Definitions rule records for export. Each Export*Rule method
 * reads the modifier's ModifierCore into FilterDomains, Include and Exclude through ExportMode and
 * ExportRuleTargets, then maps the modifier's own settings. A setting that is inherited or
 * automatic usually becomes null so the rule leaves it out, and enum values become camel-case
 * strings through switches with fallback values. ExportFillConditionalContinuousRule is the only
 * instance method, because it reads _resources to resolve gradient color schemes.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Serializable;
using Dratanor.Library.Serializable.References;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Grunt.Interchange.V1.ContentModel.Definitions;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Interchange;

public sealed partial class ContentModelExporter {
  // ----------------------------------------------------------------
  // Rule-specific converters (V1 Definitions format)
  // ----------------------------------------------------------------

  private static HeaderUnderlinedRule ExportHeaderUnderlinedRule(HeaderUnderlinedModifier headerUnderlined, RuleExportContext ctx) {
    // baseMod holds the active domains and the include and exclude targets that every rule type in
    // this class exports the same way.
    var baseMod = headerUnderlined.ModifierCore;
    // These values are exported only in Manual mode; any other mode gives null, so the rule
    // carries no value for that setting.
    double? lineWidth = headerUnderlined.LineWidth.Mode == SettingMode.Manual ? headerUnderlined.LineWidth.Value : null;
    double? lineThickness = headerUnderlined.LineThickness.Mode == SettingMode.Manual ? headerUnderlined.LineThickness.Value : null;
    var lineColor = headerUnderlined.LineColor.Mode == SettingMode.Manual ? ExportColor(headerUnderlined.LineColor.Value) : null;

    // The margin is copied side by side into an IconMargin only when it is set manually; otherwise
    // it stays null.
    IconMargin? margin = null;
    if (headerUnderlined.Margin.Mode == SettingMode.Manual) {
      margin = new IconMargin {
        Left = headerUnderlined.Margin.Value.Left,
        Top = headerUnderlined.Margin.Value.Top,
        Right = headerUnderlined.Margin.Value.Right,
        Bottom = headerUnderlined.Margin.Value.Bottom
      };
    }

    var fontContainer = headerUnderlined.FontSettingsContainer;
    // Font color is gated on LinkedColorMode rather than SettingMode, and only its Manual mode
    // exports a color.
    RuleColor? fontColor = fontContainer.FontColor.Mode == LinkedColorMode.Manual ? ExportColor(fontContainer.FontColor.Value) : null;
    double? fontSize = fontContainer.FontSize.Mode == SettingMode.Manual ? fontContainer.FontSize.Value : null;
    // The font is exported by its InvariantName, not by the key itself.
    string? fontFamily = fontContainer.FontKey.Mode == SettingMode.Manual ? fontContainer.FontKey.Value.InvariantName : null;

    // Each style flag is exported only as true or null, never false. For example, weight 700 gives
    // Bold true, while weight 400 gives null, the same as an inherited style. All four stay null
    // unless FontStyle is Manual.
    bool? bold = null, italic = null, underline = null, strikethrough = null;
    if (fontContainer.FontStyle.Mode == SettingMode.Manual) {
      var fs = fontContainer.FontStyle.Value;
      bold = fs.Weight.Weight >= 700 ? true : null;
      italic = fs.Style == FontStyles.Italic ? true : null;
      underline = fs.Underline ? true : null;
      strikethrough = fs.Strikethrough ? true : null;
    }

    // Unlike the Manual checks above, alignment exports in any mode except Inherit. A value
    // outside the three named cases maps to null.
    string? hAlign = headerUnderlined.HorizontalAlignment.Mode != SettingMode.Inherit
      ? headerUnderlined.HorizontalAlignment.Value switch {
          HorizontalAlignment.Left => "left",
          HorizontalAlignment.Center => "center",
          HorizontalAlignment.Right => "right",
          _ => null
        }
      : null;
    string? vAlign = headerUnderlined.VerticalAlignment.Mode != SettingMode.Inherit
      ? headerUnderlined.VerticalAlignment.Value switch {
          VerticalAlignment.Top => "top",
          VerticalAlignment.Center => "center",
          VerticalAlignment.Bottom => "bottom",
          _ => null
        }
      : null;

    // The switch results and the nullable locals go straight into the rule, so a null here means
    // the field is absent from the exported rule.
    return new HeaderUnderlinedRule {
      FilterDomains = ExportMode(baseMod.ActiveDomains),
      Include = ExportRuleTargets(baseMod.Include, ctx),
      Exclude = ExportRuleTargets(baseMod.Exclude, ctx),
      LineColor = lineColor,
      LineWidth = lineWidth,
      LineThickness = lineThickness,
      Margin = margin,
      FontColor = fontColor,
      FontFamily = fontFamily,
      FontSize = fontSize,
      Bold = bold,
      Italic = italic,
      Underline = underline,
      Strikethrough = strikethrough,
      HorizontalAlignment = hAlign,
      VerticalAlignment = vAlign
    };
  }

  /// <summary>
  /// Width and Height are exported in every mode except Inherit. WidthMode and HeightMode are also
  /// omitted for Absolute, so an absolute size shows up as a value with no mode. NoMatchBehavior
  /// values other than the two named ones give null.
  /// </summary>
  private static FlagRule ExportFlagRule(FlagModifier flag, RuleExportContext ctx) {
    var baseMod = flag.ModifierCore;
    return new FlagRule {
      FilterDomains = ExportMode(baseMod.ActiveDomains),
      Include = ExportRuleTargets(baseMod.Include, ctx),
      Exclude = ExportRuleTargets(baseMod.Exclude, ctx),
      Width = flag.Width.Mode != SizeSettingMode.Inherit ? flag.Width.Value : null,
      WidthMode = flag.Width.Mode is not SizeSettingMode.Inherit and not SizeSettingMode.Absolute ? MapSizeMode(flag.Width.Mode) : null,
      Height = flag.Height.Mode != SizeSettingMode.Inherit ? flag.Height.Value : null,
      HeightMode = flag.Height.Mode is not SizeSettingMode.Inherit and not SizeSettingMode.Absolute ? MapSizeMode(flag.Height.Mode) : null,
      Margin = ExportIconMargin(flag.Margin),
      Placement = ExportIconPlacement(flag.LayoutPlacementSettings),
      ValueSource = ExportValueSource(flag.ValueSource, ctx.Structure),
      NoMatchBehavior = flag.NoMatchBehavior switch {
        FlagModifier.FlagNoMatchBehavior.ShowText => "showText",
        FlagModifier.FlagNoMatchBehavior.ShowAsEmpty => "showEmpty",
        _ => null
      }
    };
  }

  /// <summary>
  /// Alternation falls back to "rows" for any unlisted mode. Both colors are always exported. The
  /// blending mode is written with ToString only when it differs from the repository's default key.
  /// </summary>
  private static FillAlternatingRule ExportFillAlternatingRule(FillAlternatingModifier fillAlt, RuleExportContext ctx) {
    var baseMod = fillAlt.ModifierCore;
    return new FillAlternatingRule {
      FilterDomains = ExportMode(baseMod.ActiveDomains),
      Include = ExportRuleTargets(baseMod.Include, ctx),
      Exclude = ExportRuleTargets(baseMod.Exclude, ctx),
      Mode = fillAlt.Mode switch {
        AlternationMode.Rows => "rows",
        AlternationMode.Cols => "columns",
        AlternationMode.Cells => "cells",
        _ => "rows"
      },
      PrimaryColor = ExportColor(fillAlt.PrimaryColor),
      SecondaryColor = ExportColor(fillAlt.SecondaryColor),
      BlendingMode = fillAlt.BlendingModeKey != BlendingModesRepository.DefaultKey ? fillAlt.BlendingModeKey.ToString() : null
    };
  }

  /// <summary>
  /// Each set flag adds its name in a fixed order. For example, Cells|Text gives ["cells", "text"].
  /// None returns null at once, and a value with none of the four listed flags also ends as null
  /// instead of an empty list.
  /// </summary>
  private static List<string>? ExportMode(FilterDomain domain) {
    if (domain == FilterDomain.None) return null;
    var modes = new List<string>();
    if (domain.HasFlag(FilterDomain.Cells)) modes.Add("cells");
    if (domain.HasFlag(FilterDomain.Graphics)) modes.Add("graphics");
    if (domain.HasFlag(FilterDomain.Text)) modes.Add("text");
    if (domain.HasFlag(FilterDomain.Canvas)) modes.Add("canvas");
    return modes.Count > 0 ? modes : null;
  }

  /// <summary>
  /// Any style without a case here, including values added later, exports as "solid".
  /// </summary>
  private static string MapBorderLineStyle(BorderLineStyle lineStyle) {
    return lineStyle switch {
      BorderLineStyle.Solid => "solid",
      BorderLineStyle.SpacedDot => "spacedDot",
      BorderLineStyle.Dash => "dash",
      BorderLineStyle.MediumDash => "mediumDash",
      BorderLineStyle.LongDash => "longDash",
      BorderLineStyle.Dot => "dot",
      BorderLineStyle.Double => "double",
      BorderLineStyle.DashDot => "dashDot",
      BorderLineStyle.DashDotDot => "dashDotDot",
      _ => "solid"
    };
  }

  /// <summary>
  /// Keys 0 to 5 map to the same names as the first six cases of MapBorderLineStyle; any other key,
  /// such as 6, falls back to "solid".
  /// </summary>
  private static string MapLineKey(Key lineKey) {
    if (lineKey == Key.FromInt32(0)) return "solid";
    if (lineKey == Key.FromInt32(1)) return "spacedDot";
    if (lineKey == Key.FromInt32(2)) return "dash";
    if (lineKey == Key.FromInt32(3)) return "mediumDash";
    if (lineKey == Key.FromInt32(4)) return "longDash";
    if (lineKey == Key.FromInt32(5)) return "dot";
    return "solid";
  }

  /// <summary>
  /// This method is not static because it reads the _resources field to resolve resource-backed
  /// color schemes.
  /// </summary>
  private FillConditionalContinuousRule ExportFillConditionalContinuousRule(FillConditionalContinuousModifier fillContCont, RuleExportContext ctx) {
    var baseMod = fillContCont.ModifierCore;
    RuleColor? startColor = null, endColor = null;
    string? colorScheme = null;
    List<GradientStop>? gradientStops = null;

    // A fill that matches neither case leaves all four outputs null, so the rule carries no colors
    // or scheme.
    switch (fillContCont.Fill) {
      case TwoColorContinuousFillColor twoColor:
        startColor = ExportColor(twoColor.StartColor);
        endColor = ExportColor(twoColor.EndColor);
        break;
      case ColorSchemeContinuousFillColor colorSchemeFill:
        switch (colorSchemeFill.Pointer) {
          case SingleColorSchemePointer fixedPtr: {
            // A single-color scheme pointer is exported as a two-color run starting from white
            // (255, 255, 255) and ending at the pointer's color.
            startColor = ExportColor(ColorPointer.FromRgb(255, 255, 255));
            endColor = ExportColor(fixedPtr.ColorPointer);
            break;
          }
          // When _resources is null this case does not match, and the pointer falls through to the
          // default branch, which gives "page".
          case IResourceColorSchemePointer resPtr when _resources is not null: {
            var resolved = _resources.FindItem<GradientColorScheme>(resPtr.Key);
            if (resolved.HasValue) {
              colorScheme = "gradient";
              // Each stop's color is written as #RRGGBB in uppercase hex, with alpha left out. For
              // example, R=255, G=128, B=0 gives "#FF8000". The offset is copied unchanged.
              gradientStops = [.. resolved.Value.Colors.Select(c => new GradientStop {
                Color = $"#{c.Color.R:X2}{c.Color.G:X2}{c.Color.B:X2}",
                Offset = c.Offset
              })];
            } else {
              // A key that cannot be found among the resources is exported as the "page" scheme
              // instead of failing.
              colorScheme = "page";
            }
            break;
          }
          case PageColorSchemePointer: {
            colorScheme = "page";
            break;
          }
          default: {
            colorScheme = "page";
            break;
          }
        }
        break;
    }

    // Minimum and maximum modes are always written, but their values only when the mode is not
    // Automatic. Direction appears only when reversed, and the blending mode only when it is not
    // the default.
    return new FillConditionalContinuousRule {
      FilterDomains = ExportMode(baseMod.ActiveDomains),
      Include = ExportRuleTargets(baseMod.Include, ctx),
      Exclude = ExportRuleTargets(baseMod.Exclude, ctx),
      StartColor = startColor,
      EndColor = endColor,
      ColorScheme = colorScheme,
      GradientStops = gradientStops,
      MinimumValueMode = MapCalculationValueMode(fillContCont.MinimumValue.Mode),
      MinimumValue = fillContCont.MinimumValue.Mode != CalculationValueMode.Automatic ? fillContCont.MinimumValue.Value : null,
      MaximumValueMode = MapCalculationValueMode(fillContCont.MaximumValue.Mode),
      MaximumValue = fillContCont.MaximumValue.Mode != CalculationValueMode.Automatic ? fillContCont.MaximumValue.Value : null,
      Direction = fillContCont.Direction == BlendDirection.Reversed ? "reversed" : null,
      BlendingMode = fillContCont.BlendingModeKey != BlendingModesRepository.DefaultKey ? fillContCont.BlendingModeKey.ToString() : null,
      ValueSource = ExportValueSource(fillContCont.ValueSource, ctx.Structure)
    };
  }

  /// <summary>
  /// Anything besides Absolute and Relative, Automatic included, maps to "automatic".
  /// </summary>
  private static string MapCalculationValueMode(CalculationValueMode mode) => mode switch {
    CalculationValueMode.Absolute => "absolute",
    CalculationValueMode.Relative => "relative",
    _ => "automatic"
  };

  /// <summary>
  /// Width and height follow the same rule as FlagRule: the value is kept unless the mode is
  /// Inherit, and the mode is named only when it is neither Inherit nor Absolute.
  /// </summary>
  private static SizeRule ExportSizeRule(SizeModifier size, RuleExportContext ctx) {
    var baseMod = size.ModifierCore;
    return new SizeRule {
      FilterDomains = ExportMode(baseMod.ActiveDomains),
      Include = ExportRuleTargets(baseMod.Include, ctx),
      Exclude = ExportRuleTargets(baseMod.Exclude, ctx),
      Width = size.Width.Mode != SizeSettingMode.Inherit ? size.Width.Value : null,
      WidthMode = size.Width.Mode is not SizeSettingMode.Inherit and not SizeSettingMode.Absolute ? MapSizeMode(size.Width.Mode) : null,
      Height = size.Height.Mode != SizeSettingMode.Inherit ? size.Height.Value : null,
      HeightMode = size.Height.Mode is not SizeSettingMode.Inherit and not SizeSettingMode.Absolute ? MapSizeMode(size.Height.Mode) : null
    };
  }

  /// <summary>
  /// Strength is copied as is, with no mode check.
  /// </summary>
  private static FillLightnessRule ExportFillLightnessRule(FillLightnessModifier fillLight, RuleExportContext ctx) {
    var baseMod = fillLight.ModifierCore;
    return new FillLightnessRule {
      FilterDomains = ExportMode(baseMod.ActiveDomains),
      Include = ExportRuleTargets(baseMod.Include, ctx),
      Exclude = ExportRuleTargets(baseMod.Exclude, ctx),
      Strength = fillLight.Strength
    };
  }

  /// <summary>
  /// The fill and border colors export in any mode except Inherit, while Skew needs Manual. Border
  /// thickness and FirstFlat are always copied. An unlisted direction, including left-to-right
  /// itself, falls back to "leftToRight".
  /// </summary>
  private static ChevronRule ExportChevronRule(ChevronModifier chevron, RuleExportContext ctx) {
    var baseMod = chevron.ModifierCore;
    return new ChevronRule {
      FilterDomains = ExportMode(baseMod.ActiveDomains),
      Include = ExportRuleTargets(baseMod.Include, ctx),
      Exclude = ExportRuleTargets(baseMod.Exclude, ctx),
      FillColor = chevron.FillColor.Mode != SettingMode.Inherit ? ExportColor(chevron.FillColor.Value) : null,
      BorderColor = chevron.BorderColor.Mode != SettingMode.Inherit ? ExportColor(chevron.BorderColor.Value) : null,
      BorderThickness = chevron.BorderThickness,
      Skew = chevron.Skew.Mode == SettingMode.Manual ? chevron.Skew.Value : null,
      FirstFlat = chevron.FirstFlat,
      Direction = chevron.Direction switch {
        ShapeDirection.RightToLeft => "rightToLeft",
        ShapeDirection.TopToBottom => "topToBottom",
        ShapeDirection.BottomToTop => "bottomToTop",
        _ => "leftToRight"
      },
      Width = chevron.Width.Mode != SizeSettingMode.Inherit ? chevron.Width.Value : null,
      WidthMode = chevron.Width.Mode is not SizeSettingMode.Inherit and not SizeSettingMode.Absolute ? MapSizeMode(chevron.Width.Mode) : null,
      Height = chevron.Height.Mode != SizeSettingMode.Inherit ? chevron.Height.Value : null,
      HeightMode = chevron.Height.Mode is not SizeSettingMode.Inherit and not SizeSettingMode.Absolute ? MapSizeMode(chevron.Height.Mode) : null,
      Margin = ExportIconMargin(chevron.Margin),
      HorizontalAlignment = ExportHorizontalAlignment(chevron.HorizontalAlignment),
      VerticalAlignment = ExportVerticalAlignment(chevron.VerticalAlignment),
      LabelFont = ExportLabelFont(chevron.FontSettingsContainer)
    };
  }

  /// <summary>
  /// The angle is exported in every mode except Inherit; an inherited rotation gives null.
  /// </summary>
  private static TextRotationRule ExportTextRotationRule(TextRotationModifier textRot, RuleExportContext ctx) {
    var baseMod = textRot.ModifierCore;
    return new TextRotationRule {
      FilterDomains = ExportMode(baseMod.ActiveDomains),
      Include = ExportRuleTargets(baseMod.Include, ctx),
      Exclude = ExportRuleTargets(baseMod.Exclude, ctx),
      Angle = textRot.TextRotation.Mode != SettingMode.Inherit ? textRot.TextRotation.Value : null
    };
  }
}
