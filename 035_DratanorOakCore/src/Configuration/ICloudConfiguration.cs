using Grunt.Configuration.Preferences;

namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// Feature flags and style preferences the web service hands out; a flag it does not set gives null.
/// </summary>
public interface ICloudConfiguration
{
    bool? IsEnabled(string key);

    /// <summary>The flag's value now and on each change.</summary>
    IObservable<bool?> IsEnabledObservable(string key);

    IObservable<T> StylePreferenceObservable<T>(string key)
        where T : IStylePreferenceValue;

    /// <summary>Every flag the service sets.</summary>
    IEnumerable<FeatureFlagSource> GetFlags();
}
