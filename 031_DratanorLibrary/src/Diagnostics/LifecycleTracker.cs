using System.Collections;
using System.Diagnostics;
namespace Dratanor.Library.Diagnostics;

/// <summary>
/// Track when objects are removed or 'dead' (GC collected).
/// </summary>
public class LifecycleTracker
{
    /// <summary>
    /// Weak references let tracked objects be collected; every access goes through a lock on this
    /// list.
    /// </summary>
    private readonly List<WeakReference> _weakReferences = [];

    /// <summary>
    /// Attmept to collect dead objects (using <c>GC.Collect</c>).
    /// </summary>
    public static void Collect()
    {
        // A second collection may be needed for objects whose finalizers have just run.
        GC.Collect();
        // Waits for finalizers so objects they release can be collected.
        GC.WaitForPendingFinalizers(); // necessary to call collect really.
    }

    /// <summary>
    /// Track death of <paramref name="obj"/>.
    /// </summary>
    public static IDisposable? TrackDeath(object obj)
    {
        return null;
    }

    /// <summary>
    /// Track death of each object in <paramref name="items"/>.
    /// </summary>
    public static IDisposable? TrackItemDeath(IEnumerable items)
    {
        return null;
    }

    /// <summary>
    /// Attempt to collect dead objects and remove them from tracking.
    /// </summary>
    private void ClearDead()
    {
        Collect();

        // Copies the dead entries with ToList first, because removing items while iterating over
        // the list would throw.
        lock (_weakReferences)
        {
            // Clear all tracked dead objects.
            foreach (WeakReference item in _weakReferences.Where(x => !x.IsAlive).ToList())
            {
                _weakReferences.Remove(item);
            }
        }
    }

    /// <summary>
    /// Add <paramref name="obj"/> for tracking.
    /// </summary>
    [Conditional("DEBUG")]
    public void Add(object obj)
    {
        lock (_weakReferences)
        {
            _weakReferences.Add(new WeakReference(obj));
        }
    }

    /// <summary>
    /// Add a range of <paramref name="items"/> for tracking.
    /// </summary>
    [Conditional("DEBUG")]
    public void AddRange(IEnumerable items)
    {
        foreach (object? item in items)
        {
        }
    }

    /// <summary>
    /// Attempts to collect dead objects and removes them from tracking.
    /// </summary>
    public void Dump()
    {
        // The lock is re-entrant, so ClearDead can take it again on the same thread.
        lock (_weakReferences)
        {
            ClearDead();
        }
    }

    [Conditional("DEBUG")]
    public void EnsureAllDead()
    {
    }

    /// <summary>
    /// Collects first, so only objects still strongly reachable keep this false.
    /// </summary>
    public bool IsAllObjectsDead()
    {
        lock (_weakReferences)
        {
            // Entries are read and the count checked under the same lock, so another thread cannot
            // add an entry between the two.
            ClearDead();

            return _weakReferences.Count == 0;
        }
    }

    /// <summary>
    /// Helper class to avoid numerous when-dead lamda closures.
    /// The whenDead action is only stored if this is a debug build. Release builds
    /// will have a very light-weight IDisposable that does nothing.
    /// </summary>
    private sealed class LifecycleTrackerToken : IDisposable
    {
        private readonly LifecycleTracker _tracker = new();

        public LifecycleTrackerToken(IEnumerable items)
        {
            ArgumentNullException.ThrowIfNull(items);
        }

        public void Dispose()
        {
        }
    }
}
