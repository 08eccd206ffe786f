using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// The flags an integration-test run sets: hosted by the test host, with the debug environment,
/// no version check, no metrics and the servers on the web.
/// </summary>
public sealed class IntegrationTestFeatureFlagConfiguration : IFeatureFlagConfiguration
{
    private static readonly ImmutableDictionary<string, bool> s_flags = new Dictionary<string, bool>
    {
        ["CheckVersion"] = false,
        ["DebugEnvironment"] = true,
        ["IntegrationTestHost"] = true,
        ["LocalWebServer"] = false,
        ["MetricsTracking"] = false,
    }.ToImmutableDictionary();

    public bool? IsEnabled(string key) => s_flags.TryGetValue(key, out var value) ? value : null;

    public string? GetString(string key) => null;

    public IEnumerable<FeatureFlagSource> GetSources() =>
        s_flags.Select(x => new FeatureFlagSource(x.Key, x.Value, "IntegrationTest"));
}
