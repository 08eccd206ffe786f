using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits
{
    /// <summary>
    /// The chart toolbox (<see cref="ViewModels.ToolboxEdits.ChartObjectToolboxEditorVM"/>): its
    /// editors in rows, those of other plot types hidden by the view model's flags.
    /// </summary>
    public partial class ChartObjectToolboxEditorView : UserControl
    {
        public ChartObjectToolboxEditorView()
        {
            InitializeComponent();
        }
    }
}
