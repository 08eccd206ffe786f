/*
 * Edits one number while holding the calculation mode it belongs to. Setting Value pairs the
 * number with the current SelectedMode and sends the result through SetValueCommand. UpdateValue
 * and UpdateSelectedMode refresh the state from outside without sending anything.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class CalculationValuePropertyEditVM : ViewModelBase, IPropertyEditWithSettingMode<CalculationValueMode>
    {
        private double _value;

        /// <summary>
        /// Starts in Automatic until the owner calls UpdateSelectedMode.
        /// </summary>
        public CalculationValuePropertyEditVM(double value)
        {
            _value = value;
            SelectedMode = CalculationValueMode.Automatic;
        }

        public CalculationValueMode SelectedMode { get; private set; }

        public ICommand SetValueCommand { get; set; }

        public double Value
        {
            get { return _value; }

            set
            {
                SetAndNotifyPropertyChanged(ref _value, value);
                // The send is not conditional on the number having changed, and it uses
                // SelectedMode as it stands at this moment.
                SetValueCommand?.Execute(ModableValue<double, CalculationValueMode>.Create(value, SelectedMode));
            }
        }

        /// <summary>
        /// Raises the notification by hand because SelectedMode is an auto-property with no backing
        /// field to pass by ref.
        /// </summary>
        public void UpdateSelectedMode(CalculationValueMode selectedMode)
        {
            SelectedMode = selectedMode;
            OnPropertyChanged(nameof(SelectedMode));
        }

        /// <summary>
        /// Unlike the Value setter, this does not send, so an owner can push a value in without
        /// triggering a new edit.
        /// </summary>
        public void UpdateValue(double value)
        {
            SetAndNotifyPropertyChanged(ref _value, value);
        }
    }
}
