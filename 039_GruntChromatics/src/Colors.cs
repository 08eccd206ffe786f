/*
 * Exposes a fixed set of named colours as static get-only properties. Each one is created once
 * from its byte values when the class is first used.
 */
namespace Grunt.Chromatics;

/// <summary>
/// The named colours the add-in uses, with their usual sRGB values (Transparent is white with
/// alpha 0).
/// </summary>
public static class Colors
{
    public static Color Transparent { get; } = Color.FromArgb(0, 255, 255, 255);

    public static Color Black { get; } = Color.FromRgb(0, 0, 0);

    public static Color White { get; } = Color.FromRgb(255, 255, 255);

    public static Color Gray { get; } = Color.FromRgb(128, 128, 128);

    public static Color LightGray { get; } = Color.FromRgb(211, 211, 211);

    /// <summary>
    /// DarkGray at 169 is lighter than Gray at 128; the values follow the standard named-colour
    /// table, not the plain meaning of the names.
    /// </summary>
    public static Color DarkGray { get; } = Color.FromRgb(169, 169, 169);

    public static Color Red { get; } = Color.FromRgb(255, 0, 0);

    public static Color DarkRed { get; } = Color.FromRgb(139, 0, 0);

    public static Color Blue { get; } = Color.FromRgb(0, 0, 255);

    public static Color LightBlue { get; } = Color.FromRgb(173, 216, 230);

    public static Color DarkBlue { get; } = Color.FromRgb(0, 0, 139);

    public static Color Gold { get; } = Color.FromRgb(255, 215, 0);
}
