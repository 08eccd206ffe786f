/*
 * Wraps a value editor and an automatic/manual mode selector as one editor for a modable axis
 * limit. The constructor points the inner editor's command at OnValueSet and the selector's at
 * OnModeSelected. Each handler rebuilds _value from the last stored limit and forwards the result
 * through SetValueCommand. UpdateValue takes a limit from outside and pushes its parts down into
 * both children.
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
    /// Pairs an axis limit's editor with a selector of its mode (automatic or manual); both report
    /// upward through SetValueCommand as one modable limit: a new value keeps the mode, a new mode
    /// keeps the last value.
    /// </summary>
    public sealed class AxisValuePropertyEditVM<TValue> : PropertyModeEditVM, IPropertyEditVM<ModableValue<TValue, AxisValueMode>>
    {
        private readonly SettingModeSelectorVM<AxisValueMode> _settingModeSelector;
        private ModableValue<TValue, AxisValueMode> _value;

        public AxisValuePropertyEditVM(ModableValue<TValue, AxisValueMode> value, IPropertyEditVM<TValue> template)
        {
            _value = value ?? throw new ArgumentNullException(nameof(value));
            Content = template ?? throw new ArgumentNullException(nameof(template));
            // This overwrites any command the template already had, so its edits reach the owner
            // only as whole limits built here.
            Content.SetValueCommand = new RelayCommand<TValue>(OnValueSet);
            _settingModeSelector = new SettingModeSelectorVM<AxisValueMode>(_value.Mode, AxisValueMode.Automatic, AxisValueMode.Manual)
            {
                ModeSelectedCommand = new RelayCommand<AxisValueMode>(OnModeSelected)
            };
        }

        public IPropertyEditVM<TValue> Content { get; }

        public override IViewable ModeSelector => _settingModeSelector;

        public ICommand SetValueCommand { get; set; }

        private void OnModeSelected(AxisValueMode mode)
        {
            _value = _value.WithMode(mode);
            SetValueCommand?.Execute(_value);
        }

        private void OnValueSet(TValue value)
        {
            _value = _value.WithValue(value);
            SetValueCommand?.Execute(_value);
        }

        public void UpdateValue(ModableValue<TValue, AxisValueMode> value)
        {
            // Storing the outside limit here matters: without it, the next pick would be combined
            // with a stale limit.
            _value = value;
            Content.UpdateValue(value.Value);
            _settingModeSelector.Update(value.Mode);
        }
    }
}
