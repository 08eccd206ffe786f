using Grunt.Chromatics;

namespace Dratanor.Library.BlendingModes;

/// <summary>
/// The top color replaces the bottom one.
/// </summary>
public sealed class CopyBlendingMode : IBlendingMode
{
    public string Description => "The top color replaces the bottom color.";

    public string Name => "Normal";

    public Color BlendColors(Color topColor, Color bottomColor) => topColor;
}
