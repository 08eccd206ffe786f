using System.IO;
namespace Dratanor.Oak.Core.IO;

/// <summary>
/// A directory-based cache of files: a file is filled once from its source and then handed out
/// through leases that keep it from being evicted.
/// </summary>
public interface IFileCache
{
	/// <summary>
	/// Returns a lease on the cached file at <paramref name="path"/>, filling it from
	/// <paramref name="source"/> first when it is not cached yet.
	/// </summary>
	Task<IFileCacheLease> GetAsync(string path, Func<Stream, Task> source);
}
