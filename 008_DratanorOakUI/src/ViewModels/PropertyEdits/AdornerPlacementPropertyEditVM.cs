using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.ViewModels.Placement;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits where an adorner is placed: the view opens the placement gallery in a popup, and a
    /// placement picked there is sent through SetValueCommand and closes the popup.
    /// </summary>
    public sealed class AdornerPlacementPropertyEditVM : ViewModelBase, IPropertyEditVM<LayoutPlacementSettings>
    {
        private LayoutPlacementSettings _value;

        public AdornerPlacementPropertyEditVM(LayoutPlacementSettings value)
        {
            _value = value;
            Gallery = new AdornerPlacementGalleryVM
            {
                TemplateSelected = new RelayCommand<LayoutPlacementSettings>(OnPlacementSelected)
            };
        }

        /// <summary>
        /// Set by the view, so that a pick closes its popup.
        /// </summary>
        public ICommand ClosePopupCommand { get; set; }

        public AdornerPlacementGalleryVM Gallery { get; }

        public ICommand SetValueCommand { get; set; }

        public LayoutPlacementSettings Value
        {
            get => _value;
            private set => SetAndNotifyPropertyChanged(ref _value, value);
        }

        public void UpdateValue(LayoutPlacementSettings value)
        {
            Value = value;
        }

        private void OnPlacementSelected(LayoutPlacementSettings placement)
        {
            Value = placement;
            SetValueCommand?.Execute(placement);
            ClosePopupCommand?.Execute(null);
        }
    }
}
