/*
 * Carries three services a modifier may need: a font repository, a localization info provider and
 * a date-time preset container. They are checked once at construction and exposed as read-only
 * properties.
 */
namespace Dratanor.Oak.Core.Modification;

using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Services;

/// <summary>
/// Hands a modifier the font, localization and date-time preset services in one.
/// </summary>
public sealed class ModifierUtilities : IModifierUtilities
{
    /// <summary>
    /// Any null argument throws ArgumentNullException, so the three properties are never null
    /// afterwards.
    /// </summary>
    public ModifierUtilities(
        IFontRepository fontRepository,
        ILocalizationInfoProvider localizationInfoProvider,
        IDateTimePresetContainer presetGenerator)
    {
        FontRepository = fontRepository ?? throw new ArgumentNullException(nameof(fontRepository));
        LocalizationInfoProvider = localizationInfoProvider ?? throw new ArgumentNullException(nameof(localizationInfoProvider));
        PresetGenerator = presetGenerator ?? throw new ArgumentNullException(nameof(presetGenerator));
    }

    public IFontRepository FontRepository { get; }

    public ILocalizationInfoProvider LocalizationInfoProvider { get; }

    public IDateTimePresetContainer PresetGenerator { get; }
}
