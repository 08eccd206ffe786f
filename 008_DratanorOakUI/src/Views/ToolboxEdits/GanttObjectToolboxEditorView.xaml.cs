using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits
{
    /// <summary>
    /// The Gantt chart's toolbox (<see cref="ViewModels.ToolboxEdits.GanttObjectToolboxEditorVM"/>):
    /// its colour scheme, typeface and font size editors.
    /// </summary>
    public partial class GanttObjectToolboxEditorView : UserControl
    {
        public GanttObjectToolboxEditorView()
        {
            InitializeComponent();
        }
    }
}
