/*
 * Describes a text style in which every attribute is nullable, and IsEmpty treats null as unset.
 * Background colour and font family are held as integer indices, while the foreground colour is a
 * definition object.
 */
using System;
using Dratanor.Elements.Text;
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Data.Infrastructure.DataLayers;
public sealed record TextStyleDefinition(Int32? BackgroundColorIndex,
                                      IFontColorDefinition? ForegroundColor,
                                      Int32? FontFamilyIndex,
                                      Double? FontSize,
                                      Boolean? IsBold,
                                      Boolean? IsItalic,
                                      Boolean? IsUnderline,
                                      Boolean? IsStrikethrough,
                                      TextAlignment? TextAlignment,
                                      BaselineAlignment? BaseLineAlignment)
{
    /// <summary>
    /// This is true only when all ten attributes are null. A style whose only value is IsBold =
    /// false is not empty, since false still counts as set.
    /// </summary>
    public Boolean IsEmpty() =>
        !BackgroundColorIndex.HasValue &&
         ForegroundColor is null &&
         !FontFamilyIndex.HasValue &&
         !FontSize.HasValue &&
         !IsBold.HasValue &&
         !IsItalic.HasValue &&
         !IsUnderline.HasValue &&
         !IsStrikethrough.HasValue &&
         !TextAlignment.HasValue &&
         !BaseLineAlignment.HasValue;
}
