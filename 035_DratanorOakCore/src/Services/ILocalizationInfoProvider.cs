/*
 * Returns the available application localization infos as an immutable array.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Services;

public interface ILocalizationInfoProvider
{
    ImmutableArray<ApplicationLocalizationInfo> GetLocalizationInfos();
}
