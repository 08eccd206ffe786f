namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// A switch is on when the cloud sets it on, or, when the cloud leaves it unset, when the feature
/// flags set it on.
/// </summary>
public sealed class StartupConfiguration(IFeatureFlagConfiguration featureFlags, ICloudConfiguration cloud)
    : IStartupConfiguration
{
    public bool IsEnabled(string key) => cloud.IsEnabled(key) ?? featureFlags.IsEnabled(key) ?? false;
}
