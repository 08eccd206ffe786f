/*
 * Backs a picker that shows icons from IconRepository in a six-column grid, keeps one selected,
 * and passes the chosen IconKey to the caller's SetValueCommand before raising RequestClose. The
 * constructor builds the unfiltered, name-sorted list once and pushes it into _sourceCollection,
 * which a ProxyCollection projects into the IconDefinitionVM items exposed as Icons. Setting
 * Filter replaces the source items with keyword matches or with the default list, then selects the
 * first item. The arrow-key commands find the current position through GetSelected and apply the
 * new one through SelectIcon, which also asks the view to scroll to that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.UI.Collections;

namespace Dratanor.Oak.UI.ViewModels
{
	public sealed class IconGalleryVM : ViewModelBase, IViewableWithMetaData, ICloseRequester, IAutoScrollContainer
	{
		/// <summary>
		/// Unfiltered contents: IconRepository.None first when requested, then every other icon
		/// ordered by Name; restored whenever the filter is cleared.
		/// </summary>
		private readonly List<IconDefinition> _defaultIconList;
		private readonly bool _includeNone;
		private readonly IconKey _selectedIconKey;
		private string _filterMessage;
		private string _filter;
		private bool _isFilterActive;
		private bool _isFocused;
		private EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
		private EventSource<ICloseRequester, EventArgs> _requestClose;
		private ImmutableObservableCollection<IconDefinition> _sourceCollection;

		public IconGalleryVM(IconKey selectedIconKey, bool includeNone, ICommand setValueCommand)
		{
			_selectedIconKey = selectedIconKey;
			SetValueCommand = setValueCommand ?? throw new ArgumentNullException(nameof(setValueCommand));
			MetaData = new ManualMetaData("Select icon", (AbstractIcons)162);
			ExecuteSelectedCommand = new RelayCommand(OnExecuteSelectedCommand);
			RightKeyPresssedCommand = new RelayCommand(OnRightKeyPresssedCommand);
			LeftKeyPresssedCommand = new RelayCommand(OnLeftKeyPresssedCommand);
			UpKeyPresssedCommand = new RelayCommand(OnUpKeyPresssedCommand);
			DownKeyPresssedCommand = new RelayCommand(OnDownKeyPresssedCommand);

			_sourceCollection = new ImmutableObservableCollection<IconDefinition>();
            // Each source IconDefinition is wrapped in a view model whose select command marks it
            // and whose set command commits it, both routing back into this class.
            var ride = new ProxyCollection<IconDefinition, IconDefinitionVM>(_sourceCollection, id => new IconDefinitionVM(id)
			{
                IconSetSelectedCommand = new RelayCommand<IconKey>(OnIconSetSelectedCommand),
				IconSelectedCommand = new RelayCommand<IconKey>(OnIconSelectedCommand)
			});
			Icons = new WpfObservableCollection<IconDefinitionVM>(ride);

			_defaultIconList = new List<IconDefinition>();
			if (includeNone)
				_defaultIconList.Add(IconRepository.None);

			// None is excluded here by key so it cannot appear twice when includeNone has already
			// put it at the front.
			_defaultIconList.AddRange(IconRepository.Instance.Icons.Where(x => x.Key != IconRepository.None.Key).OrderBy(x => x.Name));
			_sourceCollection.UpdateItems(_defaultIconList);
			_includeNone = includeNone;
		}

		public bool AutoFocus => true;
		public int Columns => 6;

		public ICommand DownKeyPresssedCommand { get; }

		public ICommand ExecuteSelectedCommand { get; }

		public string FilterMessage
		{
			get => _filterMessage;
			private set => SetAndNotifyPropertyChanged(ref _filterMessage, value);
		}
		public string Filter
		{
			get => _filter;
			set
			{
				if (SetAndNotifyPropertyChanged(ref _filter, value))
					UpdateFilter(_filter);
			}
		}
		/// <summary>
		/// Each read creates a new command instance, which only sets IsFocused.
		/// </summary>
		public ICommand GotFocusCommand => new RelayCommand(Focus);

		public WpfObservableCollection<IconDefinitionVM> Icons { get; }

		public bool IsFilterActive
		{
			get => _isFilterActive;
			private set => SetAndNotifyPropertyChanged(ref _isFilterActive, value);
		}
		public bool IsFocused
		{
			get => _isFocused;
			set => SetAndNotifyPropertyChanged(ref _isFocused, value);
		}

		public ICommand LeftKeyPresssedCommand { get; }

		public IUIMetaData MetaData { get; }

		public ICommand RefreshScrollCommand { get; set; }

		public ICommand RightKeyPresssedCommand { get; }

		public ICommand SetValueCommand { get; }

		public ICommand UpKeyPresssedCommand { get; }

		public IEvent<IViewableWithMetaData, EventArgs> MetaDataChanged => _metaDataChanged.Get();
		public IEvent<ICloseRequester, EventArgs> RequestClose => _requestClose.Get();

		/// <summary>
		/// Shared by Enter (ExecuteSelectedCommand) and each item's set command: the value is
		/// passed out first, then RequestClose is raised.
		/// </summary>
		private void ExecuteSelected(IconKey iconKey)
		{
			SetValueCommand?.Execute(iconKey);
			_requestClose.Raise(this, EventArgs.Empty);
		}

		/// <summary>
		/// Moves one row down, or to the last icon when the row below is shorter. With 14 icons,
		/// index 7 goes to 13; index 9 has no icon at 15, but row 2 exists below its row 1, so it
		/// goes to the last icon, 13; index 12 is already in the last row and stays.
		/// </summary>
		private void OnDownKeyPresssedCommand()
		{
			var (icon, index) = GetSelected();
			if (icon == null)
				return;
			var iconCount = Icons.Count();
			if (index + Columns >= iconCount)
			{
				if (iconCount / Columns > index / Columns)
				{
					SelectIcon(Icons.Last().Key);
				}
			}
			else
			{
				SelectIcon(Icons.Skip(index + Columns).First().Key);
			}
		}

		private void OnExecuteSelectedCommand()
		{
			var (icon, index) = GetSelected();
			if (icon == null)
				return;
			ExecuteSelected(icon.Key);
		}

		private void OnIconSelectedCommand(IconKey iconKey)
		{
			SelectIcon(iconKey);
		}

		private void OnIconSetSelectedCommand(IconKey iconKey)
		{
			ExecuteSelected(iconKey);
		}

		/// <summary>
		/// Steps one position back through the flat list, so it crosses row starts; at index 0
		/// nothing happens.
		/// </summary>
		private void OnLeftKeyPresssedCommand()
		{
			var (icon, index) = GetSelected();
			if (icon == null)
				return;
			if (index - 1 >= 0)
			{
				SelectIcon(Icons.Skip(index - 1).First().Key);
			}
		}

		/// <summary>
		/// Steps one position forward through the flat list; at the last icon nothing happens.
		/// </summary>
		private void OnRightKeyPresssedCommand()
		{
			var (icon, index) = GetSelected();
			if (icon == null)
				return;
			var iconCount = Icons.Count();
			if (index + 1 < iconCount)
			{
				SelectIcon(Icons.Skip(index + 1).First().Key);
			}
		}

		/// <summary>
		/// Moves up by Columns positions; from the top row (index 0 to 5) nothing happens.
		/// </summary>
		private void OnUpKeyPresssedCommand()
		{
			var (icon, index) = GetSelected();
			if (icon == null)
				return;
			if (index - Columns >= 0)
			{
				SelectIcon(Icons.Skip(index - Columns).First().Key);
			}
		}

		/// <summary>
		/// Marks the icon with the given key as selected and clears every other one. The row passed
		/// to RefreshScrollCommand is index / Columns, so index 13 gives row 2. A key that is not
		/// in Icons leaves nothing selected and causes no scroll.
		/// </summary>
		private void SelectIcon(IconKey iconKey)
		{
			var index = 0;
			foreach (var icon in Icons)
			{
				if (icon.Key == iconKey)
				{
					icon.SetSelected(true);
					RefreshScrollCommand?.Execute(index / Columns);
				}
				else
				{
					icon.SetSelected(false);
				}

				index++;
			}
		}

		private void SetFilterMessage(int numberOfActiveItems)
		{
			switch (numberOfActiveItems)
			{
				case 0:
					FilterMessage = $"No matching icons";
					break;
				case 1:
					FilterMessage = $"{numberOfActiveItems} matching icon";
					break;
				default:
					FilterMessage = $"{numberOfActiveItems} matching icons";
					break;
			}
		}

		/// <summary>
		/// A null or empty filter restores the default list and selects its first entry, leaving
		/// FilterMessage as it was. Otherwise the filter is lowercased, and every repository icon
		/// with a positive keyword distance matches, with None kept only when it was included. The
		/// lazy query is enumerated once to count the matches for FilterMessage and again when the
		/// name-sorted matches are published. The first match is selected when any exist.
		/// </summary>
		private void UpdateFilter(string filter)
		{
			IsFilterActive = !string.IsNullOrEmpty(filter);
			if (!IsFilterActive)
			{
				_sourceCollection.UpdateItems(_defaultIconList);
				SelectIcon(Icons.First().Key);
			}
			else
			{
				var lowerFilter = filter.ToLower();
				var matchinResources = IconRepository
					.Instance
					.Icons
					.Where(x => x.Keywords.GetDistance(lowerFilter) > 0);
				if (!_includeNone)
					matchinResources = matchinResources
						.Where(x => x.Key != IconRepository.None.Key);
				var numberOfActiveItems = matchinResources.Count();

				SetFilterMessage(numberOfActiveItems);

				_sourceCollection.UpdateItems(matchinResources.OrderBy(x => x.Name));
				if (numberOfActiveItems > 0)
				{
					SelectIcon(Icons.First().Key);
				}
			}
		}

		public void Focus()
		{
			IsFocused = true;
		}

		/// <summary>
		/// Scans Icons in display order and returns the first selected item with its position, or
		/// (null, -1) when none is selected; every navigation command stops on that null.
		/// </summary>
		public (IconDefinitionVM icon, int index) GetSelected()
		{
			var index = 0;
			foreach (var icon in Icons)
			{
				if (icon.IsSelected)
					return (icon, index);

				index++;
			}
			return (null, -1);
		}

		/// <summary>
		/// The constructor's selected key is applied here rather than in the constructor, so the
		/// first SelectIcon runs once the auto-scroll behavior reports that it is initialized.
		/// </summary>
		public void OnAutoScrollBehaviorInitialized()
		{
			SelectIcon(_selectedIconKey);
		}
	}
}
