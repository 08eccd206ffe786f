using Dratanor.Foundation;
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// The font of a range; a value the cells disagree on reads as null or empty.
    /// </summary>
    public interface IFont
    {
        OfficeRGB? Color { get; }
        Maybe<string> FontFamily { get; }
        bool? IsBold { get; }
        bool? IsItalic { get; }
        double? Size { get; }
        Subscript Subscript { get; }
        Superscript Superscript { get; }
        UnderlineStyle? UnderlineStyle { get; }
    }
}
