using Dratanor.Data.Infrastructure;

namespace Dratanor.Data;

/// <summary>
/// Equality depends only on Key, so two options with the same key but different names compare
/// equal.
/// </summary>
public sealed class DataOption : IEquatable<DataOption>
{
    public DataOption(DataDimensionKey key, string name)
    {
        this.Name = name ?? throw new ArgumentNullException(nameof(name));
        this.Key = key;
    }

    public DataDimensionKey Key { get; }

    public string Name { get; }

    public bool Equals(DataOption? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is null)
        {
            return false;
        }

        return Key.Equals(other.Key);
    }

    public override bool Equals(object? obj) => Equals(obj as DataOption);

    public override int GetHashCode() => Key.GetHashCode();
}
