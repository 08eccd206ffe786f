/*
 * Reads an XML serialization package from a stream, answering the IReader calls a deserializer
 * makes while it walks the document. Each Read...Begin method calls StartNewSubtree, which swaps
 * _reader for a subtree reader scoped to the current element. It returns a token holding the outer
 * reader and that element's name. The matching Read...End goes through ReadBlockEnd, which checks
 * the closing element, puts the outer reader back and steps past the block, while _depth counts
 * how many blocks are open. Calls must come in order: ReadHeader on a fresh reader, then blocks
 * closed in reverse order of opening, then ReadFooter and ThrowIfInvalidEndState, while primitive
 * reads parse the text at the current position.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Dratanor.Serialization.References;

namespace Dratanor.Serialization
{
    /// <summary>
    /// XML implementation of <see cref="IReader"/>; created by <see cref="XmlSerializationIOFactory"/>.
    /// </summary>
    public sealed class XmlReader : IReader, IDisposable
    {
        /// <summary>
        /// Pairs the reader that was current before a block began with the subtree reader created
        /// for it, so ReadBlockEnd can restore the outer one and check the closing tag against the
        /// opening name.
        /// </summary>
        private sealed class SubtreeReadToken : IBlockReadToken
        {
            internal SubtreeReadToken(System.Xml.XmlReader outerReader, System.Xml.XmlReader innerReader)
            {
                this.OuterReader = outerReader ?? throw new ArgumentNullException(nameof(outerReader));
                this.InnerReader = innerReader ?? throw new ArgumentNullException(nameof(innerReader));
                // The name is taken when the outer reader sits on the block's start element, so
                // HasMoreBlockData and ReadBlockEnd can match the later EndElement by name.
                this.NodeName = this.OuterReader.Name;
            }

            public System.Xml.XmlReader InnerReader { get; }

            public string NodeName { get; }

            public System.Xml.XmlReader OuterReader { get; }
        }

        /// <summary>
        /// Buffer size handed to the StreamReader that decodes the source stream.
        /// </summary>
        private const int c_defaultBufferSize = 1024;
        /// <summary>
        /// Number of blocks opened by StartNewSubtree and not yet closed by ReadBlockEnd; it must
        /// be back to 0 when ThrowIfInvalidEndState runs.
        /// </summary>
        private int _depth;
        /// <summary>
        /// Not readonly because it is replaced by each nested subtree reader and restored from the
        /// token when that block ends.
        /// </summary>
        private System.Xml.XmlReader _reader;

        internal XmlReader(Stream source)
        {
            ArgumentNullException.ThrowIfNull(source);

            if (!source.CanRead)
            {
                throw new InvalidOperationException("Cannot reader from the provided stream");
            }

            // Detects the encoding from a byte order mark and falls back to UTF-8, and leaves the
            // caller's stream open when this reader is disposed.
            var streamReader = new StreamReader(source, Encoding.UTF8, true, c_defaultBufferSize, true);

            // With DTD processing prohibited and no resolver, a document containing a DOCTYPE
            // raises an XmlException and no external entities are fetched.
            _reader = new XmlTextReader(streamReader)
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null,
            };
        }

        /// <summary>
        /// Adds the current node's name and type, plus the detected encoding when the reader is an
        /// XmlTextReader, to the exception's Data. It returns the same instance so callers can
        /// build and throw in a single expression.
        /// </summary>
        private static T AddErrorData<T>(T exception, System.Xml.XmlReader reader)
            where T : Exception
        {
            if (exception is not null)
            {
                exception.Data.Add("Name", reader.Name);
                exception.Data.Add("NodeType", reader.NodeType);

                if (reader is XmlTextReader textReader)
                {
                    exception.Data.Add("Encoding", textReader.Encoding);
                }
            }

            return exception;
        }

        /// <summary>
        /// Disposes whichever reader is current in _reader, which is the top-level reader once
        /// every opened block has been closed.
        /// </summary>
        private void Dispose()
        {
            _reader.Dispose();
        }

        void IDisposable.Dispose() => Dispose();

        /// <summary>
        /// The element name alone selects the object kind: "object", "dynamic" and "type" are
        /// accepted, and any other name throws a SerializationException.
        /// </summary>
        private static ObjectKind GetObjectTypeFromElementName(string elementName)
        {
            var kind = elementName switch
            {
                "object" => ObjectKind.Normal,
                "dynamic" => ObjectKind.Dynamic,
                "type" => ObjectKind.TypeInfo,
                _ => throw new SerializationException(
                    $"Could not recognize the {nameof(ObjectKind)} from the element name [{elementName}]"),
            };

            return kind;
        }

        /// <summary>
        /// Array dimensions come from the first attribute, whatever its name, as space-separated
        /// integers, so a value of "2 3" yields lengths [2, 3].
        /// </summary>
        private static ArrayHeader ReadArrayHeaderFromCurrentNode(System.Xml.XmlReader reader)
        {
            if (!reader.HasAttributes)
            {
                throw AddErrorData(
                    new SerializationException(
                        "Expected attributes for array header. No attributes where found."),
                    reader);
            }

            reader.MoveToFirstAttribute();
            reader.ReadAttributeValue();
            var dimensionLengths = SplitToInt(reader.ReadContentAsString(), ' ');

            // Returning to the element lets the caller's next Read move into the array's content
            // instead of staying on an attribute node.
            reader.MoveToElement();
            return new ArrayHeader(dimensionLengths);
        }

        /// <summary>
        /// Attribute position, not name, decides meaning: the first attribute is the member id and
        /// the second is the wire type as an integer.
        /// </summary>
        private static MemberHeader ReadMemberHeaderFromCurrentNode(System.Xml.XmlReader reader)
        {
            if (!reader.HasAttributes)
            {
                throw AddErrorData(
                    new SerializationException(
                        "Expected attributes for member header. No attributes where found."),
                    reader);
            }

            reader.MoveToFirstAttribute();
            reader.ReadAttributeValue();
            var id = reader.ReadContentAsInt();
            reader.MoveToNextAttribute();
            reader.ReadAttributeValue();
            var wireType = (WireType) reader.ReadContentAsInt();

            reader.MoveToElement();
            return new MemberHeader((uint) id, wireType);
        }

        /// <summary>
        /// The first attribute is always the id; only a "dynamic" element reads a second attribute
        /// holding the type id.
        /// </summary>
        private static ObjectHeader ReadReferenceHeaderFromCurrentNode(System.Xml.XmlReader reader, string elementName)
        {
            if (!reader.HasAttributes)
            {
                throw AddErrorData(
                    new SerializationException(
                        "Expected attributes for reference header. No attributes where found."),
                    reader);
            }

            reader.MoveToFirstAttribute();
            reader.ReadAttributeValue();
            var id = (uint) reader.ReadContentAsInt();
            var kind = GetObjectTypeFromElementName(elementName);

            ObjectHeader header;
            if (kind == ObjectKind.Dynamic)
            {
                reader.MoveToNextAttribute();
                reader.ReadAttributeValue();
                var typeId = (uint) reader.ReadContentAsInt();
                header = new ObjectHeader(id, kind, typeId);
            }
            else
            {
                header = new ObjectHeader(id, kind);
            }

            reader.MoveToElement();
            return header;
        }

        /// <summary>
        /// Unlike an object element, a reference pointer carries its kind as a numeric second
        /// attribute rather than in the element name.
        /// </summary>
        private static ObjectHeader ReadReferencePointerHeaderFromCurrentNode(System.Xml.XmlReader reader)
        {
            if (!reader.HasAttributes)
            {
                throw AddErrorData(
                    new SerializationException(
                        "Expected attributes for reference header. No attributes where found."),
                    reader);
            }

            reader.MoveToFirstAttribute();
            reader.ReadAttributeValue();
            var id = reader.ReadContentAsInt();
            reader.MoveToNextAttribute();
            reader.ReadAttributeValue();
            var kind = (ObjectKind) reader.ReadContentAsInt();

            reader.MoveToElement();
            return new ObjectHeader((uint) id, kind);
        }

        /// <summary>
        /// The version is looked up by attribute name, and a package without a version attribute
        /// yields Version.Undefined rather than an error.
        /// </summary>
        private static Version ReadVersionFromCurrentNode(System.Xml.XmlReader reader)
        {
            if (reader.HasAttributes && reader.MoveToAttribute("version"))
            {
                reader.ReadAttributeValue();
                var v = new Version((uint) reader.ReadContentAsInt());
                reader.MoveToElement();
                return v;
            }

            return Version.Undefined;
        }

        /// <summary>
        /// Each piece goes through int.Parse, so empty input or doubled separators produce an empty
        /// piece and a FormatException.
        /// </summary>
        private static int[] SplitToInt(string input, char splitChar)
        {
            var split = input.Split(splitChar);
            var result = new int[split.Length];

            for (var i = 0; i < split.Length; i++)
            {
                result[i] = int.Parse(split[i]);
            }

            return result;
        }

        /// <summary>
        /// ReadSubtree needs the reader on a start element, and the first Read positions the
        /// subtree reader on that same element so the caller can verify its name and attributes.
        /// The token must be built before _reader is replaced, so it captures the outer reader.
        /// </summary>
        private SubtreeReadToken StartNewSubtree()
        {
            var subtreeReader = _reader.ReadSubtree();
            subtreeReader.Read();
            _depth++;

            var newSubtreeReader = new SubtreeReadToken(_reader, subtreeReader);
            _reader = subtreeReader;
            return newSubtreeReader;
        }

        /// <summary>
        /// Compares the qualified Name exactly, so a prefix or a change in case fails the check.
        /// </summary>
        private void VerifyElementName(string elementName)
        {
            if (_reader.Name != elementName)
            {
                throw AddErrorData(
                    new SerializationException(
                        $"Could not find expected element. Expected: [{elementName}]. Actual = [{_reader.Name}]."),
                    _reader);
            }
        }

        /// <summary>
        /// Used by ReadFooter to make sure the reader is on a closing tag before the package
        /// element name is checked.
        /// </summary>
        private void VerifyNodeState(XmlNodeType expectedState)
        {
            if (_reader.NodeType != expectedState)
            {
                throw new SerializationException(
                    $"The '{nameof(XmlReader)}' was in an invalid state. Expected [{expectedState}], actual [{_reader.NodeType}].");
            }
        }

        #region Implementation of IReader

        /// <inheritdoc />
        public void DiscardMember(WireType wireType)
        {
            // ReadOuterXml consumes the current element together with all its children and leaves
            // the reader on the node that follows. The wire type is not needed to know where the
            // member ends.
            _reader.ReadOuterXml();
        }

        /// <inheritdoc />
        public void DiscardObject(ObjectHeader header)
        {
            // Skips the whole object element the same way, with no use of the header.
            _reader.ReadOuterXml();
        }

        /// <inheritdoc />
        public bool HasMoreBlockData(IBlockReadToken token)
        {
            // Only tokens produced by this reader's Begin methods are accepted, because the
            // block's opening name is needed.
            if (token is not SubtreeReadToken subtreeToken)
            {
                throw new SerializationException(
                    "The token must be the same as the one provided by the ReadBlockBegin method.");
            }

            // Check the regular flags first.
            if (_reader.EOF == true)
            {
                // The subtree reader reaches EOF once its last node has been consumed, so nothing
                // more belongs to the block.
                return false;
            }

            // The end-element must match the node name
            if (_reader.NodeType == XmlNodeType.EndElement
                && subtreeToken.NodeName == _reader.Name)
            {
                // Reaching the block's own closing tag ends the data, while closing tags of nested
                // elements with other names do not.
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public (IBlockReadToken Token, ArrayHeader Header) ReadArrayBegin()
        {
            // The header is parsed before Read because the dimension attribute lives on the
            // array's start element.
            var token = StartNewSubtree();

            VerifyElementName("array");

            var header = ReadArrayHeaderFromCurrentNode(_reader);
            _reader.Read();

            return (token, header);
        }

        /// <inheritdoc />
        public void ReadArrayEnd(IBlockReadToken token)
        {
            ReadBlockEnd(token);
        }

        /// <inheritdoc />
        public IBlockReadToken ReadArrayItemBegin()
        {
            // Array items and collection items share the element name "i".
            var token = StartNewSubtree();

            VerifyElementName("i");
            _reader.Read();

            return token;
        }

        /// <inheritdoc />
        public void ReadArrayItemEnd(IBlockReadToken token)
        {
            ReadBlockEnd(token);
        }

        /// <inheritdoc />
        public IBlockReadToken ReadBlockBegin()
        {
            var token = StartNewSubtree();

            VerifyElementName("b");
            _reader.Read();

            return token;
        }

        /// <inheritdoc />
        public void ReadBlockEnd(IBlockReadToken token)
        {
            // Reached by every typed End method, so all blocks are closed by the same checks.
            ArgumentNullException.ThrowIfNull(token);

            if (token is not SubtreeReadToken subtreeToken)
            {
                throw AddErrorData(
                    new SerializationException(
                        "The token must be the same as the one provided by the Read_xxx_Begin() method."),
                    _reader);
            }

            // We want to test against EOF because we might run out of nodes. We run out of
            //  nodes if the end node csme *inside* the last block; it is consumed as the ending indicator.

            if (_reader.EOF == false)
            {
                // There is no test to determine the opening state. It is inferred by attempting
                //  to read the opening state. If the reader is not in the closing state
                //  triggered by the first Read(), then we'll throw an exception.
                if (_reader.NodeType != XmlNodeType.EndElement)
                {
                    throw new SerializationException("Expected to be at an node with type EndElement.");
                }

                if (subtreeToken.NodeName != _reader.Name)
                {
                    throw new SerializationException(
                        $"Expected end node to match subtree node. Expected = [{subtreeToken.NodeName}]. Actual = [{_reader.Name}].");
                }

                // After the closing tag the subtree reader must report EOF. Anything else means
                // the block held nodes beyond its expected end.
                _reader.Read();

                // If it's *not* EOF, then it means that someone kept reading and
                //  that type already has its end node read. So we'll throw an exception.
                if (_reader.EOF == false)
                {
                    throw AddErrorData(
                        new SerializationException(
                            "Could not read the end of the block because the block contains more data."),
                        _reader);
                }
            }

            // The outer reader is restored before _depth is decremented and before it advances, so
            // reading resumes after the finished block at the enclosing level.
            _reader = subtreeToken.OuterReader;
            _depth--;
            _reader.Read();
        }

        /// <inheritdoc />
        public bool ReadBoolean()
        {
            // Parses the text content as an XML Schema boolean, such as "true", "false", "1" or
            // "0".
            return _reader.ReadContentAsBoolean();
        }

        /// <inheritdoc />
        public byte[] ReadByteArray()
        {
            // Decodes base64 content in chunks of at most 128 bytes into a pooled buffer, growing
            // it when another chunk would not fit. Only the bytes actually read are copied into
            // the result, and the pooled buffer is then released.
            var buffer = BufferPool.GetNextAvailableBuffer();
            const int readBytesThreshold = 128;

            // For some reason, `ReadContenAsBase64` actually breaks if we pass in a
            //   buffer[bufferSize], i.e. the full size of the buffer. So we need to account for this in
            //   our read.
            var writeableThreshold = readBytesThreshold;
            int bytesRead;
            var totalBytesRead = 0;

            do
            {
                // For example, after 256 bytes have been read the buffer must hold 384. If it is
                // smaller, it is grown to 384 and keeps the first 256 bytes.
                if (buffer.Length < totalBytesRead + writeableThreshold)
                {
                    BufferPool.ResizeAndCopy(ref buffer, totalBytesRead + writeableThreshold, 0, totalBytesRead);
                }

                // A return of 0 means the base64 content is exhausted. For 300 encoded bytes the
                // loop reads 128, 128, 44 and then 0, giving a total of 300.
                bytesRead = _reader.ReadContentAsBase64(buffer, totalBytesRead, writeableThreshold);
                totalBytesRead += bytesRead;
            } while (bytesRead != 0);

            var result = new byte[totalBytesRead];
            Buffer.BlockCopy(buffer, 0, result, 0, totalBytesRead);

            BufferPool.ReleaseBufferToPool(ref buffer);

            return result;
        }

        /// <inheritdoc />
        public byte ReadByte()
        {
            // Reads the value as an Int32 and narrows it to a byte, so the text "200" gives 200.
            return (byte) ReadInt32();
        }

        /// <inheritdoc />
        public IBlockReadToken ReadCollectionBegin()
        {
            var token = StartNewSubtree();

            VerifyElementName("collection");
            _reader.Read();

            return token;
        }

        /// <inheritdoc />
        public void ReadCollectionEnd(IBlockReadToken token)
        {
            ReadBlockEnd(token);
        }

        /// <inheritdoc />
        public IBlockReadToken ReadCollectionItemBegin()
        {
            var token = StartNewSubtree();

            VerifyElementName("i");
            _reader.Read();

            return token;
        }


        /// <inheritdoc />
        public void ReadCollectionItemEnd(IBlockReadToken token)
        {
            ReadBlockEnd(token);
        }

        /// <inheritdoc />
        public double ReadDouble()
        {
            return _reader.ReadContentAsDouble();
        }

        /// <inheritdoc />
        public void ReadFooter()
        {
            // The footer is the closing SerializationPackage tag, and reading past it should leave
            // the reader at EOF so ThrowIfInvalidEndState passes.
            VerifyNodeState(XmlNodeType.EndElement);
            VerifyElementName("SerializationPackage");
            _reader.Read();
        }

        /// <inheritdoc />
        public Guid ReadGuid()
        {
            // The "B" format requires 32 hex digits in hyphenated groups enclosed in braces. A nil
            // marker makes ReadString return null, which ParseExact rejects.
            return Guid.ParseExact(ReadString(), "B");
        }

        /// <inheritdoc />
        public Version ReadHeader()
        {
            // Only a reader that has not read anything yet is accepted, so ReadHeader must be the
            // first call.
            if (_reader.ReadState != System.Xml.ReadState.Initial)
            {
                throw new SerializationException(
                    $"Unexpected state to read header. Expected: [{System.Xml.ReadState.Initial}]. Actual: [{_reader.ReadState}].");
            }

            // MoveToContent skips the XML declaration, whitespace and comments to reach the root
            // element.
            _reader.MoveToContent();
            VerifyElementName("SerializationPackage");

            var version = ReadVersionFromCurrentNode(_reader);
            _reader.Read();

            return version;
        }

        /// <inheritdoc />
        public int ReadCount(int minimumBytesPerItem = 1, int allocationBytesPerItem = 0)
        {
            // The size hints are validated but do not change the result, because the count is
            // stored as plain text.
            ArgumentOutOfRangeException.ThrowIfLessThan(minimumBytesPerItem, 1);
            ArgumentOutOfRangeException.ThrowIfNegative(allocationBytesPerItem);

            return ReadInt32();
        }

        /// <inheritdoc />
        public int ReadInt32()
        {
            // Parses the text at the current position as an xs:int, and non-numeric or
            // out-of-range text throws.
            return _reader.ReadContentAsInt();
        }

        /// <inheritdoc />
        public int ReadInt32(Int32EncodingHint hint)
        {
            // Just ignore the hint for this format
            return ReadInt32();
        }

        /// <inheritdoc />
        public long ReadInt64()
        {
            return _reader.ReadContentAsLong();
        }

        /// <inheritdoc />
        public long ReadInt64(Int64EncodingHint hint)
        {
            // Just ignore the hint for this format
            return ReadInt64();
        }

        /// <inheritdoc />
        public (IBlockReadToken Token, MemberHeader Header) ReadMemberBegin()
        {
            // Member blocks use the element name "field", and their id and wire type come from its
            // attributes.
            var token = StartNewSubtree();

            VerifyElementName("field");
            var header = ReadMemberHeaderFromCurrentNode(_reader);

            _reader.Read();

            return (token, header);
        }

        /// <inheritdoc />
        public void ReadMemberEnd(IBlockReadToken token)
        {
            ReadBlockEnd(token);
        }

        /// <inheritdoc />
        public (IBlockReadToken Token, ObjectHeader Header) ReadObjectBegin()
        {
            // The element name is not verified here; it selects the object kind, so an
            // unrecognized name throws while the header is read.
            var token = StartNewSubtree();

            var nodeNameLowerCase = _reader.Name;
            var header = ReadReferenceHeaderFromCurrentNode(_reader, nodeNameLowerCase);

            _reader.Read();

            return (token, header);
        }

        /// <inheritdoc />
        public void ReadObjectEnd(IBlockReadToken token)
        {
            ReadBlockEnd(token);
        }

        /// <inheritdoc />
        public IBlockReadToken ReadObjectGroupBegin()
        {
            var token = StartNewSubtree();

            VerifyElementName("objects");
            _reader.Read();

            return token;
        }

        /// <inheritdoc />
        public void ReadObjectGroupEnd(IBlockReadToken token)
        {
            ReadBlockEnd(token);
        }

        /// <inheritdoc />
        public ObjectHeader ReadReferencePointer()
        {
            // A reference pointer does not open a subtree and returns no token, so it needs no End
            // call and leaves _depth unchanged.
            VerifyElementName("ref");
            var header = ReadReferencePointerHeaderFromCurrentNode(_reader);

            _reader.Read();

            return header;
        }

        /// <inheritdoc />
        public IBlockReadToken ReadRootBegin()
        {
            var token = StartNewSubtree();

            VerifyElementName("root");
            _reader.Read();

            return token;
        }

        /// <inheritdoc />
        public void ReadRootEnd(IBlockReadToken token)
        {
            ReadBlockEnd(token);
        }

        /// <inheritdoc />
        public float ReadSingle()
        {
            return _reader.ReadContentAsFloat();
        }

        /// <inheritdoc />
        public string? ReadString()
        {
            // The sentinel text "_<nil>_" stands for a null string, so a stored value equal to
            // that text reads back as null.
            var value = _reader.ReadContentAsString();
            if (value == "_<nil>_")
            {
                value = null;
            }

            return value;
        }

        /// <inheritdoc />
        public uint ReadUInt32()
        {
            // The text is parsed as a signed Int32 and then cast to uint.
            return (uint) _reader.ReadContentAsInt();
        }

        /// <inheritdoc />
        public uint ReadUInt32(UInt32EncodingHint hint)
        {
            // Just ignore the hint for this format
            return ReadUInt32();
        }

        /// <inheritdoc />
        public ulong ReadUInt64()
        {
            // The text is parsed as a signed Int64 and then cast to ulong.
            return (ulong) _reader.ReadContentAsLong();
        }

        /// <inheritdoc />
        public ulong ReadUInt64(UInt64EncodingHint hint)
        {
            // Just ignore the hint for this format
            return ReadUInt64();
        }

        /// <inheritdoc />
        public byte[] ReadUnknownObject(ObjectHeader header)
        {
            // Unknown objects must start at an element so their whole markup can be captured with
            // ReadOuterXml, which also moves the reader past them.
            if (_reader.NodeType != XmlNodeType.Element)
            {
                throw new SerializationException(
                    "The reader must be positioned on an Element node in order to read an unknown object.");
            }

            var xml = _reader.ReadOuterXml();

            // Wraps the captured markup in a complete package of its own, with header, object
            // block and footer, so the returned bytes can later be read as a standalone XML
            // document.
            using (var stream = new MemoryStream())
            {
                using (var writer = new XmlWriter(stream))
                {
                    writer.WriteHeader(TypeModel.CORE_SERIALIZATION_VERSION);
                    var objectToken = writer.WriteObjectBegin(xml, header);
                    writer.WriteRaw(xml);
                    writer.WriteObjectEnd(objectToken);
                    writer.WriteFooter();
                    writer.ThrowIfInvalidEndState();
                }

                return stream.ToArray();
            }
        }

        /// <inheritdoc />
        public void ThrowIfInvalidEndState()
        {
            // Both conditions must hold: the root element and footer have been consumed, and every
            // opened block has been closed.
            if (_reader.EOF == false)
            {
                throw new SerializationException(
                    "The 'XmlReader' ended in an invalid state. The reader was *not* at the end of the stream.");
            }

            if (_depth != 0)
            {
                throw new SerializationException(
                    $"The '{nameof(XmlReader)}' ended in an invalid state. The depth was expected to be 0, but was actually {_depth}.");
            }
        }

        #endregion Implementation of IReader

        /// <inheritdoc />
        public float ReadFloat()
        {
            // Same parsing as ReadSingle: the text content is read as a single-precision float.
            return _reader.ReadContentAsFloat();
        }
    }
}
