using System;
using System.Windows.Input;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// Pairs a value editor with a mode selector. Both report through SetValueCommand as a whole
    /// <see cref="ModableValue{TValue}"/>: a new value keeps the mode, a new mode keeps the last
    /// value.
    /// </summary>
    public class PropertyModeEditVM<TValue> : PropertyModeEditVM, IPropertyEditVM<ModableValue<TValue>>
    {
        private readonly SettingModeSelectorVM<SettingMode> _settingModeSelector;
        private ModableValue<TValue> _value;

        public PropertyModeEditVM(ModableValue<TValue> value, IPropertyEditVM<TValue> content, params SettingMode[] options)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
            Content = content ?? throw new ArgumentNullException(nameof(content));
            Content.SetValueCommand = new RelayCommand<TValue>(OnValueSet);
            (Content as IPropertyEditWithSettingMode)?.UpdateSelectedMode(_value.Mode);

            _settingModeSelector = new SettingModeSelectorVM<SettingMode>(_value.Mode, options)
            {
                ModeSelectedCommand = new RelayCommand<SettingMode>(OnModeSelected)
            };
        }

        public IPropertyEditVM<TValue> Content { get; }

        public override IViewable ModeSelector => _settingModeSelector;

        public ICommand SetValueCommand { get; set; }

        private void OnModeSelected(SettingMode mode)
        {
            _value = _value.WithMode(mode);
            (Content as IPropertyEditWithSettingMode)?.UpdateSelectedMode(mode);
            SetValueCommand?.Execute(_value);
        }

        private void OnValueSet(TValue value)
        {
            _value = _value.WithValue(value);
            SetValueCommand?.Execute(_value);
        }

        /// <summary>
        /// Shows a value set elsewhere in both children without sending anything.
        /// </summary>
        public void UpdateValue(ModableValue<TValue> value)
        {
            _value = value;
            Content.UpdateValue(value.Value);
            (Content as IPropertyEditWithSettingMode)?.UpdateSelectedMode(value.Mode);
            _settingModeSelector.Update(value.Mode);
        }
    }
}
