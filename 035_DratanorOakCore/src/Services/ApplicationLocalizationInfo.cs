/*
 * Pairs a display name with localization data, optionally flagging the default entry.
 */
using Dratanor.Data.Localization;

namespace Dratanor.Oak.Core.Services
{
    public record ApplicationLocalizationInfo(string DisplayName, LocalizationInfo LocalizationInfo, bool IsDefault = false);
}
