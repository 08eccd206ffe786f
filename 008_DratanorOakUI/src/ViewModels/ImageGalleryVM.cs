/*
 * Backs a picker for the image resources of the current project, shown as ImageResourceVM
 * thumbnails in a six-column grid, and passes the chosen ResourceItemKey to the caller's
 * SetValueCommand before raising RequestClose. The constructor subscribes to the project pipeline,
 * starting with its last result, so every result reloads the name-sorted default list that feeds
 * _sourceCollection and, through a ProxyCollection, Images. Dispose ends that subscription.
 * Filtering narrows the default list by name, the arrow keys move the selection by grid position
 * through GetSelected and SelectImage, and BrowseImageCommand adds an image file to the project
 * and commits it at once.
 */
using IImageResource = Dratanor.Oak.Core.Resources.ResourceItems.IImageResource;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows.Input;

using Dratanor.Events;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.Interfaces;
using Dratanor.UI.Collections;

namespace Dratanor.Oak.UI.ViewModels
{
	public sealed class ImageGalleryVM : ViewModelBase, IViewableWithMetaData, ICloseRequester, IAutoScrollContainer, IDisposable
	{
		private readonly IStatefulCommandHandlerContainer _commands;
		/// <summary>
		/// Every image resource of the latest project, ordered by Name. It is refilled in place on
		/// each project result and serves both as the unfiltered view and as the set the filter
		/// searches.
		/// </summary>
		private readonly List<IImageResource> _defaultImageList;
		private readonly IProgressRecorder _progressRecorder;
		private readonly ResourceItemKey _selectedImageKey;
		private readonly ImmutableObservableCollection<IImageResource> _sourceCollection;
		private readonly IDisposable _subscription;
		private string _filter;
		private string _filterMessage = string.Empty;
		private bool _isFilterActive;
		private bool _isFocused;
		private EventSource<IViewableWithMetaData, EventArgs> _metaDataChanged;
		private EventSource<ICloseRequester, EventArgs> _requestClose;

		public ImageGalleryVM(ResourceItemKey selectedImageKey, ICommand setValueCommand, IThumbnailGenerator thumbnailGenerator, IStatefulCommandHandlerContainer commands, IProjectPipeline projectPipeline, IProgressRecorder progressRecorder)
		{
			_selectedImageKey = selectedImageKey;
			SetValueCommand = setValueCommand ?? throw new ArgumentNullException(nameof(setValueCommand));
			_commands = commands ?? throw new ArgumentNullException(nameof(commands));
			_progressRecorder = progressRecorder ?? throw new ArgumentNullException(nameof(progressRecorder));
			MetaData = new ManualMetaData("Select image", (AbstractIcons)162);
			ExecuteSelectedCommand = new RelayCommand(OnExecuteSelectedCommand);
			RightKeyPresssedCommand = new RelayCommand(OnRightKeyPresssedCommand);
			LeftKeyPresssedCommand = new RelayCommand(OnLeftKeyPresssedCommand);
			UpKeyPresssedCommand = new RelayCommand(OnUpKeyPresssedCommand);
			DownKeyPresssedCommand = new RelayCommand(OnDownKeyPresssedCommand);

			_defaultImageList = new List<IImageResource>();
			_sourceCollection = new ImmutableObservableCollection<IImageResource>();
			// Thumbnails come from the injected generator; each item's select and set commands
			// route back into this class.
			var ride = new ProxyCollection<IImageResource, ImageResourceVM>(_sourceCollection, ir => new ImageResourceVM(thumbnailGenerator, ir)
			{
				ImageSetSelectedCommand = new RelayCommand<ResourceItemKey>(OnImageSetSelectedCommand),
				ImageSelectedCommand = new RelayCommand<ResourceItemKey>(OnImageSelectedCommand)
			});

			Images = new WpfObservableCollection<ImageResourceVM>(ride);
			// StartWith emits LastResult ahead of later results, so the current project's images
			// are loaded without waiting for the next pipeline result.
			_subscription = projectPipeline.StartWith(projectPipeline.LastResult).Subscribe(SessionOnProjectChanged);
		}

