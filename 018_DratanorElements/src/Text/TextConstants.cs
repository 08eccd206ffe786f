/*
 * Scaling factors, given as fractions, for the subscript offset and for the superscript size and
 * offset.
 */
namespace Dratanor.Elements.Text
{
    public static class TextConstants
    {
        public const double SubsetOffsetFactor = 0.25;
        public const double SuperscriptFontSizeFactor = 0.67;
        public const double SuperscriptOffsetFactor = 0.42;
    }
}
