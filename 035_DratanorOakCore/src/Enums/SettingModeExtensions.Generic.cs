using Dratanor.Dynamic.Settings;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Enums;

public static partial class SettingModeExtensions
{
    /// <summary>
    /// The mode tested by its own enum's rule; a mode enum without an automatic value gives false.
    /// </summary>
    public static bool IsAutomatic<TMode>(this TMode mode) where TMode : struct, Enum => mode switch
    {
        AxisValueMode x => x.IsAutomatic(),
        CalculationValueMode x => x.IsAutomatic(),
        ColorSchemeSettingMode x => x.IsAutomatic(),
        LinkedColorMode x => x.IsAutomatic(),
        NameSettingMode x => x.IsAutomatic(),
        SettingMode x => x.IsAutomatic(),
        SizeSettingMode x => x.IsAutomatic(),
        _ => false
    };

    /// <summary>
    /// The mode tested by its own enum's rule; a mode enum without an inherit value gives false.
    /// </summary>
    public static bool IsInherit<TMode>(this TMode mode) where TMode : struct, Enum => mode switch
    {
        LinkedColorMode x => x.IsInherit(),
        MarginSettingMode x => x.IsInherit(),
        MarkerSizeMode x => x.IsInherit(),
        SettingMode x => x.IsInherit(),
        SizeSettingMode x => x.IsInherit(),
        _ => false
    };
}
