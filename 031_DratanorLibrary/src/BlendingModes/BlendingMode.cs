namespace Dratanor.Library.BlendingModes;

/// <summary>
/// The blending modes; a mode's value is the id it is stored under.
/// </summary>
public enum BlendingMode
{
    Copy,
    Alpha,
    Add,
    Average,
    ColorBurn,
    ColorDodge,
    Darken,
    Difference,
    Exclusion,
    HardLight,
    Lighten,
    LinearBurn,
    LinearLight,
    Luminosity,
    Multiply,
    Overlay,
    PinLight,
    Screen,
    SoftLight,
    Subtract,
    VividLight,
}
