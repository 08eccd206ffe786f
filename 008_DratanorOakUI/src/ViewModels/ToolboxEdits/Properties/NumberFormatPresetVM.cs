using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.NumberFormatting;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// One entry of the toolbox's number format list: a preset, with a value of the selection
    /// shown as the preset formats it.
    /// </summary>
    public sealed class NumberFormatPresetVM : ViewModelBase, IInjectableViewModel
    {
        private string _preview;

        public string Name => Preset?.Name;

        public INumberFormatPreset Preset { get; private set; }

        public string Preview
        {
            get => _preview;
            private set => SetAndNotifyPropertyChanged(ref _preview, value);
        }

        public void Set(INumberFormatPreset preset)
        {
            Preset = preset;
            OnPropertyChanged(nameof(Preset));
            OnPropertyChanged(nameof(Name));
        }

        public void UpdatePreviewValue(double previewValue)
        {
            Preview = Preset?.Preview(previewValue);
        }
    }
}
