using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Dratanor.Events;
using Dratanor.Library.Collections;
using Dratanor.Library.Serializable.Collections;

namespace Dratanor.UI.Collections
{
    /// <summary>
    /// A copy of a read-only observable collection that WPF can bind to: it starts with the
    /// source's items and applies each change of the source to itself, raising the standard
    /// collection notifications.
    /// </summary>
    public sealed class WpfObservableCollection<T> : ReadOnlyObservableCollection<T>
    {
        private readonly ObservableCollection<T> _items;
        private EventListener _listener;

        public WpfObservableCollection(IReadOnlyObservableCollection<T> source)
            : this(new ObservableCollection<T>(source))
        {
            _listener.SubscribeWeak(source.CollectionChanged, OnSourceChanged);
        }

        private WpfObservableCollection(ObservableCollection<T> items) : base(items)
        {
            _items = items;
        }

        private void OnSourceChanged(IReadOnlyObservableCollection<T> sender, NotifyCollectionChangedEventArgs<T> args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (var i = 0; i < args.NewItems.Length; i++)
                        _items.Insert(args.NewStartingIndex + i, args.NewItems[i]);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (var i = args.OldItems.Length - 1; i >= 0; i--)
                        _items.RemoveAt(args.OldStartingIndex + i);
                    break;
                case NotifyCollectionChangedAction.Move:
                    _items.Move(args.OldStartingIndex, args.NewStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    _items[args.NewStartingIndex] = args.NewItems[0];
                    break;
                case NotifyCollectionChangedAction.Reset:
                    _items.Clear();
                    foreach (var item in sender)
                        _items.Add(item);
                    break;
            }
        }
    }
}
