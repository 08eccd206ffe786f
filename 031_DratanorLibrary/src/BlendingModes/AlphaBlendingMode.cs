using Grunt.Chromatics;

namespace Dratanor.Library.BlendingModes;

/// <summary>
/// The top color laid over the bottom one by its opacity ("source over"): an opaque top color hides the bottom, a
/// half-transparent one mixes with it half and half.
/// </summary>
public sealed class AlphaBlendingMode : IBlendingMode
{
    public string Description => "The top color is laid over the bottom color by its opacity.";

    public string Name => "Alpha";

    public Color BlendColors(Color topColor, Color bottomColor) => StaticBlendColors(topColor, bottomColor);

    public static Color StaticBlendColors(Color topColor, Color bottomColor)
    {
        var topAlpha = topColor.A / 255d;
        var bottomAlpha = bottomColor.A / 255d * (1 - topAlpha);
        var alpha = topAlpha + bottomAlpha;

        if (alpha <= 0)
            return Color.FromArgb(0, 0, 0, 0);

        byte Channel(byte top, byte bottom) => (byte)Math.Round((top * topAlpha + bottom * bottomAlpha) / alpha);

        return Color.FromArgb((byte)Math.Round(alpha * 255), Channel(topColor.R, bottomColor.R), Channel(topColor.G, bottomColor.G),
            Channel(topColor.B, bottomColor.B));
    }
}
