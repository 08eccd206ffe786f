using Dratanor.Serialization.MetaObjects;

namespace Dratanor.Serialization.Serializers;

internal sealed class ArraySerializer : ISerializer
{
    private readonly int _arrayRank;
    private readonly Type _itemType;
    private readonly ISerializer _tail;

    public ArraySerializer(Type itemType, ISerializer tail, int arrayRank)
    {
        // A rank of 0 is rejected, since it would write a header with no lengths.
        if (arrayRank < 1)
        {
            throw new ArgumentException("The rank of an array must be at least 1", nameof(arrayRank));
        }
        
        _itemType = itemType ?? throw new ArgumentNullException(nameof(itemType));
        _tail = tail ?? throw new ArgumentNullException(nameof(tail));
        _arrayRank = arrayRank;
    }

    public WireType WireType => WireType.LengthDelimited;

    private int[] CalculateRankInformation(object value)
    {
        // Throws InvalidCastException if the value is not an Array.
        Array valueAsArray = (Array)value;

        int[] lengths = new int[_arrayRank];

        for (int i = 0; i < _arrayRank; i++)
        {
            // Lengths per dimension, e.g. a [2,3] array gives { 2, 3 }.
            lengths[i] = valueAsArray.GetLength(i);
        }

        return lengths;
    }

    private List<IMetaObject> ReadItems(IReader reader, IReaderServices services, IBlockReadToken arrayToken)
    {
        List<IMetaObject> objects = new();

        // The item count is not stored separately; reading stops when the array block has no more
        // data.
        while (reader.HasMoreBlockData(arrayToken))
        {
            IBlockReadToken itemToken = reader.ReadArrayItemBegin();

            IMetaObject metaObject = _tail.Read(reader, services);
            objects.Add(metaObject);

            reader.ReadArrayItemEnd(itemToken);
        }

        return objects;
    }

    private void WriteItems(object value, IWriter writer, IWriterServices services, int[] lengths)
    {
        Array valueAsArray = (Array)value;

        // Write all the items in the array.
        int numberOfItems = valueAsArray.Length;
        // The indices buffer is reused across items and overwritten on every call.
        int[] indices = new int[_arrayRank];
        for (int i = 0; i < numberOfItems; i++)
        {
            CalculateIndices(i, lengths, ref indices);

            // Items are visited with the first dimension varying fastest, which Read must mirror
            // when rebuilding from header.Ranks.
            object item = valueAsArray.GetValue(indices)!;

            IBlockWriteToken itemToken = writer.WriteArrayItemBegin(item);
            _tail.Write(item, writer, services);
            writer.WriteArrayItemEnd(itemToken);
        }
    }

    /// <summary>
    /// Calculates the indices of a multi-dimensional array at the given item number. Useful for storing a multi-
    /// dimensional array in a single list, and being able to transform its index back into the corresponding
    /// INDICES array. The first dimension varies fastest.
    /// 
    /// Example:
    /// - In the case of an array Z[2,3], CalculateIndices(itemNumber: 3, lengths: { 2, 3 }) fills indices with { 1, 1 }
    /// </summary>
    /// <param name="itemNumber">The one-dimensional index of the item which a multi-dimensional index should be computed for.</param>
    /// <param name="lengths">The actual "shape" of the array. For instance, if the array is Array[2,3], you would pass { 2, 3 }</param>
    /// <param name="indices">The actual indices of the multi-dimensional array.</param>
    internal static void CalculateIndices(int itemNumber, int[] lengths, ref int[] indices)
    {
        int multiplier = 1;
        for (int i = 0; i < indices.Length; i++)
        {
            // For Z[2,3] and item 4: indices[0] = 4 % 2 = 0, multiplier 2, indices[1] = (4 / 2) %
            // 3 = 2, giving { 0, 2 }.
            indices[i] = (itemNumber / multiplier) % lengths[i];
            multiplier *= lengths[i];
        }
    }

    public IMetaObject Read(IReader reader, IReaderServices services)
    {
        (IBlockReadToken arrayToken, ArrayHeader header) = reader.ReadArrayBegin();
        List<IMetaObject> items = ReadItems(reader, services, arrayToken);
        reader.ReadArrayEnd(arrayToken);

        // The header ranks carry the shape, so an empty [0,5] array round-trips with its
        // dimensions.
        return new ArrayMetaObject(items, _itemType, header.Ranks);
    }

    public void Write(object value, IWriter writer, IWriterServices services)
    {
        int[] lengths = CalculateRankInformation(value);
        ArrayHeader header = new(lengths);
        IBlockWriteToken arrayToken = writer.WriteArrayBegin(value, header);
        WriteItems(value, writer, services, lengths);
        writer.WriteArrayEnd(arrayToken);
    }
}
