/*
 * Parses GRT files: a header holding a 32-bit version, a 32-bit record count and 17-byte entries
 * (type byte, 64-bit offset, 64-bit size), each entry pointing at a data region later in the same
 * stream. ReadMeta and ReadResourcePackage each open the file, call ReadHeader for the record
 * table, then seek to records by their offsets. Types 0, 1 and 2 are UTF-8 name, author and tag
 * text, and type 101 is a serialized ResourceDataPackage. The stream must be seekable and report
 * its Length.
 */
using Dratanor.Library.IO;
using Dratanor.Serialization;
using System.Collections.Immutable;
using System.Text;
using System.IO;
using BinaryReader = System.IO.BinaryReader;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Reads GRT files.
/// </summary>
/// <param name="fileSystem">File system.</param>
/// <param name="serializationService">Serialization service.</param>
public sealed class GrtFileReader(IFileSystem fileSystem, ISerializationService serializationService) : IGrtFileReader
{
    private readonly IFileSystem _fileSystem = fileSystem;
    private readonly ISerializationService _serializationService = serializationService;
    private readonly BinarySerializationIOFactory _ioFactory = new();

    private string ReadStringRecord(Stream stream, GrtFileRecordInfo record)
    {
        // Size is compared against the space left after Offset rather than Offset + Size against
        // Length, so the sum can't overflow. Example: Offset 90 and Size 20 in a 100-byte stream
        // give 20 > 10, which throws.
        if (record.Offset < 0 || record.Size < 0 || record.Offset > stream.Length ||
            record.Size > stream.Length - record.Offset)
        {
            throw new InvalidDataException("Record lies outside of the file.");
        }

        stream.Seek(record.Offset, SeekOrigin.Begin);

        var data = new byte[record.Size];
        // ReadExactly throws if the stream ends before Size bytes have been read.
        stream.ReadExactly(data, 0, data.Length);

        // A zero-size record yields an empty string.
        return Encoding.UTF8.GetString(data);
    }

    /// <summary>
    /// Reads the header of a GRT file.
    /// </summary>
    /// <param name="stream">Stream with data.</param>
    /// <returns>File header.</returns>
    public GrtFileHeader ReadHeader(Stream stream)
    {
        // leaveOpen keeps the stream usable after the reader is disposed here, because callers go
        // on to seek into record data.
        using var reader = new BinaryReader(stream, Encoding.UTF8, leaveOpen: true);

        var version = reader.ReadInt32();
        var count = reader.ReadInt32();
        // A count of zero is accepted and yields an empty record table.
        if (count < 0)
        {
            throw new InvalidDataException("Invalid record count.");
        }

        var records = ImmutableArray.CreateBuilder<GrtFileRecordInfo>();

        for (var i = 0; i < count; i++)
        {
            var type = reader.ReadByte();
            // Offset and size are not checked here. ReadStringRecord checks them when a string
            // record is read.
            var offset = reader.ReadInt64();
            var size = reader.ReadInt64();

            records.Add(new GrtFileRecordInfo(type, offset, size));
        }

        return new GrtFileHeader(version, records.ToImmutable());
    }

    /// <summary>
    /// Reads meta data form a GRT file.
    /// </summary>
    /// <param name="path">Path of the GRT file.</param>
    /// <returns>GRT file meta data.</returns>
    public GrtFileMeta ReadMeta(string path)
    {
        using var stream = _fileSystem.OpenRead(path);
        var header = ReadHeader(stream);

        string name = "";
        string author = "";
        var tags = ImmutableArray.CreateBuilder<string>();

        // Records are handled in header order. A repeated name or author keeps the last value,
        // tags keep their order, other types such as 101 are skipped, and a missing name or author
        // stays an empty string.
        foreach (var record in header.Records)
        {
            switch (record)
            {
                // Author
                case { Type: 1 }:
                    author = ReadStringRecord(stream, record);
                    break;
                // Name
                case { Type: 0 }:
                    name = ReadStringRecord(stream, record);
                    break;
                // Tag
                case { Type: 2 }:
                    tags.Add(ReadStringRecord(stream, record));
                    break;
            }
        }

        return new GrtFileMeta(name, author, tags.ToImmutable());
    }

    /// <summary>
    /// Reads resource package from a GRT file.
    /// </summary>
    /// <param name="path">Path of GRT file.</param>
    /// <returns>GRT resource package.</returns>
    /// <exception cref="InvalidOperationException">Not found or corrupt data.</exception>
    public ResourceDataPackage ReadResourcePackage(string path)
    {
        using var stream = _fileSystem.OpenRead(path);
        var header = ReadHeader(stream);

        // GrtFileRecordInfo is a reference type, so FirstOrDefault gives null when no entry
        // matches and the pattern fails. Only the first type-101 record is used.
        if (header.Records.FirstOrDefault(r => r.Type == 101) is not { } record)
        {
            throw new InvalidOperationException("ResourceDataPackage record not found.");
        }

        // The record's Size is not used. The deserializer reads on from the offset by itself.
        stream.Seek(record.Offset, SeekOrigin.Begin);
        return _serializationService.Deserialize<ResourceDataPackage>(_ioFactory, stream);
    }
}
