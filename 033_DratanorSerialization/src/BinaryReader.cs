/*
 * Decodes structured binary data by pulling bytes from a readable stream into a pooled buffer and
 * returning primitives, varints, strings, arrays and headers from it. Every read goes through
 * ReadByte or EnsureAvailable, which refill the buffer via EnsureBytesInBuffer and advance
 * _ioIndex, _availableBytes and _globalPosition together. Nested structures are read as Begin/End
 * pairs: each Begin raises _depth and returns a token, and the matching End checks that token and
 * lowers _depth. Length-prefixed blocks also check that exactly their declared bytes were
 * consumed. ThrowIfInvalidEndState confirms every pair was closed, and disposal returns the buffer
 * to the pool.
 */
using System.IO;
using System.Buffers;
using System.Text;
using Dratanor.Serialization.References;

namespace Dratanor.Serialization
{
    /// <summary>
    /// Represents a decoder for deserializing binary based structured data.
    /// </summary>
    /// <seealso cref="IReader" />
    /// <seealso cref="IDisposable" />
    public sealed class BinaryReader : IReader, IDisposable
    {
        /// <summary>
        /// (1 &lt;&lt; 30) - 1 evaluates to 1073741823, so together with the minimum of 1 the
        /// allowed field numbers are 1 through 1073741823.
        /// </summary>
        internal const int MaximumFieldNumber = (1 << 30) - 1;
        internal const int MinimumFieldNumber = 1;
        // The .NET array type limit is 32. The binary frame stores the rank count explicitly and each dimension
        // length as a varint.
        internal const int MaximumArrayRank = 32;
        /// <summary>
        /// A default UTF8Encoding, shared by all readers, decodes string payloads; it does not
        /// throw on invalid bytes, so malformed UTF-8 turns into replacement characters instead of
        /// an error.
        /// </summary>
        private static readonly UTF8Encoding s_stringEncoding = new UTF8Encoding();

        /// <summary>
        /// The stream bytes are pulled from; it is checked to be readable when the reader is
        /// constructed.
        /// </summary>
        private readonly Stream _source;
        /// <summary>
        /// Count of bytes already read from the stream into _ioBuffer but not yet consumed; they
        /// start at _ioIndex.
        /// </summary>
        private int _availableBytes;
        /// <summary>
        /// Offset in _ioBuffer of the next unconsumed byte; it resets to zero whenever the unread
        /// bytes are moved to the start of the buffer or into a larger one.
        /// </summary>
        private int _ioIndex;
        /// <summary>
        /// Total bytes consumed since construction; block tokens record end positions against this
        /// counter, so every consuming read must advance it by exactly the bytes it took.
        /// </summary>
        private int _globalPosition;
        /// <summary>
        /// Nesting level of open Begin calls; each Begin adds one and its matching End removes one,
        /// and ThrowIfInvalidEndState requires it to be back at zero.
        /// </summary>
        private int _depth;

        /// <summary>
        /// Pooled working buffer; EnsureBytesInBuffer may swap it for a larger one, so never cache
        /// a reference to it across reads.
        /// </summary>
        private byte[] _ioBuffer;

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryReader"/> class.
        /// </summary>
        /// <param name="source">The source of the data.</param>
        /// <exception cref="ArgumentNullException">The <paramref name="source"/> value is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">The <paramref name="source"/> stream cannot read.</exception>
        public BinaryReader(Stream source)
        {
            // Both checks run before a pool buffer is taken, so a rejected stream takes no buffer.
            ArgumentNullException.ThrowIfNull(source);

            if (!source.CanRead)
            {
                throw new ArgumentException("Cannot read from the provided stream", nameof(source));
            }

            _source = source;
            // The buffer comes from BufferPool and is given back by IDisposable.Dispose.
            _ioBuffer = BufferPool.GetNextAvailableBuffer();
        }

        /// <summary>
        /// Bytes still readable, counting both the unread stream and the bytes already buffered;
        /// null when the stream cannot seek, because its length is then unknown.
        /// </summary>
        internal long? RemainingBytes
        {
            get
            {
                if (!_source.CanSeek)
                {
                    return null;
                }

                // For example a 100 byte stream positioned at 64 with 10 bytes buffered but unread
                // gives 100 - 64 + 10 = 46.
                return _source.Length - _source.Position + _availableBytes;
            }
        }

        /// <summary>
        /// Current size of _ioBuffer, which grows when a single read needs more than it holds.
        /// </summary>
        internal int BufferCapacity => _ioBuffer.Length;

        /// <summary>
        /// Guarantees that at least count unread bytes sit contiguously in _ioBuffer starting at
        /// _ioIndex, or throws EndOfStreamException; the fixed-size reads cast directly over that
        /// range and depend on this.
        /// </summary>
        private void EnsureAvailable(int count)
        {
            if (_availableBytes < count)
            {
                // On a seekable stream a request that cannot be satisfied fails here, before any
                // buffer growth.
                var remaining = RemainingBytes;

                if (remaining.HasValue && remaining.Value < count)
                {
                    throw EndOfStreamException(this);
                }

                // Grow the buffer step by step so that its size follows the data actually present on the stream.
                while (_availableBytes < count)
                {
                    // Requests that fit the buffer are asked for directly; larger ones at most
                    // double the buffer per round. With a 1024 byte buffer and count 5000 the
                    // requests are 2048, then 4096, then 5000.
                    var request = count <= _ioBuffer.Length
                        ? count
                        : (int)Math.Min(count, (long)_ioBuffer.Length * 2);
                    var before = _availableBytes;

                    EnsureBytesInBuffer(request);

                    // A round that added nothing means the stream has ended; without this break a
                    // short non-seekable stream would loop forever.
                    if (_availableBytes == before)
                    {
                        break;
                    }
                }
            }

            // Reached after the stream ran dry, or directly when enough bytes were already
            // buffered.
            if (_availableBytes < count)
            {
                throw EndOfStreamException(this);
            }
        }

