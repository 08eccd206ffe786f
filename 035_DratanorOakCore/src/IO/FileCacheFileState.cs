using Dratanor.Library.Optimization;

namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Keeps a cached file in-service while any owner holds it. SuspendService's own state is authority.
/// </summary>
public record FileCacheFileState(SuspendService SuspendService, Task<bool> WritingTask)
{
	public bool IsSuspended => SuspendService.IsSuspended;

	/// <summary>
	/// This is set once when the state is created. It is disposed when the state leaves the cache's
	/// map.
	/// </summary>
	internal IDisposable? ResumedSubscription
	{
		get => _resumedSubscription;
		set => _resumedSubscription = value;
	}

	private IDisposable? _resumedSubscription;
}
