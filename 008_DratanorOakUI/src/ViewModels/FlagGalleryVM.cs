/*
 * Presents a filterable grid of flag definitions to pick from, moved through by arrow-key commands
 * and confirmed either by a command or by an item's own action. The constructor builds the full
 * list once; _sourceCollection feeds a proxy that wraps each definition in a FlagDefinitionVM, and
 * Flags exposes those wrappers, so every list change goes through UpdateItems on the source.
 * Selection lives in the items' IsSelected flags: GetSelected scans for it, and SelectFlag marks
 * the matching item, clears the others and asks RefreshScrollCommand to scroll to its row.
 * Choosing a flag executes SetValueCommand with its key and then raises RequestClose. The initial
 * selection is applied only when OnAutoScrollBehaviorInitialized is called.
 */
namespace Dratanor.Oak.UI.ViewModels
{
    using Key = Dratanor.Library.Serializable.References.Key;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using Dratanor.Events;
    using Dratanor.Library.Commands;
    using Dratanor.Library.Meta;
    using Dratanor.Library.MVVM;
    using Dratanor.Library.Serializable.Collections;
    using Dratanor.Library.Serializable.References;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Content;
    using Dratanor.Oak.UI.Interfaces;
    using Dratanor.UI.Collections;

    public sealed class FlagGalleryVM : ViewModelBase, IViewableWithMetaData, ICloseRequester, IAutoScrollContainer
    {
        /// <summary>
        /// The unfiltered list: the default entry first when included, then repository flags by
        /// name. Every filter pass starts from this list.
        /// </summary>
        readonly List<FlagDefinition> _defaultFlagList;
        readonly bool _includeNone;
        /// <summary>
        /// Held until OnAutoScrollBehaviorInitialized, which is the only place it is used.
        /// </summary>
        readonly Key _selectedFlagKey;

        string _filterMessage;
        string _filter;
        bool _isFilterActive;
        bool _isFocused;

        EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
        EventSource<ICloseRequester, EventArgs> _requestClose;
        ImmutableObservableCollection<FlagDefinition> _sourceCollection;

        public FlagGalleryVM(Key selectedFlagKey, IFlagRepository flagRepository, bool includeNone, ICommand setValueCommand, IThumbnailGenerator thumbnailGenerator)
        {
            _selectedFlagKey = selectedFlagKey ?? throw new ArgumentNullException(nameof(selectedFlagKey));

            SetValueCommand = setValueCommand ?? throw new ArgumentNullException(nameof(setValueCommand));

            MetaData = new ManualMetaData("Select flag", AbstractIcons.Flag);

            ExecuteSelectedCommand = new RelayCommand(OnExecuteSelectedCommand);
            RightKeyPresssedCommand = new RelayCommand(OnRightKeyPresssedCommand);
            LeftKeyPresssedCommand = new RelayCommand(OnLeftKeyPresssedCommand);
            UpKeyPresssedCommand = new RelayCommand(OnUpKeyPresssedCommand);
            DownKeyPresssedCommand = new RelayCommand(OnDownKeyPresssedCommand);

            _sourceCollection = new ImmutableObservableCollection<FlagDefinition>();

            // Each item gets two commands: FlagSelectedCommand only moves the selection, while
            // FlagSetSelectedCommand commits the key and closes.
            var collection = new ProxyCollection<FlagDefinition, FlagDefinitionVM>(
                _sourceCollection,
                fd => new FlagDefinitionVM(fd, thumbnailGenerator)
                {
                    FlagSetSelectedCommand = new RelayCommand<Key>(OnFlagSetSelectedCommand),
                    FlagSelectedCommand = new RelayCommand<Key>(OnFlagSelectedCommand)
                });

            Flags = new WpfObservableCollection<FlagDefinitionVM>(collection);

            _defaultFlagList = new List<FlagDefinition>();
            // Added ahead of the sorted repository flags, so the default entry stays first in the
            // unfiltered view whatever its name.
            if (includeNone) _defaultFlagList.Add(FlagGenerator.Default);

            // Excluding the default Id keeps it from appearing twice when includeNone is true, and
            // keeps it out entirely when it is false.
            var list = flagRepository.GetAllFlags().Values
                .Where(x => x.Id != FlagGenerator.Default.Id)
                .OrderBy(x => x.Name).
                ToList();

            _defaultFlagList.AddRange(list);

            _sourceCollection.UpdateItems(_defaultFlagList);

            _includeNone = includeNone;
        }

