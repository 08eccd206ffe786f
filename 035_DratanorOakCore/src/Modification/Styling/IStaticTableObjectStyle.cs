/*
 * Table object style extending text style with background, secondary background, border, graphics,
 * graphics border, horizontal alignment and paragraph spacing. Each is paired with a With method
 * returning an IStaticTableObjectStyle. The inherited text setters still return only
 * ITextStaticStyle.
 */
namespace Dratanor.Oak.Core.Modification.Styling;

using Dratanor.Data.Infrastructure;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;

public interface IStaticTableObjectStyle : ITextStaticStyle, IDataEquatable<IStaticTableObjectStyle>
{
    StaticCustomizationStack<IColorPointer> Background { get; }
    /// <summary>
    /// Border and Graphics use their own table customization types instead of a single
    /// StaticCustomizationStack, so their With methods take those whole types.
    /// </summary>
    TableBorderCustomization Border { get; }
    /// <summary>
    /// Graphics border colour and thickness are stacks kept apart from the Graphics customization.
    /// </summary>
    StaticCustomizationStack<IColorPointer> GraphicsBorderColor { get; }
    StaticCustomizationStack<double> GraphicsBorderThickness { get; }
    TableGraphicsCustomization Graphics { get; }
    StaticCustomizationStack<HorizontalAlignment> HorizontalAlignment { get; }
    StaticCustomizationStack<IParagraphSpacingValue> ParagraphSpacing { get; }

    StaticCustomizationStack<IColorPointer> SecondaryBackground { get; }

    IStaticTableObjectStyle WithBackground(StaticCustomizationStack<IColorPointer> background);
    IStaticTableObjectStyle WithBorder(TableBorderCustomization border);
    IStaticTableObjectStyle WithGraphicsBorderColor(StaticCustomizationStack<IColorPointer> borderColor);
    IStaticTableObjectStyle WithGraphicsBorderThickness(StaticCustomizationStack<double> borderThickness);
    IStaticTableObjectStyle WithGraphics(TableGraphicsCustomization graphics);
    IStaticTableObjectStyle WithHorizontalAlignment(StaticCustomizationStack<HorizontalAlignment> alignment);
    IStaticTableObjectStyle WithParagraphSpacing(StaticCustomizationStack<IParagraphSpacingValue> value);
    IStaticTableObjectStyle WithSecondaryBackground(StaticCustomizationStack<IColorPointer> secondaryBackground);
}
