using System;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Windows.Documents;
using System.Windows.Input;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Edits a list of multi-part values (e.g. the segments of a data modifier): shows one entry per
    /// value with the caption, preview and editor its factory builds, adds a new value at
    /// AddPosition and removes one. Each change sends the whole new list through
    /// SetValueInSourceCommand; UpdateValueFromSource shows a list changed elsewhere.
    /// </summary>
    public sealed class MultiPartCollectionVM<TValue, TKey> : ViewModelBase
        where TValue : IKeySource<TKey>, IDataEquatable<TValue>
        where TKey : struct, IEquatable<TKey>
    {
        private readonly IMultiPartItemUIFactory<TValue> _factory;
        private readonly ObservableCollection<Item> _items = new();
        private ImmutableList<TValue> _collection;
        private string _header;

        public MultiPartCollectionVM(ImmutableList<TValue> collection, IMultiPartItemUIFactory<TValue> factory)
        {
            _collection = collection ?? throw new ArgumentNullException(nameof(collection));
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
            Items = new ReadOnlyObservableCollection<Item>(_items);
            AddCommand = new RelayCommand(Add);
        }

        public ICommand AddCommand { get; }

        public InsertPosition AddPosition { get; set; }

        public string Header
        {
            get => _header;
            set => SetAndNotifyPropertyChanged(ref _header, value);
        }

        public ReadOnlyObservableCollection<Item> Items { get; }

        public ICommand SetValueInSourceCommand { get; set; }

        private void Add()
        {
            TValue item = _factory.CreateNewItem(_collection);
            Change(AddPosition == InsertPosition.AtBeginning ? _collection.Insert(0, item) : _collection.Add(item));
        }

        private void Change(ImmutableList<TValue> collection)
        {
            UpdateValueFromSource(collection);
            SetValueInSourceCommand?.Execute(collection);
        }

        private void Remove(TKey key)
        {
            Change(_collection.RemoveAll(x => x.Key.Equals(key)));
        }

        /// <summary>
        /// An entry whose position holds a value of the same key is kept (its editor stays open) and
        /// only refreshed when the value changed; other positions get a new entry.
        /// </summary>
        public void UpdateValueFromSource(ImmutableList<TValue> collection)
        {
            _collection = collection;
            for (int i = 0; i < collection.Count; i++)
            {
                TValue value = collection[i];
                if (i < _items.Count && _items[i].Value.Key.Equals(value.Key))
                {
                    if (!_items[i].Value.IsDataEqual(value))
                    {
                        _items[i].Update(value, _factory);
                    }
                }
                else if (i < _items.Count)
                {
                    _items[i] = new Item(value, _factory, Remove);
                }
                else
                {
                    _items.Add(new Item(value, _factory, Remove));
                }
            }
            while (_items.Count > collection.Count)
            {
                _items.RemoveAt(_items.Count - 1);
            }
        }

        /// <summary>
        /// One value of the list: its caption and preview, and its editor, built when first asked for
        /// and kept while the value keeps its key (the editor follows its value itself).
        /// </summary>
        public sealed class Item : ViewModelBase
        {
            private Run[] _caption;
            private readonly Func<IViewable> _editorFactory;
            private IViewable _editor;
            private IViewable _valuePreview;

            internal Item(TValue value, IMultiPartItemUIFactory<TValue> factory, Action<TKey> remove)
            {
                Update(value, factory);
                _editorFactory = factory.CreateEditorFactory(value);
                RemoveCommand = new RelayCommand(() => remove(Value.Key));
            }

            public Run[] Caption
            {
                get => _caption;
                private set => SetAndNotifyPropertyChanged(ref _caption, value);
            }

            public IViewable Editor => _editor ??= _editorFactory();

            public ICommand RemoveCommand { get; }

            public TValue Value { get; private set; }

            public IViewable ValuePreview
            {
                get => _valuePreview;
                private set => SetAndNotifyPropertyChanged(ref _valuePreview, value);
            }

            internal void Update(TValue value, IMultiPartItemUIFactory<TValue> factory)
            {
                Value = value;
                Caption = factory.CreateCaption(value);
                ValuePreview = factory.CreateValuePreview(value);
            }
        }
    }
}
