using System.Collections.Generic;
using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Lets the user pick one of the offered modes. Picking runs ModeSelectedCommand with the new
    /// mode; Update only shows a mode that was set elsewhere.
    /// </summary>
    public sealed class SettingModeSelectorVM<TMode> : ViewModelBase, IViewable
    {
        private TMode _selectedMode;

        public SettingModeSelectorVM(TMode selectedMode, params TMode[] options)
        {
            _selectedMode = selectedMode;
            Options = options;
        }

        public IReadOnlyList<TMode> Options { get; }

        /// <summary>
        /// True when there is a choice to make, so a single mode need not be shown.
        /// </summary>
        public bool HasOptions => Options.Count > 1;

        public ICommand ModeSelectedCommand { get; set; }

        public TMode SelectedMode
        {
            get => _selectedMode;
            set
            {
                if (SetAndNotifyPropertyChanged(ref _selectedMode, value))
                    ModeSelectedCommand?.Execute(value);
            }
        }

        public void Update(TMode selectedMode)
        {
            SetAndNotifyPropertyChanged(ref _selectedMode, selectedMode, nameof(SelectedMode));
        }
    }
}
