using Dratanor.Serialization.Composites;
using Dratanor.Serialization;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Archive record info.
/// </summary>
/// <param name="Type">Archive recod type.</param>
/// <param name="Offset">Offset of record data.</param>
/// <param name="Size">Size of record data.</param>
public record GrtFileRecordInfo(byte Type, long Offset, long Size);
