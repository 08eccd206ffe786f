/*
 * Turns a task that yields an ImmutableArray into a read-only observable collection that starts
 * empty and fills once the task succeeds. A task that has already completed is loaded in the
 * constructor; otherwise a continuation runs PopulateFromTask on the synchronization context
 * current at construction. Items are inserted one at a time, raising an Inserted change for each.
 * Reads and inserts lock _locker, while change events are raised outside the lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Events;
using Dratanor.Library.Collections;

namespace Dratanor.Library.Serializable.Collections
{
    public sealed class TaskSourceCollection<TItem> : IReadOnlyObservableCollection<TItem>
    {
        public TaskSourceCollection(Task<ImmutableArray<TItem>> task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            // A faulted or canceled task leaves the collection empty with no events. Items loaded
            // here raise their Inserted events before any caller can have subscribed.
            if (task.IsCompleted)
            {
                if (task.Status == TaskStatus.RanToCompletion)
                    PopulateFromTask(task);
                return;
            }

            // FromCurrentSynchronizationContext throws InvalidOperationException when the
            // constructing thread has no synchronization context; OnlyOnRanToCompletion skips
            // population on fault or cancellation.
            task.ContinueWith(PopulateFromTask, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        private EventSource<IReadOnlyObservableCollection<TItem>, NotifyCollectionChangedEventArgs<TItem>> _collectionChanged;

        private List<TItem> _items = new List<TItem>();
        private readonly object _locker = new object();

        public int Count
        {
            get
            {
                lock (_locker)
                    return _items.Count;
            }
        }

        public IEvent<IReadOnlyObservableCollection<TItem>, NotifyCollectionChangedEventArgs<TItem>> CollectionChanged => this._collectionChanged.Get();

        public TItem this[int index]
        {
            get
            {
                lock (_locker)
                    return _items[index];
            }
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }


        private void Insert(int index, TItem item)
        {
            lock (_locker)
                _items.Insert(index, item);
            // The change is raised after the lock is released, so handlers run without _locker
            // held.
            this.OnCollectionChanged(NotifyCollectionChangedEventArgs<TItem>.Inserted(item, index));
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs<TItem> args)
        {
            _collectionChanged.Raise(this, args);
        }

        private void PopulateFromTask(Task<ImmutableArray<TItem>> task)
        {
            // Both paths only get here after successful completion, so GetResult returns at once.
            var collection = task.GetAwaiter().GetResult().ToList();

            for (var i = 0; i < collection.Count; i++)
                Insert(i, collection[i]);
        }


        public bool Contains(TItem item)
        {
            
            lock (_locker)
                return _items.Contains(item);
        }

        
        public IEnumerator<TItem> GetEnumerator()
        {
            // Only obtaining the enumerator is locked; iteration itself runs outside _locker.
            lock (_locker)
                return ((IEnumerable<TItem>)_items).GetEnumerator();
        }
    }
}
