/*
 * Combines a size editor with a mode selector over one stored modable size. A typed number
 * replaces only the value and a chosen mode replaces only the mode; each time, the whole pair is
 * sent. UpdateValue pushes an incoming pair into both parts.
 */
using System;
using System.Windows.Input;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Pairs a size editor with a selector of its sizing mode; both report upward through
    /// SetValueCommand as one modable size.
    /// </summary>
    public sealed class SizePropertyModeEditVM : PropertyModeEditVM, IPropertyEditVM<ModableValue<double, SizeSettingMode>>
    {
        private readonly SettingModeSelectorVM<SizeSettingMode> _settingModeSelector;
        private ModableValue<double, SizeSettingMode> _value;

        public SizePropertyModeEditVM(ModableValue<double, SizeSettingMode> value, SizePropertyEditVM content, params SizeSettingMode[] options)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
            Content = content ?? throw new ArgumentNullException(nameof(content));
            // This overwrites any SetValueCommand the content had, so its edits reach only this
            // class.
            Content.SetValueCommand = new RelayCommand<double>(OnValueSet);
            _settingModeSelector = new SettingModeSelectorVM<SizeSettingMode>(_value.Mode, options)
            {
                ModeSelectedCommand = new RelayCommand<SizeSettingMode>(OnModeSelected)
            };
        }

        public SizePropertyEditVM Content { get; }

        public override IViewable ModeSelector => _settingModeSelector;

        public ICommand SetValueCommand { get; set; }

        private void OnModeSelected(SizeSettingMode mode)
        {
            // The stored value keeps the last typed number: a size of 150 gets the new mode and is
            // still 150.
            _value = _value.WithMode(mode);
            SetValueCommand?.Execute(_value);
        }

        private void OnValueSet(double value)
        {
            // The stored mode is kept the same way, so only the number in the pair changes.
            _value = _value.WithValue(value);
            SetValueCommand?.Execute(_value);
        }

        public void UpdateValue(ModableValue<double, SizeSettingMode> value)
        {
            _value = value;
            Content.UpdateValue(value.Value);
            _settingModeSelector.Update(value.Mode);
        }
    }
}
