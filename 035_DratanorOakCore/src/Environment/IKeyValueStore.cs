namespace Dratanor.Oak.Core.Environment;

/// <summary>
/// Settings kept between runs as text values under text keys.
/// </summary>
public interface IKeyValueStore
{
    /// <summary>Null when nothing is stored under the key.</summary>
    string? Get(string key);

    void Set(string key, string value);
}
