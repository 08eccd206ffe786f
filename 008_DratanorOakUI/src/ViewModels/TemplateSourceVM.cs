/*
 * Wraps one template source crate for the navigation list, tracking whether it is the source the
 * navigation filter currently selects and supporting inline rename. Edits never mutate the crate.
 * Rename and clear-name build a new crate with WithDisplayName and pass it to the change handler,
 * while delete passes the current crate. The context menu is rebuilt each time it opens and offers
 * rename, clear and delete only for user-owned sources. Dispose ends the navigation subscription
 * and disposes the menu items.
 */
using Dratanor.Oak.Core.Templates;
using Dratanor.Oak.UI.ContextMenus;
using Dratanor.Library;
using Dratanor.Library.Commands;
using Dratanor.Library.IO;
using Dratanor.Library.MVVM;
using Dratanor.Library.Meta;
using Dratanor.Input;
using Dratanor.Logging;
using Dratanor.UI.WpfControls;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class TemplateSourceVM : ViewModelBase, IDisposable
    {
        private readonly IChangeTemplateSourceHandler _changeHandler;
        private readonly ITemplateSourceCrate _crate;
        private readonly IDisposable _subscription;
        private bool _isRenaming;
        private bool _isSelected;

        public TemplateSourceVM(ITemplateSourceCrate crate, ITemplateFilterService filterService, IChangeTemplateSourceHandler changeHandler)
        {
            _crate = crate;
            _changeHandler = changeHandler;

            // Selection is derived from navigation-filter emissions rather than set by the list.
            // The subscription is released in Dispose.
            _subscription = filterService.Navigation.Subscribe(OnNavigationChanged);

            ContextMenu = new ExtendedContextMenu();
            ContextMenuOpening = new RelayCommand(OnContextMenuOpening);

            // These bindings re-raise change notifications, so Icon updates when IsSelected
            // changes and EditName is re-read when rename mode toggles.
            AddBinding(nameof(IsSelected), nameof(Icon));
            AddBinding(nameof(IsRenaming), nameof(EditName));
        }

        public ICommand ContextMenuOpening { get; }

        public ContextMenu ContextMenu { get; }

        public ITemplateSourceCrate Crate => _crate;

        /// <summary>
        /// Reading returns the current display name. A write takes effect only while renaming, so
        /// values the view pushes outside rename mode are ignored. Committing a write ends rename
        /// mode.
        /// </summary>
        public string EditName
        {
            get => Name;
            set
            {
                if (IsRenaming)
                {
                    OnCommitRename(value);
                }
            }
        }

        public AbstractIcons Icon => _isSelected ? AbstractIcons.FilledChecked : AbstractIcons.FilledBook;

        public bool IsRenaming
        {
            get => _isRenaming;
            set => SetAndNotifyPropertyChanged(ref _isRenaming, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetAndNotifyPropertyChanged(ref _isSelected, value);
        }

        public string Location => _crate.Source.Location;

        /// <summary>
        /// A custom display name overrides the source's own name. Null means no custom name is set,
        /// which is why clearing passes null to WithDisplayName.
        /// </summary>
        public string Name => _crate.DisplayName ?? _crate.Source.Name;

        public ITemplateSource Source => _crate.Source;

        private void OnClearCustomName()
        {
            var crate = _crate.WithDisplayName(null);
            _changeHandler.UpdateSource(crate);
        }

        private void OnCommitRename(string updatedName)
        {
            var crate = _crate.WithDisplayName(updatedName);
            _changeHandler.UpdateSource(crate);
            IsRenaming = false;
        }

        private void OnContextMenuOpening()
        {
            // Items built on the previous opening are disposed and removed first, so menu items
            // and their commands don't pile up across openings.
            ContextMenuExtensions.DisposeItems(ContextMenu);
            ContextMenu.Items.Clear();

            if (_crate.Owner == TemplateSourceOwner.User)
            {
                ContextMenu.Items.Add(new ExtendedContextMenuItem(new RelayCommand(OnStartRenaming), "Rename", AbstractIcons.Empty, Hotkey.None));

                // "Clear custom name" appears only when a display name is set. For example, a user
                // source renamed to "Drafts" shows it, while an unrenamed one does not.
                if (_crate.DisplayName != null)
                {
                    ContextMenu.Items.Add(new ExtendedContextMenuItem(new RelayCommand(OnClearCustomName), "Clear custom name", AbstractIcons.Empty, Hotkey.None));
                }

                ContextMenu.Items.Add(new ExtendedContextMenuItem(new RelayCommand(OnRemoveSource), "Delete", AbstractIcons.Delete, Hotkey.None));
                ContextMenu.Items.Add(new ExtendedMenuSeparator());
            }

            ContextMenu.Items.Add(new ExtendedContextMenuItem(new RelayCommand(OnOpenFolderInFileExplorer), "Open Folder in File Explorer", AbstractIcons.OpenInNewWindow, Hotkey.None));
        }

        /// <summary>
        /// A source is selected only when the filter names a current source whose key equals this
        /// crate's key. A null CurrentSource deselects every source.
        /// </summary>
        private void OnNavigationChanged(ITemplateNavigationFilter filter) 
            => IsSelected = filter.CurrentSource != null && _crate.Key.Equals(filter.CurrentSource.Key);

        private void OnOpenFolderInFileExplorer()
        {
            string folderPath = _crate.Source.Location;

            // Any exception from opening the folder is logged and swallowed, so the menu command
            // itself does not throw.
            try
            {
                WindowsFileSystem.OpenFolderInFileExplorer(folderPath);
            }
            catch (Exception ex)
            {
                Logger.Log(ex);
            }
        }

        private void OnRemoveSource() => _changeHandler.RemoveSource(_crate);

        private void OnStartRenaming() => IsRenaming = true;

        /// <summary>
        /// Leaves rename mode without committing, after which the EditName setter ignores further
        /// writes.
        /// </summary>
        internal void CancelEditName() => IsRenaming = false;

        public void Dispose()
        {
            _subscription.Dispose();
            ContextMenuExtensions.DisposeItems(ContextMenu);
        }
    }
}
