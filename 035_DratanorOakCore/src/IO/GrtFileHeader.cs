using Dratanor.Serialization.Composites;
using Dratanor.Serialization;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Archive header data.
/// </summary>
/// <param name="Version">Version number of the archive.</param>
/// <param name="Records">All the records in the archive.</param>
public record GrtFileHeader(int Version, ImmutableArray<GrtFileRecordInfo> Records);
