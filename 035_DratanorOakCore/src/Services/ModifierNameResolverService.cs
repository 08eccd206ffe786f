/*
 * Produces a display name for a modifier. A manually set name is returned as is; otherwise a fixed
 * label is chosen by the modifier's runtime type, and charts and gauges are named from their own
 * definitions. Types not listed get their class name with the text Modifier and Rule removed.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Services
{
    public class ModifierNameResolverService
    {
        public static string ResolveName(IModifier modifier)
        {
            // A manual name wins even for modifiers that have a dedicated label below.
            if (modifier.ModifierCore.Name.Mode == NameSettingMode.Manual)
            {
                return modifier.ModifierCore.Name.Value;
            }

            // Type patterns are tried in order, so a modifier class deriving from another listed
            // class takes the label of whichever case appears first.
            switch (modifier)
            {
                case AlignmentModifier m: return "Alignment";
                case BorderModifier m: return "Border";
                case CharacterStyleModifier m: return "Font (character style)";
                // Chart modifiers defer to the plot name resolver, which names the plot from the
                // definition's class and, for some plots, its direction.
                case ChartModifier m: return PlotDefinitionNameResolverService.ResolveName(m.PlotDefinition);
                case ChevronModifier _: return "Chevron";
                case ClearModifier _: return "Clear";
                case DataModifier m: return "Data rule";
                case DateTimeFormatModifier m: return "DateTime format";
                case FillAlternatingModifier m: return "Fill Alternating";
                case FillConditionalContinuousModifier m: return "Fill Conditional (Continuous)";
                case FillConditionalDiscreteModifier m: return "Fill Conditional (Discrete)";
                case FillDarknessModifier m: return "Fill Darkness";
                case FillLightnessModifier m: return "Fill Lightness";
                case FillModifier _: return "Fill";
                case FlagModifier m: return "Flag Mapped";
                case FontColorConditionalDiscreteModifier m: return "Font Color Conditional (Discrete)";
                case FunnelPlotModifier _: return "Funnel plot";
                case HarveyBallModifier m: return "Harvey ball";
                case HeaderUnderlinedModifier _: return "Header, underline";
                case IconModifier m: return "Icon Conditional";
                case ImageConditionalDiscreteModifier m: return "Image Conditional (Discrete)";
                case LogoModifier m: return "Logo";
                case MarginModifier m: return "Margin (spacing)";
                case MergeCellModifier _: return "Merge cells";
                case ModifierGroup _: return "Rule collection";
                case NumberFormatModifier m: return "Number format";
                case ExcelNumberFormatModifier m: return "Excel number format";
                case PaddingModifier m: return "Padding (spacing)";
                case ParagraphStyleModifier m: return "Paragraph style";
                case ShapeModifier m: return "Shape";
                case SimpleFlagModifier m: return "Flag";
                case SimpleIconModifier m: return "Icon";
                case SimpleImageModifier m: return "Image";
                case SizeModifier m: return "Size";
                case StyleConditionalModifier m: return "Style Conditional";
                // The gauge label comes from its definition, so two gauge modifiers can show
                // different names.
                case GaugeModifier m: return m.GaugeDefinition.Name;
                case TextRotationModifier m: return "Text rotation";
                case RatingGaugeModifier m: return "Rating gauge";
                // A chart element style that is neither Planned nor Estimate matches no case and
                // falls to the default. The default removes every occurrence of Modifier and then
                // of Rule from the class name, so this one becomes ChartElementStyle, and a class
                // named FooRuleModifier would become Foo.
                case ChartElementStyleModifier s when s.Style == ChartElementStyle.Planned: return "Chart style (Budget)";
                case ChartElementStyleModifier s when s.Style == ChartElementStyle.Estimate: return "Chart style (Forecast)";

                // Fallback
                default: return modifier.GetType().Name.Replace("Modifier", string.Empty).Replace("Rule", string.Empty);
            }
        }
    }
}
