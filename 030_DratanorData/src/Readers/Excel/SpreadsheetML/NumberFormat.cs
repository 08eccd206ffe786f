/*
 * Maps a NumberFormat element's Format attribute to a Format enum member and keeps the raw string
 * alongside it. A static constructor builds a lookup from each member's Description text to that
 * member. Read falls back to General when the attribute is absent and to Custom when its text
 * matches no description.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace Dratanor.Data.Readers.Excel.SpreadsheetML
{
    public sealed class NumberFormat
    {
        private static readonly XName s_format = XName.Get("Format", "urn:schemas-microsoft-com:office:spreadsheet");
        private static readonly Dictionary<string, Format> s_formats;
        private static readonly XName s_numberFormatName = XName.Get("NumberFormat", "urn:schemas-microsoft-com:office:spreadsheet");

        /// <summary>
        /// Every Format member must carry a DescriptionAttribute, and descriptions must be
        /// distinct. A missing attribute throws IndexOutOfRangeException and a duplicate makes Add
        /// throw; either one fails the type initializer.
        /// </summary>
        static NumberFormat()
        {
            var formatType = typeof(Format);
            var attrType = typeof(DescriptionAttribute);
            var formats = System.Enum.GetValues(typeof(Format));
            s_formats = new Dictionary<string, Format>(formats.Length);

            foreach (var i in formats)
            {
                var name = System.Enum.GetName(formatType, i);
                var description = ((DescriptionAttribute)formatType.GetMember(name)[0]
                                                             .GetCustomAttributes(attrType, false)[0])
                                  .Description;
                s_formats.Add(description, (Format)i);
            }
        }

        public NumberFormat(Format format, string customFormat)
        {
            Format = format;
            CustomFormat = customFormat;
        }

        public string CustomFormat { get; }

        public Format Format { get; }

        public static NumberFormat Read(XElement numberFormat)
        {
            if (numberFormat.Name != s_numberFormatName)
            {
                throw new System.ArgumentException("Can only parse NumberFormat XElement types.");
            }

            var format = numberFormat.Attribute(s_format)?.Value;
            var formatEnum = Format.General;

            // The lookup matches the exact description, case-sensitively. An absent attribute
            // gives General with CustomFormat null, while unmatched text gives Custom with that
            // text kept in CustomFormat.
            if (format != null && !s_formats.TryGetValue(format, out formatEnum))
            {
                formatEnum = Format.Custom;
            }

            return new NumberFormat(formatEnum, format);
        }
    }
}
