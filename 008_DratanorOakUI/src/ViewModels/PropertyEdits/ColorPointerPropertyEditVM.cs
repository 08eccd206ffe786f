/*
 * View model for editing a color pointer, offering colors from a picker source built once from the
 * swatch source given to the constructor. User edits go through the ColorPointer setter, which
 * raises change notification and passes the new pointer to SetValueCommand. UpdateValue stores a
 * pointer from outside and notifies ColorPointer without running the command.
 */
using Dratanor.Dynamic.Settings;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Controls;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public class ColorPointerPropertyEditVM :
        ViewModelBase,
        IPropertyEditVM<IColorPointer>,
        IPropertyEditWithSettingMode<SettingMode>
    {
        private IColorPointer _colorPointer;

        public ColorPointerPropertyEditVM(IColorSwatchSource source, IColorPointer colorPointer)
        {
            _colorPointer = colorPointer;
            ColorSource = ColorPickerSource.FromStructuredSource(source);
        }

        public SettingMode SelectedMode { get; private set; } = SettingMode.Manual;

        public IColorPointer ColorPointer
        {
            get => _colorPointer;
            set
            {
                SetAndNotifyPropertyChanged(ref _colorPointer, value);

                // This runs on every assignment, even when the new value equals the old one,
                // because the setter ignores the result of SetAndNotifyPropertyChanged.
                SetValueCommand?.Execute(value);
            }
        }

        public IColorPickerSource ColorSource { get; }

        public ICommand? SetValueCommand { get; set; }

        public void UpdateSelectedMode(SettingMode selectedMode)
        {
            SelectedMode = selectedMode;

            OnPropertyChanged(nameof(SelectedMode));
        }

        public void UpdateValue(IColorPointer pointer)
        {
            SetAndNotifyPropertyChanged(ref _colorPointer, pointer, nameof(ColorPointer));
        }
    }
}