        /// <summary>
        /// Lets nullable analysis know the result is non-null whenever the argument is.
        /// </summary>
        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(exception))]
        private static Exception AddErrorData(Exception exception, BinaryReader reader)
        {
            // The marker entry is added only once per exception; Exception.Data rejects duplicate
            // keys, so the Contains check keeps a rethrown exception from failing here.
            if (exception != null && reader != null && !exception.Data.Contains("DratanorReader"))
            {
                exception.Data.Add("DratanorReader", "No extra data available.");
            }

            return exception;
        }

        /// <summary>
        /// Skips byteCount bytes without copying them out; zero or negative counts are rejected, so
        /// callers must filter out empty lengths first.
        /// </summary>
        internal void DiscardBytes(int byteCount)
        {
            if (byteCount <= 0)
            {
                throw new ArgumentException("The byte count must be positive", nameof(byteCount));
            }

            // Each round consumes only what is already buffered, so skipping a large block never
            // needs the whole block in memory at once.
            while (byteCount > 0)
            {
                // Refills when the buffer is empty and throws EndOfStreamException if the stream
                // ends before byteCount bytes were skipped.
                EnsureAvailable(1);

                var fetchedBytes = Math.Min(byteCount, _availableBytes);

                _availableBytes -= fetchedBytes;
                _ioIndex += fetchedBytes;
                _globalPosition += fetchedBytes;
                byteCount -= fetchedBytes;
            }
        }

        /// <summary>
        /// Reads a length prefix and skips that many bytes; used for any value stored as length
        /// plus payload.
        /// </summary>
        private void DiscardLengthDelimitedData()
        {
            var dataLength = ReadLength();

            // A zero length skips nothing, and calling DiscardBytes with zero would throw.
            if (dataLength > 0)
            {
                DiscardBytes(dataLength);
            }
        }

        /// <summary>
        /// A reference pointer is encoded as an object header, so decoding the header and dropping
        /// it skips it, including the extra type id varint of a dynamic header.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void DiscardReferencePointer()
        {
            ReadObjectHeader();
        }

        /// <summary>
        /// Decodes the varint as 64 bits and drops it, so any varint that ReadUInt64AsVarint
        /// accepts is skipped; longer or overflowing ones throw.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private void DiscardVarint()
        {
            ReadInt64AsVarint();
        }

        /// <summary>
        /// Discards the member.
        /// </summary>
        /// <param name="wireType">Type of the wire.</param>
        public void DiscardMember(WireType wireType)
        {
            // Fixed widths skip 1, 4 or 8 bytes; the other wire types are decoded just far enough
            // to know where the value ends.
            switch (wireType)
            {
                case WireType.Fixed8: DiscardBytes(sizeof(byte)); break;
                case WireType.Fixed32: DiscardBytes(sizeof(int)); break;
                case WireType.Fixed64: DiscardBytes(sizeof(long)); break;
                case WireType.Varint: DiscardVarint(); break;
                case WireType.LengthDelimited: DiscardLengthDelimitedData(); break;
                case WireType.Reference: DiscardReferencePointer(); break;
                default:
                    throw new SerializationException($"Could not discard field. Unknown wire type: {wireType}");
            }
        }

        /// <summary>
        /// Discards the object.
        /// </summary>
        /// <param name="header">The header of the object to discard.</param>
        public void DiscardObject(ObjectHeader header)
        {
            // The header argument is not consulted; the object body is skipped as one
            // length-prefixed run of bytes.
            DiscardLengthDelimitedData();
        }

        void IDisposable.Dispose()
        {
            // The buffer field is passed by reference to the pool.
            BufferPool.ReleaseBufferToPool(ref _ioBuffer);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static Exception EndOfStreamException(BinaryReader source)
        {
            return AddErrorData(new EndOfStreamException(), source);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private static Exception OverflowException(BinaryReader source)
        {
            return AddErrorData(new OverflowException(), source);
        }

        /// <summary>
        /// Reads one varint length per rank after the caller has read rankCount; ranks outside
        /// 1..32 are rejected before the lengths array is allocated, which bounds that allocation.
        /// </summary>
        internal ArrayHeader ReadArrayHeader(int rankCount)
        {
            if (rankCount < 1 || rankCount > MaximumArrayRank)
            {
                throw new SerializationException($"An array must have between 1 and {MaximumArrayRank} ranks, but the count read from the stream was: {rankCount}");
            }

            var lengths = new int[rankCount];
            long itemCount = 1;

            for (var rankIndex = 0; rankIndex < rankCount; rankIndex++)
            {
                // A dimension of 2^31 or more comes back from the varint as a negative int; for
                // example bytes FF FF FF FF 0F decode to -1 and are rejected below.
                var length = ReadInt32AsVarint();

                if (length < 0)
                {
                    throw new SerializationException($"An array dimension cannot be negative, but the length read from the stream was: {length}");
                }

                lengths[rankIndex] = length;
                itemCount = ArrayHeader.MultiplyChecked(itemCount, length);
            }

            return new ArrayHeader(lengths);
        }

        /// <summary>
        /// BlockEnd is the position of the block's last byte, so after exactly the block's bytes
        /// were consumed _globalPosition is one past it. A block started at position 10 with length
        /// 5 has BlockEnd 14 and must end with _globalPosition 15; reading fewer or more bytes
        /// throws.
        /// </summary>
        private void ReadLengthPrefixedBlockEnd(LengthPrefixReadToken lengthToken)
        {
            var blockEnd = lengthToken.BlockEnd;

            if (blockEnd != _globalPosition - 1)
            {
                throw new SerializationException($"Sub-message not read correctly. {nameof(blockEnd)}: {blockEnd}, {nameof(_globalPosition)}: {_globalPosition}");
            }

            // Depth is lowered only after the length check passes.
            _depth--;
        }
        /// <summary>
        /// Splits one varint into a field number in the upper bits and a wire type in the low three
        /// bits; for example 0x1A (26) gives field 3 and wire type value 2.
        /// </summary>
        private MemberHeader ReadMemberHeader()
        {
            var first = ReadUInt32AsVarint();
            var id = first >> 3;
            var type = (WireType)(int)(first & 7);

            if (id > 536870911u) // check that the field number is within range
            {
                throw new OverflowException($"Field number {id} was above maximum {536870911}");
            }

            return new MemberHeader(id, type);
        }

        /// <summary>
        /// Splits one varint into an id in the upper bits and an ObjectKind in the low two bits;
        /// for example 13 gives id 3 and kind value 1.
        /// </summary>
        private ObjectHeader ReadObjectHeader()
        {
            var first = ReadUInt32AsVarint();
            var id = first >> 2;
            var typeId = (ObjectKind)(int)(first & 3);

            // Only a dynamic object carries a second varint with its type id; other kinds end
            // after the first varint.
            if (typeId == ObjectKind.Dynamic)
            {
                var optionalTypeId = ReadUInt32AsVarint();

                return new ObjectHeader(id, typeId, optionalTypeId);
            }

            return new ObjectHeader(id, typeId);
        }
        /// <summary>
        /// Makes room for count contiguous bytes from _ioIndex and reads from the stream until
        /// count bytes are buffered or the stream stops returning data. It does not throw when the
        /// stream ends early, so callers compare _availableBytes afterwards.
        /// </summary>
        internal void EnsureBytesInBuffer(int count)
        {
            // A read larger than the whole buffer makes BufferPool.ResizeAndCopy supply a bigger
            // buffer, given the unread range, after which the unread data begins at index 0.
            if (count > _ioBuffer.Length)
            {// unusually long field
                BufferPool.ResizeAndCopy(ref _ioBuffer, count, _ioIndex, _availableBytes);
                _ioIndex = 0;
            }
            else if ((_ioIndex + count) >= _ioBuffer.Length)
            {
                // move it up to the start
                Buffer.BlockCopy(_ioBuffer, _ioIndex, _ioBuffer, 0, _availableBytes);
                // The unread bytes were moved to the front so the free space after them is as
                // large as possible.
                _ioIndex = 0;
            }
            // From here count is the shortfall: bytes still missing beyond those already buffered.
            count -= _availableBytes;
            // The read targets all free space after the unread bytes, not just the shortfall, so
            // one call can read ahead and save later refills.
            int bytesRead, offset = _ioIndex + _availableBytes, space = _ioBuffer.Length - offset;
            // The loop stops when the shortfall is covered, the buffer is full, or Read returns 0,
            // which means the stream has ended.
            while (count > 0 && space > 0 &&
                (bytesRead = _source.Read(_ioBuffer, offset, space)) > 0)
            {
                _availableBytes += bytesRead;
                count -= bytesRead;
                space -= bytesRead;
                offset += bytesRead;
            }
        }

        /// <summary>
        /// Determines whether the stream has more data in the specified block.
        /// </summary>
        /// <param name="token">The token returned by the read_xxx_Begin method.</param>
        /// <returns>
        ///   <c>true</c> if the the reader has more data in the current block; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="InvalidOperationException">The token was invalid.</exception>
        public bool HasMoreBlockData(IBlockReadToken token)
        {
            // Only tokens from length-prefixed Begin calls carry an end position; item, member,
            // object and root tokens, and null, fail this pattern and throw.
            if (token is not LengthPrefixReadToken lengthToken)
            {
                throw new InvalidOperationException("The token must be the same as the one provided by the ReadBlockBegin method.");
            }

            // True while the block's last byte has not been consumed; a zero-length block is empty
            // from the start because its BlockEnd is one below the current position.
            return _globalPosition <= lengthToken.BlockEnd;
        }
        /// <summary>
        /// The array's rank count and dimension lengths are read after the block begins, so they
        /// count as part of the block's length; close it with ReadArrayEnd and the returned token.
        /// </summary>
        public (IBlockReadToken Token, ArrayHeader Header) ReadArrayBegin()
        {
            var blockRead = ReadBlockBegin();
            var header = ReadArrayHeader(ReadInt32AsVarint());

            return (blockRead, header);
        }
        /// <summary>
        /// Item tokens carry no length, so only the depth is tracked; the shared ArrayItem token
        /// must be passed back to ReadArrayItemEnd.
        /// </summary>
        public IBlockReadToken ReadArrayItemBegin()
        {
            _depth++;
            return SimpleBlockReadToken.ArrayItem;
        }
        public void ReadArrayEnd(IBlockReadToken token)
        {
            ArgumentNullException.ThrowIfNull(token);

            // Closes the block opened by ReadArrayBegin and requires all of its bytes to have been
            // consumed.
            if (token is not LengthPrefixReadToken lengthToken)
            {
                throw new InvalidOperationException("The token must be the same as the one provided by the ReadArrayBegin method.");
            }
            ReadLengthPrefixedBlockEnd(lengthToken);
        }

        /// <summary>
        /// Accepts only the ArrayItem singleton; tokens from other Begin methods throw even though
        /// they are the same type.
        /// </summary>
        public void ReadArrayItemEnd(IBlockReadToken token)
        {
            ArgumentNullException.ThrowIfNull(token);

            if (!ReferenceEquals(token, SimpleBlockReadToken.ArrayItem))
            {
                throw new InvalidOperationException("The token must be the same as the one provided by the ReadArrayItemBegin method.");
            }

            _depth--;
        }
        /// <summary>
        /// Reads the number of items to read from the stream.
        /// </summary>
        /// <param name="minimumBytesPerItem">The minimum number of bytes on the stream required to read each item. Using this parameter avoids allocating memory when there is insufficient data on the stream.</param>
        /// <param name="allocationBytesPerItem">How many supplementary bytes to allocate per item read from the stream. Useful if the items will be inflated in memory and should use a given amount of memory.</param>
        /// <returns></returns>
        public int ReadCount(int minimumBytesPerItem = 1, int allocationBytesPerItem = 0)
        {
            // Every item is assumed to occupy at least one byte, which lets the count be checked
            // against the data actually present.
            ArgumentOutOfRangeException.ThrowIfLessThan(minimumBytesPerItem, 1);
            ArgumentOutOfRangeException.ThrowIfNegative(allocationBytesPerItem);

            var count = ReadLength();
            // Computed as long so that a large count times bytes per item cannot wrap; for example
            // 1000 items at 8 bytes each need 8000 bytes.
            var requiredBytes = (long)count * minimumBytesPerItem;
            var remaining = RemainingBytes;

            // On a seekable stream the requirement is compared with RemainingBytes; otherwise it
            // only has to fit in an int so it can be buffered.
            if (remaining.HasValue ? remaining.Value < requiredBytes : requiredBytes > int.MaxValue)
            {
                throw EndOfStreamException(this);
            }

            // Without a known length the required bytes are buffered up front, so a stream too
            // short for the claimed count throws EndOfStreamException here, before the caller
            // allocates for count items.
            if (!remaining.HasValue && requiredBytes > 0)
            {
                EnsureAvailable((int)requiredBytes);
            }

            return count;
        }

        internal int ReadLength()
        {
            // Lengths are varints reinterpreted as int, so any value above int.MaxValue arrives
            // negative and is rejected.
            var length = ReadInt32AsVarint();

            if (length < 0)
            {
                throw new SerializationException($"'{length}' is not a valid length prefix.");
            }

            return length;
        }

        /// <summary>
        /// Reads a length prefixed block.
        /// </summary>
        /// <returns>A token used for variable length blocks to verify they were read correctly.</returns>
        /// <exception cref="InvalidOperationException">The token was invalid.</exception>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public IBlockReadToken ReadBlockBegin()
        {
            // The length prefix is consumed first, so the block's end is measured from the byte
            // right after it.
            var length = ReadLength();
            return ReadBlockBegin(length);
        }

        internal IBlockReadToken ReadBlockBegin(int length)
        {
            // Points at the block's last byte; with _globalPosition 10 and length 5 the expected
            // end is 14, and a length of 0 gives 9, which makes HasMoreBlockData false at once.
            var expectedEnd = _globalPosition + length - 1;
            _depth++;

            return new LengthPrefixReadToken(expectedEnd);
        }

        /// <summary>
        /// Ends the current length block.
        /// </summary>
        /// <param name="token">The token returned by the read_xxx_Begin method.</param>
        /// <exception cref="InvalidOperationException">The token was invalid.</exception>
        public void ReadBlockEnd(IBlockReadToken token)
        {
            ArgumentNullException.ThrowIfNull(token);

            // Only tokens from ReadBlockBegin and the methods that wrap it are accepted here; the
            // identity-only item, member, object and root tokens throw.
            if (token is not LengthPrefixReadToken lengthToken)
            {
                throw new InvalidOperationException("The token must be the same as the one provided by the Read_xxx_Begin method.");
            }

            ReadLengthPrefixedBlockEnd(lengthToken);
        }
        /// <summary>
        /// Reads a boolean from the base reader.
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        public bool ReadBoolean()
        {
            // Exactly one byte; only 0 and 1 are valid, and any other value throws
            // OverflowException.
            var raw = ReadByte();

            if (raw == 0)
            {
                return false;
            }

            if (raw == 1)
            {
                return true;
            }

            throw OverflowException(this);
        }
        /// <summary>
        /// Reads a length prefixed byte array from the base reader.
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        public byte[] ReadByteArray()
        {
            var length = ReadInt32AsVarint();

            // An empty array is answered with Array.Empty without touching the buffer; ReadBytes
            // would reject a zero count.
            if (length == 0)
            {
                return Array.Empty<byte>();
            }

            // A varint of 2^31 or more arrives here as a negative length.
            if (length < 0)
            {
                throw AddErrorData(new SerializationException($"'{length}' is not a valid byte array length."), this);
            }

            return ReadBytes(length);
        }
        /// <summary>
        /// Reads a single byte from the stream.
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        public byte ReadByte()
        {
            // The buffer is refilled only when it is completely empty; one byte is enough, but the
            // refill may read ahead further.
            if (_availableBytes == 0)
            {
                EnsureBytesInBuffer(1);
            }

            // Still empty after a refill means the stream has ended.
            if (_availableBytes == 0)
            {
                throw EndOfStreamException(this);
            }

            _availableBytes--;
            _globalPosition++;
            return _ioBuffer[_ioIndex++];
        }
        /// <summary>
        /// Rejects zero and negative counts, then copies with an empty prefix.
        /// </summary>
        internal byte[] ReadBytes(int count)
        {
            if (count <= 0)
            {
                throw new ArgumentException("The byte count must be positive", nameof(count));
            }

            return ReadBytes(count, default);
        }

        /// <summary>
        /// Returns a new array holding prefix followed by count bytes from the stream; a count of
        /// zero is allowed here and returns just the prefix.
        /// </summary>
        internal byte[] ReadBytes(int count, ReadOnlySpan<byte> prefix)
        {
            ArgumentOutOfRangeException.ThrowIfNegative(count);

            // The sum is taken as long so a large prefix plus count cannot wrap; anything above
            // int.MaxValue cannot be one array and is rejected.
            var totalLength = checked((long)prefix.Length + count);

            if (totalLength > int.MaxValue)
            {
                throw new SerializationException("The prefixed byte array exceeds the supported length.");
            }

            // Brings all count bytes into one contiguous range of the buffer, growing it if
            // needed, so they can be copied in a single step.
            EnsureAvailable(count);

            var buffer = new byte[totalLength];
            prefix.CopyTo(buffer);
            // The payload is copied in after the prefix before the cursor fields advance past it.
            _ioBuffer.AsSpan(_ioIndex, count).CopyTo(buffer.AsSpan(prefix.Length));
            _availableBytes -= count;
            _ioIndex += count;
            _globalPosition += count;
            return buffer;
        }
        /// <summary>
        /// Reads the collection begin.
        /// <para>Used for collection objects, which the type is not known beforehand and expected to be resolved by the reader.</para>
        /// </summary>
        /// <returns>A token used for variable length block.</returns>
        /// <exception cref="InvalidOperationException">The token was invalid.</exception>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public IBlockReadToken ReadCollectionBegin()
        {
            // Same encoding as any length-prefixed block; the matching end call checks the block's
            // length.
            return ReadBlockBegin();
        }

        /// <summary>
        /// Reads the collection end.
        /// </summary>
        /// <param name="token">The token returned by the read_xxx_Begin method.</param>
        /// <exception cref="InvalidOperationException">The token was invalid.</exception>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void ReadCollectionEnd(IBlockReadToken token)
        {
            ReadBlockEnd(token);
        }

        /// <summary>
        /// Reads a collection item begin.
        /// </summary>
        /// <returns>
        /// The ending token
        /// </returns>
        public IBlockReadToken ReadCollectionItemBegin()
        {
            // Like array items, collection items only track depth and use a shared singleton
            // token.
            _depth++;
            return SimpleBlockReadToken.CollectionItem;
        }

        /// <summary>
        /// Reads a collection item to end.
        /// </summary>
        /// <param name="token">The ending token</param>
        public void ReadCollectionItemEnd(IBlockReadToken token)
        {
            ArgumentNullException.ThrowIfNull(token);

            // Accepts only the CollectionItem singleton.
            if (!ReferenceEquals(token, SimpleBlockReadToken.CollectionItem))
            {
                throw new InvalidOperationException("The token must be the same as the one provided by the ReadCollectionItemBegin method.");
            }

            _depth--;
        }
        /// <summary>
        /// Reads a double from the base reader.
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        public double ReadDouble()
        {
            // Eight raw bytes, reinterpreted in the machine's byte order.
            EnsureAvailable(8);
            // The span runs to the end of the buffer; only its first double is read, which
            // EnsureAvailable has guaranteed is fully buffered.
            var casted = System.Runtime.InteropServices.MemoryMarshal.Cast<byte, double>(_ioBuffer.AsSpan(_ioIndex));
            _availableBytes -= 8;
            _globalPosition += 8;
            _ioIndex += 8;
            return casted[0];
        }

        /// <summary>
        /// Consumes no bytes and leaves position and depth unchanged.
        /// </summary>
        public void ReadFooter()
        {
        }

        /// <summary>
        /// Reads a unique identifier from the stream.
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        public Guid ReadGuid()
        {
            // A Guid takes 17 bytes: a one byte length that must be 16, followed by 16 raw bytes.
            EnsureAvailable(17);

            // The length byte is checked before any cursor field moves, so a mismatch leaves the
            // reader positioned at it.
            if (_ioBuffer[_ioIndex] != 16)
            {
                throw new SerializationException("Invalid Guid length prefix");
            }

            // The 16 bytes after the length byte are reinterpreted as a Guid in its in-memory
            // layout.
            var casted = System.Runtime.InteropServices.MemoryMarshal.Cast<byte, Guid>(_ioBuffer.AsSpan(_ioIndex + 1));
            _availableBytes -= 17;
            _globalPosition += 17;
            _ioIndex += 17;
            return casted[0];
        }
        /// <summary>
        /// Reads the serialization base reader header.
        /// <para>The header contains a few identifiers and versions.</para>
        /// </summary>
        /// <remarks>
        /// Values written are: CoreSerializationVersion
        /// </remarks>
        public Version ReadHeader()
        {
            // The header is a single varint version code.
            var incoming = ReadUInt32AsVarint();

            // A code equal to the undefined code returns the shared Version.Undefined instead of a
            // new Version.
            if (incoming != Version.Undefined.Code)
            {
                return new Version(incoming);
            }

            return Version.Undefined;

        }
        /// <summary>
        /// Reads a 32 bit integer from the base reader, encoded as fixed 32-bit (little endian).
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        public int ReadInt32AsFixed32()
        {
            // Four raw bytes, reinterpreted in the machine's byte order.
            EnsureAvailable(4);

            var casted = System.Runtime.InteropServices.MemoryMarshal.Cast<byte, int>(_ioBuffer.AsSpan(_ioIndex));
            _availableBytes -= 4;
            _globalPosition += 4;
            _ioIndex += 4;
            return casted[0];
        }

        // Currently big-endian platforms are not supported.

        /// <summary>
        /// Reads a 32 bit integer from the base reader. (most efficient encoding)
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public int ReadInt32AsVarint()
        {
            // The unsigned value's bits are reused with no zigzag step, so any negative number
            // takes five varint bytes; for example -1 is FF FF FF FF 0F.
            return (int)ReadUInt32AsVarint();
        }
        /// <summary>
        /// Reads a 32 bit integer from the base reader.
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public int ReadInt32()
        {
            // Without a hint the varint encoding is read.
            return ReadInt32AsVarint();
        }
        /// <summary>
        /// Reads a 32 bit integer from the base reader.
        /// Encoding depends on the hint.
        /// </summary>
        /// <param name="hint">The wire codec to use for reading the field. Does not preserve hint between read and write. If omitted a sensible default shall be used by the implementation. </param>
        /// <returns>The value read from the base reader.</returns>
        public int ReadInt32(Int32EncodingHint hint)
        {
            // Only the Fixed32 hint selects four raw bytes; every other hint value reads a varint.
            if (hint == Int32EncodingHint.Fixed32)
            {
                return ReadInt32AsFixed32();
            }

            return ReadInt32AsVarint();
        }
        /// <summary>
        /// Reads a 64 bit integer from the base reader, encoded as fixed 64-bit (little endian).
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        public long ReadInt64AsFixed64()
        {
            // Eight raw bytes, reinterpreted in the machine's byte order.
            EnsureAvailable(8);
            var casted = System.Runtime.InteropServices.MemoryMarshal.Cast<byte, long>(_ioBuffer.AsSpan(_ioIndex));
            _availableBytes -= 8;
            _globalPosition += 8;
            _ioIndex += 8;
            return casted[0];
        }
        /// <summary>
        /// Reads a 64 bit integer from the base reader. (most efficient encoding)
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public long ReadInt64AsVarint()
        {
            // The bits are reused with no zigzag step, so a negative value takes the full ten
            // varint bytes.
            return (long)ReadUInt64AsVarint();
        }
        /// <summary>
        /// Reads a 64 bit integer from the base reader.
        /// </summary>
        /// <returns>The value read from the base reader.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public long ReadInt64()
        {
            // Without a hint the varint encoding is read.
            return ReadInt64AsVarint();
        }

        /// <summary>
        /// Reads a 64 bit integer from the base reader.
        /// Encoding depends on the hint.
        /// </summary>
        /// <param name="hint">The wire codec to use for reading the field. Does not preserve hint between read and write. If omitted a sensible default shall be used by the implementation. </param>
        /// <returns>The value read from the base reader.</returns>
        public long ReadInt64(Int64EncodingHint hint)
        {
            // Only the Fixed64 hint selects eight raw bytes; every other hint value reads a
            // varint.
            if (hint == Int64EncodingHint.Fixed64)
            {
                return ReadInt64AsFixed64();
            }

            return ReadInt64AsVarint();
        }

        /// <summary>
        /// Reads a member from the stream.
        /// </summary>
        /// <returns>A token used for variable length blocks to verify they were read correctly.</returns>
        /// <exception cref="InvalidOperationException">The token was invalid.</exception>
        public (IBlockReadToken Token, MemberHeader Header) ReadMemberBegin()
        {
            // Depth is raised before the header is decoded; close with ReadMemberEnd using the
            // Member token.
            _depth++;

            var header = ReadMemberHeader();
            return (SimpleBlockReadToken.Member, header);
        }

        /// <summary>
        /// Ends reading the current member.
        /// </summary>
        /// <param name="token">The token returned by the Read_xxx_Begin method.</param>
        /// <exception cref="InvalidOperationException">The token was invalid.</exception>
        public void ReadMemberEnd(IBlockReadToken token)
        {
            ArgumentNullException.ThrowIfNull(token);

            // Accepts only the Member singleton.
            if (!ReferenceEquals(token, SimpleBlockReadToken.Member))
            {
                throw new InvalidOperationException("The token must be the same as the one provided by the ReadBlockBegin method.");
            }

            _depth--;
        }

        public (IBlockReadToken Token, ObjectHeader Header) ReadObjectBegin()
        {
            // Object and reference reads share the Reference singleton token, checked in
            // ReadObjectEnd.
            _depth++;

            var header = ReadObjectHeader();
            return (SimpleBlockReadToken.Reference, header);
        }

        public void ReadObjectEnd(IBlockReadToken token)
        {
            ArgumentNullException.ThrowIfNull(token);

            if (!ReferenceEquals(token, SimpleBlockReadToken.Reference))
            {
                throw new InvalidOperationException("The token must be the same as the one provided by the ReadObjectBegin method.");
            }

            _depth--;
        }

        /// <summary>
        /// Reads the object group begin.
        /// <para>Used for dynamic typed objects that can be any derived sub-type based on encoding.
        /// Allows recursion without allocating a new memory to buffer the data.</para>
        /// </summary>
        /// <returns>The opening token</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public IBlockReadToken ReadObjectGroupBegin()
        {
            // Same encoding as any length-prefixed block.
            return ReadBlockBegin();
        }

        /// <summary>
        /// Reads the object group end.
        /// </summary>
        /// <param name="token">The token returned by the read_xxx_Begin method.</param>
        /// <exception cref="InvalidOperationException">The token was invalid.</exception>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public void ReadObjectGroupEnd(IBlockReadToken token)
        {
            ReadBlockEnd(token);
        }

        /// <summary>
        /// Reads a reference pointer.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public ObjectHeader ReadReferencePointer()
        {
            // Decodes a header without touching depth or returning a token, so it needs no
            // matching end call.
            return ReadObjectHeader();
        }

        /// <summary>
        /// Opens the outermost level; ReadRootEnd with the Root token must close it before
        /// ThrowIfInvalidEndState can pass.
        /// </summary>
        public IBlockReadToken ReadRootBegin()
        {
            _depth++;
            return SimpleBlockReadToken.Root;
        }

        public void ReadRootEnd(IBlockReadToken token)
        {
            ArgumentNullException.ThrowIfNull(token);

            // Accepts only the Root singleton.
            if (!ReferenceEquals(token, SimpleBlockReadToken.Root))
            {
                throw new InvalidOperationException("The token must be the same as the one provided by the ReadRootBegin method.");
            }

            _depth--;
        }

        /// <summary>
        /// Reads a single precision floating point number from the base reader.
        /// </summary>
        /// <returns>
        /// The value read from the base reader.
        /// </returns>
        public float ReadSingle()
        {
            // Four raw bytes, reinterpreted in the machine's byte order.
            EnsureAvailable(4);
            var casted = System.Runtime.InteropServices.MemoryMarshal.Cast<byte, float>(_ioBuffer.AsSpan(_ioIndex));
            _availableBytes -= 4;
            _globalPosition += 4;
            _ioIndex += 4;
            return casted[0];
        }
        /// <summary>
        /// Reads a length prefixed string from the base reader.
        /// </summary>
        /// <returns>
        /// The value read from the base reader.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public string ReadString()
        {
            // The length prefix gives the string's UTF-8 byte count, not its character count.
            return ReadString(ReadLength());
        }

        internal string ReadString(int numberOfBytes)
        {
            // A zero length yields an empty string, which is distinct from null.
            if (numberOfBytes == 0)
            {
                return string.Empty;
            }

            // All string bytes must be buffered contiguously, so a very long string can grow the
            // buffer.
            EnsureAvailable(numberOfBytes);
            // Exactly numberOfBytes bytes are decoded from the unread range before the cursor
            // advances past them.
            var contents = s_stringEncoding.GetString(_ioBuffer, _ioIndex, numberOfBytes);
            _availableBytes -= numberOfBytes;
            _ioIndex += numberOfBytes;
            _globalPosition += numberOfBytes;

            // A one byte payload of 0x00 decodes to a single NUL character and is returned as
            // null, which lets a string field encode null separately from the empty string.
            if (contents == "\0")
            {
                // this is a reference break for nulls
                contents = null;
            }

            return contents;
        }
        /// <summary>
        /// Reads a 32 bit unsigned integer from the base reader, encoded as fixed 32-bit (little endian).
        /// </summary>
        /// <returns>
        /// The value read from the base reader.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public uint ReadUInt32AsFixed32()
        {
            // The four bytes are read as int and their bits reused as uint.
            return (uint)ReadInt32AsFixed32();
        }

        /// <summary>
        /// Reads a 32 bit unsigned integer from the base reader. (most efficient encoding)
        /// </summary>
        /// <returns>
        /// The value read from the base reader.
        /// </returns>
        public uint ReadUInt32AsVarint()
        {
            // Little-endian base-128: each byte gives 7 bits, lowest group first, and a set high
            // bit means another byte follows. For example 0xAC 0x02 gives 0x2C | (2 << 7) = 300.
            var nextByte = ReadByte();
            var result = (uint)nextByte;

            // A single-byte value needs no masking because its high bit is already clear.
            if ((nextByte & 1 << 7) == 0)
            {
                return result;
            }
            // The continuation bit of the first byte is cleared only now that a second byte is
            // known to follow.
            result &= (1 << 7) - 1;
            nextByte = ReadByte();
            result |= ((uint)nextByte & (1 << 7) - 1) << 7;

            if ((nextByte & 1 << 7) == 0)
            {
                return result;
            }
            nextByte = ReadByte();
            result |= ((uint)nextByte & (1 << 7) - 1) << 14;

            if ((nextByte & 1 << 7) == 0)
            {
                return result;
            }
            nextByte = ReadByte();
            result |= ((uint)nextByte & (1 << 7) - 1) << 21;

            if ((nextByte & 1 << 7) == 0)
            {
                return result;
            }
            // The fifth byte supplies bits 28 to 31; shifting a uint drops the byte's upper four
            // bits, and the check below rejects the value if any of them were set.
            nextByte = ReadByte();
            result |= (uint)nextByte << 28;
            // the 4 most significant bits of the last byte must be zero for a valid u32
            if ((nextByte & 0xf0u) == 0u)
            {
                return result;
            }

            // Reached when the value exceeds 32 bits or a sixth byte would follow, since the
            // continuation bit is among the upper four bits checked.
            throw AddErrorData(new OverflowException(), this);
        }

        /// <summary>
        /// Reads a 32 bit unsigned integer from the base reader. (most efficient encoding)
        /// </summary>
        /// <returns>
        /// The value read from the base reader.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public uint ReadUInt32()
        {
            return ReadUInt32AsVarint();
        }

        /// <summary>
        /// Reads a 32 bit unsigned integer from the base reader.
        /// Encoding depends on the hint.
        /// </summary>
        /// <param name="hint">The wire codec to use for reading the field. Does not preserve hint between read and write. If omitted a sensible default shall be used by the implementation. </param>
        /// <returns>
        /// The value read from the base reader.
        /// </returns>
        public uint ReadUInt32(UInt32EncodingHint hint)
        {
            if (hint == UInt32EncodingHint.Fixed32)
            {
                return ReadUInt32AsFixed32();
            }

            return ReadUInt32AsVarint();
        }

        /// <summary>
        /// Reads a 64 bit unsigned integer from the base reader, encoded as fixed 64-bit (little endian).
        /// </summary>
        /// <returns>
        /// The value read from the base reader.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public ulong ReadUInt64AsFixed64()
        {
            // The eight bytes are read as long and their bits reused as ulong.
            return (ulong)ReadInt64AsFixed64();
        }

        /// <summary>
        /// Reads a 64 bit unsigned integer from the base reader. (most efficient encoding)
        /// </summary>
        /// <returns>
        /// The value read from the base reader.
        /// </returns>
        public ulong ReadUInt64AsVarint()
        {
            // Same scheme as ReadUInt32AsVarint, unrolled to at most ten bytes of 7 bits each.
            var nextByte = ReadByte();
            var result = (ulong)nextByte;

            if ((nextByte & 1ul << 7) == 0ul)
            {
                return result;
            }

            // The continuation bit of the first byte is cleared only once a second byte is known
            // to follow.
            result = result & (1ul << 7) - 1;
            nextByte = ReadByte();
            result |= (nextByte & (1ul << 7) - 1) << 7;

            if ((nextByte & 1ul << 7) == 0ul)
            {
                return result;
            }

            nextByte = ReadByte();
            result |= (nextByte & (1ul << 7) - 1) << 14;

            if ((nextByte & 1ul << 7) == 0ul)
            {
                return result;
            }

            nextByte = ReadByte();
            result |= (nextByte & (1ul << 7) - 1) << 21;

            if ((nextByte & 1ul << 7) == 0ul)
            {
                return result;
            }

            nextByte = ReadByte();
            result |= (nextByte & (1ul << 7) - 1) << 28;

            if ((nextByte & 1ul << 7) == 0ul)
            {
                return result;
            }

            nextByte = ReadByte();
            result |= (nextByte & (1ul << 7) - 1) << 35;

            if ((nextByte & 1ul << 7) == 0ul)
            {
                return result;
            }

            nextByte = ReadByte();
            result |= (nextByte & (1ul << 7) - 1) << 42;

            if ((nextByte & 1ul << 7) == 0ul)
            {
                return result;
            }

            nextByte = ReadByte();
            result |= (nextByte & (1ul << 7) - 1) << 49;

            if ((nextByte & 1ul << 7) == 0ul)
            {
                return result;
            }

            nextByte = ReadByte();
            result |= (nextByte & (1ul << 7) - 1) << 56;

            if ((nextByte & 1ul << 7) == 0ul)
            {
                return result;
            }

            // The tenth byte can only provide bit 63; the check below rejects the value if any
            // other bit of this byte is set.
            nextByte = ReadByte();
            result |= (ulong)nextByte << 63;

            if ((nextByte & unchecked((ulong)(~1))) != 0uL) // only the lowest bit of the last byte may be set for a valid u64
            {
                throw AddErrorData(new OverflowException(), this);
            }
            return result;
        }

        /// <summary>
        /// Reads a 64 bit unsigned integer from the base reader. (most efficient encoding)
        /// </summary>
        /// <returns>
        /// The value read from the base reader.
        /// </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        public ulong ReadUInt64()
        {
            return ReadUInt64AsVarint();
        }

        /// <summary>
        /// Reads a 64 bit unsigned integer from the base reader.
        /// Encoding depends on the hint.
        /// </summary>
        /// <param name="hint">The wire codec to use for reading the field. Does not preserve hint between read and write. If omitted a sensible default shall be used by the implementation. </param>
        /// <returns>
        /// The value read from the base reader.
        /// </returns>
        public ulong ReadUInt64(UInt64EncodingHint hint)
        {
            if (hint == UInt64EncodingHint.Fixed64)
            {
                return ReadUInt64AsFixed64();
            }

            return ReadUInt64AsVarint();
        }

        /// <summary>
        /// Reads unknown data from the stream.
        /// </summary>
        /// <param name="header">The header of the unknown data.</param>
        /// <returns></returns>
        public byte[] ReadUnknownObject(ObjectHeader header)
        {
            // The body length is read first so the prefix can repeat it.
            var length = ReadLength();
            // The returned array starts with a freshly written header, the object header and the
            // length, followed by the raw body bytes.
            return ReadBytes(length, CreateUnknownObjectPrefix(header, length));
        }

        /// <summary>
        /// Re-encodes a header and length with BinaryWriter, so the prefix bytes are whatever the
        /// writer produces for them.
        /// </summary>
        internal static byte[] CreateUnknownObjectPrefix(ObjectHeader header, int length)
        {
            // 64 bytes is only the starting capacity; MemoryStream grows if the prefix is longer.
            using (var stream = new MemoryStream(64))
            {
                using (var writer = new Dratanor.Serialization.BinaryWriter(stream))
                {
                    // The writer's own version header leads the prefix, followed by the object
                    // header and the body length.
                    writer.WriteHeader(TypeModel.CORE_SERIALIZATION_VERSION);
                    writer.WriteReferencePointer(header);
                    writer.WriteInt32AsVarint(length);
                    writer.WriteFooter();
                    // Throws if the writer's Begin and End calls are unbalanced.
                    writer.ThrowIfInvalidEndState();
                }

                // MemoryStream.ToArray still returns the written bytes after the stream has been
                // closed.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Verifies the current depth of this instance is at end
        /// </summary>
        public void ThrowIfInvalidEndState()
        {
            // A nonzero depth means a Begin call was not matched by its End call, or an End call
            // ran too often.
            if (_depth != 0)
            {
                throw new SerializationException($"The '{nameof(BinaryReader)}' ended in an invalid state. The '{nameof(_depth)}' was '{_depth}', but expected to be '0'.");
            }
        }

        /// <summary>
        /// Reads the 32 bit floating point number from the stream.
        /// </summary>
        /// <returns></returns>
        public float ReadFloat()
        {
            // Same decoding as ReadSingle: four raw bytes in the machine's byte order.
            EnsureAvailable(4);
            var casted = System.Runtime.InteropServices.MemoryMarshal.Cast<byte, float>(_ioBuffer.AsSpan(_ioIndex));
            _availableBytes -= 4;
            _globalPosition += 4;
            _ioIndex += 4;
            return casted[0];
        }

        /// <summary>
        /// Carries the position of the block's last byte; when returned as IBlockReadToken the
        /// struct is boxed, and End methods unpack it with a type pattern.
        /// </summary>
        private readonly struct LengthPrefixReadToken : IBlockReadToken
        {
            internal LengthPrefixReadToken(int blockEnd)
            {
                BlockEnd = blockEnd;
            }

            internal int BlockEnd { get; }
        }

        /// <summary>
        /// The private constructor limits instances to the five singletons; End methods match them
        /// by reference, so a token from one kind of Begin is rejected by another kind's End.
        /// </summary>
        private sealed class SimpleBlockReadToken : IBlockReadToken
        {
            internal static readonly SimpleBlockReadToken ArrayItem = new();
            internal static readonly SimpleBlockReadToken CollectionItem = new();
            internal static readonly SimpleBlockReadToken Member = new();
            internal static readonly SimpleBlockReadToken Reference = new();
            internal static readonly SimpleBlockReadToken Root = new();

            private SimpleBlockReadToken()
            {
            }
        }
    }
}
