using System.Diagnostics;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.Infrastructure;

/// <summary>
/// Identifies a column or a row of data, whatever its position.
/// </summary>
[DebuggerDisplay(@"{DebuggerDisplay, nq}")]
public readonly record struct DataDimensionKey(Guid Id) : IComparable<DataDimensionKey>
{
    public static DataDimensionKey Empty => new(Guid.Empty);

    public bool IsEmpty => Id == Guid.Empty;

    private string DebuggerDisplay => $"Data dimension key = {Id}";

    public static DataDimensionKey CreateUnique() => new(Guid.NewGuid());

    /// <summary>
    /// The key of the column or row at <paramref name="index"/>: the same index and direction
    /// always give the same key, so that data read again keeps its keys.
    /// </summary>
    public static DataDimensionKey CreateDataDimensionKey(int index, DataDirection direction, bool indexBased)
    {
        var bytes = new byte[16];
        BitConverter.GetBytes(index).CopyTo(bytes, 0);
        bytes[4] = (byte)direction;
        bytes[5] = indexBased ? (byte)1 : (byte)0;
        return new DataDimensionKey(new Guid(bytes));
    }

    public int CompareTo(DataDimensionKey other) => Id.CompareTo(other.Id);

    public override string ToString() => Id.ToString();

    /// <summary>
    /// The key is stored as its Guid alone at index 0.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<DataDimensionKey>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<Guid>(0, nameof(Id));
        }
    }
}
