using System;
using System.Windows.Input;
using Dratanor.Library.MVVM;
using Key = Dratanor.Library.Serializable.References.Key;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Content;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// One flag of the flag gallery; the gallery marks at most one of them selected.
    /// </summary>
    /// <remarks>
    /// The gallery hands in its thumbnail generator; it renders stored page objects only, so the
    /// flag is shown from its own path data.
    /// </remarks>
    public sealed class FlagDefinitionVM : ViewModelBase
    {
        private readonly FlagDefinition _flag;
        private bool _isSelected;

        public FlagDefinitionVM(FlagDefinition flag, IThumbnailGenerator thumbnailGenerator)
        {
            _flag = flag ?? throw new ArgumentNullException(nameof(flag));
        }

        public Key Key => _flag.Id;

        public bool IsSelected => _isSelected;

        /// <summary>
        /// Selects the flag (one click); the view passes the flag's key.
        /// </summary>
        public ICommand FlagSelectedCommand { get; set; }

        /// <summary>
        /// Applies the flag (double click or Enter); the view passes the flag's key.
        /// </summary>
        public ICommand FlagSetSelectedCommand { get; set; }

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
