using System.Collections.Immutable;
using System.Reactive.Linq;
using Grunt.Configuration.Preferences;

namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// The feature flags and style preferences the web service hands out.
/// </summary>
public sealed class CloudConfiguration : ICloudConfiguration
{
    private readonly ImmutableDictionary<string, bool> _flags;
    private readonly ImmutableDictionary<string, IStylePreferenceValue> _stylePreferences;

    private CloudConfiguration(ImmutableDictionary<string, bool> flags, ImmutableDictionary<string, IStylePreferenceValue> stylePreferences)
    {
        _flags = flags;
        _stylePreferences = stylePreferences;
    }

    /// <summary>
    /// The configuration at start, before the web service has been asked: it sets nothing, so
    /// the feature flags decide.
    /// </summary>
    public static CloudConfiguration Load() =>
        new(ImmutableDictionary<string, bool>.Empty, ImmutableDictionary<string, IStylePreferenceValue>.Empty);

    public bool? IsEnabled(string key) => _flags.TryGetValue(key, out var value) ? value : null;

    public IObservable<bool?> IsEnabledObservable(string key) => Observable.Return(IsEnabled(key));

    /// <summary>
    /// Emits the preference under the key when it is set and of the type asked for.
    /// </summary>
    public IObservable<T> StylePreferenceObservable<T>(string key)
        where T : IStylePreferenceValue =>
        _stylePreferences.TryGetValue(key, out var value) && value is T preference
            ? Observable.Return(preference)
            : Observable.Empty<T>();

    public IEnumerable<FeatureFlagSource> GetFlags() =>
        _flags.Select(x => new FeatureFlagSource(x.Key, x.Value, "Cloud"));
}
