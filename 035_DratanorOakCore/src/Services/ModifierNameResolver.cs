/*
 * Produces display names for modifiers, starting either from a modifier instance or from a
 * modifier key. Both public entry points go through one private resolver. It prefers a manually
 * set name, then picks a fixed label by the modifier's runtime type. Chart modifiers are named
 * through the plot definition name resolver, passed in as a callback. The key-based path first
 * looks the modifier up through the result inspector, so if the lookup yields null the generic
 * "Rule" label results.
 */
using System;
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.Core.Services
{
    /// <summary>
    /// The two injected services are the only state, and both are used read-only.
    /// </summary>
    public sealed class ModifierNameResolver(
        IResultInspector resultInspector,
        IPlotDefinitionNameResolver plotDefinitionNameResolverService)
        : IModifierNameResolver
    {
        private readonly IPlotDefinitionNameResolver _plotDefinitionNameResolverService = plotDefinitionNameResolverService;
        private readonly IResultInspector _resultInspector = resultInspector;

        /// <summary>
        /// Resolves a display name for <paramref name="modifier"/>. If the modifier has
        /// a name in <see cref="NameSettingMode.Manual"/> mode, the manual value
        /// is returned directly. Otherwise a structural fallback is derived from
        /// <paramref name="modifier"/> (chart modifiers use the plot definition's name).
        /// </summary>
        private string ResolveName(IModifier modifier, Func<ChartModifier, string> ResolveChartModifierName)
        {
            // A null check is needed before reading ModifierCore, because a null modifier must
            // still reach the switch's null arm rather than throw here.
            if (modifier != null)
            {
                var name = modifier.ModifierCore.Name;
                // Only the Manual mode short-circuits; any other mode ignores the stored value and
                // falls back to the type-based label.
                bool hasManualName = name.Mode == NameSettingMode.Manual;
                if (hasManualName)
                {
                    return name.Value;
                }
            }
            // Arms are tested top to bottom and the first match wins, so if one listed type
            // derives from another, the derived type must stay above it to keep its own label. A
            // ChartElementStyleModifier whose Style is neither Planned nor Estimate reaches the
            // default arm. That arm removes every "Modifier" and "Rule" substring from the type
            // name, so a type named FooRuleModifier becomes "Foo".
            return modifier switch
            {
                AlignmentModifier => "Alignment",
                BorderModifier => "Border",
                CharacterStyleModifier => "Font (character style)",
                ChartModifier chartModifier => ResolveChartModifierName(chartModifier),
                ChevronModifier => "Chevron",
                ClearModifier => "Clear",
                DataModifier => "Data rule",
                DateTimeFormatModifier => "DateTime format",
                FillAlternatingModifier => "Fill Alternating",
                FillConditionalContinuousModifier => "Fill Conditional (Continuous)",
                FillConditionalDiscreteModifier => "Fill Conditional (Discrete)",
                FillDarknessModifier => "Fill Darkness",
                FillLightnessModifier => "Fill Lightness",
                TransparencyModifier => "Transparency",
                FillModifier => "Fill",
                FlagModifier => "Flag Mapped",
                FontColorConditionalDiscreteModifier => "Font Color Conditional (Discrete)",
                FunnelPlotModifier => "Funnel plot",
                HarveyBallModifier => "Harvey ball",
                HeaderUnderlinedModifier => "Header, underline",
                IconModifier => "Icon Conditional",
                ImageConditionalDiscreteModifier => "Image Conditional (Discrete)",
                LogoModifier => "Logo",
                MarginModifier => "Margin (spacing)",
                MergeCellModifier => "Merge cells",
                ModifierGroup => "Rule collection",
                NumberFormatModifier => "Number format",
                ExcelNumberFormatModifier => "Excel number format",
                PaddingModifier => "Padding (spacing)",
                BulletStyleModifier => "List style",
                ParagraphStyleModifier => "Paragraph style",
                ShapeModifier => "Shape",
                SimpleFlagModifier => "Flag",
                SimpleIconModifier => "Icon",
                SimpleImageModifier => "Image",
                SizeModifier => "Size (Graphics)",
                StyleConditionalModifier => "Style Conditional",
                GaugeModifier gaugeModifier => gaugeModifier.GaugeDefinition.Name,
                TextRotationModifier => "Text rotation",
                RatingGaugeModifier => "Rating gauge",
                ChartElementStyleModifier { Style: ChartElementStyle.Planned } => "Chart style (Budget)",
                ChartElementStyleModifier { Style: ChartElementStyle.Estimate } => "Chart style (Forecast)",
                null => "Rule",
                _ => modifier.GetType().Name.Replace("Modifier", string.Empty).Replace("Rule", string.Empty),
            };
        }


        /// <summary>
        /// Names chart modifiers from the PlotDefinition object held by the modifier itself, using
        /// the plot resolver's default naming.
        /// </summary>
        public string ResolveDefaultName(IModifier modifier)
            => ResolveName(modifier, ResolveChartModifierName: x => _plotDefinitionNameResolverService.ResolveDefaultName(x.PlotDefinition));

        public string ResolveName(ModifierKey modifierKey) {
            var modifier = _resultInspector.FindModifier(modifierKey);
            // Chart modifiers here are named from the plot definition's key rather than from the
            // object, so the plot resolver does its own key-based lookup.
            return ResolveName(modifier, ResolveChartModifierName: x => _plotDefinitionNameResolverService.ResolveName(x.PlotDefinition.Key));
        }
    }
}
