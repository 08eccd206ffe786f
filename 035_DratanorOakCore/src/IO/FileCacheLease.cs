using System.IO;
using Dratanor.Library.Events;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// One owner's claim on the cached file in its path slot. The cached file stays in-service until the owner disposes its lease.
/// </summary>
public sealed class FileCacheLease : IDisposable, IFileCacheLease
{
	/// <summary>
	/// Each lease takes its own suspend token, so the cached file counts as in use until every
	/// lease on this state has been disposed.
	/// </summary>
	public FileCacheLease(FileCacheFileState fileState, string cacheDirectory, string path)
	{
		_fileState = fileState;
		_cacheDirectory = cacheDirectory;
		_path = path;
		_token = fileState.SuspendService.Suspend();
	}

	public string FilePath => Path.Combine(_cacheDirectory, _path);

	internal FileCacheFileState FileState => _fileState;

	/// <summary>
	/// All leases on one state await the same write task, so the source runs at most once per
	/// state.
	/// </summary>
	internal Task<bool> WritingResult => _fileState.WritingTask;

	public void Dispose()
	{
		_token.Dispose();
	}

	private readonly string _cacheDirectory;
	private readonly FileCacheFileState _fileState;
	private readonly string _path;
	private readonly IDisposable _token;
}
