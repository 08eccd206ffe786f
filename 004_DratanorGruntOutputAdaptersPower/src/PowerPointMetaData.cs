/*
 * Reads and writes the add-in's metadata XML: a Meta root with Version, FormatVersion and
 * ContentId children, all in the XmlNamespace namespace. Write's output can be parsed back by
 * Read.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public sealed class PowerPointMetaData
    {
        public static readonly string       XmlNamespace = "http://schemas.dratanor.no/Grunt/Meta";

        /// <summary>
        /// The root's own name is not checked; only its children are read, and only in the metadata
        /// namespace.
        /// </summary>
        public static PowerPointMetaData Read(string xml)
        {
            var xmlNamespace = (XNamespace) XmlNamespace;

            var xdoc = XDocument.Parse(xml);
            var meta = xdoc.Root ?? throw new InvalidOperationException("No XML root");

            // A missing or unparsable Version makes the whole read fail.
            if (!Version.TryParse(meta.Element(xmlNamespace + "Version")?.Value, out var version))
            {
                throw new InvalidOperationException("Could not resolve Version in Metadata");
            }

            // The explicit XElement-to-int conversion throws if the element is missing or is not
            // an integer, so FormatVersion is also required.
            var formatVersion = (int) meta.Element(xmlNamespace + "FormatVersion");

            // ContentId is optional: a missing or malformed value becomes Guid.Empty instead of
            // failing.
            if (!Guid.TryParse(meta.Element(xmlNamespace + "ContentId")?.Value, out var contentId))
            {
                contentId = Guid.Empty;
            }

            return new PowerPointMetaData(version, formatVersion, contentId);
        }

        public static string Write(PowerPointMetaData metaData)
        {
            var xmlNamespace = (XNamespace) XmlNamespace;

            var xdoc = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                new XElement(
                    xmlNamespace + "Meta",
                    new XElement(xmlNamespace + "Version", metaData.Version.ToString()),
                    new XElement(xmlNamespace + "FormatVersion", metaData.FormatVersion),
                    new XElement(xmlNamespace + "ContentId", metaData.ContentId)));

            var sr = new StringWriter();
            // DisableFormatting writes the document on a single line with no indentation.
            xdoc.Save(sr, SaveOptions.DisableFormatting | SaveOptions.OmitDuplicateNamespaces);

            return sr.ToString();
        }

        /// <summary>
        /// Version must not be null.
        /// </summary>
        public PowerPointMetaData(Version version, int formatVersion, Guid contentId)
        {
            Version       = version ?? throw new ArgumentNullException(nameof(version));
            FormatVersion = formatVersion;
            ContentId     = contentId;
        }

        public Guid ContentId { get; }

        public int FormatVersion { get; }

        public Version Version { get; }
    }
}
