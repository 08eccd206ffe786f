/*
 * Checks the library's immutable collections and value types: the two-way dictionary built through
 * a builder, the slim map whose setters return changed copies, byte arrays that compare by
 * content, and keys that round-trip through their text and compare by their bytes.
 */
using System.Collections.Immutable;
using Dratanor.Library.Collections.Immutable;
using Dratanor.Library.Conversion;
using Dratanor.Library.Immutability;
using Dratanor.Library.Serializable.Immutability;
using Dratanor.Library.Serializable.References;
using Xunit;

namespace Dratanor.Tests.Library;

public class ImmutableCollectionTests
{
    [Fact]
    public void TwoWayDictionaryLooksUpBothWays()
    {
        var builder = ImmutableTwoWayDictionary.CreateBuilder<string, int>();
        builder.Add("one", 1);
        builder.Add("two", 2);

        var map = builder.ToImmutable();

        Assert.Equal(2, map["two"]);
        // Indexing with an int looks up by value and returns the key; the indexer above looks up
        // by key.
        Assert.Equal("one", map[1]);
        Assert.True(map.TryGetByValue(2, out var key));
        Assert.Equal("two", key);
        Assert.False(map.TryGetByKey("three", out _));
    }

    [Fact]
    public void SlimMapChangesOnlyTheCopyAndRefusesUnevenArrays()
    {
        var map = new ImmutableMapSlim<string, int>(["a", "b"], [1, 2]);

        var changed = map.SetValue(map.IndexOf("b"), 20);

        // SetValue returns a changed copy and leaves the original map unchanged.
        Assert.Equal(2, map.GetValueByKey("b"));
        Assert.Equal(20, changed.GetValueByKey("b"));
        // A missing key throws instead of returning a default value.
        Assert.Throws<IndexOutOfRangeException>(() => map.GetValueByKey("c"));
        // The key and value arrays must be the same length.
        Assert.Throws<InvalidOperationException>(() => new ImmutableMapSlim<string, int>(["a"], ImmutableArray<int>.Empty));
    }

    [Fact]
    public void ByteArraysAreEqualByContentAndKeepTheirBytes()
    {
        var source = new byte[] { 1, 2, 3 };
        var bytes = ImmutableByteArray.Create(source);
        // Changing the source array after Create does not change the bytes that were already
        // stored.
        source[0] = 9;

        Assert.Equal(ImmutableByteArray.Create(new byte[] { 1, 2, 3 }), bytes);
        Assert.Equal(ImmutableByteArray.Create(new byte[] { 1, 2, 3 }).GetHashCode(), bytes.GetHashCode());
        Assert.NotEqual(ImmutableByteArray.Empty, bytes);
        // ToHash always yields 32 bytes here, whatever the length of the input.
        Assert.Equal(32, bytes.ToHash().Length);
        // An empty separator writes the hex digits of the bytes with nothing between them.
        Assert.Equal("010203", HexConverter.ToHex(bytes.AsSpan(), ""));
    }

    [Fact]
    public void KeysReadBackFromTheirTextAndCompareByBytes()
    {
        var key = Key.FromInt32(1);

        // The text from ToString parses back to an equal key.
        Assert.Equal(key, Key.FromSerializedString(key.ToString()));
        // A key made from an int equals the key made from that int's BitConverter bytes, so keys
        // compare by their byte content.
        Assert.True(key == Key.FromBytes(BitConverter.GetBytes(1)));
        Assert.True(key != Key.FromInt32(2));
        // Two calls to CreateUnique never return the same key.
        Assert.NotEqual(Key.CreateUnique(), Key.CreateUnique());
    }
}
