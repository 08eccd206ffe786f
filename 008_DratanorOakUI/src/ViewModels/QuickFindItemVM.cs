/*
 * Shows one quick-find entry. Its name, category and icon come straight from the wrapped item;
 * only the selection flag is held here, and the container sets it as its selection moves.
 */
using System;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// One entry of a quick-find list as the view shows it.
    /// </summary>
    public sealed class QuickFindItemVM : ViewModelBase
    {
        private bool _isSelected;

        public QuickFindItemVM(IQuickFindItem item)
        {
            // The item is required.
            Item = item ?? throw new ArgumentNullException(nameof(item));
        }

        public string Category => Item.Category;

        public AbstractIcons Icon => Item.Icon;

        public IQuickFindItem Item { get; }

        public string Name => Item.Name;

        public bool IsSelected
        {
            get => _isSelected;
            set => SetAndNotifyPropertyChanged(ref _isSelected, value);
        }
    }
}
