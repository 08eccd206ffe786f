/*
 * Wraps one template's metadata for display in the template list, and offers a context menu action
 * that shows the template file in Explorer. The constructor subscribes to the metadata and
 * thumbnail loaded events and then starts both loads. Each event sets a flag whose setter
 * re-announces the properties that depend on it. Thumbnail builds a fresh bitmap from the
 * thumbnail path on every read once loading is done. GetData hands the template's resource data to
 * the inserting view model.
 */
namespace Dratanor.Oak.UI.ViewModels
{
	using Dratanor.Events;
	using Dratanor.Input;
	using Dratanor.Library.Commands;
	using Dratanor.Library.Meta;
	using Dratanor.Library.MVVM;
	using Dratanor.Oak.Core.Content;
	using Dratanor.Oak.Core.IO;
	using Dratanor.UI.WpfControls;
	using System;
	using System.Diagnostics;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media.Imaging;

	public sealed class PageObjectTemplateVM :
		ViewModelBase
	{
		private readonly PageObjectTemplateMetaData _metaData;
		private EventListener _eventListener;
		private bool _isMetaDataLoaded;

		private bool _isThumbnailLoaded;

		public PageObjectTemplateVM(PageObjectTemplateMetaData metaData)
		{
			this._metaData = metaData;

			// Subscribing before the load calls ensures an event raised during those calls still
			// reaches the handlers.
			this._eventListener.SubscribeWeak<PageObjectTemplateMetaData, EventArgs>(this._metaData.MetaDataLoaded, this.OnMetaDataLoaded);
			this._eventListener.SubscribeWeak<PageObjectTemplateMetaData, EventArgs>(this._metaData.ThumbnailLoaded, this.OnThumbnailLoaded);

			this._metaData.LoadMetaData();
			this._metaData.LoadThumbnail();

			this.ContextMenu = new ExtendedContextMenu();
			this.ContextMenu.Items.Add(new ExtendedContextMenuItem(new RelayCommand(this.OnOpenFileLocationCommand), "Open file location", AbstractIcons.Folder_Open_Document, Hotkey.None));
		}

		public ICommand ContextMenuOpenCommand { get; }

		public ContextMenu ContextMenu { get; }

		public bool IsMetaDataLoaded
		{
			get => this._isMetaDataLoaded;
			private set
			{
				// Name and Source read the metadata directly, so they are re-announced only when
				// the loaded flag actually changes.
				if (this.SetAndNotifyPropertyChanged(ref this._isMetaDataLoaded, value))
				{
					this.OnPropertyChanged(nameof(this.Name));
					this.OnPropertyChanged(nameof(this.Source));
				}
			}
		}

		public bool IsThumbnailLoaded
		{
			get => this._isThumbnailLoaded;
			private set
			{
				if (this.SetAndNotifyPropertyChanged(ref this._isThumbnailLoaded, value))
				{
					// Thumbnail is computed on read, so it must be announced whenever the flag
					// changes.
					this.OnPropertyChanged(nameof(this.Thumbnail));
				}
			}
		}

		public ICommand ItemSelectedCommand { get; set; }

		public string Name => this._metaData.Name;

		public string Source => this._metaData.Source;

		public BitmapSource Thumbnail
		{
			get
			{
				if (this.IsThumbnailLoaded == true)
				{
					// A new bitmap is created on each read; nothing is cached here.
					BitmapImage bitmap = new BitmapImage();

					bitmap.BeginInit();
					// OnLoad reads the whole image during EndInit, so the file is not held open
					// afterwards.
					bitmap.CacheOption = BitmapCacheOption.OnLoad;
					// The Uri constructor needs an absolute path; a relative one throws
					// UriFormatException.
					bitmap.UriSource = new Uri(_metaData.ThumbnailPath);
					bitmap.EndInit();

					return bitmap;
				}

				// Null until the thumbnail has finished loading.
				return null;
			}
		}

		private void OnMetaDataLoaded(PageObjectTemplateMetaData sender, EventArgs args)
		{
			this.IsMetaDataLoaded = true;
		}

		private void OnOpenFileLocationCommand()
		{
			FileExplorer.OpenFolderAndSelectFile(this._metaData.FullName);
		}

		private void OnThumbnailLoaded(PageObjectTemplateMetaData sender, EventArgs args)
		{
			this.IsThumbnailLoaded = true;
		}

		public PageObjectResourceData GetData()
		{
			return this._metaData.GetData();
		}
	}

	/// <summary>
	/// Opens Explorer on a file's folder with the file selected.
	/// </summary>
	public static class FileExplorer
	{
		#region Public Methods

		public static void OpenFolderAndSelectFile(string path)
		{
			// For a path like C:\t\a b.tpl the argument is /select, "C:\t\a b.tpl"; the quotes
			// keep paths with spaces together.
			string argument = $@"/select, ""{path}""";
			Process.Start("explorer.exe", argument);
		}

		#endregion Public Methods
	}
}
