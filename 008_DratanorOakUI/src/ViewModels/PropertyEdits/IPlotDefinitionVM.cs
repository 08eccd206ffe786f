/*
 * Viewable plot definition editor updated with observer results and holding a settable
 * SetValueCommand.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Processes;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public interface IPlotDefinitionVM : IViewable
    {
        ICommand SetValueCommand { get; set; }
        void UpdateValue(PlotDefinitionObserverResult result);
    }
}
