/*
 * Edits the line thickness of a line plot series. The edit view model starts from the custom
 * thickness, or from 0 when the setting is not custom. Each change builds a new settings value
 * with a manually set thickness, keeps it as the latest state and passes the whole settings object
 * to SetValueCommand.
 */
using System;
using System.Windows.Input;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public sealed class LinePlotTypeSeriesSettingsVM : ViewModelBase
    {
        private LinePlotTypeSeriesSettings _settings;

        public LinePlotTypeSeriesSettingsVM(LinePlotTypeSeriesSettings settings, Theme theme)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            var lineThickness = _settings.LineThickness.Mode == SettingMode.Custom ? _settings.LineThickness.Value : 0;
            LineThicknessProperty = new ThicknessPropertyEditVM(lineThickness)
                                    {
                                        SetValueCommand = new RelayCommand<double>(v => OnThicknessChanged(v)),
                                    };
        }

        public ThicknessPropertyEditVM LineThicknessProperty { get; }

        public ICommand SetValueCommand { get; set; }

        private void OnThicknessChanged(double value)
        {
            // Replacing the field means the next edit starts from this result and not from the
            // original settings.
            _settings = _settings.WithLineThickness(ModableValue<double>.Manual(value));
            // With no command set, the change is kept only in this view model.
            SetValueCommand?.Execute(_settings);
        }
    }
}
