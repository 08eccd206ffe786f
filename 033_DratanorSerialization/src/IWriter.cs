/*
 * Declares the write side of the wire format. Every block, from root to member, array, collection
 * and item, opens with a Write...Begin that returns a token and closes with the matching
 * Write...End. CollectionConventionSerializer shows the pattern: collection begin, then item
 * begin, the item's value and item end for each item, then collection end. IReader's Read calls
 * take these back in the same order.
 */
using Dratanor.Serialization.References;

namespace Dratanor.Serialization;

/// <summary>
/// An encoder of structured data; every Begin call returns the token that its End call takes.
/// </summary>
public interface IWriter : IDisposable
{
    /// <summary>
    /// IReader declares the same check.
    /// </summary>
    void ThrowIfInvalidEndState();
    /// <summary>
    /// The array, member and object openings take a header, and the matching IReader Begin returns
    /// a header of that type along with its token.
    /// </summary>
    IBlockWriteToken WriteArrayBegin(object instance, ArrayHeader header);
    void WriteArrayEnd(IBlockWriteToken token);
    IBlockWriteToken WriteArrayItemBegin(object instance);
    void WriteArrayItemEnd(IBlockWriteToken token);
    IBlockWriteToken WriteBlockBegin(object instance);
    void WriteBlockEnd(IBlockWriteToken token);
    void WriteBoolean(bool value);
    void WriteByteArray(byte[] buffer);
    void WriteByte(byte value);
    IBlockWriteToken WriteCollectionBegin(object instance);
    void WriteCollectionEnd(IBlockWriteToken token);
    IBlockWriteToken WriteCollectionItemBegin(object instance);
    void WriteCollectionItemEnd(IBlockWriteToken token);
    void WriteDouble(double value);
    void WriteFooter();
    void WriteGuid(Guid value);
    /// <summary>
    /// Pairs with IReader.ReadHeader, which returns a Version.
    /// </summary>
    void WriteHeader(Version version);
    void WriteInt32(int value);
    void WriteInt32(int value, Int32EncodingHint hint);
    void WriteInt64(long value);
    void WriteInt64(long value, Int64EncodingHint hint);
    IBlockWriteToken WriteMemberBegin(object instance, MemberHeader header);
    void WriteMemberEnd(IBlockWriteToken token);
    IBlockWriteToken WriteObjectBegin(object instance, ObjectHeader header);
    void WriteObjectEnd(IBlockWriteToken token);
    IBlockWriteToken WriteObjectGroupBegin();
    void WriteObjectGroupEnd(IBlockWriteToken token);
    /// <summary>
    /// Pairs with IReader.ReadReferencePointer, which returns an ObjectHeader.
    /// </summary>
    void WriteReferencePointer(ObjectHeader header);
    IBlockWriteToken WriteRootBegin();
    void WriteRootEnd(IBlockWriteToken token);
    void WriteSingle(float value);
    void WriteFloat(float value);
    void WriteString(string value);
    void WriteUInt32(uint value);
    void WriteUInt32(uint value, UInt32EncodingHint hint);
    void WriteUInt64(ulong value);
    void WriteUInt64(ulong value, UInt64EncodingHint hint);
}
