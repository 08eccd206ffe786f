/*
 * View model for picking a data dimension key from a read-only collection of dimension metadata
 * supplied by the caller. A user choice through SelectedValue is passed to SetValueCommand.
 * ToolTip looks up the display name of the current key in that collection. UpdateValue and the
 * switch to Manual mode set the key directly, so neither of them runs the command.
 */
using Dratanor.Dynamic.Settings;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Dimensions;
using Dratanor.Oak.Core.Enums;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class DataDimensionKeyPropertyEditVM :
        ViewModelBase,
        IPropertyEditVM<DataDimensionKey>,
        IPropertyEditWithSettingMode<SettingMode>
    {
        private DataDimensionKey? _selectedKey;

        public DataDimensionKeyPropertyEditVM(ReadOnlyObservableCollection<DataDimensionMetaData> optionCollection)
        {
            Options = optionCollection;

            // ToolTip has no backing field and is computed from _selectedKey, so it is registered
            // against SelectedValue here.
            AddBinding(nameof(SelectedValue), nameof(ToolTip));
        }

        public SettingMode SelectedMode { get; private set; } = SettingMode.Manual;

        public ReadOnlyObservableCollection<DataDimensionMetaData> Options { get; }

        public DataDimensionKey? SelectedValue
        {
            get => _selectedKey;
            set
            {
                // An equal value returns here, so nothing is notified and the command does not
                // run.
                if (value == _selectedKey) return;

                SetAndNotifyPropertyChanged(ref _selectedKey, value);

                // Clearing the selection still notifies the view, but a null key is never sent to
                // SetValueCommand.
                if (value is null) return;

                SetValueCommand?.Execute(_selectedKey);
            }
        }

        public ICommand? SetValueCommand { get; set; }

        public string? ToolTip
        {
            get
            {
                var option = (_selectedKey is null)
                    ? null
                    : Options.FirstOrDefault(o => o.Key == _selectedKey);

                // The fallback text is shown when no key is selected, or when the key has no
                // matching entry in Options.
                return option?.Name ?? "The current selection is invalid";
            }
        }

        public void UpdateSelectedMode(SettingMode selectedMode)
        {
            SelectedMode = selectedMode;
            // When the mode switches to Manual while the key equals default(DataDimensionKey), the
            // key of the first option is used. Options must not be empty here, because First
            // throws InvalidOperationException on an empty sequence. The field is set directly, so
            // SetValueCommand does not run.
            if (selectedMode is SettingMode.Manual && _selectedKey == default(DataDimensionKey))
            {
                var firstKey = Options.First();

                SetAndNotifyPropertyChanged(ref _selectedKey, firstKey.Key, nameof(SelectedValue));
            }

            OnPropertyChanged(nameof(SelectedMode));
        }

        public void UpdateValue(DataDimensionKey value)
        {
            SetAndNotifyPropertyChanged(ref _selectedKey, value, nameof(SelectedValue));
        }
    }
}
