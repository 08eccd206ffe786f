namespace Grunt.Chromatics;

/// <summary>
/// A colour given as hue (degrees; any value, taken modulo 360, so -90 is 270), saturation and
/// value (each 0 to 1). It is opaque.
/// </summary>
public readonly struct HsvColor
{
    readonly double _hue;
    readonly double _saturation;
    readonly double _value;

    public HsvColor(double hue, double saturation, double value)
    {
        _hue = hue;
        _saturation = saturation;
        _value = value;
    }

    public Color ToRgbColor()
    {
        double hue = (_hue % 360 + 360) % 360 / 60;
        double chroma = _value * _saturation;
        // Within each 60-degree sector one channel is full, one is empty and the middle one moves
        // between them; the offset then lifts all three by the part of the value left unsaturated.
        double middle = chroma * (1 - Math.Abs(hue % 2 - 1));
        double offset = _value - chroma;

        (double r, double g, double b) = (int)hue switch
        {
            0 => (chroma, middle, 0d),
            1 => (middle, chroma, 0d),
            2 => (0d, chroma, middle),
            3 => (0d, middle, chroma),
            4 => (middle, 0d, chroma),
            _ => (chroma, 0d, middle),
        };

        return Color.FromRgb(ToByte(r + offset), ToByte(g + offset), ToByte(b + offset));

        static byte ToByte(double channel) => (byte)Math.Round(channel * 255);
    }
}
