/*
 * Converts between color pointers and concrete colors in both directions.
 */
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

public interface IColorPointerConverter
{
    Color Convert(IColorPointer pointer);
    IColorPointer Convert(Color color);
}
