using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The cell toolbox's fill colour list (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxFillPropertyVM"/>).
    /// </summary>
    public partial class ToolboxFillPropertyView : UserControl
    {
        public ToolboxFillPropertyView()
        {
            InitializeComponent();
        }
    }
}
