/*
 * Splits a number format container into four editors, each offering only the Manual and Inherit
 * modes. Every sub-edit is applied to the latest stored container through its With method, then
 * stored and sent upward whole. UpdateValue instead stores an incoming container and pushes each
 * setting into its editor.
 */
using System;
using System.Windows.Input;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// Edits the number format settings of a modifier as one container: a change of the decimals, the
    /// magnitude, the prefix or the postfix sends the whole container with that setting replaced.
    /// </summary>
    public sealed class NumberFormatSettingsContainerPropertyEditVM : ViewModelBase, IPropertyEditVM<NumberFormatSettingsContainer>
    {
        /// <summary>
        /// This is the base for every next edit, so changes made one after another add up.
        /// </summary>
        private NumberFormatSettingsContainer _container;

        public NumberFormatSettingsContainerPropertyEditVM(NumberFormatSettingsContainer container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));

            // Decimals are bounded to 0 through 15 in the integer editor; magnitude, prefix and
            // postfix have no bounds.
            DecimalCountProperty = new PropertyModeEditVM<int>(container.DecimalCount,
                new IntegerPropertyEditVM(container.DecimalCount.Value) { MinValue = 0, MaxValue = 15 },
                SettingMode.Manual, SettingMode.Inherit)
            {
                // The lambda reads _container when it runs, not when it is built. After a prefix
                // change to "$", a later change of decimals to 2 yields a container holding both.
                SetValueCommand = new RelayCommand<ModableValue<int>>(v => Change(_container.WithDecimals(v)))
            };

            MagnitudeProperty = new PropertyModeEditVM<int>(container.Magnitude,
                new IntegerPropertyEditVM(container.Magnitude.Value),
                SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = new RelayCommand<ModableValue<int>>(v => Change(_container.WithMagnitude(v)))
            };

            PrefixProperty = new PropertyModeEditVM<string>(container.Prefix,
                new StringPropertyEditVM(container.Prefix.Value),
                SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = new RelayCommand<ModableValue<string>>(v => Change(_container.WithPrefix(v)))
            };

            PostfixProperty = new PropertyModeEditVM<string>(container.Postfix,
                new StringPropertyEditVM(container.Postfix.Value),
                SettingMode.Manual, SettingMode.Inherit)
            {
                SetValueCommand = new RelayCommand<ModableValue<string>>(v => Change(_container.WithPostfix(v)))
            };
        }

        public PropertyModeEditVM<int> DecimalCountProperty { get; }

        public PropertyModeEditVM<int> MagnitudeProperty { get; }

        public PropertyModeEditVM<string> PostfixProperty { get; }

        public PropertyModeEditVM<string> PrefixProperty { get; }

        public ICommand SetValueCommand { get; set; }

        private void Change(NumberFormatSettingsContainer container)
        {
            // The container is stored before sending, so the next edit starts from it even if
            // nothing calls UpdateValue.
            _container = container;
            SetValueCommand?.Execute(container);
        }

        public void UpdateValue(NumberFormatSettingsContainer value)
        {
            // This makes later edits build on the value set from outside rather than on the last
            // local edit.
            _container = value;
            DecimalCountProperty.UpdateValue(value.DecimalCount);
            MagnitudeProperty.UpdateValue(value.Magnitude);
            PrefixProperty.UpdateValue(value.Prefix);
            PostfixProperty.UpdateValue(value.Postfix);
        }
    }
}
