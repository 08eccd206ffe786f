using Grunt.Chromatics;

namespace Dratanor.Library.BlendingModes;

/// <summary>
/// Represents a mode that blends two colors.
/// </summary>
public interface IBlendingMode
{
    /// <summary>
    /// Gets the description of the blend mode.
    /// </summary>
    string Description { get; }

    /// <summary>
    /// Gets the name of blend mode.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Blends the colors.
    /// </summary>
    /// <param name="topColor">The top color.</param>
    /// <param name="bottomColor">The bottom color.</param>
    /// <returns>The resulting blend.</returns>
    Color BlendColors(Color topColor, Color bottomColor);
}
