/*
 * Edits a clipping axis's line colour and line preset through two child editors. Each child edit
 * builds a new ClippingAxisSettings with a With method and assigns it to ClippingAxisSettings.
 * That setter stores the settings, raises a change notification and sends them through
 * SetValueCommand. Presets come from the shared LinePresetRepository.Instance, while the settings
 * hold only a key that is resolved to a definition at construction and in UpdateValue. UpdateValue
 * refreshes the children and stores the value without sending.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Theming;
using System.Linq;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class ClippingAxisPropertyEditVM : ViewModelBase
    {
        private readonly LinePresetRepository _lineOptions;
        private ClippingAxisSettings _clippingAxisSettings;

        public ClippingAxisPropertyEditVM(IColorSwatchSource colorSource, ClippingAxisSettings clippingAxisSettings)
        {
            _clippingAxisSettings = clippingAxisSettings;
            _lineOptions = LinePresetRepository.Instance;
            ColorProperty = new DefaultPropertyEditVM<IColorPointer>(
                new ColorPointerPropertyEditVM(
                    colorSource,
                    clippingAxisSettings.LineColor))
            {
                SetValueCommand = new RelayCommand<IColorPointer>(x => ClippingAxisSettings =
                    _clippingAxisSettings.WithLineColor(x))
            };

            // The resolved definition becomes the initial selection of the line picker.
            var currentLine = _lineOptions.ResolveReference(_clippingAxisSettings.LineTypeKey);

            // Each preset becomes an option labelled with its preset name. The LINQ query is
            // deferred, so Lines is read when the sequence is enumerated rather than at this line.
            var lineEntries = _lineOptions.Lines.Select(l =>
                OptionVM.Create(l, l.Preset.Name)
            );

            var lineProperty = new SelectPropertyEditVM<Core.OptionProviders.LinePresetDefinition>(
                currentLine,
                lineEntries
            );

            LineProperty = new DefaultPropertyEditVM<Core.OptionProviders.LinePresetDefinition>(lineProperty)
            {
                SetValueCommand = new RelayCommand<Core.OptionProviders.LinePresetDefinition>(x =>
                {
                    // A null selection is ignored, which keeps the previous line type and sends
                    // nothing.
                    if (x == null)
                    {
                        return;
                    }

                    // Only the preset's Id is written into the settings, not the definition
                    // itself.
                    ClippingAxisSettings = _clippingAxisSettings.WithLineType(x.Id);
                })
            };
        }

        public ClippingAxisSettings ClippingAxisSettings
        {
            get { return _clippingAxisSettings; }
            set
            {
                // Every assignment through this setter both notifies and sends, so the child edits
                // above go out immediately.
                SetAndNotifyPropertyChanged(ref _clippingAxisSettings, value);
                SetValueCommand?.Execute(_clippingAxisSettings);
            }
        }

        public DefaultPropertyEditVM<IColorPointer> ColorProperty { get; }

        public DefaultPropertyEditVM<Core.OptionProviders.LinePresetDefinition> LineProperty { get; }

        public ICommand SetValueCommand { get; set; }


        /// <summary>
        /// This writes the backing field directly after refreshing both children, so it neither
        /// raises a ClippingAxisSettings notification nor executes SetValueCommand.
        /// </summary>
        public void UpdateValue(ClippingAxisSettings value)
        {
            var lineDefinition = _lineOptions.ResolveReference(value.LineTypeKey);
            LineProperty.UpdateValue(lineDefinition);
            ColorProperty.UpdateValue(value.LineColor);
            _clippingAxisSettings = value;
        }
    }
}
