/*
 * Converts PowerPoint table clipboard data, given as the raw bytes of a zip archive, into an
 * XDocument. ParseToXDocument checks that the object is a byte array and opens it as an in-memory
 * archive. ReadToXDocument copies each entry named drawing1.xml into memory and parses it as UTF-8
 * text, and MaybeExclusive turns the matches into the Maybe result.
 */
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Dratanor.Data.IO.Clipboard.PowerPoint;

public sealed class PpTableClipboardDataParser : IPpTableClipboardDataParser
{
    private XDocument ReadToXDocument(ZipArchiveEntry entry)
    {
        using var entryStream = entry.Open();
        using var textMs = new MemoryStream();
        entryStream.CopyTo(textMs);
        return XDocument.Parse(textMs.GetString(Encoding.UTF8));
    }

    public Maybe<XDocument> ParseToXDocument(object powerPointTableData)
    {
        if (powerPointTableData == null)
        {
            throw new ArgumentNullException(nameof(powerPointTableData));
        }

        var content = powerPointTableData as byte[];
        if (!(powerPointTableData is byte[]))
        {
            throw new InvalidOperationException("Could not cast object to byte[]");
        }

        using var archive = new ZipArchive(new MemoryStream(content));
        // Name is only the file-name part of the entry, so a drawing1.xml in any folder of the
        // archive matches.
        return archive.Entries.Where(x => x.Name == "drawing1.xml")
                              .Select(ReadToXDocument)
                              .MaybeExclusive();
    }
}
