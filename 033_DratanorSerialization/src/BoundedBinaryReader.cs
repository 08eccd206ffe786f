/*
 * Wraps a BinaryReader and charges each read against a deserialization budget before data is read
 * or memory is allocated. Every length prefix or count is first checked to be non-negative and,
 * when the stream's remaining size is known, not larger than the bytes left. Counts, members,
 * objects and items are counted as nodes, every block-like begin enters a budget scope that its
 * end exits, and buffer or result allocations are reserved in advance. Fixed-size primitive reads
 * pass straight to the inner reader with no budget charge.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Dratanor.Serialization.References;
using Guid = System.Guid;
using BinaryReader = Dratanor.Serialization.BinaryReader;

namespace Dratanor.Serialization;

/// <summary>
/// A bounded reader that enforces specific budgets, eg. byte budget, node budget, allocation limits, and recursion depth.
/// </summary>
public sealed class BoundedBinaryReader : IReader, IDisposable
{
	private readonly BinaryReader _reader;

	public BoundedBinaryReader(Stream source, DeserializationBudget budget)
	{
		ArgumentNullException.ThrowIfNull(source);
		ArgumentNullException.ThrowIfNull(budget);
		// Remaining-byte checks need a known stream length, which only a seekable stream gives.
		if (budget.Limits.RequireSeekableStream && !source.CanSeek)
			throw new ArgumentException("A bounded reader requires a seekable stream.", nameof(source));

		_reader = new BinaryReader(source);
		Budget = budget;
	}

	public BoundedBinaryReader(BinaryReader reader, DeserializationBudget budget)
	{
		ArgumentNullException.ThrowIfNull(reader);
		ArgumentNullException.ThrowIfNull(budget);
		if (budget.Limits.RequireSeekableStream)
		{
			// For a supplied reader, a known remaining byte count stands in for seekability.
			if (!reader.RemainingBytes.HasValue)
				throw new ArgumentException("A bounded reader requires a seekable stream.", nameof(reader));
		}

		_reader = reader;
		Budget = budget;
	}

	public DeserializationBudget Budget { get; }
	public long? RemainingBytes => _reader.RemainingBytes;

#region Methods

	/// <summary>
	/// When the remaining size is unknown only the sign is checked; e.g. a prefix of 100 with 40
	/// bytes left throws.
	/// </summary>
	private void CheckPrefix(long count)
	{
		if (count < 0)
			throw new SerializationException($"'{count}' is not a valid length prefix.");

		if (RemainingBytes.HasValue && count > RemainingBytes.Value)
			throw new SerializationException($"A length prefix of {count} exceeds the {RemainingBytes.Value} bytes remaining in the stream.");
	}

	/// <summary>
	/// Reserves allocation budget for growing the read buffer, if the buffer has to grow
	/// to hold the specified number of bytes.
	/// </summary>
	/// <param name="count">The number of bytes the buffer must hold</param>
	private void ReserveBuffer(int count)
	{
		// Charges the length the pooled buffer would grow to, not just count, since that is what
		// would be allocated.
		if (count > _reader.BufferCapacity)
			Budget.ReserveAllocation(BufferPool.GetGrownLength(_reader.BufferCapacity, count));
	}

	public int ReadCount(int minimumBytesPerItem = 1, int allocationBytesPerItem = 0)
	{
		int count = _reader.ReadCount(minimumBytesPerItem, allocationBytesPerItem);
		// Each item needs at least minimumBytesPerItem bytes, so the product must fit in the
		// stream; long arithmetic avoids int overflow, e.g. 1,000,000 items of 8 bytes need
		// 8,000,000 bytes.
		CheckPrefix((long)count * minimumBytesPerItem);
		Budget.CountNodes(count);
		Budget.ReserveAllocation((long)count * allocationBytesPerItem);
		return count;
	}

	public byte[] ReadByteArray()
	{
		int length = _reader.ReadLength();
		CheckPrefix(length);
		Budget.ReserveAllocation(length);
		ReserveBuffer(length);
		return length == 0 ? Array.Empty<byte>() : _reader.ReadBytes(length);
	}

	public string ReadString()
	{
		int length = _reader.ReadLength();
		CheckPrefix(length);
		// Two bytes per char for the decoded string, since UTF-8 yields at most one char per byte.
		Budget.ReserveAllocation((long)length * 2);
		ReserveBuffer(length);
		return _reader.ReadString(length);
	}

	public byte[] ReadUnknownObject(ObjectHeader header)
	{
		int length = _reader.ReadLength();
		CheckPrefix(length);
		// The returned bytes are preceded by a prefix built from the header and length, so that
		// prefix is charged too.
		byte[] headerPrefixBuffer = BinaryReader.CreateUnknownObjectPrefix(header, length);
		Budget.ReserveAllocation((long)length + headerPrefixBuffer.Length);
		ReserveBuffer(length);
		return _reader.ReadBytes(length, headerPrefixBuffer);
	}

	private void DiscardBytes(int count)
	{
		CheckPrefix(count);
		if (count > 0)
			_reader.DiscardBytes(count);
	}

	/// <summary>
	/// Length-delimited members are handled here so their prefix is checked before skipping; other
	/// wire types go straight to the inner reader.
	/// </summary>
	public void DiscardMember(WireType wireType)
	{
		if (wireType == WireType.LengthDelimited)
		{
			// the length prefix is checked before the bytes are discarded
			DiscardBytes(_reader.ReadLength());
			return;
		}
		_reader.DiscardMember(wireType);
	}

	/// <summary>
	/// The header is not used: the object is skipped by its length prefix alone.
	/// </summary>
	public void DiscardObject(ObjectHeader header)
	{
		DiscardBytes(_reader.ReadLength());
	}

#region Blocks

	public IBlockReadToken ReadBlockBegin()
	{
		int length = _reader.ReadLength();
		CheckPrefix(length);
		// The scope is entered after the prefix check, so a bad prefix leaves the depth unchanged.
		Budget.EnterScope();
		return _reader.ReadBlockBegin(length);
	}

	public void ReadBlockEnd(IBlockReadToken token)
	{
		_reader.ReadBlockEnd(token);
		Budget.ExitScope();
	}

	public (IBlockReadToken Token, ArrayHeader Header) ReadArrayBegin()
	{
		const int MaximumSupportedRank = 32;
		IBlockReadToken token = ReadBlockBegin();
		int rank = _reader.ReadInt32();
		// Rank must be 1 to 32 before the ranks are read and charged.
		if (rank is < 1 or > MaximumSupportedRank)
			throw new SerializationException($"An array must have between 1 and {MaximumSupportedRank} ranks, but the count read from the stream was: {rank}");
		Budget.ReserveAllocation((long)sizeof(int) * rank); // the array header ranks
		ArrayHeader header = _reader.ReadArrayHeader(rank);
		// Each element needs at least one byte, so the element count from the ranks must not
		// exceed the remaining bytes.
		CheckPrefix(ArrayHeader.GetElementCount(header.Ranks));
		return (token, header);
	}

	public void ReadArrayEnd(IBlockReadToken token)
	{
		_reader.ReadArrayEnd(token);
		// Closes the scope opened by ReadBlockBegin inside ReadArrayBegin.
		Budget.ExitScope();
	}

	public IBlockReadToken ReadArrayItemBegin()
	{
		// Each item is one node and one nesting level.
		Budget.CountNode();
		Budget.EnterScope();
		return _reader.ReadArrayItemBegin();
	}

	public void ReadArrayItemEnd(IBlockReadToken token)
	{
		_reader.ReadArrayItemEnd(token);
		Budget.ExitScope();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public IBlockReadToken ReadCollectionBegin()
	{
		// Collections use the same length-prefixed block check as plain blocks.
		return ReadBlockBegin();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ReadCollectionEnd(IBlockReadToken token)
	{
		ReadBlockEnd(token);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public IBlockReadToken ReadObjectGroupBegin()
	{
		return ReadBlockBegin();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ReadObjectGroupEnd(IBlockReadToken token)
	{
		ReadBlockEnd(token);
	}

	public IBlockReadToken ReadCollectionItemBegin()
	{
		Budget.CountNode();
		Budget.EnterScope();
		return _reader.ReadCollectionItemBegin();
	}

	public void ReadCollectionItemEnd(IBlockReadToken token)
	{
		_reader.ReadCollectionItemEnd(token);
		Budget.ExitScope();
	}

	public (IBlockReadToken Token, MemberHeader Header) ReadMemberBegin()
	{
		Budget.CountNode();
		Budget.EnterScope();
		return _reader.ReadMemberBegin();
	}

	public void ReadMemberEnd(IBlockReadToken token)
	{
		_reader.ReadMemberEnd(token);
		Budget.ExitScope();
	}

	public (IBlockReadToken Token, ObjectHeader Header) ReadObjectBegin()
	{
		Budget.CountNode();
		Budget.EnterScope();
		return _reader.ReadObjectBegin();
	}

	public void ReadObjectEnd(IBlockReadToken token)
	{
		_reader.ReadObjectEnd(token);
		Budget.ExitScope();
	}

	public IBlockReadToken ReadRootBegin()
	{
		// The root enters a scope but is not counted as a node.
		Budget.EnterScope();
		return _reader.ReadRootBegin();
	}

	public void ReadRootEnd(IBlockReadToken token)
	{
		_reader.ReadRootEnd(token);
		Budget.ExitScope();
	}
#endregion

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool HasMoreBlockData(IBlockReadToken token)
	{
		return _reader.HasMoreBlockData(token);
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public bool ReadBoolean() => _reader.ReadBoolean();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public byte ReadByte() => _reader.ReadByte();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public double ReadDouble() => _reader.ReadDouble();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float ReadFloat() => _reader.ReadFloat();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ReadFooter() => _reader.ReadFooter();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Guid ReadGuid() => _reader.ReadGuid();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public Version ReadHeader() => _reader.ReadHeader();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int ReadInt32() => _reader.ReadInt32();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public int ReadInt32(Int32EncodingHint hint) => _reader.ReadInt32(hint);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public long ReadInt64() => _reader.ReadInt64();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public long ReadInt64(Int64EncodingHint hint) => _reader.ReadInt64(hint);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ObjectHeader ReadReferencePointer() => _reader.ReadReferencePointer();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public float ReadSingle() => _reader.ReadSingle();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public uint ReadUInt32() => _reader.ReadUInt32();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public uint ReadUInt32(UInt32EncodingHint hint) => _reader.ReadUInt32(hint);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ulong ReadUInt64() => _reader.ReadUInt64();

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public ulong ReadUInt64(UInt64EncodingHint hint) => _reader.ReadUInt64(hint);

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void ThrowIfInvalidEndState()
	{
		_reader.ThrowIfInvalidEndState();
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public void Dispose() => ((IDisposable)_reader).Dispose();
#endregion
}