		public bool AutoFocus => true;

		/// <summary>
		/// Each read creates a new command instance.
		/// </summary>
		public ICommand BrowseImageCommand => new RelayCommand(OnBrowseImageCommand);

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
		public ICommand GotFocusCommand => new RelayCommand(Focus);

		public WpfObservableCollection<ImageResourceVM> Images { get; }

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

		private void ExecuteSelected(ResourceItemKey imageKey)
		{
			SetValueCommand?.Execute(imageKey);
			_requestClose.Raise(this, EventArgs.Empty);
		}

		/// <summary>
		/// Rebuilds the default list from the project's image resources sorted by Name and
		/// publishes it, replacing whatever the grid currently shows.
		/// </summary>
		private void LoadGalleryImages(Project project)
		{
			var orderedImages = project.Resources
				.GetResourceItemsOfType<IImageResource>()
				.OrderBy(x => x.Name)
				.ToList();
			_defaultImageList.Clear();
			_defaultImageList.AddRange(orderedImages);
			_sourceCollection.UpdateItems(_defaultImageList);
		}

		/// <summary>
		/// Stops when the locator's Result is false; otherwise only the first located path is used.
		/// </summary>
		private void OnBrowseImageCommand()
		{
			var locator = new ImageFileLocator(false, false, null);
			var files = locator.Locate();
			if (!locator.Result)
				return;

			OnCandidateFile(files.First());
		}

		/// <summary>
		/// Runs inside a progress-recording scope that ends even when an exception leaves the
		/// method. A null path throws ArgumentNullException directly. Any failure while creating
		/// the resource, running the baked AddResourceItemCommand, or committing and closing is
		/// rethrown as a UserViewableException that carries the caught exception. The new resource
		/// is keyed by its content hash, and that key is what gets committed.
		/// </summary>
		private void OnCandidateFile(string path)
		{
			using (_progressRecorder.Record())
			{
				if (path == null)
					throw new ArgumentNullException(nameof(path));

				try
				{
					var imageResource = ImageResource.FromFileWithContentHashAsKey(path);
					var command = new AddResourceItemCommand(imageResource);
					_commands.Bake(command).Execute();
					ExecuteSelected(imageResource.Key);
				}
				catch (Exception ex)
				{
					throw new UserViewableException(Guid.Parse("{1E81D5B5-72C7-43F7-93AC-EA5E529DDD27}"), "An unknown error occurred while trying to load the selected image. Try again and if the problem persists, please contact support", "Failed to load selected image", true, ex);
				}
			}
		}

		/// <summary>
		/// With 8 images, index 1 moves down to 7; index 3 has no image at 9, but row 1 exists
		/// below its row 0, so it goes to the last image, 7; index 6 is in the last row and stays.
		/// </summary>
		private void OnDownKeyPresssedCommand()
		{
			var (image, index) = GetSelected();
			if (image == null)
				return;
			var imageCount = Images.Count();
			if (index + Columns >= imageCount)
			{
				if (imageCount / Columns > index / Columns)
				{
					SelectImage(Images.Last().Key);
				}
			}
			else
			{
				SelectImage(Images.Skip(index + Columns).First().Key);
			}
		}

		private void OnExecuteSelectedCommand()
		{
			var (image, index) = GetSelected();
			if (image == null)
				return;
			ExecuteSelected(image.Key);
		}

		private void OnImageSelectedCommand(ResourceItemKey imageKey)
		{
			SelectImage(imageKey);
		}

		private void OnImageSetSelectedCommand(ResourceItemKey imageKey)
		{
			ExecuteSelected(imageKey);
		}

		/// <summary>
		/// Steps one position back through the flat list, crossing row starts; at index 0 nothing
		/// happens.
		/// </summary>
		private void OnLeftKeyPresssedCommand()
		{
			var (image, index) = GetSelected();
			if (image == null)
				return;
			if (index - 1 >= 0)
			{
				SelectImage(Images.Skip(index - 1).First().Key);
			}
		}

