/*
 * Writes the serialization stream as XML text to a caller-supplied stream by wrapping
 * System.Xml.XmlWriter. Each Begin method is paired with its End method, which must receive the
 * token that Begin returned; the tokens are per-kind singletons, so an End checks only that the
 * block kind matches. A shared depth counter rises on every Begin that carries an instance and
 * falls on its End. Beyond 25 levels, each instance is also kept on a stack so that a repeated
 * instance can be reported as likely recursion. Header, root, object group and footer bracket the
 * content, and ThrowIfInvalidEndState confirms that the depth returned to zero.
 */
using System.IO;
using Dratanor.Serialization.References;

using GrisuDotNet;

using System.Diagnostics;
using System.Text;
using System.Xml;

namespace Dratanor.Serialization;

public sealed class XmlWriter : IWriter, IDisposable
    {
        /// <summary>
        /// WriteString substitutes this text for a null string, so a null and this literal string
        /// produce identical output.
        /// </summary>
        internal const string c_nullStringRepresentation = "_<nil>_";
        /// <summary>
        /// Nesting depth above which CheckRecursionIn starts tracking instances; shallower levels
        /// only update the counter, so shallow graphs never search the stack.
        /// </summary>
        private const int c_recursionCheckDepth = 25;
        private readonly System.Xml.XmlWriter _writer;
        /// <summary>
        /// Current nesting of instance-carrying blocks, raised by CheckRecursionIn and lowered by
        /// CheckRecursionOut; a balanced write brings it back to 0.
        /// </summary>
        private int _depth = 0;

        private string _namespace;

        // Recursion check
        private MutableList _recursionStack;
        /// <summary>
        /// Optional value written by WriteHeader as the timestamp attribute, and only when it is
        /// non-null.
        /// </summary>
        private long? _timestamp;

        internal XmlWriter(Stream target)
        {
            ArgumentNullException.ThrowIfNull(target);

            // A read-only stream is rejected at construction rather than at the first write.
            if (!target.CanWrite)
            {
                throw new InvalidOperationException("Cannot write to the provided stream");
            }

            const int bufferSize = 1024;
            // leaveOpen is true, so disposing this writer does not close the caller's stream; 1024
            // is the StreamWriter buffer size in characters.
            var textWriter = new StreamWriter(target, Encoding.UTF8, bufferSize, true);

            // CheckCharacters makes the inner writer throw on characters that are invalid in XML,
            // which is why WriteString strips them first; ConformanceLevel.Auto lets the writer
            // infer document or fragment conformance from what is written.
            _writer = System.Xml.XmlWriter.Create(textWriter, new XmlWriterSettings()
            {
                Indent = false,
                CheckCharacters = true,
                ConformanceLevel = ConformanceLevel.Auto
            });
        }

        public string Namespace => _namespace;
        public long? Timestamp => _timestamp;

        /// <summary>
        /// Increments before comparing, so the 26th nested instance is the first one pushed; depths
        /// 1 through 25 never touch the stack.
        /// </summary>
        private void CheckRecursionIn(object instance)
        {
            if (++_depth > c_recursionCheckDepth)
            {
                CheckRecursionStackAndPush(instance);
            }
        }

        /// <summary>
        /// Compares the depth before decrementing, mirroring CheckRecursionIn: leaving from depth
        /// 26 pops and leaving from depth 25 does not, so pushes and pops stay balanced.
        /// </summary>
        private void CheckRecursionOut()
        {
            if (_depth-- > c_recursionCheckDepth)
            {
                PopRecursionStack();
            }
        }

        /// <summary>
        /// A null instance throws here, so every Begin past depth 25 needs an instance. For
        /// example, with stack [A, B, C] and B arriving again, the offset is 1 and the message
        /// reports 3 - 1 = 2 levels.
        /// </summary>
        private void CheckRecursionStackAndPush(object instance)
        {
            ArgumentNullException.ThrowIfNull(instance);

            if (_recursionStack is null)
            {
                _recursionStack = new MutableList();
            }
            else
            {
                var offset = _recursionStack.IndexOfReference(instance);
                if (offset >= 0)
                {
                    throw new SerializationException($"Possible recursion detected (offset: {_recursionStack.Count - offset} level(s)): {instance}");
                }
            }

            _recursionStack.Add(instance);
        }

        private void Dispose() => _writer.Dispose();

        /// <summary>
        /// Only the explicit interface implementation is public, so callers dispose through
        /// IDisposable or a using block.
        /// </summary>
        void IDisposable.Dispose() => Dispose();

        /// <summary>
        /// Maps the header kind to an element name; any kind other than Normal, Dynamic and
        /// TypeInfo throws, so a new kind needs a case here.
        /// </summary>
        private static string GetObjectElementName(ObjectKind type) => type switch
        {
            ObjectKind.Normal => "object",
            ObjectKind.Dynamic => "dynamic",
            ObjectKind.TypeInfo => "type",
            _ => throw new SerializationException($"Could not recognize the {nameof(ObjectKind)} [{type}]")
        };

        /// <summary>
        /// Serves both ValueToXmlString overloads: a float argument widens to double, and -0f
        /// widens to -0.0, so one test covers both.
        /// </summary>
        private bool IsNegativeZero(double value)
        {
            // This is the only way I've found that a double will properly be recognized as -0.
            // It's a special case where C# returns true for equality checking (because -0 equals 0),
            // so we have to do this for checking. 
            if (value == 0 && BitConverter.DoubleToInt64Bits(value) == BitConverter.DoubleToInt64Bits(-0.0))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the newest entry, which undoes the push made by the matching CheckRecursionIn.
        /// </summary>
        private void PopRecursionStack() => _recursionStack.RemoveLast();

        [Conditional("DEBUG")]
        private void PrintRecursionStack(object instance)
        {
            foreach (var value in _recursionStack)
            {
                _ = value?.ToString();
            }

            _ = instance?.ToString();
        }

        /// <summary>
        /// The length attribute joins the ranks with spaces, so ranks 3 and 4 give length="3 4";
        /// the element stays open for its items until WriteArrayEnd closes it.
        /// </summary>
        private void WriteArrayHeader(ArrayHeader header)
        {
            _writer.WriteStartElement("array");

            var value = string.Join(" ", header.Ranks);
            _writer.WriteAttributeString("length", value);
        }

        /// <summary>
        /// Only allowed while the inner writer is still in the Start state, because WriteHeader
        /// applies the namespace when it opens the package element.
        /// </summary>
        public void SetNamespace(string @namespace)
        {
            if (_writer.WriteState != System.Xml.WriteState.Start)
            {
                throw new InvalidOperationException("Cannot set the namespace after a writer has been used.");
            }

            _namespace = @namespace;
        }

        /// <summary>
        /// Same Start-state rule as SetNamespace, because the timestamp is emitted as an attribute
        /// by WriteHeader.
        /// </summary>
        public void SetTimestamp(long? timestamp)
        {
            if (_writer.WriteState != System.Xml.WriteState.Start)
            {
                throw new InvalidOperationException("Cannot set the timestamp after a writer has been used.");
            }

            _timestamp = timestamp;
        }

        /// <summary>
        /// Only depth is checked: a positive value means some instance Begin had no End, and a
        /// negative value means an End had no Begin.
        /// </summary>
        public void ThrowIfInvalidEndState()
        {
            if (_depth != 0)
            {
                throw new SerializationException($"The '{nameof(XmlWriter)}' ended in an invalid state. The '{nameof(_depth)}' was '{_depth}' (expected 0).");
            }
        }

        internal bool TryFlush()
        {
            _writer.Flush();
            return true;
        }

        /// <summary>
        /// Infinities become INF and -INF, the XML Schema spellings, and -0 is caught explicitly
        /// because it compares equal to 0. Every other value, including NaN, is formatted by
        /// Grisu.DoubleToString into a StringWriter.
        /// </summary>
        public string ValueToXmlString(double value)
        {
            if (double.IsNegativeInfinity(value))
            {
                return "-INF";
            }
            else if (double.IsPositiveInfinity(value))
            {
                return "INF";
            }
            else if (IsNegativeZero(value))
            {
                return "-0";
            }

            var octets = new StringWriter();
            Grisu.DoubleToString(value, octets);
            return octets.ToString();
        }

        /// <summary>
        /// The float is widened to double before formatting, so Grisu prints the widened value; for
        /// example, 0.1f becomes 0.10000000149011612.
        /// </summary>
        public string ValueToXmlString(float value)
        {
            if (float.IsNegativeInfinity(value))
            {
                return "-INF";
            }
            else if (float.IsPositiveInfinity(value))
            {
                return "INF";
            }
            else if (IsNegativeZero(value))
            {
                return "-0";
            }

            var octets = new StringWriter();
            Grisu.DoubleToString(value, octets);
            return octets.ToString();
        }

        /// <summary>
        /// The instance is counted for recursion before the element opens; the returned singleton
        /// must be passed to WriteArrayEnd.
        /// </summary>
        public IBlockWriteToken WriteArrayBegin(object instance, ArrayHeader header)
        {
            CheckRecursionIn(instance);
            WriteArrayHeader(header);

            return SimpleBlockWriteToken.Array;
        }

        /// <summary>
        /// WriteFullEndElement always emits an explicit end tag, even when the array has no items.
        /// </summary>
        public void WriteArrayEnd(IBlockWriteToken token)
        {
            if (token != SimpleBlockWriteToken.Array)
            {
                throw new InvalidOperationException($"The token must be the same as the one provided by the {nameof(WriteArrayBegin)} method.");
            }

            CheckRecursionOut();
            _writer.WriteFullEndElement();
        }

        /// <summary>
        /// Array items and collection items share the element name i and differ only in their
        /// tokens.
        /// </summary>
        public IBlockWriteToken WriteArrayItemBegin(object instance)
        {
            CheckRecursionIn(instance);
            _writer.WriteStartElement("i");

            return SimpleBlockWriteToken.ArrayItem;
        }

        public void WriteArrayItemEnd(IBlockWriteToken token)
        {
            if (token != SimpleBlockWriteToken.ArrayItem)
            {
                throw new InvalidOperationException($"The token must be the same as the one provided by the {nameof(WriteArrayItemBegin)} method.");
            }

            CheckRecursionOut();
            _writer.WriteFullEndElement();
        }

        /// <summary>
        /// A general-purpose block written as element b, under the same counting and token rules as
        /// arrays.
        /// </summary>
        public IBlockWriteToken WriteBlockBegin(object instance)
        {
            CheckRecursionIn(instance);
            _writer.WriteStartElement("b");

            return SimpleBlockWriteToken.GeneralBlock;
        }

        public void WriteBlockEnd(IBlockWriteToken token)
        {
            if (token != SimpleBlockWriteToken.GeneralBlock)
            {
                throw new InvalidOperationException($"The token must be the same as the one provided by the {nameof(WriteBlockBegin)} method.");
            }

            CheckRecursionOut();
            _writer.WriteFullEndElement();
        }

        public void WriteBoolean(bool value) => _writer.WriteValue(value);

        /// <summary>
        /// Written as Base64 text; the length is read from the buffer itself, so a null buffer
        /// throws here.
        /// </summary>
        public void WriteByteArray(byte[] buffer) => _writer.WriteBase64(buffer, 0, buffer.Length);

        /// <summary>
        /// The byte is widened and written as int text, so 255 becomes "255".
        /// </summary>
        public void WriteByte(byte value) => WriteInt32(value);

        public IBlockWriteToken WriteCollectionBegin(object instance)
        {
            CheckRecursionIn(instance);
            _writer.WriteStartElement("collection");

            return SimpleBlockWriteToken.Collection;
        }

        public void WriteCollectionEnd(IBlockWriteToken token)
        {
            if (token != SimpleBlockWriteToken.Collection)
            {
                throw new InvalidOperationException($"The token must be the same as the one provided by the {nameof(WriteCollectionBegin)} method.");
            }

            CheckRecursionOut();
            _writer.WriteFullEndElement();
        }

        public IBlockWriteToken WriteCollectionItemBegin(object instance)
        {
            CheckRecursionIn(instance);
            _writer.WriteStartElement("i");

            return SimpleBlockWriteToken.CollectionItem;
        }

        public void WriteCollectionItemEnd(IBlockWriteToken token)
        {
            if (token != SimpleBlockWriteToken.CollectionItem)
            {
                throw new InvalidOperationException($"The token must be the same as the one provided by the {nameof(WriteCollectionItemBegin)} method.");
            }

            CheckRecursionOut();
            _writer.WriteFullEndElement();
        }

        /// <summary>
        /// Written raw, so the text from ValueToXmlString is emitted without XML escaping or
        /// character checks.
        /// </summary>
        public void WriteDouble(double value)
        {
            var doubleValue = ValueToXmlString(value);
            WriteRaw(doubleValue);
        }

        /// <summary>
        /// Closes the SerializationPackage element that WriteHeader opened; the root element is
        /// closed by WriteRootEnd before this.
        /// </summary>
        public void WriteFooter() => _writer.WriteFullEndElement();

        public void WriteGuid(Guid value)
        {
            // Format B wraps the hyphenated hex digits in braces, in the form
            // {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
            var stringValue = value.ToString("B");
            WriteString(stringValue);
        }

        /// <summary>
        /// Opens the XML declaration and the SerializationPackage element, using the namespace set
        /// by SetNamespace unless it is null or whitespace. The version is written as its Code
        /// widened to long unless it equals Version.Undefined.
        /// </summary>
        public void WriteHeader(Version version)
        {
            _writer.WriteStartDocument();

            if (string.IsNullOrWhiteSpace(_namespace))
            {
                _writer.WriteStartElement("SerializationPackage");
            }
            else
            {
                _writer.WriteStartElement("SerializationPackage", _namespace);
            }

            if (version != Version.Undefined)
            {
                _writer.WriteStartAttribute("version");
                _writer.WriteValue((long)version.Code);
                _writer.WriteEndAttribute();
            }

            if (_timestamp != null)
            {
                _writer.WriteStartAttribute("timestamp");
                _writer.WriteValue(_timestamp.Value);
                _writer.WriteEndAttribute();
            }
        }

        public void WriteInt32(int value) => _writer.WriteValue(value);

        /// <summary>
        /// The encoding hints have no effect on XML output; every integer is written as decimal
        /// text through WriteValue.
        /// </summary>
        public void WriteInt32(int value, Int32EncodingHint hint) => _writer.WriteValue(value);

        public void WriteInt64(long value) => _writer.WriteValue(value);

        public void WriteInt64(long value, Int64EncodingHint hint) => _writer.WriteValue(value);

        /// <summary>
        /// Writes a field element whose fnr attribute holds the field number and whose type
        /// attribute holds the wire type as an int; the element stays open for the member's value.
        /// </summary>
        public IBlockWriteToken WriteMemberBegin(object instance, MemberHeader header)
        {
            CheckRecursionIn(instance);

            _writer.WriteStartElement("field");
            _writer.WriteStartAttribute("fnr");
            _writer.WriteValue((long)header.FieldNumber);
            _writer.WriteEndAttribute();

            _writer.WriteStartAttribute("type");
            _writer.WriteValue((int)header.WireType);
            _writer.WriteEndAttribute();

            return SimpleBlockWriteToken.Member;
        }

        public void WriteMemberEnd(IBlockWriteToken token)
        {
            if (token != SimpleBlockWriteToken.Member)
            {
                throw new InvalidOperationException($"The token must be the same as the one provided by the {nameof(WriteMemberBegin)} method.");
            }

            CheckRecursionOut();
            _writer.WriteFullEndElement();
        }

        /// <summary>
        /// Each object element carries its key as id; only Dynamic objects also get typeid, the key
        /// of their type info.
        /// </summary>
        public IBlockWriteToken WriteObjectBegin(object instance, ObjectHeader header)
        {
            CheckRecursionIn(instance);

            var elementName = GetObjectElementName(header.Kind);
            _writer.WriteStartElement(elementName);

            _writer.WriteStartAttribute("id");
            _writer.WriteValue((long)header.Key);
            _writer.WriteEndAttribute();

            if (header.Kind == ObjectKind.Dynamic)
            {
                _writer.WriteStartAttribute("typeid");
                _writer.WriteValue(header.TypeInfoKey);
                _writer.WriteEndAttribute();
            }

            return SimpleBlockWriteToken.Object;
        }

        public void WriteObjectEnd(IBlockWriteToken token)
        {
            if (token != SimpleBlockWriteToken.Object)
            {
                throw new InvalidOperationException($"The token must be the same as the one provided by the {nameof(WriteObjectBegin)} method.");
            }

            CheckRecursionOut();
            _writer.WriteFullEndElement();
        }

        /// <summary>
        /// Like the root, the objects element is not counted in depth and carries no instance to
        /// check.
        /// </summary>
        public IBlockWriteToken WriteObjectGroupBegin()
        {
            _writer.WriteStartElement("objects");
            return SimpleBlockWriteToken.ObjectGroup;
        }

        public void WriteObjectGroupEnd(IBlockWriteToken token)
        {
            if (token != SimpleBlockWriteToken.ObjectGroup)
            {
                throw new InvalidOperationException($"The token must be the same as the one provided by the {nameof(WriteObjectGroupBegin)} method.");
            }

            _writer.WriteFullEndElement();
        }

        internal void WriteRaw(string data) => _writer.WriteRaw(data);

        /// <summary>
        /// Writes a self-contained ref element holding the key and the kind as an int, without
        /// touching the depth counter, so references are not checked for recursion. WriteEndElement
        /// may close it as an empty tag, unlike the full end tags used elsewhere.
        /// </summary>
        public void WriteReferencePointer(ObjectHeader header)
        {
            _writer.WriteStartElement("ref");

            _writer.WriteStartAttribute("id");
            _writer.WriteValue((long)header.Key);
            _writer.WriteEndAttribute();

            _writer.WriteStartAttribute("type");
            _writer.WriteValue((int)header.Kind);
            _writer.WriteEndAttribute();

            _writer.WriteEndElement();
        }

        /// <summary>
        /// The root element is not counted in depth; WriteRootEnd must receive this token back
        /// before the footer is written.
        /// </summary>
        public IBlockWriteToken WriteRootBegin()
        {
            _writer.WriteStartElement("root");
            return SimpleBlockWriteToken.Root;
        }

        public void WriteRootEnd(IBlockWriteToken token)
        {
            if (token != SimpleBlockWriteToken.Root)
            {
                throw new InvalidOperationException($"The token must be the same as the one provided by the {nameof(WriteRootBegin)} method.");
            }

            _writer.WriteFullEndElement();
        }

        public void WriteSingle(float value)
        {
            var floatValue = ValueToXmlString(value);
            WriteRaw(floatValue);
        }

        public void WriteString(string value)
        {
            // We must handle the case where the string is null specially
            if (value is null)
            {
                value = c_nullStringRepresentation;
            }

            // Walks the characters and writes each run between invalid XML characters, dropping
            // each invalid character. For example, "a" + U+0001 + "b" writes "a", skips index 1,
            // then writes "b", giving "ab". A lone surrogate fails IsXmlChar and is dropped as
            // well.
            var charArray = value.ToCharArray();
            int runStart = 0;

            for (int i = 0; i < charArray.Length; i++)
            {
                // A valid surrogate pair is kept whole, since each half alone is not an XML char.
                if (i + 1 < charArray.Length && char.IsSurrogatePair(charArray[i], charArray[i + 1]))
                {
                    i++;
                    continue;
                }

                if (!System.Xml.XmlConvert.IsXmlChar(charArray[i]))
                {
                    _writer.WriteChars(charArray, runStart, i - runStart);
                    runStart = i + 1;
                }
            }

            // Writes the trailing run; an empty string writes nothing at all.
            if (runStart < charArray.Length)
            {
                _writer.WriteChars(charArray, runStart, charArray.Length - runStart);
            }
        }

        public void WriteUInt32(uint value) => _writer.WriteValue((int)value);

        public void WriteUInt32(uint value, UInt32EncodingHint hint) => WriteUInt32(value);

        public void WriteUInt64(ulong value) => _writer.WriteValue((long)value);

        public void WriteUInt64(ulong value, UInt64EncodingHint hint) => WriteUInt64(value);

        public void WriteFloat(float value) => WriteSingle(value);

        /// <summary>
        /// Per-kind singleton tokens that each End method compares by reference; the private
        /// constructor limits the instances to these nine.
        /// </summary>
        private sealed class SimpleBlockWriteToken : IBlockWriteToken
        {
            internal static readonly SimpleBlockWriteToken Array = new();
            internal static readonly SimpleBlockWriteToken ArrayItem = new();
            internal static readonly SimpleBlockWriteToken Collection = new();
            internal static readonly SimpleBlockWriteToken CollectionItem = new();
            internal static readonly SimpleBlockWriteToken GeneralBlock = new();
            internal static readonly SimpleBlockWriteToken Member = new();
            internal static readonly SimpleBlockWriteToken ObjectGroup = new();
            internal static readonly SimpleBlockWriteToken Object = new();
            internal static readonly SimpleBlockWriteToken Root = new();

            private SimpleBlockWriteToken()
            {
            }
        }
    }
