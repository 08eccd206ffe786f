using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Resolves the pointers that hold their color themselves: a color pointer gives its color, the none pointer
/// transparent.
/// </summary>
public static class LocalColorResolver
{
    public static Color ResolveReference(ILocalColorPointer pointer) => pointer switch
    {
        ColorPointer colorPointer => colorPointer.ToColor(),
        _ => global::Grunt.Chromatics.Colors.Transparent
    };
}
