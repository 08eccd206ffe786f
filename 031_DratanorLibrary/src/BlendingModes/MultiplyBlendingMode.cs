using Grunt.Chromatics;

namespace Dratanor.Library.BlendingModes;

/// <summary>
/// The channels of the two colors multiplied: the result is never lighter than either, and white leaves the other
/// color as it is.
/// </summary>
public sealed class MultiplyBlendingMode : IBlendingMode
{
    public string Description => "The channels of the two colors are multiplied, which darkens.";

    public string Name => "Multiply";

    public Color BlendColors(Color topColor, Color bottomColor)
    {
        static byte Channel(byte top, byte bottom) => (byte)Math.Round(top * bottom / 255d);

        return Color.FromArgb(topColor.A, Channel(topColor.R, bottomColor.R), Channel(topColor.G, bottomColor.G),
            Channel(topColor.B, bottomColor.B));
    }
}
