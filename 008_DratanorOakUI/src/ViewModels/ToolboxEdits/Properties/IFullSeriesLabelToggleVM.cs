using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle for the full series labels (the labels of whole series) on one plot.
    /// </summary>
    public interface IFullSeriesLabelToggleVM : IAllLabelOfTypeToggleVM, IInjectableViewModel, IViewable
    {
    }
}
