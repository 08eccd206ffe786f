/*
 * Text style for agenda objects that adds background and font family stacks. The new With methods
 * re-declare the inherited text setters with an IStaticAgendaObjectStyle return type, so chained
 * calls keep the agenda members. WithFontUnderline is not re-declared and still returns only
 * ITextStaticStyle.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using System;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Theming;

public interface IStaticAgendaObjectStyle : ITextStaticStyle, IEquatable<IStaticAgendaObjectStyle>
{
    StaticCustomizationStack<IColorPointer> Background { get; }
    StaticCustomizationStack<FontFamilyKey> FontFamily { get; }

    IStaticAgendaObjectStyle WithBackground(StaticCustomizationStack<IColorPointer> background);
    new IStaticAgendaObjectStyle WithFontColor(StaticCustomizationStack<IFontColorValue> fontColor);
    IStaticAgendaObjectStyle WithFontFamily(StaticCustomizationStack<FontFamilyKey> fontFamily);
    new IStaticAgendaObjectStyle WithFontSize(StaticCustomizationStack<IFontSizeValue> fontSize);
    new IStaticAgendaObjectStyle WithFontStyle(StaticCustomizationStack<IFontStyleValue> fontStyle);
    new IStaticAgendaObjectStyle WithFontWeight(StaticCustomizationStack<IFontWeightValue> fontWeight);
}