        public bool AutoFocus => true;

        /// <summary>
        /// Define the grid columns
        /// </summary>
        public int Columns => 6;

        public ICommand DownKeyPresssedCommand { get; }

        public ICommand ExecuteSelectedCommand { get; }

        public string FilterMessage
        {
            get
            {
                return _filterMessage;
            }
            private set
            {
                SetAndNotifyPropertyChanged(ref _filterMessage, value);
            }
        }

        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                // UpdateFilter runs only when the setter reports a change, so assigning the same
                // text again does not reset the list or the selection.
                if (SetAndNotifyPropertyChanged(ref _filter, value))
                {
                    UpdateFilter(_filter);
                }
            }
        }

        public WpfObservableCollection<FlagDefinitionVM> Flags { get; }

        public ICommand GotFocusCommand => new RelayCommand(Focus);

        public bool IsFilterActive
        {
            get
            {
                return _isFilterActive;
            }
            private set
            {
                SetAndNotifyPropertyChanged(ref _isFilterActive, value);
            }
        }

        public bool IsFocused
        {
            get
            {
                return _isFocused;
            }
            set
            {
                SetAndNotifyPropertyChanged(ref _isFocused, value);
            }
        }

        public ICommand LeftKeyPresssedCommand { get; }

        public IUIMetaData MetaData { get; }

        public ICommand RefreshScrollCommand { get; set; }

        public ICommand RightKeyPresssedCommand { get; }

        public ICommand SetValueCommand { get; }

        public ICommand UpKeyPresssedCommand { get; }

        public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();

        public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

        private void ExecuteSelected(Key flagKey)
        {
            // The value is applied before RequestClose is raised, so listeners see the new value
            // when the view closes.
            SetValueCommand?.Execute(flagKey);

            _requestClose.Raise(this, EventArgs.Empty);
        }

        private void OnDownKeyPresssedCommand()
        {
            var (selected, index) = GetSelected();

            if (selected == null) return;

            // With 14 flags and 6 columns, index 7 moves to 13; index 9 has no item at 15, but row
            // 9/6=1 is above 14/6=2, so it jumps to the last flag (13); index 13 stays put.
            var c = Flags.Count();

            // no item directly below, jump to the last item if it is on a lower row
            if ((index + Columns) >= c)
            {
                // is there space between selected and bottom
                if ((c / Columns) > (index / Columns))
                {
                    SelectFlag(Flags.Last().Key);
                }
            }
            else
            {
                SelectFlag(Flags.Skip(index + Columns).First().Key);
            }
        }

        private void OnExecuteSelectedCommand()
        {
            var (selected, index) = GetSelected();

            if (selected == null) return;

            ExecuteSelected(selected.Key);
        }

        private void OnFlagSelectedCommand(Key flagKey)
        {
            SelectFlag(flagKey);
        }

        private void OnFlagSetSelectedCommand(Key flagKey)
        {
            ExecuteSelected(flagKey);
        }

        private void OnLeftKeyPresssedCommand()
        {
            var (selected, index) = GetSelected();

            if (selected == null) return;

            // Indexes are flat, so Left from the first column moves to the end of the previous
            // row, for example from 6 to 5.
            if ((index - 1) >= 0)
            {
                SelectFlag(Flags.Skip(index - 1).First().Key);
            }
        }

        private void OnRightKeyPresssedCommand()
        {
            var (selected, index) = GetSelected();

            if (selected == null) return;

            var c = Flags.Count();

            // Likewise Right from the end of a row continues at the start of the next one.
            if ((index + 1) < c)
            {
                SelectFlag(Flags.Skip(index + 1).First().Key);
            }
        }

        private void OnUpKeyPresssedCommand()
        {
            var (selected, index) = GetSelected();

            if (selected == null) return;

            // With 6 columns, index 8 moves to 2, while indexes 0 to 5 are on the top row and do
            // nothing.
            if ((index - Columns) >= 0)
            {
                SelectFlag(Flags.Skip(index - Columns).First().Key);
            }
        }

        /// <summary>
        /// If no item has the key, every item ends up deselected and no scroll is requested.
        /// </summary>
        private void SelectFlag(Key flagKey)
        {
            var i = 0;

            foreach (var flag in Flags)
            {
                if (flag.Key == flagKey)
                {
                    flag.SetSelected(true);

                    // Passes the row, not the item index: item 13 with 6 columns scrolls to row 2.
                    RefreshScrollCommand?.Execute(i / Columns);
                }
                else
                {
                    flag.SetSelected(false);
                }

                ++i;
            }
        }

        private void SetFilterMessage(int numberOfActiveItems)
        {
            // Only called while a filter is active, so the message reflects the count of filtered
            // matches.
            switch (numberOfActiveItems)
            {
                case 0:
                    FilterMessage = "No matching flags";
                    break;

                case 1:
                    FilterMessage = $"{numberOfActiveItems} matching flag";
                    break;

                default:
                    FilterMessage = $"{numberOfActiveItems} matching flags";
                    break;
            }
        }

        private void UpdateFilter(string filter)
        {
            IsFilterActive = !string.IsNullOrEmpty(filter);

            // An empty or null filter restores the full default list, clears no message, and
            // selects the first item. If the default list is empty, that is, with no none entry
            // and no repository flags, nothing is selected.
            if (!IsFilterActive)
            {
                _sourceCollection.UpdateItems(_defaultFlagList);

                if (_defaultFlagList.Count > 0)
                {
                    SelectFlag(Flags.First().Key);
                }

                return;
            }

            // Lowering both the term and each name makes the substring match case-insensitive.
            var term = filter.ToLower();

            var filtered = _defaultFlagList
                .Where(x => x.Name.ToLower().Contains(term));

            if (!_includeNone)
            {
                filtered = filtered.Where(x => x.Id != FlagGenerator.Default.Id);
            }

            // filtered is a deferred query: Count runs it once here and UpdateItems runs it again
            // when it enumerates the sorted result.
            var iter = filtered.Count();

            SetFilterMessage(iter);

            // Filtered results are sorted purely by name, so the default entry moves into name
            // order instead of staying first.
            _sourceCollection.UpdateItems(filtered.OrderBy(x => x.Name));

            // With no matches nothing is selected, and the arrow and execute commands then return
            // early because GetSelected finds nothing.
            if (iter > 0)
            {
                SelectFlag(Flags.First().Key);
            }
        }

        public void Focus()
        {
            IsFocused = true;
        }

        public (FlagDefinitionVM selected, int index) GetSelected()
        {
            // Linear scan in display order; the first selected item wins.
            var iter = 0;

            foreach (var flag in Flags)
            {
                if (flag.IsSelected) return (flag, iter);

                ++iter;
            }

            // No selection is reported as (null, -1), which every navigation command checks before
            // using the index.
            return (null, -1);
        }

        /// <summary>
        /// Find the selected image and auto scroll to that pos
        /// </summary>
        public void OnAutoScrollBehaviorInitialized()
        {
            // Selecting here, rather than in the constructor, means the scroll request goes
            // through RefreshScrollCommand if the view has assigned it by this point.
            SelectFlag(_selectedFlagKey);
        }
    }
}
