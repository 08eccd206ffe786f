namespace Dratanor.Oak.Core.Configuration;

/// <summary>
/// One flag as a configuration source sets it, for the diagnostics dump.
/// </summary>
public sealed record FeatureFlagSource(string Flag, bool? Value, string Source);
