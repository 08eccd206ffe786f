/*
 * Serializes values into a growable pooled byte buffer as varints, fixed-width values, UTF-8
 * strings and length-prefixed blocks, and writes that buffer to the target stream. Each block or
 * array begin reserves one byte for its length, and the matching end fills that byte in, shifting
 * the block's content right when the length needs more varint bytes. While any such block is open,
 * the flush lock keeps the buffer from being written, because a placeholder byte must still be
 * patched. Begin and end calls must pair up. Each begin raises the nesting depth, and deeper than
 * 25 levels the instances are kept on a stack so that a repeated reference is reported as
 * recursion. Dispose flushes and then returns the buffer to the pool.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Dratanor.Serialization.References;
using Guid = System.Guid;

namespace Dratanor.Serialization;

/// <summary>
/// Provides writing of data using a variation of Google Protobuf varint and little endian encoding.
/// </summary>
public sealed class BinaryWriter : IWriter, IDisposable
{
	/// <summary>
	/// Buffer size that an outermost block end checks before it flushes.
	/// </summary>
	private const int c_advisoryFlushSize = 1024;
	/// <summary>
	/// A null string is written as this one-character string, so its length prefix is 1 and not the
	/// 0 used for an empty string.
	/// </summary>
	internal const string c_nullStringRepresentation = "\0";
	private readonly Stream _target; // Target stream
	private int _depth = 0; // Nested Block Depth
	/// <summary>
	/// Raised by each length-prefixed begin and lowered by its end.
	/// </summary>
	private int _flushLock = 0; //When 0, there are no bulks that are pending. Nesting within bulks is allowed, and this is used to know if we can flush or not.
	private byte[] _ioBuffer; //This buffer collects the written bytes until they are flushed.
	private int _ioIndex = 0; // Current position inside the buffer
	private static readonly UTF8Encoding s_stringEncoding = new UTF8Encoding();

	/// <summary>
	/// Nesting levels up to this count are tracked only by the counter; only deeper levels pay for
	/// the reference search.
	/// </summary>
	private const int c_recursionCheckDepth = 25;

	private MutableList? _recursionStack; // The stack to look for recursion in

	/// <summary>
	/// Tries to flush the IO buffer to disk.
	/// </summary>
	/// <param name="writer">The writer whose IO buffer to flush.</param>
	/// <returns>Whether or not the buffer was flushed.</returns>
	internal static bool TryFlush(BinaryWriter writer)
	{
		// An empty buffer counts as flushed.
		if (writer._ioIndex == 0)
			return true;
		else if (writer._flushLock == 0 && writer._ioIndex > 0)
		{
			// Writes only the used part of the buffer, then reuses it from the start.
			writer._target.Write(writer._ioBuffer, 0, writer._ioIndex);
			writer._ioIndex = 0;
			return true;
		}

		// A block is still open, so its length placeholder must stay in the buffer.
		return false;
	}

	/// <summary>
	/// Initializes the writer with a specified target.
	/// </summary>
	/// <param name="target">The target stream to write to.</param>
	public BinaryWriter(Stream target)
	{
		// The constructor rejects a null or read-only stream so every later flush can write.
		ArgumentNullException.ThrowIfNull(target);
		if (!target.CanWrite)
			throw new ArgumentException("Cannot write to the provided stream", nameof(target));

		_target = target;
		// The buffer comes from a shared pool and is given back on Dispose.
		_ioBuffer = BufferPool.GetNextAvailableBuffer();
	}

	/// <summary>
	/// Doesn't check recursion if the depth is below the limit. If the limit check fails, checks for recursion.
	/// </summary>
	private void CheckRecursionIn(object instance)
	{
		// Pre-increment: at depth 26 and deeper each instance is checked and pushed.
		if (++_depth > c_recursionCheckDepth)
			CheckRecursionStackAndPush(instance);
	}

	private void CheckRecursionOut()
	{
		// Post-decrement compares the depth before leaving, so a pop happens exactly when the
		// matching CheckRecursionIn pushed.
		if (_depth-- > c_recursionCheckDepth)
			PopRecursionStack();
	}

	private void CheckRecursionStackAndPush(object instance)
	{
		// Reference search needs a real instance.
		ArgumentNullException.ThrowIfNull(instance);
		if (_recursionStack == null)
		{
			// The first deep entry only creates the stack; there is nothing yet to compare
			// against.
			_recursionStack = new MutableList();
		}
		else
		{
			//This is the slowest part of recusion check. The rest is all very fast.
			int index = _recursionStack.IndexOfReference(instance);
			// The offset reports how many levels back the same instance was entered, e.g. 3 when
			// it sits third from the top.
			if (index >= 0)
				throw new SerializationException($"Possible recursion detected (offset: {_recursionStack.Count - index} level(s)): {instance}");
		}

		_recursionStack.Add(instance);
	}

	/// <summary>
	/// Grows the buffer to hold the bytes already written plus requiredSpace, keeping the first
	/// _ioIndex bytes in place.
	/// </summary>
	private void DemandSpace(int requiredSpace)
	{
		if (_ioBuffer.Length - _ioIndex < requiredSpace)
		{
			BufferPool.ResizeAndCopy(ref _ioBuffer, requiredSpace + _ioIndex,
									 shiftByBytes: 0, copyLength: _ioIndex);
		}
	}

	/// <summary>
	/// Flushing comes before release, since the pooled buffer must not be used afterwards.
	/// </summary>
	private void Dispose()
	{
		if (_target != null)
			TryFlush(this);
		BufferPool.ReleaseBufferToPool(ref _ioBuffer);
	}

	void IDisposable.Dispose() => Dispose();

	private void PopRecursionStack() => _recursionStack!.RemoveLast();

#region Methods for IWriter

	[Conditional("DEBUG")]
	private void PrintRecursionStack(object instance)
	{
		foreach (object entry in _recursionStack!)
		{
			string? entryText = entry?.ToString();
		}

		string? instanceText = instance?.ToString();
	}

	/// <summary>
	/// Writes the rank count, then each rank's length as varints; e.g. ranks {2, 3} give the bytes
	/// 2, 2, 3.
	/// </summary>
	private void WriteArrayHeader(ArrayHeader header)
	{
		int rankCount = header.Ranks.Length;
		WriteInt32AsVarint(rankCount);

		for (int i = 0; i < header.Ranks.Length; i++)
		{
			WriteInt32AsVarint(header.Ranks[i]);
		}
	}

	private void WriteBytes(byte[] buffer)
	{
		ArgumentNullException.ThrowIfNull(buffer);
		// Empty arrays are handled by WriteByteArray, which writes only the zero length.
		if (buffer.Length == 0)
			throw new ArgumentException($"{nameof(buffer)} must contain at least one byte. Length was 0.");

		DemandSpace(buffer.Length);
		WriteBytesToBuffer(buffer);
	}

	/// <summary>
	/// Callers must already have reserved buffer.Length bytes with DemandSpace.
	/// </summary>
	private void WriteBytesToBuffer(byte[] buffer)
	{
		buffer.AsSpan().CopyTo(_ioBuffer.AsSpan(_ioIndex));
		_ioIndex += buffer.Length;
	}

	/// <summary>
	/// No space check; callers reserve first.
	/// </summary>
	private void WriteByteToBuffer(byte value) => _ioBuffer[_ioIndex++] = value;

	private void WriteFieldHeader(MemberHeader header)
	{
		// Largest value that still fits in a uint after the three-bit shift, i.e. 2^29 − 1.
		const uint MaxValidFieldNumber = 536870911;
		if (header.FieldNumber > MaxValidFieldNumber)
			throw new OverflowException($"Field number {header.FieldNumber} was above maximum {MaxValidFieldNumber}");

		// Field number above three wire-type bits, as in protobuf tags; e.g. field 5 with wire
		// type 2 gives 42, a single byte.
		uint prefix = (header.FieldNumber << 3) | ((uint)header.WireType & 7);
		WriteUInt32AsVarint(prefix);
	}

	private void WriteReferenceHeader(ObjectHeader header)
	{
		// Key above a two-bit kind, so the key's top two bits are lost on the shift.
		uint referenceBits = (header.Key << 2) | ((uint)header.Kind);
		WriteUInt32AsVarint(referenceBits);

		// Only dynamic objects carry a second varint naming their type info.
		if (header.Kind == ObjectKind.Dynamic)
		{
			if (!header.TypeInfoKey.HasValue)
				throw new SerializationException("Cannot write a dynamic object header without the type info kind.");
			WriteUInt32AsVarint(header.TypeInfoKey.Value);
		}
	}

	/// <summary>
	/// Writes the value seven bits at a time from the low end, setting the high bit on every byte,
	/// then clears it on the last byte; e.g. 300 becomes 0xAC 0x02. At most five bytes for a uint;
	/// space must be reserved by the caller.
	/// </summary>
	private void WriteUInt32AsVarint(uint value, ref int index)
	{
		do
		{
			_ioBuffer[index++] = (byte)((value & 0x7Fu) | 0x80u);
		}
		while ((value >>= 7) > 0);
		_ioBuffer[index - 1] &= 0x7F;
	}

	/// <summary>
	/// Called after serialization: a non-zero depth or flush lock means some begin had no matching
	/// end.
	/// </summary>
	public void ThrowIfInvalidEndState()
	{
		if (_depth != 0 || _flushLock != 0)
			throw new SerializationException($"The '{nameof(BinaryWriter)}' ended in an invalid state. The '{nameof(_depth)}' was '{_depth}' (expected 0). The '{nameof(_flushLock)}' was '{_flushLock}' (expected 0).");
	}

	/// <summary>
	/// Holds the index of the one-byte length placeholder that the block end patches.
	/// </summary>
	private readonly struct LengthPrefixWriteToken : IBlockWriteToken
	{
		internal LengthPrefixWriteToken(int blockStart) => BlockStart = blockStart;

		internal int BlockStart { get; }
	}

	/// <summary>
	/// Begins without a length prefix return one of these shared instances; the ends compare by
	/// reference to catch a token from a different kind of begin.
	/// </summary>
	private sealed class SimpleBlockWriteToken : IBlockWriteToken
	{
		internal static readonly SimpleBlockWriteToken ArrayItem = new SimpleBlockWriteToken();
		internal static readonly SimpleBlockWriteToken CollectionItem = new SimpleBlockWriteToken();
		internal static readonly SimpleBlockWriteToken Member = new SimpleBlockWriteToken();
		internal static readonly SimpleBlockWriteToken Reference = new SimpleBlockWriteToken();
		internal static readonly SimpleBlockWriteToken Root = new SimpleBlockWriteToken();

		private SimpleBlockWriteToken() { }
	}

	/// <summary>
	/// 32 bytes cover the placeholder and a short rank list; longer headers grow the buffer through
	/// the varint writes.
	/// </summary>
	public IBlockWriteToken WriteArrayBegin(object instance, ArrayHeader header)
	{
		CheckRecursionIn(instance);
		const int BytesToReserve = 32; // Kind,Headers,Block Length (could be partial), array data could follow for primitives.
		DemandSpace(BytesToReserve);
		_flushLock++;
		// The placeholder byte comes before the array header, so the header is counted inside the
		// block length.
		var token = new LengthPrefixWriteToken(_ioIndex++);
		WriteArrayHeader(header);
		return token;
	}

	public void WriteArrayEnd(IBlockWriteToken token) => WriteBlockEnd(token);

	public IBlockWriteToken WriteArrayItemBegin(object instance)
	{
		CheckRecursionIn(instance);
		return SimpleBlockWriteToken.ArrayItem;
	}

	public void WriteArrayItemEnd(IBlockWriteToken token)
	{
		if (!ReferenceEquals(token, SimpleBlockWriteToken.ArrayItem))
			throw new InvalidOperationException("The token must be the same as the one provided by the WriteArrayItemBegin method.");

		CheckRecursionOut();
	}

	/// <summary>
	/// Reserves the length placeholder byte and locks flushing until WriteBlockEnd.
	/// </summary>
	public IBlockWriteToken WriteBlockBegin(object instance)
	{
		CheckRecursionIn(instance);
		const int BytesToReserve = 32; // Block Length (could be partial), array data could follow for primitives.
		DemandSpace(BytesToReserve);
		_flushLock++;
		return new LengthPrefixWriteToken(_ioIndex++);
	}

	public void WriteBlockEnd(IBlockWriteToken token)
	{
		ArgumentNullException.ThrowIfNull(token);
		LengthPrefixWriteToken prefix;
		if (token is LengthPrefixWriteToken lengthPrefixToken)
			prefix = lengthPrefixToken;
		else
			throw new InvalidOperationException("The token must be the same as the one provided by the WriteBlockBegin method.");

		int blockStart = prefix.BlockStart;

		CheckRecursionOut();

		// Bytes written after the placeholder.
		int blockLength = _ioIndex - blockStart - 1;
		int additionalBytes = 0;

		//Determine if more room needs to be made for the length.
		uint blockLengthUnsigned = (uint)blockLength;
		// Counts how many varint bytes beyond the first the length needs; e.g. 300 gives one
		// extra, so two bytes in all.
		while ((blockLengthUnsigned >>= 7) != 0)
		{
			additionalBytes += 1;
		}

		//Write the length
		if (additionalBytes == 0)
		{
			//Only use one byte for the length of the block
			_ioBuffer[blockStart] = (byte)(blockLength & 0x7F);
		}
		else
		{
			//Reserve the additional space
			DemandSpace(additionalBytes);

			//Move the buffer contents
			Buffer.BlockCopy(_ioBuffer, blockStart + 1, _ioBuffer, blockStart + 1 + additionalBytes, blockLength);

			//Write the bytes at marker position
			blockLengthUnsigned = (uint)blockLength;
			// Writes the full varint starting at the placeholder into the space opened by the
			// shift; blockStart is a local copy, so the token is untouched.
			WriteUInt32AsVarint(blockLengthUnsigned, ref blockStart);

			//Update ioIndex to account for the additional length prefix bytes
			_ioIndex += additionalBytes;
		}

		// Flushes only once the outermost block is closed and at least 1024 bytes are waiting.
		if (--_flushLock == 0 && _ioIndex >= c_advisoryFlushSize)
			TryFlush(this);
	}

	public void WriteBoolean(bool value) => WriteByte((byte)(value ? 1 : 0));

	/// <summary>
	/// Length prefix first; a zero length is written with no data bytes.
	/// </summary>
	public void WriteByteArray(byte[] buffer)
	{
		ArgumentNullException.ThrowIfNull(buffer);
		int length = buffer.Length;
		WriteInt32AsVarint(length);

		if (length > 0)
			WriteBytes(buffer);
	}

	public void WriteByte(byte value)
	{
		DemandSpace(1);
		WriteByteToBuffer(value);
	}

	public IBlockWriteToken WriteCollectionBegin(object instance) => WriteBlockBegin(instance);

	public void WriteCollectionEnd(IBlockWriteToken token) => WriteBlockEnd(token);

	public IBlockWriteToken WriteCollectionItemBegin(object instance)
	{
		CheckRecursionIn(instance);
		return SimpleBlockWriteToken.CollectionItem;
	}

	public void WriteCollectionItemEnd(IBlockWriteToken token)
	{
		if (!ReferenceEquals(token, SimpleBlockWriteToken.CollectionItem))
			throw new InvalidOperationException("The token must be the same as the one provided by the WriteCollectionEnd method.");

		CheckRecursionOut();
	}

	public void WriteDouble(double value)
	{
		DemandSpace(8);
		// Stores the double's eight bytes in the machine's byte order.
		MemoryMarshal.Cast<byte, double>(_ioBuffer.AsSpan(_ioIndex))[0] = value;
		_ioIndex += 8;
	}

	public void WriteFooter() { }

	public void WriteGuid(Guid value)
	{
		// One length byte plus sixteen Guid bytes, i.e. 17.
		const int BytesRequired = sizeof(byte) * 1 + sizeof(double) * 2;
		DemandSpace(BytesRequired);
		// The length byte always holds 16.
		_ioBuffer[_ioIndex] = sizeof(double) * 2;
		MemoryMarshal.Cast<byte, Guid>(_ioBuffer.AsSpan(_ioIndex + 1))[0] = value;
		_ioIndex += BytesRequired;
	}

	public void WriteHeader(Version version)
	{
		WriteUInt32AsVarint(version.Code);
	}

	public void WriteInt32AsFixed32(int value)
	{
		DemandSpace(4);
		MemoryMarshal.Cast<byte, int>(_ioBuffer.AsSpan(_ioIndex))[0] = value;
		_ioIndex += 4;
	}

	/// <summary>
	/// Negative values become large unsigned numbers and always take five bytes; e.g. −1 is written
	/// as 0xFF 0xFF 0xFF 0xFF 0x0F.
	/// </summary>
	public void WriteInt32AsVarint(int value) => WriteUInt32AsVarint((uint)value);

	public void WriteInt32(int value) => WriteInt32AsVarint(value);

	public void WriteInt32(int value, Int32EncodingHint hint)
	{
		if (hint == Int32EncodingHint.Fixed32)
		{
			WriteInt32AsFixed32(value);
		}
		else
		{
			WriteInt32AsVarint(value);
		}
	}

	public void WriteInt64AsFixed64(long value)
	{
		DemandSpace(8);
		MemoryMarshal.Cast<byte, long>(_ioBuffer.AsSpan(_ioIndex))[0] = value;
		_ioIndex += 8;
	}

	public void WriteInt64AsVarint(long value) => WriteUInt64AsVarint((ulong)value);

	public void WriteInt64(long value) => WriteInt64AsVarint(value);

	public void WriteInt64(long value, Int64EncodingHint hint)
	{
		if (hint == Int64EncodingHint.Fixed64)
		{
			WriteInt64AsFixed64(value);
		}
		else
		{
			WriteInt64AsVarint(value);
		}
	}

	public IBlockWriteToken WriteMemberBegin(object instance, MemberHeader header)
	{
		CheckRecursionIn(instance);
		WriteFieldHeader(header);
		return SimpleBlockWriteToken.Member;
	}

	public void WriteMemberEnd(IBlockWriteToken token)
	{
		if (!ReferenceEquals(token, SimpleBlockWriteToken.Member))
			throw new InvalidOperationException("The token must be the same as the one provided by the WriteMemberBegin method.");

		CheckRecursionOut();
	}

	public IBlockWriteToken WriteObjectBegin(object instance, Dratanor.Serialization.References.ObjectHeader header)
	{
		CheckRecursionIn(instance);
		WriteReferenceHeader(header);
		return SimpleBlockWriteToken.Reference;
	}

	public void WriteObjectEnd(IBlockWriteToken token)
	{
		if (!ReferenceEquals(token, SimpleBlockWriteToken.Reference))
			throw new InvalidOperationException("The token must be the same as the one provided by the WriteObjectBegin method.");

		CheckRecursionOut();
	}

	/// <summary>
	/// The group has no instance of its own, so the writer itself is passed for the recursion
	/// check.
	/// </summary>
	public IBlockWriteToken WriteObjectGroupBegin() => WriteBlockBegin(this);

	public void WriteObjectGroupEnd(IBlockWriteToken token) => WriteBlockEnd(token);

	public void WriteReferencePointer(ObjectHeader header)
	{
		WriteReferenceHeader(header);
	}

	/// <summary>
	/// The root token does not change the depth or the flush lock.
	/// </summary>
	public IBlockWriteToken WriteRootBegin() => SimpleBlockWriteToken.Root;

	public void WriteRootEnd(IBlockWriteToken token)
	{
		if (!ReferenceEquals(token, SimpleBlockWriteToken.Root))
			throw new InvalidOperationException("The token must be the same as the one provided by the WriteRootBegin method.");
	}

	public void WriteSingle(float value)
	{
		DemandSpace(4);
		MemoryMarshal.Cast<byte, float>(_ioBuffer.AsSpan(_ioIndex))[0] = value;
		_ioIndex += 4;
	}

	public void WriteString(string value)
	{
		// Null is turned into the one-character marker, so it is written as length 1 followed by a
		// zero byte.
		value ??= c_nullStringRepresentation;

		if (value.Length == 0)
		{
			WriteUInt32AsVarint(0); //zero length string
		}
		else
		{
			// The UTF-8 byte count is written first and the bytes after it; the check below
			// catches an encoding that disagrees with the count.
			int byteCount = s_stringEncoding.GetByteCount(value);
			WriteUInt32AsVarint((uint)byteCount);

			DemandSpace(byteCount);
			int actualByteCount = s_stringEncoding.GetBytes(value, 0, value.Length, _ioBuffer, _ioIndex);
			if (byteCount != actualByteCount)
				throw new SerializationException("String byte count prediction failed");
			_ioIndex += actualByteCount;
		}
	}

	public void WriteUInt32AsFixed32(uint value) => WriteInt32AsFixed32((int)value);

	public void WriteUInt32AsVarint(uint value)
	{
		// Five bytes cover any uint varint.
		DemandSpace(5);
		WriteUInt32AsVarint(value, ref _ioIndex);
	}

	public void WriteUInt32(uint value) => WriteUInt32AsVarint(value);

	public void WriteUInt32(uint value, UInt32EncodingHint hint)
	{
		if (hint == UInt32EncodingHint.Fixed32)
		{
			WriteUInt32AsFixed32(value);
		}
		else
		{
			WriteUInt32AsVarint(value);
		}
	}

	public void WriteUInt64AsFixed64(ulong value) => WriteInt64AsFixed64((long)value);

	public void WriteUInt64AsVarint(ulong value)
	{
		// Same seven-bit scheme as the uint version; ten bytes cover any ulong.
		DemandSpace(10);
		do
		{
			_ioBuffer[_ioIndex++] = (byte)((value & 0x7Ful) | 0x80ul);
		}
		while ((value >>= 7) != 0);
		_ioBuffer[_ioIndex - 1] &= 0x7F;
	}

	public void WriteUInt64(ulong value) => WriteUInt64AsVarint(value);

	public void WriteUInt64(ulong value, UInt64EncodingHint hint)
	{
		if (hint == UInt64EncodingHint.Fixed64)
		{
			WriteUInt64AsFixed64(value);
		}
		else
		{
			WriteUInt64AsVarint(value);
		}
	}

	public void WriteFloat(float value)
	{
		// Same encoding as WriteSingle.
		DemandSpace(4);
		MemoryMarshal.Cast<byte, float>(_ioBuffer.AsSpan(_ioIndex))[0] = value;
		_ioIndex += 4;
	}

#endregion Methods for IWriter
}
