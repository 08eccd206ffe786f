/*
 * Stores binary values and integers in string tags by Base64-encoding them, and reads them back.
 * Integers go through the byte methods as four bytes in the machine's byte order.
 */
using System;
using System.Text;

namespace Dratanor.PowerPoint.Augmentation
{
    public static class TagsExtensions
    {
        public static byte[] ReadBytes(this ITags tags, string name)
        {
            if (tags is null)
            {
                throw new ArgumentNullException(nameof(tags));
            }
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            string text = tags.GetValueByName(name);
            // A missing tag (empty string from GetValueByName) or an empty one reads as null;
            // malformed Base64 throws FormatException.
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            return Convert.FromBase64String(text);
        }

        public static int? ReadInt(this ITags tags, string name)
        {
            if (tags is null)
            {
                throw new ArgumentNullException(nameof(tags));
            }
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            byte[] readBytes = tags.ReadBytes(name);
            if (readBytes is null)
            {
                return null;
            }

            // Reads the first four bytes; a value shorter than four bytes throws
            // ArgumentException.
            return BitConverter.ToInt32(readBytes, 0);
        }

        public static void WriteBytes(this ITags tags, string name, byte[] value)
        {
            if (tags is null)
            {
                throw new ArgumentNullException(nameof(tags));
            }
            if (value is null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            string text = Convert.ToBase64String(value);
            tags.Add(name, text);
        }

        public static void WriteInt(this ITags tags, string name, int value)
        {
            if (tags is null)
            {
                throw new ArgumentNullException(nameof(tags));
            }
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // Example on a little-endian machine: 1 becomes bytes 01 00 00 00, stored as the text
            // AQAAAA==.
            byte[] bytes = BitConverter.GetBytes(value);
            tags.WriteBytes(name, bytes);
        }
    }
}
