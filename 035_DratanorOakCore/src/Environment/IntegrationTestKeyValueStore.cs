using System.Collections.Concurrent;

namespace Dratanor.Oak.Core.Environment;

/// <summary>
/// Keeps the settings of an integration-test run in memory, so that a run starts from the defaults
/// and leaves the user's stored settings alone.
/// </summary>
public sealed class IntegrationTestKeyValueStore : IKeyValueStore
{
    private readonly ConcurrentDictionary<string, string> _values = new();

    public string? Get(string key) => _values.TryGetValue(key, out var value) ? value : null;

    public void Set(string key, string value) => _values[key] = value;
}
