/*
 * Base text style holding customization stacks for font colour, size, style, underline and weight.
 * Each With method returns ITextStaticStyle. Derived style interfaces may re-declare some of these
 * methods with narrower return types by using new.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;

public interface ITextStaticStyle
{
    StaticCustomizationStack<IFontColorValue> FontColor { get; }
    StaticCustomizationStack<IFontSizeValue> FontSize { get; }
    StaticCustomizationStack<IFontStyleValue> FontStyle { get; }
    StaticCustomizationStack<IFontUnderlineValue> FontUnderline { get; }
    StaticCustomizationStack<IFontWeightValue> FontWeight { get; }

    ITextStaticStyle WithFontColor(StaticCustomizationStack<IFontColorValue> fontColor);
    ITextStaticStyle WithFontSize(StaticCustomizationStack<IFontSizeValue> fontSize);
    ITextStaticStyle WithFontStyle(StaticCustomizationStack<IFontStyleValue> fontStyle);
    ITextStaticStyle WithFontUnderline(StaticCustomizationStack<IFontUnderlineValue> fontUnderline);
    ITextStaticStyle WithFontWeight(StaticCustomizationStack<IFontWeightValue> fontWeight);
}
