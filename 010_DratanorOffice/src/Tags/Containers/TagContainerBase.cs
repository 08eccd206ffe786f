using System;
using System.Collections.Generic;
using System.IO;

namespace Dratanor.Office.Tags.Containers
{
    /// <summary>
    /// Access to a tag container.
    /// </summary>
    public abstract class TagContainerBase : ITagContainer
    {
        /// <summary>
        /// Get the bytes of a tag as a byte[].
        /// </summary>
        /// <param name="key">Name of the tag</param>
        /// <returns>The contents of the tag as a byte array</returns>
        public abstract byte[] Get(string key);

        /// <summary>
        /// Guid's byte constructor needs exactly 16 bytes; a tag of another length throws.
        /// </summary>
        public Guid GetGuid(string key)
        {
            return new Guid(Get(key));
        }

        public int GetInt(string key)
        {
            // Reads the first four bytes in machine byte order; a tag shorter than four bytes
            // throws, and extra bytes are ignored.
            return BitConverter.ToInt32(Get(key), 0);
        }

        /// <summary>
        /// Check if a tag exist.
        /// </summary>
        /// <param name="key">Key of the tag</param>
        public abstract bool HasTag(string key);

        public abstract IEnumerable<string> Keys { get; }

        /// <summary>
        /// Provides read access to the tag via the <see cref="Stream"/> class.
        /// </summary>
        /// <param name="key">The name of the tag</param>
        public Stream ReadTag(string key)
        {
            // The stream wraps the current bytes; later Set calls on the tag do not change it.
            return new MemoryStream(Get(key));
        }

        public void SetGuid(string key, Guid value)
        {
            // Stores 16 bytes, the layout GetGuid reads back.
            Set(key, value.ToByteArray());
        }

        public void SetInt(string key, int value)
        {
            // Stores four bytes in machine byte order, e.g. 1 becomes 01 00 00 00 on little-endian
            // hardware.
            Set(key, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Set the bytes of a tag using a byte[].
        /// </summary>
        /// <param name="key">Key of the tag</param>
        /// <param name="bytes">Values of the tag</param>
        public abstract void Set(string key, byte[] bytes);

        /// <summary>
        /// Provides write access to the tag via the <see cref="Stream"/> class.
        /// </summary>
        /// <param name="key">The name of the tag</param>
        public Stream WriteTag(string key)
        {
            // The tag is only written when the returned stream is flushed or closed.
            return new TagWriteStream(this, key);
        }
    }
}
