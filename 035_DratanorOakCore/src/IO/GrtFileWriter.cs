/*
 * Writes a GRT file in the layout GrtFileReader parses. Write first reserves a zero-filled header,
 * then appends the name, the author and each tag as UTF-8, then the serialized resource package.
 * It records each region's type, start position and byte length, then seeks back to the start and
 * fills the header with version 1 and that record table. Records are always in the order name (0),
 * author (1), tags (2), package (101).
 */
using Dratanor.Library.IO;
using Dratanor.Serialization;
using System.Collections.Immutable;
using System.Text;
using System.IO;
using BinaryWriter = System.IO.BinaryWriter;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Writes GRT files.
/// </summary>
public sealed class GrtFileWriter(IFileSystem fileSystem, ISerializationService serializationService) : IGrtFileWriter
{
    private readonly IFileSystem _fileSystem = fileSystem;
    private readonly ISerializationService _serializationService = serializationService;
    private readonly BinarySerializationIOFactory _ioFactory = new();
    
    private static GrtFileRecordInfo WriteAuthorRecord(BinaryWriter bw, string value)
        => WriteStringRecord(bw, 1, value);

    private static void WriteHeader(BinaryWriter bw, GrtFileHeader header)
    {
        bw.Write(header.Version);
        bw.Write(header.Records.Length);

        foreach (var record in header.Records)
        {
            bw.Write(record.Type);
            bw.Write(record.Offset);
            bw.Write(record.Size);
        }
    }

    private static GrtFileRecordInfo WriteNameRecord(BinaryWriter bw, string value)
        => WriteStringRecord(bw, 0, value);

    private GrtFileRecordInfo WriteRecord(BinaryWriter bw, ResourceDataPackage resourceDataPackage)
    {
        var offset = bw.BaseStream.Position;
        _serializationService.Serialize(_ioFactory, bw.BaseStream, resourceDataPackage);

        // The size is the stream's advance during serialization, not a value reported by the
        // serializer.
        return new GrtFileRecordInfo(101, offset, bw.BaseStream.Position - offset);
    }

    private static GrtFileRecordInfo WriteStringRecord(BinaryWriter bw, byte type, string value)
    {
        var data = Encoding.UTF8.GetBytes(value);
        var offset = bw.BaseStream.Position;

        // Writing a byte array adds no length prefix, unlike BinaryWriter.Write(string), so the
        // header's Size is the only length.
        bw.Write(data);

        // The length is a UTF-8 byte count, not a character count. For example, "é" gives a Size
        // of 2.
        return new GrtFileRecordInfo(type, offset, data.Length);
    }

    private static GrtFileRecordInfo WriteTagRecord(BinaryWriter bw, string value)
        => WriteStringRecord(bw, 2, value);
    
    /// <summary>
    /// Writes to GRT file.
    /// </summary>
    /// <param name="path">Path of GRT file.</param>
    /// <param name="meta">Meta data of the file.</param>
    /// <param name="resourceDataPackage">Resource data.</param>
    public void Write(string path, GrtFileMeta meta, ResourceDataPackage resourceDataPackage)
    {
        using var stream = _fileSystem.OpenWrite(path);
        using var bw = new BinaryWriter(stream, Encoding.UTF8, true);

        // The count is three fixed records (name, author, package) plus one per tag. The header is
        // 8 bytes for version and count, plus 17 per entry. Two tags give 5 records and 93 bytes.
        // WriteHeader must emit exactly this many bytes, or rewriting it would overwrite the name
        // record.
        var count = 3 + meta.Tags.Length;
        var headerSize = 8 + count * 17;
        
        bw.Write(new byte[headerSize]);

        // The capacity equals the final count, which MoveToImmutable needs in order to succeed.
        var records = ImmutableArray.CreateBuilder<GrtFileRecordInfo>(3 + meta.Tags.Length);

        records.Add(WriteNameRecord(bw, meta.Name));
        records.Add(WriteAuthorRecord(bw, meta.Author));

        foreach (var tag in meta.Tags)
        {
            records.Add(WriteTagRecord(bw, tag));
        }

        records.Add(WriteRecord(bw, resourceDataPackage));

        var header = new GrtFileHeader(Version: 1, records.MoveToImmutable());

        // The output stream must be seekable, because the header is filled in after all record
        // data is written.
        stream.Seek(0, SeekOrigin.Begin);
        WriteHeader(bw, header);
    }
}
