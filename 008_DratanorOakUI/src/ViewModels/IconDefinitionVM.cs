using System.Windows.Input;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.OptionProviders;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// One icon of the icon gallery; the gallery marks at most one of them selected.
    /// </summary>
    public sealed class IconDefinitionVM : ViewModelBase
    {
        private readonly IconDefinition _icon;
        private bool _isSelected;

        public IconDefinitionVM(IconDefinition icon)
        {
            _icon = icon;
        }

        public IconKey Key => _icon.Key;

        public bool IsSelected => _isSelected;

        /// <summary>
        /// Selects the icon (one click); the view passes the icon's key.
        /// </summary>
        public ICommand IconSelectedCommand { get; set; }

        /// <summary>
        /// Applies the icon (double click or Enter); the view passes the icon's key.
        /// </summary>
        public ICommand IconSetSelectedCommand { get; set; }

        public void SetSelected(bool isSelected)
        {
            if (_isSelected == isSelected)
            {
                return;
            }

            _isSelected = isSelected;
            NotifyPropertyChanged(nameof(IsSelected));
        }
    }
}
