/*
 * Buckets elements into per-priority FIFO queues held in a key-sorted dictionary, so Dequeue
 * serves the smallest key under the comparer and keeps insertion order among equal priorities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.Core.Tree;

internal sealed class PriorityQueue<TElement, TKey>
{
    private readonly SortedDictionary<TKey, Queue<TElement>> _dictionary;

    public PriorityQueue()
    {
        _dictionary = [];
    }

    public PriorityQueue(IComparer<TKey> comparer)
    {
        _dictionary = new SortedDictionary<TKey, Queue<TElement>>(comparer);
    }

    public int Count => _dictionary.Count;

    public void Enqueue(TElement item, TKey priority)
    {
        // The first item at a new priority creates its queue.
        if (!_dictionary.TryGetValue(priority, out Queue<TElement>? queue))
        {
            queue = [];
            _dictionary.Add(priority, queue);
        }

        queue.Enqueue(item);
    }

    public TElement Dequeue()
    {
        if (_dictionary.Count == 0)
        {
            throw new ArgumentOutOfRangeException("No items to Dequeue");
        }

        // The sorted dictionary enumerates keys in ascending order, so after enqueuing at
        // priorities 3 and 1, this returns the 1 bucket.
        KeyValuePair<TKey, Queue<TElement>> first = _dictionary.First();
        TElement item = first.Value.Dequeue();

        // Removing emptied buckets keeps every stored queue non-empty, which the Dequeue call
        // above relies on.
        if (first.Value.Count == 0)
        {
            _dictionary.Remove(first.Key);
        }

        return item;
    }
}
