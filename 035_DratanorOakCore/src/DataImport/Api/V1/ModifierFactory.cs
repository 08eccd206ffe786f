/*
 * Converts between API rule records (an identifier, a settings dictionary and targets) and three
 * modifier types: flag, header-underline and fill-conditional-continuous. Import runs FromApiRules
 * into CreateModifier, which picks a builder by the lowercased identifier. That builder starts
 * from the modifier's Default, applies targets (include and exclude filters, then domains) and
 * then the recognised settings. Export runs ToApiRules into CreateRule, which matches on the
 * runtime modifier type and builds settings through the private SettingsBuilder and targets from
 * ModifierCore. Setting keys are matched case-insensitively on import and written in camelCase on
 * export, so exported keys are accepted again on import.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Data.Api.V1;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;

namespace Dratanor.Oak.Core.DataImport.Api.V1;

/// <summary>
/// Provides functionality to create modifiers from API rules and vice versa.
/// This class is responsible for converting between API representation and modifier implementations.
/// </summary>
public sealed class ModifierFactory : IModifierFactory
{
    /// <summary>
    /// Only the four boxed types int, long, float and double count; decimal, short, byte and
    /// numeric strings such as "12" return false, so settings given in those forms are ignored by
    /// the Apply methods.
    /// </summary>
    public static bool IsNumber([NotNullWhen(true)] object? value)
    {
        return value is int or long or float or double;
    }

    /// <summary>
    /// Returns false with value 0.0 for any non-number, letting callers return the rule unchanged;
    /// for example a boxed int 12 yields true and 12.0.
    /// </summary>
    public static bool TryConvertToDouble(object input, out double value)
    {
        if(IsNumber(input) == false)
        {
            value = 0.0;

            return false;
        }

        // All four types accepted by IsNumber implement IConvertible, so the 0.0 fallback is not
        // reached for input that passed the check above.
        value = input is IConvertible convertible ? convertible.ToDouble(null) : 0.0;

        return true;
    }

    /// <summary>
    /// Folds every settings entry into the rule in enumeration order. Keys are lowercased, so
    /// "minimumValue" and "MINIMUMVALUE" both match and unknown keys leave the rule as is. When two
    /// entries map to the same lowercased key, the one enumerated last wins.
    /// </summary>
    private static FillConditionalContinuousModifier ApplyApiSettings(FillConditionalContinuousModifier rule, ApiRule input)
    {
        if(input.Settings == null)
        {
            return rule;
        }

        foreach(var kvp in input.Settings)
        {
            rule = kvp.Key.ToLowerInvariant() switch
            {
                "minimumvalue" => ApplyMinimumValue(rule, kvp.Value),
                "maximumvalue" => ApplyMaximumValue(rule, kvp.Value),
                _ => rule
            };
        }

        return rule;
    }

    /// <summary>
    /// Same fold as the fill overload; "fontweight" is only honoured when its value is a string,
    /// while "fontsize" must be a number that TryConvertToDouble accepts.
    /// </summary>
    private static HeaderUnderlinedModifier ApplyApiSettings(HeaderUnderlinedModifier rule, ApiRule input)
    {
        if(input.Settings == null)
        {
            return rule;
        }

        foreach(var kvp in input.Settings)
        {
            rule = kvp.Key.ToLowerInvariant() switch
            {
                "fontsize" => ApplyFontSize(rule, kvp.Value),
                "fontweight" when kvp.Value is string fontWeight => ApplyFontWeight(rule, fontWeight),
                _ => rule
            };
        }

        return rule;
    }

    /// <summary>
    /// Targets are applied in a fixed order: include filters, exclude filters, then active domains.
    /// A null Targets or a null list skips that step and keeps the Default value. A list whose
    /// names are all unknown still calls Include or Exclude, passing an empty array.
    /// </summary>
    private static TRule ApplyApiTargets<TRule>(TRule rule, ApiRule input) where TRule : IModifier
    {
        if(input.Targets?.Included != null)
        {
            rule = rule.Include(CreateFilters(input.Targets.Included));
        }

        if(input.Targets?.Excluded != null)
        {
            rule = rule.Exclude(CreateFilters(input.Targets.Excluded));
        }

        if(input.Targets?.Domains != null)
        {
            rule = rule.WithActiveDomains(CreateDomains(input.Targets.Domains));
        }

        return rule;
    }

    /// <summary>
    /// Replaces only the font size inside the existing font settings container, as a Manual value,
    /// so the other font settings from the Default survive; a non-numeric value leaves the rule
    /// untouched.
    /// </summary>
    private static HeaderUnderlinedModifier ApplyFontSize(HeaderUnderlinedModifier rule, object inputValue)
    {
        if(!TryConvertToDouble(inputValue, out var fontSize))
        {
            return rule;
        }

        return rule
            .FontSettingsContainer
            .Pipe(x => x.WithFontSize(ModableValue.Manual(fontSize)))
            .Pipe(x => rule.WithFontSettingsContainer(x));
    }

    /// <summary>
    /// Any value other than "bold", compared case-insensitively, selects the normal style,
    /// including "normal", an empty string or a misspelling.
    /// </summary>
    private static HeaderUnderlinedModifier ApplyFontWeight(HeaderUnderlinedModifier rule, string inputValue)
    {
        var fontStyle = inputValue.ToLowerInvariant() == "bold"
            ? ImmutableFontStyle.Bold
            : ImmutableFontStyle.Normal;

        return rule
            .FontSettingsContainer
            .Pipe(x => x.WithFontStyle(ModableValue.Manual(fontStyle)))
            .Pipe(x => rule.WithFontSettingsContainer(x));
    }

    /// <summary>
    /// Accepted strings have the shape [replace-]vertical-horizontal[-edge], the same shape
    /// ToSettingValue writes on export; an unrecognised string keeps the current placement instead
    /// of failing.
    /// </summary>
    private static FlagModifier ApplyLayoutPlacement(FlagModifier rule, string inputValue)
    {
        var layoutPlacementSettings = inputValue.ToLowerInvariant() switch
        {
            "bottom-center" => LayoutPlacementSettings.BottomCenter,
            "bottom-center-edge" => LayoutPlacementSettings.BottomEdgeCenter,
            "bottom-left-edge" => LayoutPlacementSettings.BottomLeftEdge,
            "bottom-left" => LayoutPlacementSettings.BottomLeft,
            "bottom-right-edge" => LayoutPlacementSettings.BottomRightEdge,
            "bottom-right" => LayoutPlacementSettings.BottomRight,
            "middle-left-edge" => LayoutPlacementSettings.MiddleLeftEdge,
            "middle-left" => LayoutPlacementSettings.MiddleLeft,
            "middle-right-edge" => LayoutPlacementSettings.MiddleRightEdge,
            "middle-right" => LayoutPlacementSettings.MiddleRight,
            "top-center" => LayoutPlacementSettings.TopCenter,
            "top-center-edge" => LayoutPlacementSettings.TopEdgeCenter,
            "top-left-edge" => LayoutPlacementSettings.TopLeftEdge,
            "top-left" => LayoutPlacementSettings.TopLeft,
            "top-right-edge" => LayoutPlacementSettings.TopRightEdge,
            "top-right" => LayoutPlacementSettings.TopRight,
            "replace-bottom-center" => LayoutPlacementSettings.ReplaceBottomCenter,
            "replace-bottom-left" => LayoutPlacementSettings.ReplaceBottomLeft,
            "replace-bottom-right" => LayoutPlacementSettings.ReplaceBottomRight,
            "replace-middle-center" => LayoutPlacementSettings.ReplaceMiddleCenter,
            "replace-middle-left" => LayoutPlacementSettings.ReplaceMiddleLeft,
            "replace-middle-right" => LayoutPlacementSettings.ReplaceMiddleRight,
            "replace-top-center" => LayoutPlacementSettings.ReplaceTopCenter,
            "replace-top-left" => LayoutPlacementSettings.ReplaceTopLeft,
            "replace-top-right" => LayoutPlacementSettings.ReplaceTopRight,
            _ => rule.LayoutPlacementSettings
        };

        return rule.WithLayoutPlacementSettings(layoutPlacementSettings);
    }

    /// <summary>
    /// The value is stored in Absolute mode, which the export overload of ApplySettings writes
    /// back; Automatic or Relative values would be left out on export.
    /// </summary>
    private static FillConditionalContinuousModifier ApplyMaximumValue(FillConditionalContinuousModifier rule, object inputValue)
    {
        if(!TryConvertToDouble(inputValue, out var maximumValue))
        {
            return rule;
        }

        return rule.WithMaximumValue(ModableValue<double, CalculationValueMode>.Create(maximumValue, CalculationValueMode.Absolute));
    }

    private static FillConditionalContinuousModifier ApplyMinimumValue(FillConditionalContinuousModifier rule, object inputValue)
    {
        if(!TryConvertToDouble(inputValue, out var minimumValue))
        {
            return rule;
        }

        return rule.WithMinimumValue(ModableValue<double, CalculationValueMode>.Create(minimumValue, CalculationValueMode.Absolute));
    }

    /// <summary>
    /// Only Manual values are exported; any other mode adds no key, so the API sees the setting as
    /// absent rather than as some default number.
    /// </summary>
    private static void ApplySetting(SettingsBuilder builder, string key, ModableValue<double> value)
    {
        if(value.Mode != SettingMode.Manual)
        {
            return;
        }

        builder.AddSetting(key, value.Value);
    }

    private static FlagModifier ApplySettings(FlagModifier rule, ApiRule input)
    {
        if(input.Settings == null)
        {
            return rule;
        }

        foreach(var kvp in input.Settings)
        {
            rule = kvp.Key.ToLowerInvariant() switch
            {
                "layoutplacement" when kvp.Value is string layoutPlacement => ApplyLayoutPlacement(rule, layoutPlacement),
                _ => rule
            };
        }

        return rule;
    }

    /// <summary>
    /// Each key is added at most once per builder, which matters because the builder's Add throws
    /// on a duplicate key.
    /// </summary>
    private static void ApplySettings(SettingsBuilder builder, FontSettingsContainer input)
    {
        ApplySetting(builder, "fontSize", input.FontSize);
        ApplySettings(builder, input.FontStyle);
    }

    /// <summary>
    /// A Manual style expands into four keys: fontWeight and fontStyle as strings, plus the
    /// strikethrough and underline flags, each skipped when null.
    /// </summary>
    private static void ApplySettings(SettingsBuilder builder, ModableValue<ImmutableFontStyle> input)
    {
        if(input.Mode != SettingMode.Manual)
        {
            return;
        }

        var fontStyle = input.Value;

        builder.AddSetting("fontWeight", ToSettingsValue(fontStyle.Weight));
        builder.AddSetting("fontStyle", ToSettingsValue(fontStyle.Style));
        builder.AddSetting("strikethrough", fontStyle.Strikethrough);
        builder.AddSetting("underline", fontStyle.Underline);
    }

    /// <summary>
    /// Absolute and any mode not listed here are written; Automatic and Relative values are omitted
    /// from the exported settings.
    /// </summary>
    private static void ApplySettings(SettingsBuilder builder, string key, ModableValue<double, CalculationValueMode> input)
    {
        switch(input.Mode)
        {
            case CalculationValueMode.Automatic:
            case CalculationValueMode.Relative:
                return;
            default:
                builder.AddSetting(key, input.Value);
                break;
        }
    }

    private static FilterDomain CreateDomains(string[] inputValues)
    {
        return Core.Filtering.FilterDomain.Cells;
    }

    /// <summary>
    /// Starting from Default means that settings missing from the API keep their default values;
    /// targets are applied before settings.
    /// </summary>
    private static IModifier CreateFillConditionalContinuousModifier(ApiRule input)
    {
        return FillConditionalContinuousModifier.Default
            .Pipe(x => ApplyApiTargets(x, input))
            .Pipe(x => ApplyApiSettings(x, input));
    }

    private static ApiRule CreateFillConditionalContinuousRule(FillConditionalContinuousModifier input)
    {
        // The identifier must equal the name CreateModifier dispatches on, so an exported rule can
        // be imported again.
        var identifier = "fill-conditional-continuous";
        var settings = ToApiSettings(input);
        var targets = ToApiTargets(input.ModifierCore);

        return new ApiRule(identifier, settings, targets);
    }

    /// <summary>
    /// Only two filter names are known; any other name maps to null and is removed by
    /// CreateFilters.
    /// </summary>
    private static IFilter? CreateFilter(string inputValue)
    {
        return inputValue.ToLowerInvariant() switch
        {
            "first-column" => Core.Filtering.Filters.FirstColumnFilter.Default,
            "first-row" => Core.Filtering.Filters.FirstRowFilter.Default,
            _ => null
        };
    }

    private static ImmutableArray<IFilter> CreateFilters(string[] inputValues)
    {
        return inputValues.Select(CreateFilter).ExceptNulls().ToImmutableArray();
    }

    private static IModifier CreateFlagModifier(ApiRule input)
    {
        return FlagModifier.Default
            .Pipe(x => ApplyApiTargets(x, input))
            .Pipe(x => ApplySettings(x, input));
    }

    private static ApiRule CreateFlagRule(FlagModifier input)
    {
        var identifier = "flag";
        var settings = ToApiSettings(input);
        var targets = ToApiTargets(input.ModifierCore);

        return new ApiRule(identifier, settings, targets);
    }

    private static IModifier CreateHeaderUnderlineModifier(ApiRule input)
    {
        return HeaderUnderlinedModifier.Default
            .Pipe(x => ApplyApiTargets(x, input))
            .Pipe(x => ApplyApiSettings(x, input));
    }

    private static ApiRule CreateHeaderUnderlineRule(HeaderUnderlinedModifier input)
    {
        var identifier = "header-underline";
        var settings = ToApiSettings(input);
        var targets = ToApiTargets(input.ModifierCore);

        return new ApiRule(identifier, settings, targets);
    }

    /// <summary>
    /// A null identifier falls to the default arm and yields null, as does any unknown name;
    /// FromApiRules drops those results.
    /// </summary>
    private static IModifier? CreateModifier(ApiRule input)
    {
        return input.Identifier?.ToLowerInvariant() switch
        {
            "flag" => CreateFlagModifier(input),
            "header-underline" => CreateHeaderUnderlineModifier(input),
            "fill-conditional-continuous" => CreateFillConditionalContinuousModifier(input),
            _ => null
        };
    }

    /// <summary>
    /// Dispatch is on the runtime type; a modifier of any other type yields null and is left out of
    /// the exported rules.
    /// </summary>
    private static ApiRule? CreateRule(IModifier input)
    {
        return input switch
        {
            FlagModifier flagModifier => CreateFlagRule(flagModifier),
            HeaderUnderlinedModifier headerUnderlinedModifier => CreateHeaderUnderlineRule(headerUnderlinedModifier),
            FillConditionalContinuousModifier fillConditionalContinuousModifier => CreateFillConditionalContinuousRule(fillConditionalContinuousModifier),
            _ => null
        };
    }

    /// <summary>
    /// None becomes null, so the targets omit domains; otherwise each set flag adds its name in the
    /// fixed order cells, graphics, text, canvas. For example, Cells with Text gives ["cells",
    /// "text"].
    /// </summary>
    private static string[]? ToApiDomains(Filtering.FilterDomain input)
    {
        if(input == Core.Filtering.FilterDomain.None)
        {
            return null;
        }

        var domains = new List<string>();

        if(input.HasFlag(Core.Filtering.FilterDomain.Cells))
        {
            domains.Add("cells");
        }

        if(input.HasFlag(Core.Filtering.FilterDomain.Graphics))
        {
            domains.Add("graphics");
        }

        if(input.HasFlag(Core.Filtering.FilterDomain.Text))
        {
            domains.Add("text");
        }

        if(input.HasFlag(Core.Filtering.FilterDomain.Canvas))
        {
            domains.Add("canvas");
        }

        return domains.ToArray();
    }

    private static ImmutableDictionary<string, object>? ToApiSettings(FillConditionalContinuousModifier input)
    {
        var builder = new SettingsBuilder();

        ApplySettings(builder, "minimumValue", input.MinimumValue);
        ApplySettings(builder, "maximumValue", input.MaximumValue);

        return builder.ToSettings();
    }

    private static ImmutableDictionary<string, object>? ToApiSettings(FlagModifier input)
    {
        var builder = new SettingsBuilder();

        // layoutPlacement is present in every flag export because ToSettingValue never returns
        // null.
        builder.AddSetting("layoutPlacement", ToSettingValue(input.LayoutPlacementSettings));

        return builder.ToSettings();
    }

    private static ImmutableDictionary<string, object>? ToApiSettings(HeaderUnderlinedModifier input)
    {
        var builder = new SettingsBuilder();

        ApplySettings(builder, input.FontSettingsContainer);

        return builder.ToSettings();
    }

    private static string? ToApiTarget(IFilter? input)
    {
        return input switch
        {
            Core.Filtering.Filters.FirstColumnFilter => "first-column",
            Core.Filtering.Filters.FirstRowFilter => "first-row",
            _ => null
        };
    }

    private static ApiRuleTargets ToApiTargets(ModifierCore input)
    {
        var included = ToApiTargets(input.Include);
        var excluded = ToApiTargets(input.Exclude);
        var domains = ToApiDomains(input.ActiveDomains);

        return new ApiRuleTargets(included, excluded, domains);
    }

    /// <summary>
    /// Default arrays, empty arrays and arrays whose filters all lack an API name collapse to null,
    /// so the exported targets omit the list instead of sending an empty one.
    /// </summary>
    private static string[]? ToApiTargets(ImmutableArray<IFilter> include)
    {
        if(include.IsDefaultOrEmpty)
        {
            return null;
        }

        var included = include.Select(x => ToApiTarget(x)).ExceptNulls().ToArray();

        return included.Length != 0 ? included : null;
    }

    /// <summary>
    /// Converts a FontStyle instance to its corresponding string representation for use in settings.
    /// </summary>
    private static string ToSettingsValue(FontStyle style)
    {
        // Oblique is also reported as "italic", since only two style strings are produced.
        return style == FontStyles.Italic || style == FontStyles.Oblique ? "italic" : "normal";
    }

    /// <summary>
    /// Converts a FontWeight instance to its corresponding string representation for use in settings.
    /// </summary>
    private static string ToSettingsValue(FontWeight weight)
    {
        // Worked threshold: weight 400 gives "normal", while 500 and 700 give "bold", which the
        // import side turns back into the bold style.
        return weight.Weight >= 500 ? "bold" : "normal";
    }

    /// <summary>
    /// Builds the string that ApplyLayoutPlacement parses. Without an adorner the "replace-" prefix
    /// is written and "-edge" is never appended. With an adorner, "-edge" is appended when either
    /// axis is at an edge. Example: TopEdge with Center and an adorner gives "top-center-edge";
    /// Bottom with Right and no adorner gives "replace-bottom-right".
    /// </summary>
    private static string ToSettingValue(LayoutPlacementSettings input)
    {
        string GetVerticalKey(LayoutPlacementSettings positionSettings)
        {
            // Vertical positions not listed fall back to "middle".
            return positionSettings.VerticalPosition switch
            {
                AdornerVerticalPosition.TopEdge or AdornerVerticalPosition.Top => "top",
                AdornerVerticalPosition.Middle => "middle",
                AdornerVerticalPosition.BottomEdge or AdornerVerticalPosition.Bottom => "bottom",
                _ => "middle"
            };
        }

        string GetHorizontalKey(LayoutPlacementSettings positionSettings)
        {
            // Horizontal positions not listed fall back to "left".
            return positionSettings.HorizontalPosition switch
            {
                AdornerHorizontalPosition.Left or AdornerHorizontalPosition.LeftEdge => "left",
                AdornerHorizontalPosition.Center => "center",
                AdornerHorizontalPosition.Right or AdornerHorizontalPosition.RightEdge => "right",
                _ => "left"
            };
        }

        bool IsAtEdge(LayoutPlacementSettings positionSettings)
        {
            return positionSettings.VerticalPosition == AdornerVerticalPosition.TopEdge ||
                   positionSettings.VerticalPosition == AdornerVerticalPosition.BottomEdge ||
                   positionSettings.HorizontalPosition == AdornerHorizontalPosition.LeftEdge ||
                   positionSettings.HorizontalPosition == AdornerHorizontalPosition.RightEdge;
        }

        var builder = new StringBuilder();

        if(!input.UseAdorner)
        {
            builder.Append("replace-");
        }

        builder.Append(GetVerticalKey(input));
        builder.Append("-");
        builder.Append(GetHorizontalKey(input));

        if(input.UseAdorner && IsAtEdge(input))
        {
            builder.Append("-edge");
        }

        return builder.ToString();
    }

    /// <summary>
    /// Creates available modifiers from a collection of API rules.
    /// This operation works on-demand when requested, not during creation.
    /// </summary>
    public IEnumerable<IModifier> FromApiRules(IEnumerable<ApiRule> rules)
    {
        // Each rule is converted on its own; rules with unknown or null identifiers are dropped,
        // so the result can hold fewer modifiers than there were rules.
        return rules
            .Select(x => CreateModifier(x))
            .ExceptNulls();
    }

    /// <summary>
    /// Creates a collection of API rules from available modifiers.
    /// This operation works on-demand when requested, not during creation.
    /// </summary>
    public IEnumerable<ApiRule> ToApiRules(IEnumerable<IModifier> modifiers)
    {
        // Modifiers of types without an API form are dropped, so the result can hold fewer rules
        // than there were modifiers.
        return modifiers
            .Select(x => CreateRule(x))
            .ExceptNulls();
    }

    /// <summary>
    /// Collects only non-null values into an immutable dictionary with case-sensitive keys; adding
    /// the same key twice throws ArgumentException.
    /// </summary>
    private sealed class SettingsBuilder
    {
        private readonly ImmutableDictionary<string, object>.Builder _builder;

        public SettingsBuilder()
        {
            _builder = ImmutableDictionary.CreateBuilder<string, object>();
        }

        public void AddSetting(string key, bool? value)
        {
            if(value == null)
            {
                return;
            }

            _builder.Add(key, value);
        }

        public void AddSetting(string key, double? value)
        {
            if(value == null)
            {
                return;
            }

            _builder.Add(key, value);
        }

        public void AddSetting(string key, string value)
        {
            if(value == null)
            {
                return;
            }

            _builder.Add(key, value);
        }

        /// <summary>
        /// Returns null rather than an empty dictionary when nothing was added, so a rule with no
        /// exported settings carries null settings, which the import fold also treats as having
        /// nothing to apply.
        /// </summary>
        public ImmutableDictionary<string, object>? ToSettings()
        {
            if(_builder.Count == 0)
            {
                return null;
            }

            return _builder.ToImmutable();
        }
    }
}
