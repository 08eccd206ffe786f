using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Diagnostics;
using Dratanor.Library.Events.EventArguments;
using Dratanor.Library.Optimization;
using Dratanor.Logging;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Threading;
using Dratanor.Events;
using System.IO;

namespace Dratanor.Oak.Core.IO;

using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

/// <summary>
/// Provides persistent directory-based caching with automatic size management.
/// </summary>
public sealed class FileCache : IFileCache, IDisposable
{
	public FileCache(IEnvironment environment, IConfiguration configuration, IBackgroundScheduler scheduler)
	{
		var directory = Path.Combine(environment.UserContentFolder, "cache");
		_directory = new DirectoryInfo(directory);
		// CacheSize is in MiB. The cast to long comes before multiplying, so 2048 gives
		// 2,147,483,648 bytes instead of overflowing int.
		_maxSize = (long)configuration.CacheSize * 1024 * 1024;
		// The clean-up runs only after a minute with no further releases, so a steady stream of
		// releases keeps postponing it.
		_subject.Throttle(TimeSpan.FromMinutes(1), scheduler).Subscribe(_ => MaintainCache());
	}

	/// <summary>
	/// Gets the cached file path for the specified name, creating it if necessary.
	/// </summary>
	/// <param name="path">The cache path.</param>
	/// <param name="source">The callback to execute to provide the file contents if not already cached.</param>
	/// <returns>An object that provides access to the cache file and holds its service lease.</returns>
	public async Task<IFileCacheLease> GetAsync(string path, Func<Stream, Task> source)
	{
		if (!_directory.Exists)
			_directory.Create();

		var lease = GetLease(path, async stream =>
		{
			await source(stream);
			return true;
		});

		try
		{
			// A state created earlier by TryGetAsync for this path can hold a false result, even
			// though this wrapper always returns true.
			if (!await lease.WritingResult)
				throw new InvalidOperationException($"Cache source for '{path}' did not produce a file.");
		}
		catch
		{
			// The failed state is dropped so the next request retries the write instead of reusing
			// the failed task.
			lease.Dispose();
			RemoveState(path, lease.FileState);
			throw;
		}

		return lease;
	}

	/// <summary>
	/// Gets the cached file path for the specified name, creating it if necessary.
	/// </summary>
	/// <param name="path">The cache path.</param>
	/// <param name="source">The callback to execute to provide the file contents if not already cached.</param>
	/// <returns>An object that provides access to the cache file and holds its service lease, or `null` if the source file was not created.</returns>
	public async Task<IFileCacheLease?> TryGetAsync(string path, Func<Stream, Task<bool>> source)
	{
		if (!_directory.Exists)
			_directory.Create();

		var lease = GetLease(path, source);

		try
		{
			if (await lease.WritingResult)
				return lease;

			lease.Dispose();
			RemoveState(path, lease.FileState);

			return null;
		}
		catch
		{
			lease.Dispose();
			RemoveState(path, lease.FileState);
			throw;
		}
	}

	private static async Task<bool> CreateFile(string fullPath, Func<Stream, Task<bool>> source)
	{
		if (File.Exists(fullPath))
		{
			// Bumping the access time keeps a reused file from being evicted first by the
			// least-recently-used clean-up. A failure here is only logged.
			try { File.SetLastAccessTimeUtc(fullPath, DateTime.UtcNow); }
			catch (Exception exception) { Logger.Log(exception); }

			return true;
		}

		// A crash mid-write leaves only an orphaned temp file. The rename over the destination happens only after the
		// content is complete.
		var tempPath = fullPath + c_tempFileSuffix;

		try
		{
			bool result;

			using (var stream = File.Create(tempPath))
			{
				result = await source(stream);
			}

			if (result)
				File.Move(tempPath, fullPath, true);
			else
			{
				try { File.Delete(tempPath); }
				catch { /* best-effort */ }
			}

			return result;
		}
		catch (OperationCanceledException)
		{
			// Cancellation removes the temp file but is not logged.
			try { File.Delete(tempPath); }
			catch { /* best-effort */ }
			throw;
		}
		catch (Exception exception)
		{
			Logger.Log(exception);

			try { File.Delete(tempPath); }
			catch { /* best-effort */ }
			throw;
		}
	}

