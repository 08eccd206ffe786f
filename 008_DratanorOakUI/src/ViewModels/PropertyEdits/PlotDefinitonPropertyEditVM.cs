using System.Windows.Input;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    /// <summary>
    /// The chart type picker behind PlotDefinitonPropertyEditView's drop-down; the view hands it
    /// the command that closes the drop-down's popup.
    /// </summary>
    public sealed class PlotDefinitonPropertyEditVM : ViewModelBase
    {
        public ICommand ClosePopupCommand { get; set; }
    }
}
