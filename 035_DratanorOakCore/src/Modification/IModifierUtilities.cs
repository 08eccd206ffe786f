/*
 * Groups a font repository, a localization info provider and a date-time preset container behind
 * one dependency.
 */
namespace Dratanor.Oak.Core.Modification;

using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Services;

public interface IModifierUtilities
{
    IFontRepository FontRepository { get; }
    ILocalizationInfoProvider LocalizationInfoProvider { get; }
    IDateTimePresetContainer PresetGenerator { get; }
}
