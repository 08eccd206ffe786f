namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// Feature flags set where the add-in is installed; a flag that is not set gives null.
/// </summary>
public interface IFeatureFlagConfiguration
{
    bool? IsEnabled(string key);

    string? GetString(string key);

    /// <summary>Every flag that is set, with the source it comes from.</summary>
    IEnumerable<FeatureFlagSource> GetSources();
}
