/*
 * Collects subscription tokens under a lock and disposes them together. Adding and enumerating may
 * run on other threads while a dispose is under way.
 */
using System.Collections;

namespace Dratanor.Events;

/// <summary>
/// Gathers subscription tokens; disposing it disposes each of them once.
/// </summary>
public sealed class CompositeEventSubscriptionToken : IEventSubscriptionToken, IEnumerable<IEventSubscriptionToken>
{
    private readonly Lock _lock = new();
    private readonly List<IEventSubscriptionToken> _tokens = new();

    public void Add(IEventSubscriptionToken token)
    {
        lock (_lock) _tokens.Add(token);
    }

    public void Dispose()
    {
        IEventSubscriptionToken[] tokens;
        lock (_lock)
        {
            tokens = _tokens.ToArray();
            _tokens.Clear();
        }

        // Tokens are disposed outside the lock from a snapshot, and the list is already cleared. A
        // second Dispose therefore does nothing, while a token added twice is disposed twice.
        foreach (var token in tokens) token.Dispose();
    }

    public IEnumerator<IEventSubscriptionToken> GetEnumerator()
    {
        // Enumeration walks a copy, so later adds do not disturb it.
        lock (_lock) return _tokens.ToList().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
