/*
 * Edits one gauge bound that is either calculated automatically or entered manually. The
 * constructor wraps the given number editor in a PropertyModeEditVM and sends its edits through
 * OnSetValueCommand to the SetValueCommand set from outside. The owner pushes state back in with
 * UpdateValue, which shows the calculated number when the mode is Automatic.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Library.Meta;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public class GaugeMinMaxPropertyEditVM : ViewModelBase
    {
        /// <summary>
        /// Throws ArgumentNullException when valueProperty or modabelValue is null; the icons are
        /// only stored for display.
        /// </summary>
        public GaugeMinMaxPropertyEditVM(
            AbstractIcons icon,
            AbstractIcons segmentIcon,
            NumberPropertyEditVM valueProperty,
            ModableValue<double> modabelValue
        )
        {
            if (valueProperty is null)
            {
                throw new ArgumentNullException(nameof(valueProperty));
            }

            if (modabelValue is null)
            {
                throw new ArgumentNullException(nameof(modabelValue));
            }

            Icon = icon;
            SegmentIcon = segmentIcon;

            // The mode editor offers Automatic and Manual, and its own set command forwards to
            // OnSetValueCommand.
            ValueProperty = new PropertyModeEditVM<double>(
                modabelValue,
                valueProperty,
                SettingMode.Automatic,
                SettingMode.Manual
            )
            {
                SetValueCommand = new RelayCommand<ModableValue<double>>(OnSetValueCommand)
            };
        }

        private double _calculatedValue;
        public double CalculatedValue
        {
            [return: NotNull]
            get => _calculatedValue;
            set => SetAndNotifyPropertyChanged(ref _calculatedValue, value);
        }


        public AbstractIcons Icon { get; }

        public bool IsEnabled { get; private set; }

        public AbstractIcons SegmentIcon { get; }

        public ICommand SetValueCommand { get; set; }
        public PropertyModeEditVM<double> ValueProperty { get; }

        /// <summary>
        /// Forwards to whatever command the owner has assigned; if none is assigned, the edit is
        /// dropped.
        /// </summary>
        private void OnSetValueCommand(ModableValue<double> newValue)
        {
            SetValueCommand?.Execute(newValue);
        }

        public void UpdateValue(ModableValue<double> value, double calculatedValue, bool isEnabled)
        {
            if (value is null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            var setValue = value;

            // In Automatic mode the incoming value is replaced by the calculated one, with NaN or
            // infinity turned into 0 so the editor gets a finite number.
            if (value.Mode == SettingMode.Automatic)
            {
                if (double.IsNaN(calculatedValue) || double.IsInfinity(calculatedValue))
                {
                    calculatedValue = 0;
                }

                setValue = ModableValue<double>.Automatic(calculatedValue);
            }

            CalculatedValue = setValue.Value;
            ValueProperty.UpdateValue(setValue);
            IsEnabled = isEnabled;
            // IsEnabled has a private setter with no notification, so the change is raised by hand
            // here.
            OnPropertyChanged(nameof(IsEnabled));
            OnPropertyChanged(nameof(CalculatedValue));
        }
    }
}
