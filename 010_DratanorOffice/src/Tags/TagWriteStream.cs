using System;
using System.IO;

namespace Dratanor.Office.Tags
{
    /// <summary>
    /// Buffers written bytes in memory and stores the whole buffer under the key on every Flush, so
    /// each flush replaces the tag rather than appending.
    /// </summary>
    public class TagWriteStream : MemoryStream
    {
        private readonly string _key;
        private readonly ITagContainer TagContainer;

        /// <summary>
        /// Constructor.
        /// </summary>
        internal TagWriteStream(ITagContainer tagContainer, string key)
        {
            if (tagContainer == null)
            {
                throw new ArgumentNullException("tagContainer");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            TagContainer = tagContainer;
            _key = key;
        }

        /// <summary>
        /// Flush the buffered data and close the underlying stream.
        /// </summary>
        public override void Close()
        {
            // Flush must run before base.Close, because ToArray is read from the buffer that Close
            // releases.
            Flush();
            base.Close();
        }

        /// <summary>
        /// Write the buffered data to the tag container.
        /// </summary>
        public override void Flush()
        {
            // Writes the full contents so far, even if nothing changed since the last flush.
            TagContainer.Set(_key, ToArray());
        }
    }
}
