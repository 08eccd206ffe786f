using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle for the external labels of a pie's slices on one plot.
    /// </summary>
    public interface IAllExternalPieLabelToggleVM : IAllLabelOfTypeToggleVM, IInjectableViewModel, IViewable
    {
    }
}
