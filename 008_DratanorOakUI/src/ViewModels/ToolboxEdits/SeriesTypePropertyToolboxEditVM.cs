/*
 * Shows whether a chart series is drawn as bars and toggles it by handing the opposite settings to
 * an externally supplied command; Update later reports the outcome back.
 */
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Chart;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits;

public sealed class SeriesTypePropertyToolboxEditVM : ViewModelBase, ISwitchSeriesTypeProperty<IPlotSeriesSettings>
{
    public SeriesTypePropertyToolboxEditVM(IPlotSeriesSettings settings)
    {
        SetState(settings);
        SwitchCommand = new RelayCommand(OnSwitchCommand);
    }


    public bool IsBar { get; private set; }

    public ICommand SetValueCommand { get; set; }
    public ICommand SwitchCommand { get; }
        
    private void OnSwitchCommand()
    {
        // IsBar is not flipped here; it only changes when the new settings come back through
        // Update.
        IPlotSeriesSettings settings = IsBar
            ? CombineAsLinePlotSeriesSettings.Create()
            : PlotSeriesSettings.Default;

        SetValueCommand?.Execute(settings);
    }

    private void SetState(IPlotSeriesSettings settings)
    {
        // Any other settings type, including null, counts as bar.
        IsBar = settings is not CombineAsLinePlotSeriesSettings;
    }

    public void Update(IPlotSeriesSettings settings)
    {
        SetState(settings);
        // SetState raises no notification, so bindings would not refresh without this.
        OnPropertyChanged(nameof(IsBar));
    }
}
