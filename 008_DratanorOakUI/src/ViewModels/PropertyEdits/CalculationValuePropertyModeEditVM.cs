/*
 * Combines the number editor with a mode selector so that a ModableValue, a number plus a
 * CalculationValueMode, can be changed through either part. An edit from the inner editor arrives
 * already paired with a mode and is forwarded unchanged. A mode pick joins the stored value with
 * the new mode through WithMode. _value changes only in UpdateValue, which pushes both the number
 * and the mode into the inner editor and the selector.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class CalculationValuePropertyModeEditVM : PropertyModeEditVM, IPropertyEditVM<ModableValue<double, CalculationValueMode>>
    {
        private SettingModeSelectorVM<CalculationValueMode> _settingModeSelector;
        private ModableValue<double, CalculationValueMode> _value;

        public CalculationValuePropertyModeEditVM(
            ModableValue<double, CalculationValueMode> value,
            CalculationValuePropertyEditVM propertyEditVM,
            params CalculationValueMode[] options
            )
        {
            // Content is checked before value, so when both are null the exception names
            // propertyEditVM.
            Content = propertyEditVM ?? throw new ArgumentNullException(nameof(propertyEditVM));
            _value = value ?? throw new ArgumentNullException(nameof(value));
            Content.SetValueCommand = new RelayCommand<ModableValue<double, CalculationValueMode>>(SetValue);
            // The inner editor must know the current mode before its first send, or it would pair
            // the number with its default Automatic.
            Content.UpdateSelectedMode(_value.Mode);

            // The options become the modes offered, and the selector starts on the current mode.
            _settingModeSelector = new SettingModeSelectorVM<CalculationValueMode>(_value.Mode, options)
            {
                ModeSelectedCommand = new RelayCommand<CalculationValueMode>(OnModeSelectedCommand)
            };
        }

        public CalculationValuePropertyEditVM Content { get; }

        public override IViewable ModeSelector => _settingModeSelector;

        public ICommand SetValueCommand { get; set; }


        private void OnModeSelectedCommand(CalculationValueMode mode)
        {
            // Pairs the new mode with the stored number, not the editor's current one. If a number
            // edit was sent but UpdateValue has not yet followed, the older number goes out with
            // the new mode.
            SetValueCommand?.Execute(_value.WithMode(mode));
        }
        private void SetValue(ModableValue<double, CalculationValueMode> modableValue)
        {
            SetValueCommand?.Execute(modableValue);
        }

        /// <summary>
        /// Content.UpdateValue and UpdateSelectedMode do not send, so this refresh does not flow
        /// back out through the inner editor's SetValueCommand.
        /// </summary>
        public void UpdateValue(ModableValue<double, CalculationValueMode> value)
        {
            _value = value;
            Content.UpdateValue(value.Value);
            Content.UpdateSelectedMode(_value.Mode);
            _settingModeSelector.Update(_value.Mode);
        }
    }
}
