/*
 * Holds the element meta objects of an array, which may have several dimensions, together with the
 * element type and the length of each dimension, and rebuilds the array on request. The
 * constructor checks that ArrayHeader.GetElementCount of the lengths equals the item count.
 * GetValue then creates an empty array of that shape. It places each item, in list order, at the
 * indices that ArraySerializer.CalculateIndices derives from the item's flat position.
 */
using System;
using System.Collections.Generic;
using Dratanor.Serialization.Serializers;

namespace Dratanor.Serialization.MetaObjects;

internal sealed class ArrayMetaObject : IMetaObject
{
    private readonly List<IMetaObject> _items;
    private readonly Type _itemType;
    private readonly int[] _lengths;

    public ArrayMetaObject(List<IMetaObject> items, Type itemType, int[] lengths)
    {
        ArgumentNullException.ThrowIfNull(items);
        ArgumentNullException.ThrowIfNull(itemType);
        ArgumentNullException.ThrowIfNull(lengths);

        _items = items;
        _itemType = itemType;
        _lengths = lengths;

        VerifyLengthInformation(items.Count, lengths);
    }

    private static void VerifyLengthInformation(int itemCount, int[] lengths)
    {
        long totalIndexCount = ArrayHeader.GetElementCount(lengths);
        if (totalIndexCount != itemCount)
        {
            throw new SerializationException(
                $"Invalid array length information. The length of the " +
                $"DimensionIndices add up to {totalIndexCount}, but the item count is {itemCount}. This should be equal!");
        }
    }

    /// <inheritdoc />
    public object GetValue(object currentValue = null)
    {
        if (currentValue != null)
        {
            // The array is always created here, so a supplied value is rejected rather than
            // filled.
            throw new SerializationException("Arrays does not support being initialized from a current value.");
        }

        Array result = Array.CreateInstance(_itemType, _lengths);
        // One index buffer is reused for every item, and CalculateIndices overwrites it through
        // ref.
        var indices = new int[_lengths.Length];
        for (int i = 0; i < _items.Count; i++)
        {
            object itemValue = _items[i].GetValue();

            ArraySerializer.CalculateIndices(i, _lengths, ref indices);

            result.SetValue(itemValue, indices);
        }

        return result;
    }
}
