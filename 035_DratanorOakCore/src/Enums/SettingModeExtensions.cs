/*
 * Sorts setting-mode enum values into automatic, inherit or manual. Each per-enum overload
 * compares against specific members, and manual means neither inherit nor automatic. The array
 * helpers report whether any available mode falls in a category, so an empty array yields false
 * for all three.
 */
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Enums;

public static partial class SettingModeExtensions
{
    /// <summary>
    /// Any stops at the first match and throws ArgumentNullException when the array is null.
    /// </summary>
    public static bool HasAutomatic<TMode>(this TMode[] availableModes) where TMode : struct, Enum
    {
        return availableModes.Any(x => x.IsAutomatic());
    }

    public static bool HasInherit<TMode>(this TMode[] availableModes) where TMode : struct, Enum
    {
        return availableModes.Any(x => x.IsInherit());
    }

    public static bool HasManual<TMode>(this TMode[] availableModes) where TMode : struct, Enum
    {
        return availableModes.Any(x => x.IsManual());
    }

    /// <summary>
    /// For axis values, both Automatic and AutomaticLinked count as automatic.
    /// </summary>
    public static bool IsAutomatic(this AxisValueMode mode)
    {
        return mode == AxisValueMode.Automatic || mode == AxisValueMode.AutomaticLinked;
    }

    public static bool IsAutomatic(this Dratanor.Oak.Core.Modification.Modifiers.CalculationValueMode mode)
    {
        return mode == Dratanor.Oak.Core.Modification.Modifiers.CalculationValueMode.Automatic;
    }

    public static bool IsAutomatic(this ColorSchemeSettingMode mode)
    {
        return mode == ColorSchemeSettingMode.Automatic;
    }

    public static bool IsAutomatic(this LinkedColorMode mode)
    {
        return mode == LinkedColorMode.Automatic;
    }

    public static bool IsAutomatic(this NameSettingMode mode)
    {
        return mode == NameSettingMode.Automatic;
    }

    public static bool IsAutomatic(this SettingMode mode)
    {
        return mode == SettingMode.Automatic;
    }

    public static bool IsAutomatic(this SizeSettingMode mode)
    {
        return mode == SizeSettingMode.Automatic;
    }

    public static bool IsInherit(this LinkedColorMode mode)
    {
        return mode == LinkedColorMode.Inherit;
    }

    public static bool IsInherit(this MarginSettingMode mode)
    {
        return mode == MarginSettingMode.Inherit;
    }

    public static bool IsInherit(this MarkerSizeMode mode)
    {
        return mode == MarkerSizeMode.Inherit;
    }

    public static bool IsInherit(this SettingMode mode)
    {
        return mode == SettingMode.Inherit;
    }

    public static bool IsInherit(this SizeSettingMode mode)
    {
        return mode == SizeSettingMode.Inherit;
    }

    /// <summary>
    /// Manual is the complement of the other two checks, so a value that is neither inherit nor
    /// automatic counts as manual whatever its name.
    /// </summary>
    public static bool IsManual<TMode>(this TMode mode) where TMode : struct, Enum
    {
        return !mode.IsInherit() && !mode.IsAutomatic();
    }
}
