/*
 * Declares the read side of the wire format, matching IWriter member for member. Each Read...Begin
 * returns a token that the matching Read...End takes. The array, member and object openings also
 * return a header. Readers are disposable.
 */
using Dratanor.Serialization.References;

namespace Dratanor.Serialization;

/// <summary>
/// A decoder of structured data, read in the order the matching <see cref="IWriter"/> wrote it.
/// </summary>
public interface IReader : IDisposable
{
    void DiscardMember(WireType wireType);
    void DiscardObject(ObjectHeader header);
    /// <summary>
    /// Serves as the loop condition inside a block opened by a Begin call, as when a collection's
    /// items are read until it returns false.
    /// </summary>
    bool HasMoreBlockData(IBlockReadToken token);
    (IBlockReadToken Token, ArrayHeader Header) ReadArrayBegin();
    void ReadArrayEnd(IBlockReadToken token);
    IBlockReadToken ReadArrayItemBegin();
    void ReadArrayItemEnd(IBlockReadToken token);
    IBlockReadToken ReadBlockBegin();
    void ReadBlockEnd(IBlockReadToken token);
    bool ReadBoolean();
    byte[] ReadByteArray();
    byte ReadByte();
    IBlockReadToken ReadCollectionBegin();
    void ReadCollectionEnd(IBlockReadToken token);
    IBlockReadToken ReadCollectionItemBegin();
    void ReadCollectionItemEnd(IBlockReadToken token);
    int ReadCount(int minimumBytesPerItem = 1, int allocationBytesPerItem = 0);
    double ReadDouble();
    void ReadFooter();
    Guid ReadGuid();
    /// <summary>
    /// Pairs with IWriter.WriteHeader, which takes a Version.
    /// </summary>
    Version ReadHeader();
    int ReadInt32();
    int ReadInt32(Int32EncodingHint hint);
    long ReadInt64();
    long ReadInt64(Int64EncodingHint hint);
    (IBlockReadToken Token, MemberHeader Header) ReadMemberBegin();
    void ReadMemberEnd(IBlockReadToken token);
    (IBlockReadToken Token, ObjectHeader Header) ReadObjectBegin();
    void ReadObjectEnd(IBlockReadToken token);
    IBlockReadToken ReadObjectGroupBegin();
    void ReadObjectGroupEnd(IBlockReadToken token);
    /// <summary>
    /// Pairs with IWriter.WriteReferencePointer, which takes an ObjectHeader.
    /// </summary>
    ObjectHeader ReadReferencePointer();
    IBlockReadToken ReadRootBegin();
    void ReadRootEnd(IBlockReadToken token);
    float ReadSingle();
    float ReadFloat();
    string? ReadString();
    uint ReadUInt32();
    uint ReadUInt32(UInt32EncodingHint hint);
    ulong ReadUInt64();
    ulong ReadUInt64(UInt64EncodingHint hint);
    byte[] ReadUnknownObject(ObjectHeader header);
    void ThrowIfInvalidEndState();
}
