using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle for the labels inside a pie's slices on one plot.
    /// </summary>
    public interface IAllInternalPieLabelToggleVM : IAllLabelOfTypeToggleVM, IInjectableViewModel, IViewable
    {
    }
}
