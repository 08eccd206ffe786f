/*
 * Reads a named tag as base64 text and returns its decoded bytes in a new MemoryStream, or null
 * when the tag value is null or empty.
 */
using System;
using System.IO;
using System.IO.Packaging;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    internal static class TagsReader
    {
        public static Stream ReadAndDecodeStream(ITags source, string name)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            string value = source.GetValueByName(name);

            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // Text that is not valid base64 makes Convert throw FormatException.
            return new MemoryStream(Convert.FromBase64String(value));
        }
    }
}
