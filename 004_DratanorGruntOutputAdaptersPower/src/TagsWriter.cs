/*
 * Gives callers a writable in-memory stream whose bytes are stored under the given name as a
 * base64 tag when the stream is flushed or closed.
 */
using System;
using System.IO;
using System.IO.Packaging;
using Dratanor.Foundation;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    
    internal static class TagsWriter
    {
        public static Stream CreateStream(ITags destination, string name)
        {
            if (destination == null)
            {
                throw new ArgumentNullException(nameof(destination));
            }

            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            return new TagsWriterStream(destination, name);
        }

        /// <summary>
        /// Every Flush encodes the whole buffer, not only the new bytes, and calls Add again. For
        /// example, bytes 1, 2, 3 are stored as AQID.
        /// </summary>
        private sealed class TagsWriterStream : MemoryStream
        {
            private readonly ITags _destination;
            private readonly string _key;

            internal TagsWriterStream(ITags destination, string key)
            {
                _destination = Require.NotNull(destination, nameof(destination));
                _key = Require.NotNull(key, nameof(key));
            }
            
            /// <summary>
            /// Stream.Dispose calls Close, so ending a using block also writes the tag before the
            /// buffer is released.
            /// </summary>
            public override void Close()
            {
                Flush();

                base.Close();
            }

            public override void Flush()
            {
                string base64Value = Convert.ToBase64String(ToArray());
                
                _destination.Add(_key, base64Value);
            }
        }
    }
}
