using System.Windows.Controls;

namespace Dratanor.Oak.UI.Views.ToolboxEdits.Properties
{
    /// <summary>
    /// The toolboxes' font colour list (<see cref="ViewModels.ToolboxEdits.Properties.ToolboxForegroundPropertyVM"/>).
    /// </summary>
    public partial class ToolboxForegroundPropertyView : UserControl
    {
        public ToolboxForegroundPropertyView()
        {
            InitializeComponent();
        }
    }
}
