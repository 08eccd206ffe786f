using System;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// The chart type picker behind PlotDefinitonPropertyEditView's drop-down: it shows the chart's plot type, and a
    /// plot type picked in the popup changes the chart (ChangeChartTypeCommand) and closes the popup through the
    /// command the view hands it.
    /// </summary>
    public sealed class PlotDefinitonPropertyEditVM : ViewModelBase
    {
        public PlotDefinitonPropertyEditVM(PageObjectKey pageObjectKey, PlotType? selectedPlotType, IStatefulCommandHandlerContainer commands)
        {
            SelectedPlotType = selectedPlotType;
            ChangePlotTypeCommand = new RelayCommand<PlotType>(plotType =>
            {
                commands.Bake(new ChangeChartTypeCommand(pageObjectKey, plotType)).Execute();
                ClosePopupCommand?.Execute(null);
            });
        }

        public ICommand ClosePopupCommand { get; set; }

        public ICommand ChangePlotTypeCommand { get; }

        /// <summary>
        /// The plot types to choose from, all of them, as the Chart button's list offers them.
        /// </summary>
        public PlotType[] PlotTypes { get; } = Enum.GetValues<PlotType>();

        public PlotType? SelectedPlotType { get; }
    }
}
