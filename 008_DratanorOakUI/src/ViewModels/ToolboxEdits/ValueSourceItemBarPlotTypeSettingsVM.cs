/*
 * Edits the border color and border thickness of a bar plot series. Each editor starts from the
 * custom value, or from a default when the setting is not custom: gray with 70 in each channel for
 * the color, and 0 for the thickness. Every change makes a new settings value with that one field
 * set manually, stores it, and passes the whole settings to SetValueCommand. Both handlers build
 * on the stored settings, so a color change followed by a thickness change passes on both edits.
 */
using System;
using System.Windows.Input;
using System.Windows.Media;
using Dratanor.Dynamic.Settings;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public sealed class ValueSourceItemBarPlotTypeSettingsVM : ViewModelBase
    {
        private BarPlotTypeSeriesSettings _settings;

        public ValueSourceItemBarPlotTypeSettingsVM(BarPlotTypeSeriesSettings settings, Theme theme)
        {
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
            // Any mode other than Custom shows the fixed default color and ignores the stored
            // value.
            var borderColor = _settings.BorderColor.Mode == SettingMode.Custom ? _settings.BorderColor.Value : Color.FromRgb(70, 70, 70);
            BorderColorProperty = new ColorPropertyEditVM(theme, borderColor)
                                  {
                                      SetValueCommand = new RelayCommand<Color>(v => OnColorChanged(v)),
                                  };
            // Same rule as the color: a thickness that is not custom starts the editor at 0.
            var borderThickness = _settings.BorderThickness.Mode == SettingMode.Custom ? _settings.BorderThickness.Value : 0;
            BorderThicknessProperty = new ThicknessPropertyEditVM(borderThickness)
                                      {
                                          SetValueCommand = new RelayCommand<double>(v => OnThicknessChanged(v)),
                                      };
        }

        public ColorPropertyEditVM BorderColorProperty { get; }

        public ThicknessPropertyEditVM BorderThicknessProperty { get; }

        public ICommand SetValueCommand { get; set; }

        private void OnColorChanged(Color value)
        {
            // Storing the result keeps the color for later thickness edits.
            _settings = _settings.WithBorderColor(ModableValue<Color>.Manual(value));
            SetValueCommand?.Execute(_settings);
        }

        private void OnThicknessChanged(double value)
        {
            // Builds on the stored settings, so an earlier color edit is kept.
            _settings = _settings.WithBorderThickness(ModableValue<double>.Manual(value));
            SetValueCommand?.Execute(_settings);
        }
    }
}
