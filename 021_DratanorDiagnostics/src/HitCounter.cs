using System;
using System.Collections.Concurrent;

namespace Dratanor.Diagnostics;

/// <summary>
///     Use this class for example to count cacheserver hits and misses. (count value in exception types fx)
/// </summary>
public static class HitCounter
{
    /// <summary>
    /// AddOrUpdate and GetOrAdd keep each count consistent across threads without an explicit lock.
    /// </summary>
    private static readonly ConcurrentDictionary<string, int> s_counters = new();

    /// <summary>
    ///     Gets the current count for the countername.
    /// </summary>
    public static int Get(string key)
    {
        // Reading an unknown key registers it with a count of 0.
        return s_counters.GetOrAdd(key, _ => 0);
    }

    /// <summary>
    ///     Increment the count for the countername and log it using the provided logger.
    /// </summary>
    /// <param name="logger">
    ///     Receives the hitcount message. Must not be null.
    /// </param>
    public static void IncrementAndLog(string key, Action<string> logger)
    {
        if (logger == null) throw new ArgumentNullException(nameof(logger));
        // The logged value is the count returned by this increment, so concurrent callers each log
        // their own number.
        var i = Increment(key);
        logger($"{key} hitcount: {i}");
    }

    /// <summary>
    ///     Increment the count for the countername by 1. No logging is performed.
    /// </summary>
    public static int Increment(string key)
    {
        // The first call for a key yields 1, later calls add one to the stored count.
        return s_counters.AddOrUpdate(key, _ => 1, (_, i) => i + 1);
    }
}
