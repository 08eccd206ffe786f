/*
 * Lets the user pick a text rotation from four fixed angles (-90, 0, 90, 180), each shown as a
 * boolean option, and sends a picked angle to an externally assigned command. Values pushed from
 * outside go through UpdateValue, which recomputes every flag without running the command.
 * SelectedMode is stored and announced on its own.
 */
using Dratanor.Dynamic.Settings;
using System.Windows.Input;

using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public class TextRotationPropertyEditVM : ViewModelBase, IPropertyEditVM<double>, IPropertyEditWithSettingMode
    {
        private bool _is0;
        private bool _is180;

        private bool _is90;

        private bool _is90Minus;
        private double _rotationValue;

        public TextRotationPropertyEditVM(double rotationValue)
        {
            _rotationValue = rotationValue;
            // Comparisons are exact, so any other angle, such as 45.0, leaves all four flags
            // false. The constructor raises no change notifications.
            _is90Minus = Equals(rotationValue, -90.0);
            _is0 = Equals(rotationValue, 0.0);
            _is90 = Equals(rotationValue, 90.0);
            _is180 = Equals(rotationValue, 180.0);
        }

        public bool Is0
        {
            get => _is0;
            set
            {
                SetAndNotifyPropertyChanged(ref _is0, value);
                // The command fires only when this option is selected, so clearing it sends
                // nothing.
                if (value) { _rotationValue = 0.0; SetValueCommand?.Execute(_rotationValue); }
            }
        }

        public bool Is180
        {
            get => _is180;
            set
            {
                SetAndNotifyPropertyChanged(ref _is180, value);
                // Setting one flag here leaves the other three as they are; only UpdateValue
                // recomputes all four together.
                if (value) { _rotationValue = 180.0; SetValueCommand?.Execute(_rotationValue); }
            }
        }

        public bool Is90Minus
        {
            get => _is90Minus;
            set
            {
                SetAndNotifyPropertyChanged(ref _is90Minus, value);
                if (value) { _rotationValue = -90.0; SetValueCommand?.Execute(_rotationValue); }
            }
        }

        public bool Is90
        {
            get => _is90;
            set
            {
                SetAndNotifyPropertyChanged(ref _is90, value);
                if (value) { _rotationValue = 90.0; SetValueCommand?.Execute(_rotationValue); }
            }
        }

        public SettingMode SelectedMode { get; private set; }
        public ICommand SetValueCommand { get; set; }

        public void UpdateSelectedMode(SettingMode selectedMode)
        {
            SelectedMode = selectedMode;
            // The auto-property setter raises nothing, so the notification is sent explicitly.
            OnPropertyChanged(nameof(SelectedMode));
        }

        public void UpdateValue(double value)
        {
            // Each flag gets an exact comparison and is notified on its own, with no command run.
            // For example, 90.0 sets Is90 and clears the others, while 45.0 clears all four.
            _rotationValue = value;
            SetAndNotifyPropertyChanged(ref _is90, value == 90.0, nameof(Is90));
            SetAndNotifyPropertyChanged(ref _is90Minus, value == -90.0, nameof(Is90Minus));
            SetAndNotifyPropertyChanged(ref _is180, value == 180.0, nameof(Is180));
            SetAndNotifyPropertyChanged(ref _is0, value == 0.0, nameof(Is0));
        }
    }
}
