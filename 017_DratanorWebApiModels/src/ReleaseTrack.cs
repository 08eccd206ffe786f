/*
 * Release track and group policy enums with explicit numbers; the version-result converter writes
 * them as lowercase strings, not numbers.
 */
using Newtonsoft.Json;

using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;

namespace Dratanor.WebApi.Models
{
    public enum ReleaseTrackType
    {
        NightlyDevelop = 1,
        NightlyMain = 2,
        Early = 3,
        Stable = 4
    }

    public enum ReleaseTrackGroupPolicy
    {
        None = 0,
        Early = 20,
        Stable = 40
    }
}
