/*
 * Builds a font name from a typeface and reports the width of a space for a font.
 */
using Dratanor.Library.Serializable.Typography;

namespace Dratanor.Oak.Core.Rendering;

public interface ISvgFontNameGenerator
{
    string GenerateFontName(ImmutableTypeface typeface);
    double GetSpaceWidth(ImmutableFont font);
}