	private FileCacheLease GetLease(string path, Func<Stream, Task<bool>> source)
	{
		// The lock makes concurrent callers for one path share a single state and a single write.
		using var _ = _lockObject.EnterScope();

		if (!_fileStates.TryGetValue(path, out var state))
		{
			var suspendService = new SuspendService();

			state = new FileCacheFileState(suspendService, CreateFile(Path.Combine(_directory.FullName, path), source))
			{
				// The handler reads `state` after it is assigned, because Resumed needs a lease to
				// suspend and then release.
				ResumedSubscription = EventObservable.From<SuspendService, ResumedEventArgs>(suspendService.Resumed).Subscribe(_ =>
				{
					TryReleaseState(path, state);
					_subject.OnNext(Unit.Default);
				}),
			};

			_fileStates.Add(path, state);
		}

		// The lease is created inside the lock, so its suspend happens before a concurrent
		// TryReleaseState can drop this state.
		return new FileCacheLease(state, _directory.FullName, path);
	}

	private void RemoveState(string path, FileCacheFileState expectedState)
	{
		var wasRemoved = false;

		using (_lockObject.EnterScope())
		{
			// The identity check keeps a newer state for the same path from being removed.
			if (_fileStates.TryGetValue(path, out var state) && ReferenceEquals(state, expectedState))
			{
				_fileStates.Remove(path);
				wasRemoved = true;
			}
		}

		if (wasRemoved)
			expectedState.ResumedSubscription?.Dispose();
	}

	private void TryReleaseState(string path, FileCacheFileState state)
	{
		using (_lockObject.EnterScope())
		{
			if (_fileStates.TryGetValue(path, out var currentState))
			{
				// A lease taken after Resumed fired re-suspends the state, and an unfinished write
				// keeps it too.
				if (ReferenceEquals(currentState, state) && !currentState.IsSuspended && currentState.WritingTask.IsCompleted)
					_fileStates.Remove(path);
				else
					return;
			}
			else
				return;
		}

		state.ResumedSubscription?.Dispose();
	}

	private void MaintainCache()
	{
		using var _ = Profiler.NewProfilingSession("DirectoryCache.MaintainCache");

		try
		{
			var fileInfos = _directory.GetFiles();
			var totalSize = fileInfos.Select(x => x.Length).DefaultIfEmpty(0L).Sum();

			if (totalSize <= _maxSize)
				return;

			// Files are deleted oldest access first.
			var files = fileInfos.OrderBy(x => x.LastAccessTimeUtc).ToList();

			using (_lockObject.EnterScope())
			{
				foreach (var file in files)
				{
					// A temp file maps to the path it serves, so "a.bin.tmp" is checked as
					// "a.bin".
					var path = file.Name.EndsWith(c_tempFileSuffix, StringComparison.Ordinal)
						? file.Name[..^c_tempFileSuffix.Length] : file.Name;

					// Exclude those still leased - temp files track the final path they serve.
					if (!_fileStates.TryGetValue(path, out var state) || !state.IsSuspended)
					{
						var length = file.Length;
						file.Delete();

						if (_fileStates.Remove(file.Name, out var removedState))
							removedState.ResumedSubscription?.Dispose();

						totalSize -= length;

						// Leased files are skipped, so the folder can stay above the limit.
						if (totalSize <= _maxSize)
							break;
					}
				}
			}
		}
		catch (Exception exception)
		{
			Logger.Log(exception);
		}
	}

	public void Dispose()
		=> _subject.Dispose();

	private const string c_tempFileSuffix = ".tmp";
	private readonly DirectoryInfo _directory;
	private readonly long _maxSize;
	private readonly Dictionary<string, FileCacheFileState> _fileStates = [];
	private readonly Lock _lockObject = new();
	private readonly Subject<Unit> _subject = new();
}
