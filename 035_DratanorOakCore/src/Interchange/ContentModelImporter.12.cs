/*
 * Turns V1 content model rules and tag definitions into Oak modifiers and a tag collection. Each
 * rule converter follows the same sequence: it resolves include and exclude targets through
 * ConvertRuleTargets, takes a fresh modifier key, and combines the rule's filter domains with a
 * per-rule default set via ParseMode into a ModifierCore. It then starts from the modifier type's
 * Default, applies only the optional values the rule actually supplies, and attaches the core
 * last. Only the continuous fill converter is an instance method, because it adds gradient schemes
 * to the shared _importedResources list. ConvertTags runs in two passes so that tag filters can
 * refer to other tags by their Grunt key.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Parsing;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Grunt.Interchange.V1.ContentModel;
using Grunt.Interchange.V1.ContentModel.Definitions;
using System.Collections.Immutable;
using FilterDomain = Dratanor.Oak.Core.Filtering.FilterDomain;
using TagKey = Dratanor.Oak.Core.DocumentModel.TagKey;

namespace Dratanor.Oak.Core.Interchange;

/// <summary>
/// Converts the typed V1 content model surface to an Oak document graph.
/// </summary>
public sealed partial class ContentModelImporter
{
    /// <summary>
    /// Converts a paragraph style rule.
    /// </summary>
    private static ParagraphStyleModifier ConvertParagraphStyleRule(ParagraphStyleRule rule, RuleConversionContext ctx)
    {
        // Both target lists are resolved with the same context, so include and exclude see the
        // same key lookups.
        var include = ConvertRuleTargets(rule.Include, ctx);
        var exclude = ConvertRuleTargets(rule.Exclude, ctx);

        // The key is new on every call, so converting the same rule twice yields two distinct
        // modifiers. Tag keys, by contrast, are derived deterministically further down.
        var key = ModifierKey.CreateUnique();

        // Text is the domain set handed to ParseMode alongside the rule's own domains. The other
        // converters pass Graphics, Cells|Graphics, or Cells|Graphics|Canvas instead.
        var mode = ParseMode(rule.FilterDomains, FilterDomain.Text);
        var core = ModifierCore.Create(key, mode, include, exclude);

        // Start with a base modifier and set optional values
        var modifier = ParagraphStyleModifier.Default;

        if (rule.Alignment is not null)
        {
            // The match is ordinal and case-sensitive, so "center", an empty string and "Left" all
            // fall through to Center.
            var alignment = rule.Alignment switch
            {
                "left" => HorizontalAlignment.Left,
                "right" => HorizontalAlignment.Right,
                "stretch" => HorizontalAlignment.Stretch,
                _ => HorizontalAlignment.Center
            };
            // Properties the rule leaves null keep whatever ParagraphStyleModifier.Default holds.
            // This holds for every optional block below.
            modifier = modifier.WithAlignment(ModableValue<HorizontalAlignment>.Manual(alignment));
        }

        if (rule.BulletStyle is not null)
        {
            // "ABC" and "abc" are separate styles because matching is case-sensitive. Any other
            // string, such as "Abc" or "disc", becomes Bullet.
            var bulletStyle = rule.BulletStyle switch
            {
                "none" => BulletStyle.None,
                "bullet" => BulletStyle.Bullet,
                "dash" => BulletStyle.Dash,
                "ABC" => BulletStyle.ABC,
                "abc" => BulletStyle.abc,
                "numeric" => BulletStyle.Numeric,
                "square" => BulletStyle.Square,
                _ => BulletStyle.Bullet
            };
            modifier = modifier.WithBulletStyle(ModableValue<BulletStyle>.Manual(bulletStyle));
        }

        if (rule.Wrap.HasValue)
        {
            modifier = modifier.WithWrap(ModableValue<bool>.Manual(rule.Wrap.Value));
        }

        if (rule.ListLevel.HasValue)
        {
            modifier = modifier.WithListLevel(ModableValue<int>.Manual(rule.ListLevel.Value));
        }

        if (rule.ParagraphSpacing.HasValue)
        {
            modifier = modifier.WithParagraphSpacing(ModableValue<double>.Manual(rule.ParagraphSpacing.Value));
        }

        if (rule.LineHeight.HasValue)
        {
            // Only the exact unit "points" selects Points; a null, missing or differently cased
            // unit gives Percent. Example: LineHeight 120 with no unit becomes DoubleT(120,
            // Percent).
            var lineHeightHint = rule.LineHeightUnit == "points"
                ? DoubleTypeHint.Points
                : DoubleTypeHint.Percent;
            modifier = modifier.WithLineHeight(ModableValue<DoubleT>.Manual(new DoubleT(rule.LineHeight.Value, lineHeightHint)));
        }

        if (rule.LeftIndentation.HasValue)
        {
            modifier = modifier.WithLeftIndentation(ModableValue<double>.Manual(rule.LeftIndentation.Value));
        }

        if (rule.RightIndentation.HasValue)
        {
            modifier = modifier.WithRightIndentation(ModableValue<double>.Manual(rule.RightIndentation.Value));
        }

        if (rule.FirstLineIndentation.HasValue)
        {
            modifier = modifier.WithFirstLineIndentation(ModableValue<double>.Manual(rule.FirstLineIndentation.Value));
        }

        if (rule.HangingIndentation.HasValue)
        {
            modifier = modifier.WithHangingIndentation(ModableValue<double>.Manual(rule.HangingIndentation.Value));
        }

        // The core carrying the key, mode and targets is applied after all value setters. The
        // result of WithModifierCore is cast back to the concrete modifier type.
        return (ParagraphStyleModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts a fill conditional continuous rule.
    /// </summary>
    private FillConditionalContinuousModifier ConvertFillConditionalContinuousRule(FillConditionalContinuousRule rule, RuleConversionContext ctx)
    {
        var include = ConvertRuleTargets(rule.Include, ctx);
        var exclude = ConvertRuleTargets(rule.Exclude, ctx);

        var key = ModifierKey.CreateUnique();

        // Continuous fills default to cells and graphics.
        var mode = ParseMode(rule.FilterDomains, FilterDomain.Cells | FilterDomain.Graphics);
        var core = ModifierCore.Create(key, mode, include, exclude);

        // Start with default modifier
        var modifier = FillConditionalContinuousModifier.Default;

        // Color scheme reference
        if (rule.ColorScheme == "gradient" && rule.GradientStops is { Count: > 0 } stops)
        {
            // Gradient with stops → create a GradientColorScheme resource
            var dataColors = stops.Select(s => new GradientColorSchemeDataColor(Color.FromString(s.Color), s.Offset)).ToImmutableArray();
            // Each gradient rule gets its own resource key, so two rules with identical stops
            // produce two separate schemes.
            var schemeKey = ResourceItemKey.CreateUnique();
            var gradientScheme = new GradientColorScheme(schemeKey, "Imported gradient", dataColors);
            // The scheme is recorded in the importer's shared list so the pointer created next can
            // refer to it by schemeKey.
            _importedResources.Add(gradientScheme);

            var fillColor = new ColorSchemeContinuousFillColor(new GradientColorSchemePointer(schemeKey));
            modifier = modifier.WithFill(fillColor);
        }
        else if (rule.ColorScheme is not null)
        {
            // Any other scheme → PageColorSchemePointer
            IContinuousFillColor fill = new ColorSchemeContinuousFillColor(PageColorSchemePointer.Create());
            // This branch is reached by any non-null scheme name other than "gradient", and also
            // by "gradient" with null or empty stops. The scheme name itself is not carried into
            // the pointer.
            modifier = modifier.WithFill(fill);
        }
        else if (rule.StartColor is not null && rule.EndColor is not null)
        {
            // Explicit colors are used only when ColorScheme is null and both ends are given. With
            // only one end set, no fill is applied and the default fill stays.
            var startColor = ConvertColor(rule.StartColor);
            var endColor = ConvertColor(rule.EndColor);
            IContinuousFillColor fill = new TwoColorContinuousFillColor(startColor, endColor);
            modifier = modifier.WithFill(fill);
        }

        // Minimum/Maximum value modes via ModableValue
        if (rule.MinimumValueMode is not null)
        {
            // A mode without a value uses 0, so MinimumValueMode set with MinimumValue null
            // becomes Create(0, mode). A value without a mode is ignored.
            var minimumMode = ParseCalculationValueMode(rule.MinimumValueMode);
            modifier = modifier.WithMinimumValue(
                ModableValue<double, CalculationValueMode>.Create(rule.MinimumValue ?? 0, minimumMode));
        }

        if (rule.MaximumValueMode is not null)
        {
            // Same rule as the minimum: a missing MaximumValue becomes 0, and a value without a
            // mode is dropped.
            var maximumMode = ParseCalculationValueMode(rule.MaximumValueMode);
            modifier = modifier.WithMaximumValue(
                ModableValue<double, CalculationValueMode>.Create(rule.MaximumValue ?? 0, maximumMode));
        }

        // Only the exact string "reversed" changes the direction; anything else keeps the default.
        if (rule.Direction == "reversed")
        {
            modifier = modifier.WithDirection(BlendDirection.Reversed);
        }

        // Value source
        if (rule.ValueSource is not null)
        {
            // The value source is resolved against the data rows and columns carried by the
            // context.
            var valueSource = ConvertValueSource(rule.ValueSource, ctx.DataRows, ctx.DataColumns);
            modifier = modifier.WithValueSource(valueSource);
        }

        return (FillConditionalContinuousModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts a size rule.
    /// </summary>
    private static SizeModifier ConvertSizeRule(SizeRule rule, RuleConversionContext ctx)
    {
        var include = ConvertRuleTargets(rule.Include, ctx);
        var exclude = ConvertRuleTargets(rule.Exclude, ctx);

        var key = ModifierKey.CreateUnique();

        // Size rules default to the graphics domain.
        var mode = ParseMode(rule.FilterDomains, FilterDomain.Graphics);
        var core = ModifierCore.Create(key, mode, include, exclude);

        // Start with default modifier
        var modifier = SizeModifier.Default;

        if (rule.Width.HasValue)
        {
            // A width is applied only when present, and its WidthMode is parsed even if null. A
            // WidthMode given without a Width has no effect.
            var widthMode = ParseSizeMode(rule.WidthMode);
            modifier = modifier.WithWidth(ModableValue<double, SizeSettingMode>.Create(rule.Width.Value, widthMode));
        }

        if (rule.Height.HasValue)
        {
            // Height follows the same pattern as width, with its own independently parsed mode.
            var heightMode = ParseSizeMode(rule.HeightMode);
            modifier = modifier.WithHeight(ModableValue<double, SizeSettingMode>.Create(rule.Height.Value, heightMode));
        }

        return (SizeModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts a fill lightness rule.
    /// </summary>
    private static FillLightnessModifier ConvertFillLightnessRule(FillLightnessRule rule, RuleConversionContext ctx)
    {
        var include = ConvertRuleTargets(rule.Include, ctx);
        var exclude = ConvertRuleTargets(rule.Exclude, ctx);

        var key = ModifierKey.CreateUnique();

        var mode = ParseMode(rule.FilterDomains, FilterDomain.Cells | FilterDomain.Graphics | FilterDomain.Canvas);
        var core = ModifierCore.Create(key, mode, include, exclude);

        // Start with default modifier
        var modifier = FillLightnessModifier.Default;

        if (rule.Strength.HasValue)
        {
            // Strength is passed as a plain value, not wrapped in ModableValue as the paragraph
            // properties are.
            modifier = modifier.WithStrength(rule.Strength.Value);
        }

        return (FillLightnessModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts a text rotation rule.
    /// </summary>
    private static TextRotationModifier ConvertTextRotationRule(TextRotationRule rule, RuleConversionContext ctx)
    {
        var include = ConvertRuleTargets(rule.Include, ctx);
        var exclude = ConvertRuleTargets(rule.Exclude, ctx);

        var key = ModifierKey.CreateUnique();

        var mode = ParseMode(rule.FilterDomains, FilterDomain.Text);
        var core = ModifierCore.Create(key, mode, include, exclude);

        // Start with default modifier
        var modifier = TextRotationModifier.Default;

        if (rule.Angle.HasValue)
        {
            // The angle is passed through as given, with no range check or normalisation here.
            modifier = modifier.WithTextRotation(ModableValue<double>.Manual(rule.Angle.Value));
        }

        return (TextRotationModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts a fill darkness rule.
    /// </summary>
    private static FillDarknessModifier ConvertFillDarknessRule(FillDarknessRule rule, RuleConversionContext ctx)
    {
        var include = ConvertRuleTargets(rule.Include, ctx);
        var exclude = ConvertRuleTargets(rule.Exclude, ctx);

        var key = ModifierKey.CreateUnique();

        var mode = ParseMode(rule.FilterDomains, FilterDomain.Cells | FilterDomain.Graphics | FilterDomain.Canvas);
        var core = ModifierCore.Create(key, mode, include, exclude);

        // Start with default modifier
        var modifier = FillDarknessModifier.Default;

        if (rule.Strength.HasValue)
        {
            // Same shape as the lightness converter, with the same default domains.
            modifier = modifier.WithStrength(rule.Strength.Value);
        }

        return (FillDarknessModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts a transparency rule.
    /// </summary>
    private static TransparencyModifier ConvertTransparencyRule(TransparencyRule rule, RuleConversionContext ctx)
    {
        var include = ConvertRuleTargets(rule.Include, ctx);
        var exclude = ConvertRuleTargets(rule.Exclude, ctx);

        var key = ModifierKey.CreateUnique();

        var mode = ParseMode(rule.FilterDomains, FilterDomain.Cells | FilterDomain.Graphics | FilterDomain.Canvas);
        var core = ModifierCore.Create(key, mode, include, exclude);

        // Start with default modifier
        var modifier = TransparencyModifier.Default;

        if (rule.Transparency.HasValue)
        {
            // A missing Transparency leaves TransparencyModifier.Default's value.
            modifier = modifier.WithTransparency(rule.Transparency.Value);
        }

        return (TransparencyModifier)modifier.WithModifierCore(core);
    }

    /// <summary>
    /// Converts the tag definitions. Returns the collection and a mapping from
    /// the Grunt tag key string to the Oak <see cref="TagKey"/>.
    /// </summary>
    private static (TagCollection collection, Dictionary<string, TagKey> keyMap) ConvertTags(
        IReadOnlyList<TagDefinition> tagDefs,
        Dictionary<string, int> rowKeyToIndex,
        Dictionary<string, int> colKeyToIndex,
        ImmutableArray<DataDimensionDefinition> dataRows,
        ImmutableArray<DataDimensionDefinition> dataColumns)
    {
        // Lookups ignore case, so "Region" and "region" share one entry. With duplicate keys the
        // later definition wins in the map while both tags remain in the array.
        var keyMap = new Dictionary<string, TagKey>(tagDefs.Count, StringComparer.OrdinalIgnoreCase);

        // First pass: create skeletal tags (keys + names) so that filter
        // conversion can look them up by Grunt key string.
        var tags = new Tag[tagDefs.Count];
        // All keys must exist before any filter is converted, because a tag's filters may
        // reference tags that appear later in the list.
        for (int i = 0; i < tagDefs.Count; i++)
        {
            var def = tagDefs[i];
            // The key is derived from the Grunt key string, so the same key maps to the same
            // TagKey across imports.
            var oakKey = AsKey<TagKey>(DeterministicGuid(def.Key));
            keyMap[def.Key] = oakKey;
            tags[i] = Tag.Create(oakKey, def.Name);
        }

        // Second pass: convert filters and immutably replace them on each tag.
        for (int i = 0; i < tagDefs.Count; i++)
        {
            // This second pass relies on keyMap being complete from the first pass.
            var def = tagDefs[i];
            // No rule index map or diagnostics are passed here, so tag filters are converted
            // without modifier key lookups and without reporting problems.
            var inc = ConvertRuleTargets(def.Include, rowKeyToIndex, colKeyToIndex,
                dataRows, dataColumns, keyMap, ruleIndexToModifierKey: null, diagnostics: null);
            var exc = ConvertRuleTargets(def.Exclude, rowKeyToIndex, colKeyToIndex,
                dataRows, dataColumns, keyMap, ruleIndexToModifierKey: null, diagnostics: null);

            // A default or empty array leaves the tag's included filters as Tag.Create set them.
            if (!inc.IsDefaultOrEmpty)
            {
                tags[i] = tags[i].WithIncludedFilters(FunctionalList.Create(inc));
            }

            if (!exc.IsDefaultOrEmpty)
            {
                // Excluded filters are replaced independently of included ones; a tag may end up
                // with either, both or neither.
                tags[i] = tags[i].WithExcludedFilters(FunctionalList.Create(exc));
            }
        }

        // The tag collection and the key map are returned together so later conversions can
        // resolve Grunt tag keys.
        return (TagCollection.Create(tags), keyMap);
    }

    /// <summary>
    /// Created once when the type initialises and shared by every importer instance.
    /// </summary>
    private static readonly StringToInlineParser s_stringToInlineParser = StringToInlineParser.CreateDefault();
}
