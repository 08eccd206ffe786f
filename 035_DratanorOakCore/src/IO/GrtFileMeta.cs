using System.Collections.Immutable;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Meta info from GRT file.
/// </summary>
/// <param name="Name">Name of the file.</param>
/// <param name="Author">The author of the file.</param>
/// <param name="Tags">All tags in the file.</param>
public record GrtFileMeta(string Name, string Author, ImmutableArray<string> Tags);
