using Dratanor.Library.Registry;
using Microsoft.Win32;

namespace Dratanor.Oak.Core.Environment;

/// <summary>
/// Keeps the settings as string values under the current user's key of the add-in.
/// </summary>
public sealed class RegistryKeyValueStore : IKeyValueStore
{
    private const string c_key = @"Software\Dratanor\Oak";

    private readonly IRegistry _registry;

    public RegistryKeyValueStore(IRegistry registry)
    {
        _registry = registry ?? throw new ArgumentNullException(nameof(registry));
    }

    public string? Get(string key) => _registry.GetString(RegistryHive.CurrentUser, c_key, key);

    public void Set(string key, string value) => _registry.SetString(RegistryHive.CurrentUser, c_key, key, value);
}
