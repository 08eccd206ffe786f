namespace Dratanor.Elements.Primitives;

/// <summary>
///     Contains extension methods for <see cref="BorderThicknessMode" />.
/// </summary>
public static class BorderThicknessModeExtensions
{
    /// <summary>
    ///     Returns the legacy numeric thickness value associated with the specified <see cref="BorderThicknessMode" />.
    /// </summary>
    public static double GetLegacyNumeric(this BorderThicknessMode mode)
    {
        // On the legacy scale Normal is 0.1 and Thick is 2.0, so Thick is twenty times Normal.
        // Unrecognised modes give 0, the same as None.
        return mode switch
        {
            BorderThicknessMode.None => 0,
            BorderThicknessMode.Normal => 0.1,
            BorderThicknessMode.Thick => 2.0,
            var _ => 0
        };
    }

    /// <summary>
    ///     Returns the migrated numeric thickness value associated with the specified <see cref="BorderThicknessMode" />.
    /// </summary>
    public static double GetMigratedNumeric(this BorderThicknessMode mode)
    {
        // The migrated scale keeps Thick at 2 but raises Normal to 1. Unrecognised modes again
        // give 0 instead of throwing.
        return mode switch
        {
            BorderThicknessMode.None => 0,
            BorderThicknessMode.Normal => 1,
            BorderThicknessMode.Thick => 2,
            var _ => 0
        };
    }
}
