/*
 * Builds text and interior styles for an Excel range, one property at a time. Each property reader
 * first takes the value from the parent style when the parent has it set. If not, and the matching
 * read flag is clear, it yields null or leaves the builder untouched. Only then does it query the
 * range, through a cast to the font, alignment or interior interface. Callers read a whole range
 * first and pass that result as the parent for each cell, so values set at range level cut short
 * per-cell queries. Colors are built from RGB components, and a transparent background is stored
 * as null.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Data.Primitives;
using Dratanor.Data.Reading.Excel;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;
using Grunt.Chromatics;
using Dratanor.Office.Augmentation.Types;
using Dratanor.Excel;
using Dratanor.Excel.Augmentation;

namespace Dratanor.Data.Excel.Reading
{
    public sealed class ExcelRangeStyleReader : IExcelRangeStyleReader
    {
        /// <summary>
        /// The parent's alignment wins even when the alignment flag is clear. The builder is left
        /// unset when the flag is clear or the range reports no alignment.
        /// </summary>
        private void ReadAlignment(IStyledRange range,
            TextStyleReadFlag textStyleReadFlag,
            TextStyle parentTextStyle,
            TextStyle.Builder builder)
        {
            if (parentTextStyle?.HorizontalAlignment != null)
            {
                builder.HorizontalAlignment = parentTextStyle.HorizontalAlignment.Value;
                return;
            }

            if ((textStyleReadFlag & TextStyleReadFlag.HorizontalAlignment) == 0) return;

            // The range must also implement IHorizontalAlignmentRange; otherwise the cast throws
            // InvalidCastException. The font and interior readers below rely on the same kind of
            // cast.
            HorizontalAlignment? horizontalAlignment = ((IHorizontalAlignmentRange) range).HorizontalAlignment;
            if (horizontalAlignment == null) return;

            // Only Left, Justify and Right map to themselves; every other alignment value,
            // including center, maps to Center.
            switch (horizontalAlignment.Value)
            {
                case HorizontalAlignment.Left:
                    builder.HorizontalAlignment = TextAlignment.Left;
                    break;
                case HorizontalAlignment.Justify:
                    builder.HorizontalAlignment = TextAlignment.Justify;
                    break;
                case HorizontalAlignment.Right:
                    builder.HorizontalAlignment = TextAlignment.Right;
                    break;
                default:
                    builder.HorizontalAlignment = TextAlignment.Center;
                    break;
            }
        }

        private Color? ReadBackgroundColor(IStyledRange range,
            InteriorStyleReadFlag interiorStyleReadFlag,
            InteriorStyle parentInteriorStyle)
        {
            // The parent's background is returned without reading the range; with no parent value
            // and the flag clear, the result is null.
            if (parentInteriorStyle?.Background != null) return parentInteriorStyle.Background;
            if ((interiorStyleReadFlag & InteriorStyleReadFlag.Background) == 0) return null;

            return ToColor(((IInteriorRange) range).Interior.Background);
        }

        private bool? ReadBold(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag, IStyledRange range)
        {
            if (parentTextStyle?.IsBold != null) return parentTextStyle.IsBold;
            if ((textStyleReadFlag & TextStyleReadFlag.Bold) == 0) return null;
            return ((IFontRange) range).Font.IsBold;
        }

        private ImmutableFontFamily ReadFontFamily(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag,
            IStyledRange range)
        {
            if (parentTextStyle?.FontFamily != null) return parentTextStyle.FontFamily;
            if ((textStyleReadFlag & TextStyleReadFlag.FontFamily) == 0) return null;

            string font = ((IFontRange) range).Font.FontFamily.GetValueOrDefault();
            // When the range yields no family name, the result is null rather than an empty
            // family.
            if (font == null) return null;

            return font.Pipe(x => new ImmutableFontFamily(x));
        }

        private void ReadFont(IStyledRange range, TextStyleReadFlag textStyleReadFlag, TextStyle parentTextStyle,
            TextStyle.Builder builder)
        {
            builder.IsBold = ReadBold(parentTextStyle, textStyleReadFlag, range);
            builder.IsItalic = ReadItalic(parentTextStyle, textStyleReadFlag, range);
            builder.IsUnderline = ReadUnderline(parentTextStyle, textStyleReadFlag, range);
            builder.FontFamily = ReadFontFamily(parentTextStyle, textStyleReadFlag, range);
            builder.FontSize = ReadFontSize(parentTextStyle, textStyleReadFlag, range);
            builder.ForegroundColor = ReadForegroundColor(parentTextStyle, textStyleReadFlag, range);
        }

        private double? ReadFontSize(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag,
            IStyledRange range)
        {
            if (parentTextStyle?.FontSize != null) return parentTextStyle.FontSize;
            if ((textStyleReadFlag & TextStyleReadFlag.FontSize) == 0) return null;
            return ((IFontRange) range).Font.Size;
        }

        private FontColor? ReadForegroundColor(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag,
            IStyledRange range)
        {
            if (parentTextStyle?.ForegroundColor != null) return parentTextStyle.ForegroundColor;
            if ((textStyleReadFlag & TextStyleReadFlag.ForegroundColor) == 0) return null;
            // A font color missing from the range gives null instead of a FontColor.
            Color? color = ToColor(((IFontRange) range).Font.Color);

            if (color != null) return FontColor.FromColor(color.Value);
            return null;
        }

        private bool? ReadItalic(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag, IStyledRange range)
        {
            if (parentTextStyle?.IsItalic != null) return parentTextStyle.IsItalic;
            if ((textStyleReadFlag & TextStyleReadFlag.Italic) == 0) return null;
            return ((IFontRange) range).Font.IsItalic;
        }

        private bool? ReadUnderline(TextStyle parentTextStyle, TextStyleReadFlag textStyleReadFlag,
            IStyledRange range)
        {
            if (parentTextStyle?.IsUnderline != null) return parentTextStyle.IsUnderline;
            if ((textStyleReadFlag & TextStyleReadFlag.Underline) == 0) return null;

            UnderlineStyle? underlineStyle = ((IFontRange) range).Font.UnderlineStyle;

            // Any underline style other than none counts as underlined; an unknown (null) style
            // stays null.
            return underlineStyle.PipeNullable(x => x != UnderlineStyle.xlUnderlineStyleNone);
        }

        private Color? ToColor(OfficeRGB? color)
        {
            if (color == null) return null;

            // Only the red, green and blue components are copied into the color.
            return Color.FromRgb(color.Value.R, color.Value.G, color.Value.B);
        }

        #region IExcelRangeStyleReader Members

        public InteriorStyle ReadInteriorStyle(IStyledRange range,
            InteriorStyleReadFlag interiorStyleReadFlag,
            InteriorStyle parentInteriorStyle = null)
        {
            Color? background = ReadBackgroundColor(range, interiorStyleReadFlag, parentInteriorStyle);
            // A transparent background, whether it came from the parent or the range, is stored as
            // null. Borders are always None here.
            if (background.Equals(Colors.Transparent))
                background = null;

            return new InteriorStyle(background, CellBorders.None);
        }

        public TextStyle ReadTextStyle(IStyledRange range,
            TextStyleReadFlag textStyleReadFlag,
            TextStyle parentTextStyle = null)
        {
            // Font properties are filled before alignment; each one is set on the builder
            // independently of the others.
            TextStyle.Builder builder = new TextStyle.Builder();
            ReadFont(range, textStyleReadFlag, parentTextStyle, builder);
            ReadAlignment(range, textStyleReadFlag, parentTextStyle, builder);

            return builder.ToImmutable();
        }

        #endregion
    }
}