		/// <summary>
		/// Steps one position forward; at the last image nothing happens.
		/// </summary>
		private void OnRightKeyPresssedCommand()
		{
			var (image, index) = GetSelected();
			if (image == null)
				return;
			var imageCount = Images.Count();
			if (index + 1 < imageCount)
			{
				SelectImage(Images.Skip(index + 1).First().Key);
			}
		}

		/// <summary>
		/// Moves up by Columns positions; from the top row nothing happens.
		/// </summary>
		private void OnUpKeyPresssedCommand()
		{
			var (image, index) = GetSelected();
			if (image == null)
				return;
			if (index - Columns >= 0)
			{
				SelectImage(Images.Skip(index - Columns).First().Key);
			}
		}

		/// <summary>
		/// Selects the matching image, clears all others, and scrolls to row index / Columns; for
		/// example, index 7 gives row 1. An unknown key leaves nothing selected.
		/// </summary>
		private void SelectImage(ResourceItemKey imageKey)
		{
			var index = 0;
			foreach (var image in Images)
			{
				if (image.Key == imageKey)
				{
					image.SetSelected(true);
					RefreshScrollCommand?.Execute(index / Columns);
				}
				else
				{
					image.SetSelected(false);
				}

				index++;
			}
		}

		/// <summary>
		/// Every pipeline result, including the initial LastResult, reloads the gallery from its
		/// project.
		/// </summary>
		private void SessionOnProjectChanged(ProjectResult projectResult)
		{
			LoadGalleryImages(projectResult.Project);
		}

		private void SetFilterMessage(int numberOfActiveItems)
		{
			switch (numberOfActiveItems)
			{
				case 0:
					FilterMessage = $"No matching images";
					break;
				case 1:
					FilterMessage = $"{numberOfActiveItems} matching image";
					break;
				default:
					FilterMessage = $"{numberOfActiveItems} matching images";
					break;
			}
		}

		/// <summary>
		/// A null or empty filter restores the default list and selects its first image, if there
		/// is one. Otherwise matching is a case-insensitive substring test on Name, run against the
		/// default list only; for example, "LOGO" matches "site_logo.png". The lazy query is
		/// counted for FilterMessage, then sorted and published, and the first match is selected
		/// when any exist.
		/// </summary>
		private void UpdateFilter(string filter)
		{
			IsFilterActive = !string.IsNullOrEmpty(filter);
			if (!IsFilterActive)
			{
				_sourceCollection.UpdateItems(_defaultImageList);
				var firstImage = Images.FirstOrDefault();
				if (firstImage != null)
					SelectImage(firstImage.Key);
			}
			else
			{
				var lowerFilter = filter.ToLower();
				var matchinResources = _defaultImageList
					.Where(x => x.Name.ToLower().Contains(lowerFilter));

				var numberOfActiveItems = matchinResources.Count();

				SetFilterMessage(numberOfActiveItems);

				_sourceCollection.UpdateItems(matchinResources.OrderBy(x => x.Name));
				if (numberOfActiveItems > 0)
				{
					SelectImage(Images.First().Key);
				}
			}
		}

		/// <summary>
		/// Ends the pipeline subscription so later project results no longer reload this gallery.
		/// </summary>
		public void Dispose()
		{
			_subscription.Dispose();
		}

		public void Focus()
		{
			IsFocused = true;
		}

		/// <summary>
		/// Scans Images in display order and returns the first selected image with its position, or
		/// (null, -1) when none is selected.
		/// </summary>
		public (ImageResourceVM image, int index) GetSelected()
		{
			var index = 0;
			foreach (var image in Images)
			{
				if (image.IsSelected)
					return (image, index);

				index++;
			}
			return (null, -1);
		}

		/// <summary>
		/// The constructor's selected key is applied once the auto-scroll behavior is initialized,
		/// so this first SelectImage can trigger RefreshScrollCommand.
		/// </summary>
		public void OnAutoScrollBehaviorInitialized()
		{
			SelectImage(_selectedImageKey);
		}
	}
}
