using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// Feature flags from several configurations: the first one that sets a flag decides it.
/// </summary>
public sealed class CompositeFeatureFlagConfiguration : IFeatureFlagConfiguration
{
    private readonly ImmutableArray<IFeatureFlagConfiguration> _configurations;

    private CompositeFeatureFlagConfiguration(ImmutableArray<IFeatureFlagConfiguration> configurations)
    {
        _configurations = configurations;
    }

    public static IFeatureFlagConfiguration Create(params IFeatureFlagConfiguration[] configurations) =>
        new CompositeFeatureFlagConfiguration(configurations.ToImmutableArray());

    public bool? IsEnabled(string key) =>
        _configurations.Select(x => x.IsEnabled(key)).FirstOrDefault(x => x.HasValue);

    public string? GetString(string key) =>
        _configurations.Select(x => x.GetString(key)).FirstOrDefault(x => x != null);

    /// <summary>
    /// Every source's flags, so that a flag two sources set is listed under both.
    /// </summary>
    public IEnumerable<FeatureFlagSource> GetSources() => _configurations.SelectMany(x => x.GetSources());
}
